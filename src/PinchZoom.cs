/*
 * Turns a two-finger pinch into zoom of this UI object and turns scrolling back on when fewer or
 * more than two fingers touch. During a pinch, the previous-frame midpoint of the touches, in
 * viewport coordinates, sets the pivot and anchored position, and the scale is clamped to 1–3.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinchZoom : MonoBehaviour
{
    public float perspectiveZoomSpeed;
    public float fullScreenThreshold;
    public ScrollRect scroller;

    void Update()
    {
        if (Input.touchCount == 2)
        {
            // Scrolling stays off during the pinch so that moving the fingers zooms without also
            // dragging the content.
            scroller.vertical = false;
            scroller.horizontal = false;
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // A shrinking finger distance gives a positive diff and so a smaller scale. For
            // example, fingers moving from 100 to 110 px apart give -10, and with speed 0.01 a
            // scale of 1 becomes 1.1.
            transform.localScale += transform.localScale * -deltaMagnitudeDiff * perspectiveZoomSpeed;
            

            GetComponent<RectTransform>().pivot = Camera.main.ScreenToViewportPoint(new Vector2((touchZeroPrevPos.x+ touchOnePrevPos.x)/2f, (touchZeroPrevPos.y+ touchOnePrevPos.y)/2f));
            
            GetComponent<RectTransform>().anchoredPosition = (Vector2)Camera.main.ScreenToViewportPoint(new Vector2((touchZeroPrevPos.x + touchOnePrevPos.x) / 2f, (touchZeroPrevPos.y + touchOnePrevPos.y) / 2f)) - new Vector2(0.5f,0.5f);
            // Only x is checked, and both bounds reset x and y together while keeping z at 1.
            if (transform.localScale.x > 3f)
            {
                transform.localScale = new Vector3(3f, 3f, 1f);
            }
            else if (transform.localScale.x < 1f)
            {
                transform.localScale = Vector3.one;
            }

        }
        else
        {
            scroller.vertical = true;
            scroller.horizontal = true;
            // Below the threshold, the pivot goes back to the centre, so the next pinch starts
            // from a centred object.
            if (transform.localScale.x < fullScreenThreshold)
            {
                GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            }
        }

    }
}
