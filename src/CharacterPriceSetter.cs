using UnityEngine;
using UnityEngine.UI;

public class CharacterPriceSetter : MonoBehaviour {

    public PurchaseWithMoney purchaser;
    
    void Start() {
        // Looks up the store price once, at Start, for the character named by the parent's
        // IsSoldChecker, and shows it as text.
        GetComponent<Text>().text = purchaser.mainStore.GetProductPriceByName(transform.parent.gameObject.GetComponent<IsSoldChecker>().charName).ToString();
    }
}
