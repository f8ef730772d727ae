/*
 * Locks or unlocks a character button from a ZPlayerPrefs purchase flag, checked on every enable.
 * Bought characters get their tiles set and an interactable button. Unbought ones are disabled,
 * and a press opens the confirm panel with the preview set to this character.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharacterIAPChecker : MonoBehaviour, IPointerDownHandler {

    public string charName;
    public GameObject CharConfirmPanel;
    public CharacterProductPreview charProductPreview;

    bool isAlreadyBought;

    void OnEnable()
    {
        // Only the exact string "true" counts as bought.
        if (ZPlayerPrefs.HasKey(charName) && ZPlayerPrefs.GetString(charName) == "true"){
            isAlreadyBought = true;
            GetComponent<ShadesTilesColorSetButton>().SetTiles();
            GetComponent<Button>().interactable = true;
        }
        else {
            isAlreadyBought = false;
            GetComponent<Button>().interactable = false;
            GetComponent<Button>().image.material = null;
        }
    }

    public void OnPointerDown(PointerEventData eventData){
        if (!isAlreadyBought) {
            CharConfirmPanel.SetActive(true);
            charProductPreview.SetPreview(this.gameObject);
            // The preview remembers this menu so it can toggle it after buying, which reruns this
            // OnEnable check.
            charProductPreview.originMenu = transform.parent.gameObject;
        }
    }
}
