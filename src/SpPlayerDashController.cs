/*
 * Performs a dash that slices other players and bots the dash line crosses. Dash works out the end
 * point, then DashHitSearcher casts the line both ways to pair each collider's entry and exit
 * point. It sorts the target's vertices and the two cut points into a ring, splits the ring into
 * two polygons, and rebuilds meshes and colliders from them. A cut through a core turns the whole
 * target into two food pieces and kills it; otherwise the target keeps the larger piece and the
 * smaller one becomes food. The visible dash then plays out over ten Update frames while movement
 * is off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class SpPlayerDashController : Photon.MonoBehaviour{

	public GameObject playerFoodItem;
	public GameObject sliceLinePrefab;

	public bool isDashing;

	/// <summary>
	/// Dash end point in world space; set by Dash and approached each frame by Update while
	/// isDashing is true.
	/// </summary>
	private Vector2 dashTo;

	private Vector2 startPosition;
	private Vector2 hitStartPoint;
	private Vector2 hitEndPoint;
	private Vector2 hitMiddlePoint;

	/// <summary>
	/// Frames elapsed in the current dash; the dash ends when this reaches 10.
	/// </summary>
	private int frameCounter;
	/// <summary>
	/// Index of the current element of hitArrayForward, kept in step with the foreach below so it
	/// can also index hitArrayBackward.
	/// </summary>
	private int hitCounter;
	/// <summary>
	/// 1 when the dash ends inside the last collider hit going forward, else 0; it shifts the index
	/// used to find each hit's exit point in hitArrayBackward.
	/// </summary>
	private int ignoredNumber;

	private RaycastHit2D dashHit;
	/// <summary>
	/// Hits from start to end give each collider's entry point, and the hits from end to start
	/// below give its exit point.
	/// </summary>
	private RaycastHit2D[] hitArrayForward;
	private RaycastHit2D[] hitArrayBackward;

	private GameObject dashButton;

	private SpManagement spManager;

	void Start(){
		this.dashButton = GameObject.FindGameObjectWithTag ("DashButton");
		this.spManager = GameObject.FindWithTag ("SinglePlayerManager").GetComponent<SpManagement> ();
	}

	/// <summary>
	/// Example: distance 2, scale 1.5 and currentDirection (1, 0) put dashTo 3 units right of the
	/// centre of mass. Cutting happens at once from here; only the movement is spread over later
	/// frames.
	/// </summary>
	public void Dash(float distance){
		this.startPosition = GetComponent<Rigidbody2D> ().worldCenterOfMass;
		this.dashTo = new Vector2(GetComponent<Rigidbody2D> ().worldCenterOfMass.x, GetComponent<Rigidbody2D> ().worldCenterOfMass.y)
			+ GetComponent<SpMoveByKeys> ().currentDirection * distance * transform.localScale.x;
		SimpleDash ();
	}

	private void SimpleDash(){
		// Slicing runs before any movement, so targets are cut along the line from the dasher's
		// position at the moment of the dash.
		DashHitSearcher (this.startPosition, this.dashTo);
		NetworkDash (this.startPosition, this.dashTo);
	}

	private void DashHitSearcher(Vector2 dashFrom, Vector2 dashTo){
		// Layer mask 255 covers layers 0 to 7, and the depth range 0..0 keeps only colliders at z
		// 0, which leaves out the cores.
		this.hitArrayForward = Physics2D.LinecastAll (dashFrom, dashTo, 255, 0, 0);
		// Linecast results are sorted by distance from their own start, so the reverse cast lists
		// the same colliders in the opposite order.
		this.hitArrayBackward = Physics2D.LinecastAll (dashTo, dashFrom, 255, 0, 0);

		if (this.hitArrayForward.Length > 0) {
			// A collider that contains the dash end is not cut through, so it has no matching exit
			// hit.
			if (this.hitArrayForward [this.hitArrayForward.Length - 1].collider.OverlapPoint (dashTo)) {
				ignoredNumber = 1;
			} else {
				ignoredNumber = 0;
			}

			this.hitCounter = 0;
			foreach(RaycastHit2D hit in hitArrayForward){
				// Only colliders the dash passes fully through are cut; one containing dashTo is
				// left whole.
				if(!hitArrayForward[hitCounter].collider.OverlapPoint(dashTo)){
					if(hit.collider.tag == "Player" || hit.collider.tag == "Bot"){
						// Skips the dasher's own collider.
						if(hit.collider.gameObject != this.gameObject){
							//Setting Variables
							this.hitStartPoint = (hit.point - new Vector2 (hit.collider.transform.position.x, hit.collider.transform.position.y)) / hit.collider.transform.localScale.x;
							// The k-th forward hit pairs with the k-th backward hit counted from
							// the end. Example: 3 forward hits, ignoredNumber 0 and hitCounter 0
							// read hitArrayBackward[2].
							this.hitEndPoint = (this.hitArrayBackward [this.hitArrayForward.Length - 1 - ignoredNumber - this.hitCounter].point - 
								new Vector2 (hit.collider.transform.position.x, hit.collider.transform.position.y)) / hit.collider.transform.localScale.x;
							// Midpoint of the cut in local space; food pieces are pushed away from
							// it.
							this.hitMiddlePoint = (this.hitStartPoint + this.hitEndPoint) * 0.5f;

							//Check If The Cut Crosses The Core
							bool cutsThroughCore;
							// The depth range -1..-1 keeps only colliders at z -1, the cores: a
							// core between entry and exit means the cut goes through it, and the
							// target dies. Otherwise only the smaller piece breaks off.
							if(Physics2D.Linecast(hit.point, this.hitArrayBackward [this.hitArrayForward.Length - 1 - ignoredNumber - this.hitCounter].point, 255, -1, -1)){
								cutsThroughCore = true;
							} else {
								cutsThroughCore = false;
							}

							//Slice Object Into Two Halfs
							List<Vector3> ObjectVertices = PointsOrderer (hit.collider.gameObject, this.hitStartPoint, this.hitEndPoint);
							// Splits the ring at the two cut points into two polygons that share
							// the cut edge.
							List<Vector3> [] meshLists = MeshListCreator (ObjectVertices, this.hitStartPoint, this.hitEndPoint);
							List<Vector3> survivorMeshList = meshLists [0];
							List<Vector3> targetMeshList = meshLists [1];

							List<Vector2> survivorPath = PathCreator (survivorMeshList);
							List<Vector2> targetPath = PathCreator (targetMeshList);

							List<int> survivorTriangles = TrianglesCreator (survivorMeshList);
							List<int> targetTriangles = TrianglesCreator (targetMeshList);

							//Distribute mass on each new object
							if(cutsThroughCore){
								float survivorMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass 
									* SuperficieIrregularPolygon(survivorMeshList.ToArray()) / (SuperficieIrregularPolygon(survivorMeshList.ToArray()) + SuperficieIrregularPolygon(targetMeshList.ToArray()));
								float targetMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - survivorMass;

								//Slice in two edible parts and kill the hit object
								EdiblePartCreator(survivorMass, survivorMeshList.ToArray(), survivorPath.ToArray(), survivorTriangles.ToArray(), hit.collider.transform.position, hit.collider.transform.localScale, this.hitMiddlePoint);
								EdiblePartCreator(targetMass, targetMeshList.ToArray(), targetPath.ToArray(), targetTriangles.ToArray(), hit.collider.transform.position, hit.collider.transform.localScale, this.hitMiddlePoint);

								// A kill by the player resets the dash cooldown on the dash
								// button.
								if (this.tag == "Player") {
									this.dashButton.GetComponent<Dasher> ().ResetDashCooldown ();
								} 
								if (hit.collider.tag == "Bot") {
									this.spManager.KilledBot ();
								}
								hit.collider.gameObject.GetComponent<SpPlayerFunctions> ().Death ();
							}else if(SuperficieIrregularPolygon(survivorMeshList.ToArray())>SuperficieIrregularPolygon(targetMeshList.ToArray())){
								float survivorMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass 
									* SuperficieIrregularPolygon(survivorMeshList.ToArray()) / (SuperficieIrregularPolygon(survivorMeshList.ToArray()) + SuperficieIrregularPolygon(targetMeshList.ToArray()));
								float targetMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - survivorMass;

								//Hit Part Stays, Other Part Result on an Edible Part with some mass reduction
								hit.collider.gameObject.GetComponent<SpPlayerDashController>().MeshSplitter(survivorMass, survivorMeshList.ToArray(), survivorPath.ToArray(), survivorTriangles.ToArray());
								EdiblePartCreator(targetMass, targetMeshList.ToArray(), targetPath.ToArray(), targetTriangles.ToArray(), hit.collider.transform.position, hit.collider.transform.localScale, this.hitMiddlePoint);
							}else{
								// Here the target list is the larger one, so it stays and the
								// survivor list becomes the food: the roles are swapped.
								float survivorMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass 
									* SuperficieIrregularPolygon(targetMeshList.ToArray()) / (SuperficieIrregularPolygon(targetMeshList.ToArray()) + SuperficieIrregularPolygon(survivorMeshList.ToArray()));
								float targetMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - survivorMass;

								//Hit Part Stays, Other Part Result on an Edible Part with some mass reduction
								hit.collider.gameObject.GetComponent<SpPlayerDashController>().MeshSplitter(survivorMass, targetMeshList.ToArray(), targetPath.ToArray(), targetTriangles.ToArray());
								EdiblePartCreator(targetMass, survivorMeshList.ToArray(), survivorPath.ToArray(), survivorTriangles.ToArray(), hit.collider.transform.position, hit.collider.transform.localScale, this.hitMiddlePoint);
							}
						}
					}
				}
				// Advanced for every hit, skipped or not, so it always matches the foreach
				// position.
				this.hitCounter++;
			}	
		}
	}

	/// <summary>
	/// Sorts by signed angle from the +x axis, from +180 down to -180: Angle gives the size and the
	/// z of the cross product gives the sign. Example: (0, 1) keys 90 and (0, -1) keys -90, so the
	/// ring runs clockwise. A point at the origin keys 0.
	/// </summary>
	private List<Vector3> PointsOrderer(GameObject meshToCut, Vector2 enterPoint, Vector2 exitPoint){
		List<Vector3> newList = new List<Vector3> ();
		//Add All the Points to a Mesh Vector List, then Add the Collider Points
		foreach(Vector3 point in meshToCut.GetComponent<MeshFilter>().mesh.vertices){
			newList.Add (point);
		}
		newList.Add (enterPoint);

		newList.Add (exitPoint);

		newList = newList.OrderByDescending (point => Vector3.Angle(Vector3.right, point) * Vector3.Cross
			(Vector3.right, point).normalized.z).ToList();

		return newList;
	}

	/// <summary>
	/// Same ordering for the mesh vertices alone, measured on the vector from each vertex to the
	/// rigidbody's centre of mass instead of from the origin.
	/// </summary>
	public List<Vector3> BasicPointsOrderer(GameObject meshToCut){
		List<Vector3> newList = new List<Vector3> ();
		//Add All the Points to a Mesh Vector List
		foreach(Vector3 point in meshToCut.GetComponent<MeshFilter>().mesh.vertices){
			newList.Add (point);
		}

		newList = newList.OrderByDescending (point => Vector3.Angle(Vector3.right, ((Vector3)meshToCut.GetComponent<Rigidbody2D>().centerOfMass - point))
			* Vector3.Cross(Vector3.right, ((Vector3)meshToCut.GetComponent<Rigidbody2D>().centerOfMass - point)).normalized.z).ToList();

		return newList;
	}

	/// <summary>
	/// Walks the sorted ring with a flag that flips at each cut point. Points before the first flip
	/// and after the second go to one list, and points between them go to the other. Each cut point
	/// goes into both lists. Unity's Vector2 equality tolerates tiny float differences.
	/// </summary>
	private List<Vector3>[] MeshListCreator(List<Vector3> points, Vector2 enterPoint, Vector2 exitPoint){
		List<Vector3> targetMeshList = new List<Vector3> ();
		List<Vector3> survivorMeshList = new List<Vector3> ();

		bool survivor = true;

		for (int i = 0; i < points.Count; i++) {
			if (new Vector2(points[i].x, points[i].y) == enterPoint || new Vector2(points[i].x, points[i].y) == exitPoint) {
				survivorMeshList.Add (points [i]);

				targetMeshList.Add (points [i]);

				survivor = (!survivor);
			}else if (survivor) {
				survivorMeshList.Add (points [i]);
			} else {
				targetMeshList.Add (points [i]);
			}
		}

		// Index 0 holds the points outside the cut points, before the first and after the second,
		// and index 1 the run between them.
		return new List<Vector3>[] { survivorMeshList, targetMeshList };
	}

	public List<Vector3> MeshListCreatorNoPoints(List<Vector3> points){
		List<Vector3> newMeshList = new List<Vector3> ();

		for (int i = 0; i < points.Count; i++) {
			newMeshList.Add (points [i]);
		}

		return newMeshList;
	}

	public List<Vector2> PathCreator(List<Vector3> points){
		List<Vector2> path = new List<Vector2> ();
		foreach(Vector3 point in points){
			path.Add (point);
		}

		return path;
	}

	/// <summary>
	/// Fans triangles out from vertex 0. Example: 5 points give (0,1,2), (0,2,3), (0,3,4); fewer
	/// than 3 points give none. The fan fills the polygon when the points are in ring order and
	/// every fan triangle lies inside it.
	/// </summary>
	public List<int> TrianglesCreator(List<Vector3> points){
		List<int> newTriangles = new List<int> ();
		for (int i = 0; i < points.Count-2; i++) {
			newTriangles.Add(0);
			newTriangles.Add(i+1);
			newTriangles.Add(i+2);
		}
		return newTriangles;
	}

	/// <summary>
	/// Called on the target by another dasher's DashHitSearcher to shrink this object to the piece
	/// it keeps.
	/// </summary>
	private void MeshSplitter(float mass, Vector3[] meshList, Vector2[] path, int[] triangles){
		GetComponent<Rigidbody2D> ().mass = mass;
		CreateMesh (this.gameObject, meshList, path, triangles);
	}

	/// <summary>
	/// UVs are local xy shifted by 0.5, so a mesh spanning -0.5..0.5 maps onto 0..1 of the texture.
	/// </summary>
	public void CreateMesh(GameObject playerToCreate, Vector3[] meshList, Vector2[] path, int[] triangles){
		List<Vector2> UvPoints = new List<Vector2> ();
		foreach (Vector3 point in meshList) {
			Vector2 newPoint = point;
			newPoint += new Vector2 (0.5f, 0.5f);
			UvPoints.Add (newPoint);
		}

		// Clearing first drops the old triangles, which could index past the new, shorter vertex
		// list.
		playerToCreate.GetComponent<MeshFilter> ().mesh.Clear ();
		playerToCreate.GetComponent<MeshFilter>().mesh.SetVertices(meshList.ToList());
		playerToCreate.GetComponent<MeshFilter>().mesh.SetTriangles(triangles, 0);
		playerToCreate.GetComponent<PolygonCollider2D>().points = path;
		// Normals and UVs are set before TangentSolver because it reads both.
		playerToCreate.GetComponent<MeshFilter>().mesh.RecalculateNormals();
		playerToCreate.GetComponent<MeshFilter> ().mesh.uv = UvPoints.ToArray();
		TangentSolver (playerToCreate.GetComponent<MeshFilter> ().mesh);
	}

	private void EdiblePartCreator(float mass, Vector3[] meshList, Vector2[] path, int[] triangles, Vector3 baseObjectPos, Vector3 baseObjectScale, Vector2 hitMiddle){
		// Spawned away from play, then placed on the cut object with a z offset of 9 and the same
		// scale, so the local-space piece appears where it was cut.
		GameObject edibleItem = Instantiate (this.playerFoodItem, new Vector3 (1000,1000,0), Quaternion.identity);
		edibleItem.transform.position = baseObjectPos + new Vector3 (0, 0, 9);
		edibleItem.transform.localScale = baseObjectScale;

		edibleItem.GetComponent<MeshFilter> ().mesh.Clear ();
		edibleItem.GetComponent<MeshFilter>().mesh.SetVertices(meshList.ToList());
		edibleItem.GetComponent<MeshFilter>().mesh.SetTriangles(triangles, 0);
		edibleItem.GetComponent<PolygonCollider2D>().points = path;
		edibleItem.GetComponent<MeshFilter>().mesh.RecalculateNormals();
		edibleItem.GetComponent<Rigidbody2D>().mass = mass;

		// Pushes the piece from the cut's midpoint towards its vertex average, at a speed of 50
		// times its mass. Example: centroid (0.3, 0), midpoint (0, 0) and mass 2 give velocity
		// (100, 0).
		Vector2 centroid = Vector2.zero;
		foreach (Vector3 point in meshList)
			centroid += (Vector2)point;
		centroid /= meshList.Length;
		edibleItem.GetComponent<Rigidbody2D> ().velocity = (50 * (centroid-hitMiddle).normalized)*mass;
	}
		
	/// <summary>
	/// Covers 30% of the remaining way each frame, so after the 10 dash frames about 0.7^10,
	/// roughly 3%, of the distance is left. Movement input then comes back on.
	/// </summary>
	void Update(){
		if (isDashing) {
			transform.position = Vector2.Lerp(transform.position, this.dashTo, 0.3f);
			this.frameCounter++;
		}
		if (this.frameCounter >= 10) {
			GetComponent<SpMoveByKeys> ().canMove = true;
			this.frameCounter = 0;
			this.isDashing = false;
		}
	}

	/// <summary>
	/// Starts the visible dash: plays the sound, sets isDashing for Update, turns input off until
	/// Update ends the dash, and draws a slice line between the two points.
	/// </summary>
	private void NetworkDash(Vector2 start, Vector2 finish){
		GetComponent<AudioManager> ().AudioDash ();
		this.isDashing = true;
		GetComponent<SpMoveByKeys> ().canMove = false;
		GameObject sliceLine = Instantiate (this.sliceLinePrefab, new Vector3 (1000, 1000, 1), Quaternion.identity);
		sliceLine.GetComponent<LineManager> ().SetVertices (start, finish);
	}

	//Formula For Calculating Irregular Polygon Area: http://www.mathopenref.com/coordpolygonarea2.html
	private float SuperficieIrregularPolygon(Vector3[] list)
	{
		// Shoelace formula on x and y, wrapping the last point back to the first; the absolute
		// value makes the winding direction irrelevant. Example: the square
		// (0,0),(1,0),(1,1),(0,1) sums 0+1+1+0 = 2, which halves to an area of 1.
		float area = 0;

		for (int i=0; i<list.Length; i++)
		{
			if (i!=list.Length-1)
			{
				var forwardProduct = list[i].x*list[i+1].y;
				var backwardProduct = list[i+1].x*list[i].y;

				area += forwardProduct-backwardProduct;
			}else{
				var forwardProduct = list[i].x*list[0].y;
				var backwardProduct = list[0].x*list[i].y;

				area += forwardProduct-backwardProduct;
			}
		}

		area *= 0.5f;

		return Mathf.Abs(area);
	}

	/// <summary>
	/// Builds per-vertex tangents from triangles and UVs. Each triangle adds its UV-aligned
	/// directions to its three vertices, then each vertex tangent is made perpendicular to that
	/// vertex's normal.
	/// </summary>
	void TangentSolver(Mesh theMesh) {


		int vertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] uv = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;
		Vector4[] tangents = new Vector4[vertexCount];
		Vector3[] tan1 = new Vector3[vertexCount];
		Vector3[] tan2 = new Vector3[vertexCount];
		int tri = 0;

		for (int i = 0; i < (triangleCount); i++)
		{

			int i1 = triangles[tri];
			int i2 = triangles[tri + 1];
			int i3 = triangles[tri + 2];

			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];

			Vector2 w1 = uv[i1];
			Vector2 w2 = uv[i2];
			Vector2 w3 = uv[i3];

			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;

			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;

			// Inverse of the triangle's UV determinant; it turns the position edges into the s and
			// t directions.
			float r = (float)(1.0 / (s1 * t2 - s2 * t1));
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;

			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;

			tri += 3;

		}

		for (int i = 0; i < vertexCount; ++i)
		{
			Vector3 n = normals[i];
			Vector3 t = tan1[i];

			Vector3.OrthoNormalize(ref n, ref t);

			tangents[i].x = t.x;
			tangents[i].y = t.y;
			tangents[i].z = t.z;

			// w holds the handedness: -1 when normal × tangent points against the accumulated t
			// direction.
			tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) < 0.0f) ? -1.0f : 1.0f;
		}

		theMesh.tangents = tangents;
	}

}
