/*
 * ScriptableObject asset pairing per-platform URL arrays with a sprite array.
 */
using UnityEngine;

public class bunneyInfo : ScriptableObject {
	public string[] urls_iOS;
	public string[] urls_Android;
	public Sprite[] sprites;

}
