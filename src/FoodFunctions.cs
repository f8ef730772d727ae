/*
 * A food item that moves itself under the food container on Awake and becomes active at the
 * coordinates FoodCoordinatesSetter gives it.
 */
using UnityEngine;

public class FoodFunctions : Photon.MonoBehaviour {
	void Awake() {
		transform.parent = GameObject.FindWithTag("FoodContainer").transform;
	}

	public void FoodCoordinatesSetter(float xCoord, float yCoord){
		transform.position = new Vector2(xCoord, yCoord);
		gameObject.SetActive(true);
	}
}
