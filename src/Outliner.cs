/*
 * Draws four short line segments that travel around a slightly enlarged copy of the object's
 * polygon collider outline. Start creates four child copies of the OutLine prefab and caches their
 * LineRenderers. Update rebuilds a densified outline from the collider's first path, then every
 * refreshFreq frames advances one shared index and sets both positions of each renderer. The four
 * segments keep a fixed spacing around the outline and are white for the locally owned non-bot
 * object, red otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class Outliner : Photon.MonoBehaviour {
    
    public GameObject OutLine;
    /// <summary>
    /// Frames between steps; must be nonzero, since Update takes counter modulo it.
    /// </summary>
    public int refreshFreq;

    // Utilities
    private Vector2[] currentPath;
    private Vector2[] currentTweakedPath;
    private GameObject currentOutline;
    private GameObject currentOutline2;
    private GameObject currentOutline3;
    private GameObject currentOutline4;
    /// <summary>
    /// Index of the first renderer's start point in currentTweakedPath; wraps to 0 past the end.
    /// </summary>
    private int currentPathIndex;
    private int counter;
    private LineRenderer currentLineRenderer;
    private LineRenderer currentLineRenderer2;
    private LineRenderer currentLineRenderer3;
    private LineRenderer currentLineRenderer4;
    private Color randColor;
	
    void Start() {
        // Each copy is parented to this transform so it moves with the object.
        currentOutline = Instantiate(OutLine, transform.position, Quaternion.identity);
        currentOutline.transform.parent = transform;

        currentLineRenderer = currentOutline.GetComponent<LineRenderer>();
        
        currentOutline2 = Instantiate(OutLine, transform.position, Quaternion.identity);
        currentOutline2.transform.parent = transform;

        currentLineRenderer2 = currentOutline2.GetComponent<LineRenderer>();
        
        currentOutline3 = Instantiate(OutLine, transform.position, Quaternion.identity);
        currentOutline3.transform.parent = transform;

        currentLineRenderer3 = currentOutline3.GetComponent<LineRenderer>();
        
        currentOutline4 = Instantiate(OutLine, transform.position, Quaternion.identity);
        currentOutline4.transform.parent = transform;

        currentLineRenderer4 = currentOutline4.GetComponent<LineRenderer>();
    }

    void Update() {
        if (currentPath == null || GetComponent<PolygonCollider2D>().GetPath(0) != currentPath) {
            currentPath = GetComponent<PolygonCollider2D>().GetPath(0);
            List<Vector2> tweakedPath = new List<Vector2>();

            foreach (Vector2 v in currentPath) {
                // Scaling each vertex by 1.05 pushes it 5% outward from the collider's local
                // origin, e.g. (2, -1) becomes (2.1, -1.05).
                tweakedPath.Add(new Vector2(v.x + v.x * 0.05f, v.y + v.y * 0.05f)); // comment the 0.05f to remove tweak
            }
            
            // Repeating the first vertex closes the loop, so the subdivision also fills the edge
            // from the last vertex back to the first.
            tweakedPath.Add(new Vector2(
                currentPath[0].x + currentPath[0].x * 0.05f, currentPath[0].y + currentPath[0].y * 0.05f));
            
            // Three passes turn n vertices into 8n points, e.g. a square's 5 closed points become
            // 9, 17, then 32.
            currentTweakedPath = ConstructFullPath(tweakedPath.ToArray(), 3);
        }

        if (counter % refreshFreq == 0) {
            currentLineRenderer.SetPosition(0, currentTweakedPath[currentPathIndex]);
            // The spacing Length / currentPath.Length is 8n / n = 8, one original edge's worth of
            // points, so for a square the four segments sit one per side; the modulo wraps indices
            // past the end.
            currentLineRenderer2.SetPosition(0, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length)) % currentTweakedPath.Length]);
            currentLineRenderer3.SetPosition(0, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length) * 2) % currentTweakedPath.Length]);
            currentLineRenderer4.SetPosition(0, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length) * 3) % currentTweakedPath.Length]);
            currentPathIndex++;
            if (currentPathIndex > currentTweakedPath.Length - 1) {
                currentPathIndex = 0;
            }
            // Position 1 is the point after the step, so each renderer spans exactly one pair of
            // neighbouring points.
            currentLineRenderer.SetPosition(1, currentTweakedPath[currentPathIndex]);
            currentLineRenderer2.SetPosition(1, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length)) % currentTweakedPath.Length]);
            currentLineRenderer3.SetPosition(1, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length) * 2) % currentTweakedPath.Length]);
            currentLineRenderer4.SetPosition(1, currentTweakedPath[(currentPathIndex + Mathf.FloorToInt(currentTweakedPath.Length / currentPath.Length) * 3) % currentTweakedPath.Length]);
            // White marks the object this client owns unless it is tagged as a bot; every other
            // case is red.
            if (photonView.isMine && gameObject.tag != "Bot") {
                currentLineRenderer.SetColors(Color.white, Color.white);
                currentLineRenderer2.SetColors(Color.white, Color.white);
                currentLineRenderer3.SetColors(Color.white, Color.white);
                currentLineRenderer4.SetColors(Color.white, Color.white);
            }
            else {
                currentLineRenderer.SetColors(Color.red, Color.red);
                currentLineRenderer2.SetColors(Color.red, Color.red);
                currentLineRenderer3.SetColors(Color.red, Color.red);
                currentLineRenderer4.SetColors(Color.red, Color.red);
            }
        }
        counter++;
    }
    
    /// <summary>
    /// Each pass keeps every point but the last and inserts a midpoint after it, doubling the
    /// segment count. All passes but the final one re-append the first point so the next pass still
    /// sees a closed loop. The final pass leaves it off, so the result has no duplicate end point
    /// and callers wrap by index. With iterationsNumber zero the result is empty.
    /// </summary>
    Vector2[] ConstructFullPath(Vector2[] shortPath, int iterationsNumber) {
        List<Vector2> fullPath = new List<Vector2>();

        for (; iterationsNumber > 0; iterationsNumber--) {
            fullPath.Clear();

            for (int i = 0; i < shortPath.Length - 1; i++) {
                fullPath.Add(shortPath[i]);
                fullPath.Add(new Vector2((shortPath[i].x + shortPath[i + 1].x) / 2f, (shortPath[i].y + shortPath[i + 1].y) / 2f));    
            }

            if (iterationsNumber > 1) {
                fullPath.Add(shortPath[0]);
            }

            shortPath = fullPath.ToArray();
        }

        return fullPath.ToArray();
    }
}
