/*
 * On start, parents this food under the tagged container and tints its material a random preset
 * color.
 */
using UnityEngine;

public class PlayerFoodManager : Photon.MonoBehaviour {

    public Material foodMat;

    private Vector2 center;

    private Color randColor;
    Color[] avColors = {Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow };
    // Use this for initialization
    void Start () {
        transform.parent = GameObject.FindGameObjectWithTag("PlayerFoodContainer").transform;
        // Integer Random.Range excludes the max, giving indices 0 to 5.
        randColor = avColors[(Random.Range(0, avColors.Length))];
        randColor.a = 1;
        GetComponent<MeshRenderer>().material.color = randColor;
	}
}
