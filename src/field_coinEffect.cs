/*
 * Replays the effect by reactivating it, which cancels any earlier timer; it hides again after 2.5
 * s.
 */
using UnityEngine;
using System.Collections;

public class field_coinEffect : MonoBehaviour {

	public void StartAnime(){
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		this.StartCoroutine(finishAnime());
	}

	IEnumerator finishAnime(){
		yield return new WaitForSeconds(2.5f);
		this.gameObject.SetActive(false);
	}
}
