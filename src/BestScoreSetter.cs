/*
 * Shows the saved endless high score each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreSetter : MonoBehaviour {
    public SpManagement spManager;
    
    private void OnEnable()
    {
        GetComponent<Text>().text = PlayerPrefs.GetInt("endlessHighScore").ToString();
    }

}
