/*
 * Uses the Text's initial content as a key and, on each enable, shows its entry for the saved
 * language.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localizer: MonoBehaviour  {
private string wantedKey;
void Awake() {
wantedKey = GetComponent<Text>().text;
}
void OnEnable() {
GetComponent<Text>().text = LocalizationClass.wordList[wantedKey][PlayerPrefs.GetInt("currentLanguage")];
}
}
