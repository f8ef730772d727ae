/*
 * On start, writes the store price of the parent's color name into this text; unknown names show
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceSetter : MonoBehaviour {

    public PurchaseWithMoney purchaser;
	// Use this for initialization
	void Start () {
        GetComponent<Text>().text = purchaser.mainStore.GetProductPriceByName(this.transform.parent.gameObject.GetComponent<ColorIAPChecker>().colorName).ToString();
	}
}
