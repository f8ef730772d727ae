/*
 * Hides the money panel whenever this object is enabled.
 */
using UnityEngine;

public class DisableMoneyPanel : MonoBehaviour {

    public GameObject MoneyPanel;

    void OnEnable(){
        MoneyPanel.SetActive(false);
    }
}
