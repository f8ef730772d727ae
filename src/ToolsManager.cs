/*
 * Marks the chosen drawing tool by giving it the chosen sprite and giving the other tool the
 * normal sprite.
 */
using UnityEngine;

public class ToolsManager : MonoBehaviour {

	public GameObject pencilTool;
	public GameObject lineTool;

	public Sprite chosenSprite, normalSprite;

	public void ChoosePencil(){
		pencilTool.GetComponent<UnityEngine.UI.Image> ().sprite = chosenSprite;
		lineTool.GetComponent<UnityEngine.UI.Image> ().sprite = normalSprite;
	}

	public void ChooseLine(){
		lineTool.GetComponent<UnityEngine.UI.Image> ().sprite = chosenSprite;
		pencilTool.GetComponent<UnityEngine.UI.Image> ().sprite = normalSprite;
	}
}
