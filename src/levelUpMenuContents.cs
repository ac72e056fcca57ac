/*
 * Holds the inspector references for one level-up menu panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelUpMenuContents : MonoBehaviour {

	public Text[] completeTxt;
	public levelUpMenuPanelIcon[] contetns;
	public Image[] numSprite;

}
