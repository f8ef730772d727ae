/*
 * Makes a swatch pick the drawing color: a click that was not a drag copies its Image color into
 * EditMode and moves the red outline to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorSetter : MonoBehaviour, IPointerClickHandler{

    EditMode editScript;

    void Start(){
        editScript = GameObject.FindGameObjectWithTag("EditModeManager").GetComponent<EditMode>();
    }

    public void OnPointerClick(PointerEventData eventData){
        if(!eventData.dragging){
            editScript.currentColor = GetComponent<Image>().color;
            editScript.SetCurrentColorObject(gameObject);
        }
    }
}
