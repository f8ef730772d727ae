/*
 * Draws a two-point line at depth 1 that narrows every physics step and destroys itself after 15
 * steps.
 */
using UnityEngine;

public class LineManager : Photon.MonoBehaviour {

private float widthCounter = 15.0f;

public void SetVertices(Vector2 startPosition, Vector2 endPosition)   {
    GetComponent<LineRenderer>().SetPosition(0,new Vector3(startPosition.x,startPosition.y,1));
    GetComponent<LineRenderer>().SetPosition(1,new Vector3(endPosition.x,endPosition.y,1));
}

void FixedUpdate()  {
    widthCounter--;
    if (widthCounter <= 0) {
        Destroy(gameObject);
    } else {
        // The start is always 0.5 wider than the end, e.g. 14.5 and 14 on the first step.
        GetComponent<LineRenderer>().SetWidth(0.5f + widthCounter,widthCounter);
    }

}
}
