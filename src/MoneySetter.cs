/*
 * Creates a zero Money balance on first run and shows the stored balance every 60 frames.
 */
using UnityEngine;
using UnityEngine.UI;
public class MoneySetter: MonoBehaviour {

private int frameCounter;

void Start () {
    frameCounter = 0;
    if (!ZPlayerPrefs.HasKey("NotFirstTime")) {
        ZPlayerPrefs.SetString("NotFirstTime","true");
        ZPlayerPrefs.SetInt("Money",0);
    }
}

void Update () {
    // The counter starts at 0, so the balance shows on the first frame.
    if (frameCounter % 60 == 0 && ZPlayerPrefs.HasKey("Money")) {
        frameCounter = 0;
        GetComponent<Text>().text = ZPlayerPrefs.GetInt("Money").ToString();
    }
    frameCounter++;
}
}
