/*
 * On each enable, if charName is stored as "true", the tiles are applied and the button is
 * disabled; otherwise the button image's material is cleared.
 */
using UnityEngine;
using UnityEngine.UI;



public class IsSoldChecker : MonoBehaviour {

public string charName;

void OnEnable () {
    if (ZPlayerPrefs.HasKey(charName) && ZPlayerPrefs.GetString(charName) == "true") {
        GetComponent<ShadesTilesColorSetButton>().SetTiles();
        GetComponent<Button>().interactable = false;
    } else {
        GetComponent<Button>().image.material = null;
    }
}
}
