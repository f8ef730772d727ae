/*
 * Cycles a UI text through six colours, moving on each time blinkInterval seconds have passed and
 * wrapping back to white.
 */
using UnityEngine;

public class TextBlink : MonoBehaviour {

	public float blinkInterval;

	private float newBlinkTime;
	private int colorCounter;

	private Color[] colorList = { Color.white, Color.red, Color.blue , Color.cyan, Color.magenta, Color.yellow };

	void Update () {
		if (Time.time > newBlinkTime) {
			GetComponent<UnityEngine.UI.Text> ().color = colorList[colorCounter];
			newBlinkTime = Time.time + blinkInterval;
			colorCounter = (colorCounter + 1) % (colorList.Length);
		}
	}
}
