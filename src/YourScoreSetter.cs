/*
 * Shows the manager's current score whenever this text is enabled; Awake finds the manager before
 * that.
 */
using UnityEngine;

public class YourScoreSetter : MonoBehaviour {

	public SpManagement spManager;
	void Awake () {
		this.spManager = GameObject.FindWithTag ("SinglePlayerManager").GetComponent<SpManagement> ();
	}

	void OnEnable () {
		GetComponent<UnityEngine.UI.Text> ().text = this.spManager.currentScore.ToString();
	}
}
