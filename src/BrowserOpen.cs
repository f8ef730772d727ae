/*
 * Lets a UI event open the URL it passes through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrowserOpen : MonoBehaviour {

	public void OpenURL(string url){
		Application.OpenURL(url);
	}
}
