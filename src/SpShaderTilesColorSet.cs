/*
 * Paints a player or bot with a grid of colour tiles. It turns a colour list into a square,
 * point-filtered texture and puts it on a copy of the renderer's material. Players use colours
 * saved under the current character's name, and bots use a random drawing from their BotDrawings.
 * When no saved tiles come back, 100 random colours are used instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SpShaderTilesColorSet : Photon.MonoBehaviour {

	void Start () {
		if (this.tag == "Player") {
			ColorPlayer ();
		} else if (this.tag == "Bot") {
			ColorBot ();
		}
	}

	void ColorPlayer(){
		List<Color> newColorList = new List<Color>();
		foreach(Vector3 color in SetShaderColors(GameObject.FindGameObjectWithTag("EditModeManager").GetComponent<EditMode>().currentCharName)){
			// A Color built from three components has alpha 1, the same as the bot version sets
			// explicitly.
			newColorList.Add (new Color (color.x, color.y, color.z));
		}

		// The side is the floor of the square root of the count, so 100 colours give 10×10;
		// SetPixels needs exactly side×side colours, so the count has to be a perfect square.
		Texture2D mainTex = new Texture2D ((int)Mathf.Sqrt(newColorList.Count), (int)Mathf.Sqrt(newColorList.Count), TextureFormat.ARGB32, false) { filterMode = FilterMode.Point};
		mainTex.SetPixels (newColorList.ToArray ());
		mainTex.Apply ();

		Material newMaterial = new Material (gameObject.GetComponent<Renderer> ().material);
		newMaterial.mainTexture = mainTex;
		gameObject.GetComponent<Renderer> ().material = newMaterial;
	}

	void ColorBot(){
		List<Color> newColorList = new List<Color>();
		foreach(Vector3 color in SetBotShaderColors()){
			newColorList.Add (new Color (color.x, color.y, color.z, 1));
		}

		Texture2D mainTex = new Texture2D ((int)Mathf.Sqrt(newColorList.Count), (int)Mathf.Sqrt(newColorList.Count), TextureFormat.ARGB32, false) { filterMode = FilterMode.Point};
		mainTex.SetPixels (newColorList.ToArray ());
		mainTex.Apply ();

		Material newMaterial = new Material (gameObject.GetComponent<Renderer> ().material);
		newMaterial.mainTexture = mainTex;
		gameObject.GetComponent<Renderer> ().material = newMaterial;
	}

	public List<Vector3> SetShaderColors(string characterName){
		Vector3[] savedTiles = GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().ColorArrayToVector3Array (PlayerPrefsX.GetColorArray(characterName));
		if (savedTiles != null) {
			return savedTiles.ToList ();
		} else {
			List<Vector3> randomList = new List<Vector3> ();
			// The fallback of 100 colours fills a 10×10 texture.
			for(int i = 0; i<100; i++){
				randomList.Add (new Vector3 (Random.value, Random.value, Random.value));
			}
			return randomList;
		}
	}

	public List<Vector3> SetBotShaderColors(){
		Vector3[] savedTiles = GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().ColorArrayToVector3Array (GetComponent<BotDrawings>().drawingList[Random.Range(0,GetComponent<BotDrawings>().drawingList.Count)]);
		if (savedTiles != null) {
			return savedTiles.ToList ();
		} else {
			List<Vector3> randomList = new List<Vector3> ();
			for(int i = 0; i<100; i++){
				randomList.Add (new Vector3 (Random.value, Random.value, Random.value));
			}
			return randomList;
		}
	}
}
