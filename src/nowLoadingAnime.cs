/*
 * Spins the object 80 degrees per second around the negative z axis.
 */
using UnityEngine;

public class nowLoadingAnime : MonoBehaviour {
	
	void Update () {

		transform.Rotate(Vector3.back * 80 * Time.deltaTime);

	}

}
