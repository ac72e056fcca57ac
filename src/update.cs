/*
 * ScriptableObject asset holding per-platform build numbers and a multiline update message.
 */
using UnityEngine;

public class update : ScriptableObject {
	public bool isUnityFirstFil;
	public int build_ver_ios;
	public int build_ver_Android;
	[Multiline(5)]
	public string update_msg;
}
