/*
 * Holds the character picked in a shop menu, shows its price and buys it by name through the main
 * store. The name comes from IsSoldChecker if present, else from CharacterIAPChecker.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterProductPreview : MonoBehaviour {

    public PurchaseWithMoney purchaser;
    public Text priceText;
    public GameObject originMenu;

    string currentSelectedCharName;

    public void SetPreview(GameObject baseObject){
        // If neither component exists, the previous selection's name stays in use.
        if (baseObject.GetComponent<IsSoldChecker>()){
            currentSelectedCharName = baseObject.GetComponent<IsSoldChecker>().charName;
         }
        else if(baseObject.GetComponent<CharacterIAPChecker>()){
            currentSelectedCharName = baseObject.GetComponent<CharacterIAPChecker>().charName;
        }
        priceText.text = purchaser.mainStore.GetProductPriceByName(currentSelectedCharName).ToString();
    }

    public void BuyCurrentSelected(){
        purchaser.mainStore.PurchaseProductByName(currentSelectedCharName);
        // Turning the menu off and on reruns its children's OnEnable handlers, such as the
        // bought-state checks.
        originMenu.SetActive(false);
        originMenu.SetActive(true);
    }
}
