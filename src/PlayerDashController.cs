using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerDashController : Photon.MonoBehaviour
{

    public PhotonView playerView;
    public GameObject playerFoodItem;
    public GameObject sliceLinePrefab;

    //bool mientras que hace el dash
    public bool isDashing;
    //lugar al cual hace el dash
    private Vector2 dashTo;
    private Vector2 startPosition;
    //punto donde empieza a cortar y donde termina
    private Vector2 hitStartPoint;
    private Vector2 hitEndPoint;
    private Vector2 hitMiddlePoint;
    private int frameCounter;
    private int hitCounter;
    private int ignoredNumber;

    //raycast al que le pega
    RaycastHit2D dashHit;
    RaycastHit2D[] hitArrayForward;
    RaycastHit2D[] hitArrayBackward;
    GameObject dashButton;
    //inicializador
    private void Start()
    {
        // Found once by tag; null if no object has the tag at start.
        dashButton = GameObject.FindGameObjectWithTag("DashButton");
    }

    public void Dash(float distance)
    {
        startPosition = GetComponent<Rigidbody2D>().worldCenterOfMass;
        // Distance grows with the player's x scale. Centre (2,3), direction (1,0), distance 5 and
        // scale 2 give (12,3).
        dashTo = new Vector2(GetComponent<Rigidbody2D>().worldCenterOfMass.x, GetComponent<Rigidbody2D>().worldCenterOfMass.y) + GetComponent<MoveByKeys>().currentDirection * distance * transform.localScale.x;

        SimpleDash();
        // Hit search and movement are separate RPCs, both built from the startPosition and dashTo
        // computed here.
        photonView.RPC("NetworkDash", PhotonTargets.AllViaServer, startPosition, dashTo);
    }

    //Aquí se revisa que objetos van a hacer atravesados
    void SimpleDash()
    {
        photonView.RPC("DashHitSearcher", PhotonTargets.AllViaServer, startPosition, dashTo);
    }

    [PunRPC]
    void DashHitSearcher(Vector2 dashFrom, Vector2 dashTo)
    {
        hitArrayForward = Physics2D.LinecastAll(dashFrom, dashTo);
        hitArrayBackward = Physics2D.LinecastAll(dashTo, dashFrom);

        if (hitArrayForward.Length > 0)
        {
            if (hitArrayForward[hitArrayForward.Length - 1].collider.OverlapPoint(dashTo))
            {
                ignoredNumber = 1;
            }
            else
            {
                ignoredNumber = 0;
            }
            hitCounter = 0;
            foreach (RaycastHit2D hit in hitArrayForward)
            {
                // A collider that contains the dash end point is not cut; the dash must pass fully
                // through.
                if (hitArrayForward[hitCounter].collider.OverlapPoint(dashTo) == false)
                {
                    //Split function that cuts the object in two
                    if (hit.collider.tag == "Player" || hit.collider.tag == "Bot")
                    {

                        // DashHitSearcher runs on every client, so only the owner of the hit
                        // object sends the cut RPCs. Without this each client would split it once.
                        if (hit.collider.gameObject.GetPhotonView().isMine)
                        {
                            if (hit.collider.gameObject != gameObject)
                            {
                                // Undoes only position and x scale, so the result matches mesh
                                // space only for unrotated, uniformly scaled objects. A hit at
                                // (7,4) on an object at (5,4) with scale 2 gives (1,0).
                                hitStartPoint = (hit.point - new Vector2(hit.collider.transform.position.x, hit.collider.transform.position.y)) / hit.collider.transform.localScale.x;
                                // Assumes hitArrayBackward holds the same colliders as
                                // hitArrayForward in reverse order. ignoredNumber shifts that
                                // mirrored index by one when the last forward collider contains
                                // dashTo.
                                hitEndPoint = (hitArrayBackward[hitArrayForward.Length - 1 - ignoredNumber - hitCounter].point - new Vector2(hit.collider.transform.position.x, hit.collider.transform.position.y)) / hit.collider.transform.localScale.x;
                                hitMiddlePoint = (hitStartPoint + hitEndPoint) * 0.5f;
                                bool cutsThroughCore = false;


                                // Any collider on the segment between entry and exit marks a core
                                // cut.
                                if (Physics2D.Linecast(hit.point, hitArrayBackward[hitArrayForward.Length - 1 - ignoredNumber - hitCounter].point))
                                {
                                    cutsThroughCore = true;
                                }
                                else
                                {
                                    cutsThroughCore = false;
                                }
                                //PointsOrderer creates a list of the object's points in the following way: 
                                //starting at the right middle point and ordering in the clockwise way 
                                List<Vector3> pointsOrderedList = PointsOrderer(hit.collider.gameObject, hitStartPoint, hitEndPoint);





                                //PointsToCutCreator takes the ordered list of the original points and returns two new lists
                                //the first one, a list of all the original points associated separated by the cut line
                                //the second one, a list with the points of one of the meshes that are created after the cut
                                List<Vector3>[] meshListCreatorReturns = MeshListCreator(pointsOrderedList, hitStartPoint, hitEndPoint);
                                List<Vector3> ediblePartMeshList = meshListCreatorReturns[0];
                                List<Vector3> residueMeshList = meshListCreatorReturns[1];






                                //PathCreator takes a list of the object's mesh points and transforms them into a new list of Vector2 to create the collision edge
                                List<Vector2> ediblePartMeshEdgeList = PathCreator(ediblePartMeshList);
                                List<Vector2> residueMeshEdgeList = PathCreator(residueMeshList);




                                //TriangleCreator creates the triangles of the specific mesh 
                                List<int> ediblePartTriangles = TrianglesCreator(ediblePartMeshList);
                                List<int> residueTriangles = TrianglesCreator(residueMeshList);


                                // On a core cut both halves become loose pieces and the object
                                // dies. Otherwise the larger area stays on the object through
                                // MeshSplitter and the smaller piece is spawned.
                                if (cutsThroughCore)
                                {

                                    // Mass is split by area share. Mass 10 with areas 3 and 1
                                    // gives 7.5 and 2.5. If both areas are 0 the share is NaN.
                                    float ediblePartMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass * (SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) / (SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) + SuperficieIrregularPolygon(residueMeshList.ToArray())));
                                    float residueMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - ediblePartMass;

                                    // Sent to All on the hit object's view, so every client spawns
                                    // its own copy of the piece locally.
                                    hit.collider.gameObject.GetPhotonView().RPC("EdiblePartCreator", PhotonTargets.All, ediblePartMass, ediblePartMeshList.ToArray(), ediblePartMeshEdgeList.ToArray(),ediblePartTriangles.ToArray(),
                                                                                hit.collider.transform.position, hit.collider.transform.localScale, hitMiddlePoint);
                                    hit.collider.gameObject.GetPhotonView().RPC("EdiblePartCreator", PhotonTargets.All, residueMass, residueMeshList.ToArray(), residueMeshEdgeList.ToArray(),residueTriangles.ToArray(),
                                                                                hit.collider.transform.position, hit.collider.transform.localScale, hitMiddlePoint);
                                    hit.collider.gameObject.GetPhotonView().RPC("Death", PhotonTargets.All);
                                }
                                else if(SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) > SuperficieIrregularPolygon(residueMeshList.ToArray()))
                                {
                                    float ediblePartMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass * (SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) / (SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) + SuperficieIrregularPolygon(residueMeshList.ToArray())));
                                    float residueMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - ediblePartMass;
                                    //MeshSplitter takes the list of points of the original object, the mesh list of the object and the
                                    //mesh list of the piece to cut and creates the new object and the new piece
                                    hit.collider.gameObject.GetPhotonView().RPC("MeshSplitter", PhotonTargets.All, ediblePartMass, ediblePartMeshList.ToArray(), ediblePartMeshEdgeList.ToArray(),ediblePartTriangles.ToArray());
                                    hit.collider.gameObject.GetPhotonView().RPC("EdiblePartCreator", PhotonTargets.All, residueMass, residueMeshList.ToArray(), residueMeshEdgeList.ToArray(),residueTriangles.ToArray(),
                                                                                hit.collider.transform.position, hit.collider.transform.localScale, hitMiddlePoint);
                                }
                                else
                                {
                                    float residueMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass * ( SuperficieIrregularPolygon(residueMeshList.ToArray()) / (SuperficieIrregularPolygon(residueMeshList.ToArray()) + SuperficieIrregularPolygon(ediblePartMeshList.ToArray()) ));
                                    float ediblePartMass = hit.collider.gameObject.GetComponent<Rigidbody2D>().mass - residueMass;
                                    //MeshSplitter takes the list of points of the original object, the mesh list of the object and the
                                    //mesh list of the piece to cut and creates the new object and the new piece
                                    hit.collider.gameObject.GetPhotonView().RPC("MeshSplitter", PhotonTargets.All, residueMass, residueMeshList.ToArray(), residueMeshEdgeList.ToArray(),residueTriangles.ToArray());
                                    hit.collider.gameObject.GetPhotonView().RPC("EdiblePartCreator", PhotonTargets.All, ediblePartMass, ediblePartMeshList.ToArray(), ediblePartMeshEdgeList.ToArray(),ediblePartTriangles.ToArray(),
                                                                                hit.collider.transform.position, hit.collider.transform.localScale, hitMiddlePoint);

                                }
                            }
                        }
                    }
                }
                hitCounter++;
            }
        }
    }

    //This function gets the points from the original mesh and gives a odered list based on a 
    //clockwise order starting from the middle right point and the points where the raycast had collided into
    private List<Vector3> PointsOrderer(GameObject meshToCut, Vector2 enterPoint, Vector2 exitPoint)
    {
        List<Vector3> tempMeshList = new List<Vector3>();
        //adding original mesh
        foreach (Vector3 item in meshToCut.GetComponent<MeshFilter>().mesh.vertices)
        {
            tempMeshList.Add(item);
        }

        //adding first collition point
        tempMeshList.Add(enterPoint);

        //adding second collition point
        tempMeshList.Add(exitPoint);

        //ordering the whole list in clockwise way with respect to the x and y globals axes
        //http://answers.unity3d.com/questions/453496/sorting-a-list-of-vertices-in-clockwise-order.html
        tempMeshList = tempMeshList.OrderByDescending((point) => Vector3.Angle(Vector3.right, point) * Vector3.Cross(Vector3.right, point).normalized.z).ToList();

        return tempMeshList;
    }

    //This function returns a new ordered list based on the center of mass of the object
    public List<Vector3> BasicPointsOrderer(GameObject meshToCut)
    {
        List<Vector3> tempMeshList = new List<Vector3>();
        foreach (Vector3 item in meshToCut.GetComponent<MeshFilter>().mesh.vertices)
        {
            tempMeshList.Add(item);
        }
        // Angles are taken on the vector from each point to the centre of mass, not from the
        // origin.
        tempMeshList = tempMeshList.OrderByDescending((point) => Vector3.Angle(Vector3.right, ((Vector3)meshToCut.GetComponent<Rigidbody2D>().centerOfMass - point)) * Vector3.Cross(Vector3.right, ((Vector3)meshToCut.GetComponent<Rigidbody2D>().centerOfMass - point)).normalized.z).ToList();
        return tempMeshList;
    }

    //This function gets a list of points and returns
    //a list of two lists in which the first is the vertices of one of the meshes after the cut
    //the second is the vertices of the other mesh after the cut
    //both lists are order
    private List<Vector3>[] MeshListCreator(List<Vector3> points, Vector2 enterPoint, Vector2 exitPoint)
    {

        List<Vector3> firstMeshList = new List<Vector3>();
        List<Vector3> secondMeshList = new List<Vector3>();
        bool agregar = true;

        //creando lista 1 (Que quede la primera)
        for (int i = 0; i < points.Count; i++)
        {
            // Exact equality works because the cut points were inserted unchanged. Each match
            // flips the target list, and both cut points go into both lists so the pieces share
            // the cut edge. A, enter, B, C, exit, D gives second = A, enter, exit, D and first =
            // enter, B, C, exit. A mesh vertex equal to a cut point also flips the list.
            if ((new Vector2(points[i].x, points[i].y) == enterPoint) || (new Vector2(points[i].x, points[i].y) == exitPoint))
            {
                secondMeshList.Add(points[i]);
                firstMeshList.Add(points[i]);
                agregar = !agregar;
            }
            else
            {
                if (agregar)
                {
                    secondMeshList.Add(points[i]);
                }
                else
                {
                    firstMeshList.Add(points[i]);
                }
            }
        }

        //return list of two lists
        return new List<Vector3>[2] { secondMeshList, firstMeshList };
    }

    public List<Vector3> MeshListCreatorNoPoints(List<Vector3> points)
    {

        List<Vector3> firstMeshList = new List<Vector3>();

        //creando lista 1 (Que quede la primera)
        for (int i = 0; i < points.Count; i++)
        {
            firstMeshList.Add(points[i]);
        }

        //return lista
        return firstMeshList;
    }

    //PathCreator returns a list of Vector2 from a list of Vector3
    public List<Vector2> PathCreator(List<Vector3> points)
    {
        List<Vector2> edges = new List<Vector2>();
        foreach (Vector3 item in points)
        {
            edges.Add(item);
        }
        return edges;
    }

    //TrianglesCreator returns the vertices that compose the triangles based on a 
    //convex structure starting from the 0th vertice (out of the ordered points list)
    public List<int> TrianglesCreator(List<Vector3> points)
    {
        List<int> triangles = new List<int>();
        // Fan from vertex 0: n ordered points give n-2 triangles, which covers the polygon only
        // when it is convex. Fewer than 3 points give an empty list.
        for (int i = 0; i < points.Count - 2; i++)
        {
            //adding initial vertice
            triangles.Add(0);

            //adding return vertice
            triangles.Add(i + 1);

            //adding final vertice
            triangles.Add(i + 2);
        }
        return triangles;
    }

    //This function creates the new pieces of food sliced
    [PunRPC]
    void MeshSplitter(float mass, Vector3[] meshList, Vector2[] path, int[] triangles)
    {
        // Runs on every client, so mass stays the same everywhere.
        GetComponent<Rigidbody2D>().mass = mass;
        //Creating the mesh of the object
        if(tag == "Player")
        {
            CreateMesh(gameObject, meshList, path, triangles);

            ExitGames.Client.Photon.Hashtable currentProperties = photonView.owner.customProperties;
            currentProperties["vertices"] = meshList;
            currentProperties["path"] = path;
            currentProperties["triangles"] = triangles;
            photonView.owner.SetCustomProperties(currentProperties);
        }
        else if(tag == "Bot")
        {
            CreateMesh(gameObject, meshList, path, triangles);

            ExitGames.Client.Photon.Hashtable currentProperties = photonView.owner.customProperties;
            // Bots share an owner, so keys carry the viewID to keep each bot's mesh separate.
            // Players use plain keys, one per owner.
            currentProperties["vertices" + photonView.viewID] = meshList;
            currentProperties["path" + photonView.viewID] = path;
            currentProperties["triangles" + photonView.viewID] = triangles;
            photonView.owner.SetCustomProperties(currentProperties);
        }



    }

    public void CreateMesh(GameObject playerToCreate, Vector3[] meshList, Vector2[] path, int[] triangles)
    {
        //Uvs are supposed to be the same as the vertices since it cuts in the middle
        List<Vector2> uvs = new List<Vector2>();
        foreach (Vector3 item in meshList)
        {
            Vector2 tempVertice = item;
            // Maps local -0.5..0.5 onto 0..1 uv space; (-0.5, 0.25) becomes (0, 0.75).
            tempVertice += new Vector2(.5f, .5f);
            uvs.Add(tempVertice);
        }

        // Cleared first so old triangles never index past the new vertex count.
        playerToCreate.GetComponent<MeshFilter>().mesh.Clear();
        playerToCreate.GetComponent<MeshFilter>().mesh.SetVertices(meshList.ToList<Vector3>());
        playerToCreate.GetComponent<MeshFilter>().mesh.SetTriangles(triangles, 0);
        playerToCreate.GetComponent<PolygonCollider2D>().points = path;
        playerToCreate.GetComponent<MeshFilter>().mesh.RecalculateNormals();
        playerToCreate.GetComponent<MeshFilter>().mesh.uv = uvs.ToArray();
        // Must come after normals and uvs, which TangentSolver reads.
        TangentSolver(playerToCreate.GetComponent<MeshFilter>().mesh);

    }



    //Don't forget that this function is called for both players
    //this function sets up the collider and rigidbody components and attaches the mesh to the piece
    [PunRPC]
    void EdiblePartCreator(float mass, Vector3[] meshList, Vector2[] path, int[] triangles, Vector3 baseObjectPos, Vector3 baseObjectScale, Vector2 hitMiddle)
    {


        // Spawned off to the side, then moved to the base object shifted 9 units along z.
        GameObject tempObject = Instantiate(playerFoodItem, new Vector3(1000f, 1000f, 0f), Quaternion.identity);
        //setting up the object's transform
        tempObject.transform.position = baseObjectPos + new Vector3(0f, 0f, 9f);
        tempObject.transform.localScale = baseObjectScale;




        //setting the mesh of the object
        tempObject.GetComponent<MeshFilter>().mesh.Clear();
        tempObject.GetComponent<MeshFilter>().mesh.SetVertices(meshList.ToList<Vector3>());
        tempObject.GetComponent<MeshFilter>().mesh.SetTriangles(triangles, 0);
        tempObject.GetComponent<PolygonCollider2D>().points = path;
        tempObject.GetComponent<MeshFilter>().mesh.RecalculateNormals();

        //getting the mass to the new object
        tempObject.GetComponent<Rigidbody2D>().mass = mass;


        Vector2 geometricCenter = new Vector2();
        foreach (Vector3 item in meshList)
        {
            geometricCenter += (Vector2)item;
        }

        // Mean of the vertices in local space, the same space as hitMiddle. An empty meshList
        // divides by zero.
        geometricCenter /= meshList.Length;
        //set the velocity of the new object in the opposite site of the dash
        tempObject.GetComponent<Rigidbody2D>().velocity = 50 * (geometricCenter - hitMiddle).normalized * mass;
    }






    //Update method that applies the dash to the player's Position
    void Update()
    {
        if (isDashing)
        {
            // Covers 30% of the remaining distance each frame. After the 10 frames below, about
            // 0.7^10 ≈ 2.8% of it is left; the result depends on frame rate.
            transform.position = Vector2.Lerp(transform.position, dashTo, .3f);
            frameCounter++;
        }
        // The counter only grows while dashing, so this ends each dash after 10 dash frames.
        if (frameCounter >=10)
        {
            GetComponent<MoveByKeys>().canMove = true;
            frameCounter = 0;
            isDashing = false;
        }
        
    }

    //Method that applies the dash of the player
    [PunRPC]
    void NetworkDash(Vector2 start, Vector2 finish)
    {
        // Sent with AllViaServer, so the dash, sound and slice line also run on the sender's own
        // client.
        GetComponent<AudioManager>().AudioDash();
        dashTo = finish;
        isDashing = true;
        GetComponent<MoveByKeys>().canMove = false;

        GameObject slice = Instantiate(sliceLinePrefab, new Vector3(1000,1000,1), Quaternion.identity);
        slice.GetComponent<LineManager>().SetVertices(start, finish);

    }

    /// <summary>
    /// Shoelace formula on x and y. Abs makes winding order irrelevant. The unit square (0,0),
    /// (1,0), (1,1), (0,1) sums to 2, giving an area of 1.
    /// </summary>
    float SuperficieIrregularPolygon(Vector3[] list)
    {
        float area = 0;
        for (int i = 0; i < list.Length; i++)
        {
            if (i != list.Length - 1)
            {
                float primera = (list[i].x) * (list[i + 1].y);
                float segunda = (list[i + 1].x) * (list[i].y);
                area += primera - segunda;
            }
            else
            {
                float primera = (list[i].x) * (list[0].y);
                float segunda = (list[0].x) * (list[i].y);
                area += primera - segunda;
            }
        }
        area *= 1f / 2f;

        return Mathf.Abs(area);
    }

    void TangentSolver(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector3[] vertices = theMesh.vertices;
        Vector3[] normals = theMesh.normals;
        Vector2[] texcoords = theMesh.uv;
        int[] triangles = theMesh.triangles;
        // Assumes the mesh is a plain triangle list.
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

            Vector2 w1 = texcoords[i1];
            Vector2 w2 = texcoords[i2];
            Vector2 w3 = texcoords[i3];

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

            // Inverse of the uv determinant. Triangles whose uvs are collinear make r infinite.
            float r = 1.0f / (s1 * t2 - s2 * t1);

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

        for (int i = 0; i < (vertexCount); i++)
        {
            Vector3 n = normals[i];
            Vector3 t = tan1[i];

            Vector3.OrthoNormalize(ref n, ref t);
            tangents[i].x = t.x;
            tangents[i].y = t.y;
            tangents[i].z = t.z;

            // w stores handedness: -1 when the bitangent points against n × t.
            tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) < 0.0f) ? -1.0f : 1.0f;
        }
        theMesh.tangents = tangents;
    }
}
