/*
 * Keeps a UI Dropdown and the saved "adsFrequency" index in step: Start shows the stored choice (0
 * if never saved), and ChangeFreq logs and saves new choices.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ChangeAdsFrequency : MonoBehaviour
{

	public void ChangeFreq(int newFreq)
	{
		// The label joins AdsManager.adsLookup[newFreq] between "Every" and "Games" with no
		// spaces.
		Analytics.CustomEvent("adsFrequency", new System.Collections.Generic.Dictionary<string, object>{{"adsFreq", "Every" + AdsManager.adsLookup[newFreq] + "Games"}});
		PlayerPrefs.SetInt("adsFrequency", newFreq);
	}

    public void SetBaseValue(int newValue)
    {
        GetComponent<Dropdown>().value = newValue;
        GetComponent<Dropdown>().RefreshShownValue();
    }

    void Start()
    {
        SetBaseValue(PlayerPrefs.GetInt("adsFrequency") );
    }
}
