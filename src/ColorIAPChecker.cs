/*
 * Locks or unlocks a palette swatch from a ZPlayerPrefs flag each time it is enabled. Bought
 * swatches drop the padlock sprite and get ColorSetter enabled, so they can be picked. Locked ones
 * show the padlock, keep ColorSetter off and, when pressed, open the confirm panel for this color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorIAPChecker : MonoBehaviour, IPointerDownHandler
{

    public string colorName;
    public Sprite padlock;
    public GameObject ColorConfirmPanel;
    public ProductPreview colorProductPreview;

    bool isAlreadyBought;

    void OnEnable()
    {
        // Only the exact string "true" counts as bought.
        if (ZPlayerPrefs.HasKey(colorName) && ZPlayerPrefs.GetString(colorName) == "true")
        {
            isAlreadyBought = true;
            // With no sprite, the Image draws as a flat block of its color.
            GetComponent<Image>().sprite = null;
            if (GetComponent<ColorSetter>())
            {
                GetComponent<ColorSetter>().enabled = true;
            }
            if (GetComponent<Button>())
            {
                GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            isAlreadyBought = false;
            GetComponent<Image>().sprite = padlock;
            if (GetComponent<ColorSetter>())
            {
                // With ColorSetter off, clicks on a locked swatch cannot change the drawing color.
                GetComponent<ColorSetter>().enabled = false;
            }
        } 
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(!isAlreadyBought)
        {
            ColorConfirmPanel.SetActive(true);
            colorProductPreview.SetPreview(this.gameObject);
            // Stored so that the preview can refresh this menu after a purchase.
            colorProductPreview.originMenu = transform.parent.gameObject;
        }       
    }
}
