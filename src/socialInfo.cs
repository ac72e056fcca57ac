/*
 * ScriptableObject asset holding share text and URLs, a notification message with level range and
 * hour, and per-character URLs.
 */
using UnityEngine;

public class socialInfo : ScriptableObject {
	public string infoUrl;
	public string shareUrl;
	[Multiline(2)]
	public string shareTxt;
	public string notificationMsg;
	public int startNotificationLevel;
	public int endNotificationLevel;
	public int notificationHour;
	public bool useShareImg;
	public string[] charaShareUrls;
}
