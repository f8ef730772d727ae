/*
 * Saves the sound volume from the slider and loads it into the slider whenever enabled.
 */
using UnityEngine;

public class SetPrefs : MonoBehaviour {

	public void SetSoundsVolume (float newVolume) { 
		
		PlayerPrefs.SetFloat("SoundsVolume", newVolume);
		
	}
	
	void OnEnable () { 
		
		GetComponent<UnityEngine.UI.Slider>().value = PlayerPrefs.GetFloat("SoundsVolume");
		
	}
}
