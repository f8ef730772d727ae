/*
 * Shows a purchase option's fixed amount and its localized store price, both read once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPreviewSetter: MonoBehaviour {

public string optionName;
public string optionAmount;
public Text amountText;
public Text PriceText;
public IAPPurchaser purchaser;
private void Start() {
amountText.text = optionAmount;
PriceText.text = purchaser.GetPriceFormatted(optionName);
}
}
