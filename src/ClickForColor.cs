/*
 * Makes each grid tile a drawing target for EditMode. With Pencil, a click that was not a drag
 * paints the tile and records one undo entry. With Line, a press starts a line at this tile, each
 * tile the pointer enters extends and re-previews it, and a release commits it. The scroll view is
 * turned off during a line so that pointer movement enters tiles instead of scrolling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickForColor : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerClickHandler {

    GameObject ScrollView;

    EditMode editScript;

    void Start(){
        editScript = GameObject.FindGameObjectWithTag("EditModeManager").GetComponent<EditMode>();
        ScrollView = GameObject.FindGameObjectWithTag("EditModeScrollView");
    }

    public void OnPointerClick(PointerEventData eventData) {//https://forum.unity3d.com/threads/ui-onpointerclick-vs-onpointerup.368208/
        if (editScript.currentTool == "Pencil" && !eventData.dragging) {
            // The action stores the tile's old color, so it has to be built before the next line
            // overwrites it.
            editScript.URManager.AddActionBundle(new EditMode.EditActionBundle(new EditMode.EditAction[] { new EditMode.EditAction(gameObject, GetComponent<Image>().color, editScript.currentColor) }));
            GetComponent<Image>().color = editScript.currentColor;
        }
    }

    public void OnPointerDown(PointerEventData eventData){
        if (editScript.currentTool == "Line") {
            ScrollView.GetComponent<ScrollRect>().enabled = false;
            editScript.LineDrawer.StartLine(gameObject);
            editScript.LineDrawer.Preview(editScript.currentColor);
        }
    }

    public void OnPointerEnter(PointerEventData eventData){
        // isStarted stays false unless a line press began on a tile, so stray hovers do not extend
        // anything.
        if (editScript.currentTool == "Line" && editScript.LineDrawer.isStarted) {
            editScript.LineDrawer.AddTile(gameObject);
            editScript.LineDrawer.Preview(editScript.currentColor);
        }
    }

    public void OnPointerUp(PointerEventData eventData){
        if (editScript.currentTool == "Line" && editScript.LineDrawer.isStarted) {
            editScript.LineDrawer.EndLine();
            // Scrolling comes back only when a started line ends.
            ScrollView.GetComponent<ScrollRect>().enabled = true;
        }
    }

}
