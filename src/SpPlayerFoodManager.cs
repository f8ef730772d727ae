/*
 * Gives a food piece one of six random colours, places it under the food container, and destroys
 * it after lifetime seconds.
 */
using UnityEngine;
using System.Collections;

public class SpPlayerFoodManager : Photon.MonoBehaviour {
	public Material foodMat;
	public float lifetime;

	Vector2 center;
	Color randColor;

	Color[] avColors = {Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow};

	void Start () {
		transform.parent = GameObject.FindGameObjectWithTag ("PlayerFoodContainer").transform;
		// Random.Range with int bounds excludes the upper bound, so any of the six colours can be
		// picked.
		randColor = avColors [Random.Range (0, avColors.Length)];
		randColor.a = 1f;
		GetComponent<MeshRenderer> ().material.color = randColor;

		StartCoroutine (WaitThenDestroy ());
	}

	IEnumerator WaitThenDestroy(){
		yield return new WaitForSeconds (lifetime);
		Destroy (gameObject);
	}
}
