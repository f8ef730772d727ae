/*
 * A language dropdown: a picked index goes to LocalizationClass, and on Start the saved index is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguage : MonoBehaviour {

    public void ChangeLang(int newLang){
        LocalizationClass.ChangeCurrentLanguage(newLang);
    }

    public void SetBaseValue(int newValue){
        GetComponent<Dropdown>().value = newValue;
        GetComponent<Dropdown>().RefreshShownValue();
    }

    void Start() {
        // GetInt returns 0 when the key is missing, so the first option shows by default.
        SetBaseValue(PlayerPrefs.GetInt("currentLanguage"));
    }
}
