/*
 * Loads the colors saved under charName and shows them as a square, point-filtered texture on this
 * UI Image, through a copied material. It runs on demand, or each time the object is enabled if
 * setTilesOnEnable is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadesTilesColorSetButton : MonoBehaviour
{
	public string charName;
	public bool setTilesOnEnable;

	private void OnEnable(){
		if (setTilesOnEnable) {
			SetTiles ();
		}
	}

	public void SetTiles(){
		
			Color[] colorArray = PlayerPrefsX.GetColorArray (charName);

			Texture2D pixelTexture = new Texture2D ((int) Mathf.Sqrt (colorArray.Length), (int) Mathf.Sqrt (colorArray.Length), TextureFormat.RGBA32, false);
			pixelTexture.filterMode = FilterMode.Point;
			pixelTexture.SetPixels (colorArray);
			pixelTexture.Apply ();

			Material matCopy = new Material(gameObject.GetComponent<Image>().material);
			matCopy.mainTexture = pixelTexture;
			gameObject.GetComponent<Image>().material = matCopy;
		
	}
}
