/*
 * Mirrors a picked swatch's color and name into this preview with its price, and buys that name
 * when asked.
 */
using UnityEngine;
using UnityEngine.UI;
public class ProductPreview : MonoBehaviour {

    public PurchaseWithMoney purchaser;
    public Text priceText;
    public GameObject originMenu;
    string currentSelectedColorName;
    public void SetPreview(GameObject baseObject)
    {
        GetComponent<Image>().color = baseObject.GetComponent<Image>().color;
        currentSelectedColorName = baseObject.GetComponent<ColorIAPChecker>().colorName;
        priceText.text = purchaser.mainStore.GetProductPriceByName(currentSelectedColorName).ToString();
    }
    public void BuyCurrentSelected()
    {
        purchaser.mainStore.PurchaseProductByName(currentSelectedColorName);
        // Toggling the menu off then on fires its disable and enable callbacks, whether or not the
        // purchase succeeded.
        originMenu.SetActive(false);
        originMenu.SetActive(true);
    }

}
