/*
 * Builds a square, point-filtered texture from a list of RGB colors and puts it on this object's
 * renderer through a copied material. Start picks the source by tag. A Player reads its owner's
 * "colors" custom property. A Bot reads the owner's property keyed by "colors" plus the bot's view
 * ID. Both wait a quarter second before reading. SetShaderColors and SetBotShaderColors build such
 * lists from saved prefs or a random bot drawing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShaderTilesColorSet : Photon.MonoBehaviour
{
	private void Start(){
		if(tag=="Player"){
			StartCoroutine("WaitThenColor");
		}else
		if(tag=="Bot"){
			StartCoroutine("WaitThenColorBot");
		}
	}

	IEnumerator WaitThenColor(){
	yield return new WaitForSeconds(.25f);

		// Each Vector3 carries r, g, b in x, y, z; alpha is fixed at 1 below.
		Vector3[] savedColors = (Vector3[])gameObject.GetPhotonView().owner.customProperties["colors"];
		List<Color> colorArray = new List<Color>();

		foreach (Vector3 color in savedColors) {
			colorArray.Add (new Color (color.x, color.y, color.z, 1f));
		}

		// Side length is the floor of the square root of the count, so 100 colors make a 10×10
		// texture; the count must be a perfect square for the pixels to match the texture size.
		Texture2D pixelTexture = new Texture2D ((int) Mathf.Sqrt (colorArray.Count), (int) Mathf.Sqrt (colorArray.Count), TextureFormat.RGBA32, false);
		// Point filtering keeps each color as a sharp tile instead of blending it into its
		// neighbours.
		pixelTexture.filterMode = FilterMode.Point;
		pixelTexture.SetPixels (colorArray.ToArray ());
		pixelTexture.Apply ();

		Material matCopy = new Material(gameObject.GetComponent<Renderer>().material);
		matCopy.mainTexture = pixelTexture;
		gameObject.GetComponent<Renderer>().material = matCopy;
	}

		IEnumerator WaitThenColorBot(){
		yield return new WaitForSeconds(.25f);

		// Each bot's colors sit under their own key on the owning player, so one owner can hold
		// several bots' palettes.
		Vector3[] savedColors = (Vector3[])gameObject.GetPhotonView().owner.customProperties[("colors" + photonView.viewID.ToString())];
		List<Color> colorArray = new List<Color>();

		foreach (Vector3 color in savedColors) {
			colorArray.Add (new Color (color.x, color.y, color.z, 1f));
		}

		Texture2D pixelTexture = new Texture2D ((int) Mathf.Sqrt (colorArray.Count), (int) Mathf.Sqrt (colorArray.Count), TextureFormat.RGBA32, false);
		pixelTexture.filterMode = FilterMode.Point;
		pixelTexture.SetPixels (colorArray.ToArray ());
		pixelTexture.Apply ();

		Material matCopy = new Material(gameObject.GetComponent<Renderer>().material);
		matCopy.mainTexture = pixelTexture;
		gameObject.GetComponent<Renderer>().material = matCopy;
	}

	public List<Vector3> SetShaderColors(string characterName){

		Vector3[] savedColors = GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().ColorArrayToVector3Array (PlayerPrefsX.GetColorArray (characterName));

		// When the conversion returns null, falls back to 100 random colors, which is exactly one
		// 10×10 texture.
		if (savedColors != null) {
			return savedColors.ToList ();
		}

		List<Vector3> randomColors = new List<Vector3> ();
		for (int i = 0; i < 100; i++) {
			randomColors.Add (new Vector3 (Random.value, Random.value, Random.value));
		}
		return randomColors;
	}

	public List<Vector3> SetBotShaderColors(){

		BotDrawings botDrawings = GetComponent<BotDrawings> ();
		Vector3[] savedColors = GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().ColorArrayToVector3Array (botDrawings.drawingList [Random.Range (0, botDrawings.drawingList.Count)]);

		if (savedColors != null) {
			return savedColors.ToList ();
		}

		List<Vector3> randomColors = new List<Vector3> ();
		for (int i = 0; i < 100; i++) {
			randomColors.Add (new Vector3 (Random.value, Random.value, Random.value));
		}
		return randomColors;
	}
		
}
