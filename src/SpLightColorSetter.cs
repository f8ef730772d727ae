/*
 * At start, an object tagged Player gets a green Light; other objects keep their color.
 */
using UnityEngine;

public class SpLightColorSetter : Photon.MonoBehaviour
{
	void Start () {

		SetColor ();
	}

	void SetColor(){
		if (tag == "Player") {
			GetComponent<Light> ().color = Color.green;
		}
	}
}
