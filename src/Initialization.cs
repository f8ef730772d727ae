/*
 * Sets up saved data and purchasing at scene start. It initializes the ZPlayerPrefs wrapper,
 * writes default settings on a device's first run, and sends a one-time analytics event for the
 * ads setting. It then initializes the in-game store, and starts in-app purchasing if no store
 * controller is set yet.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Initialization: MonoBehaviour {
public PurchaseWithMoney store;
public IAPPurchaser purchaser;
public GameObject ChangelogPanel;

void Start () {

ZPlayerPrefs.Initialize("PASSWORD","SALTYSALTYSALTYSALTY");

// The "AlreadyConnected" key marks the first launch, so these defaults are written once and never
// reset afterwards.
if (!PlayerPrefs.HasKey("AlreadyConnected")) {
    List<Color> listOfColors = new List<Color>();

    for (int counter = 0; counter != 100; counter++) {
        listOfColors.Add(Color.white);
    }
    Debug.Log(listOfColors.ToArray().Length);
    PlayerPrefsX.SetColorArray("test0",listOfColors.ToArray());
    PlayerPrefsX.SetColorArray("test2",listOfColors.ToArray());
    PlayerPrefsX.SetColorArray("test3",listOfColors.ToArray());
    PlayerPrefs.SetString("AlreadyConnected","true");
    PlayerPrefs.SetFloat("SoundsVolume",1.0f);
    PlayerPrefs.SetInt("currentLanguage",0);
    PlayerPrefs.SetInt("endlessHighScore",0);
    PlayerPrefs.SetInt("gamesCounter",0);
    PlayerPrefs.SetInt("adsFrequency",2);
}

// The key is written before the event is sent, so the event fires once per device.
if (!PlayerPrefs.HasKey("ConnectedOn1.7.1")) {
    PlayerPrefs.SetString("ConnectedOn1.7.1","true");
    Analytics.CustomEvent("adsFrequency", new Dictionary<string, object>
    {
        { "adsFreq", "Every" + AdsManager.adsLookup[PlayerPrefs.GetInt("adsFrequency")] + "Games" },
    });
}

store.InitializeStore();
if (purchaser.m_StoreController == null) {
    purchaser.InitializePurchasing();
}
}
}
