/*
 * Builds a ribbon mesh that trails behind a set of local points, with each point leaving mesh
 * vertices fixed in world space as it moves. UpdateVertices builds the starting strip from the
 * point list. LateUpdate reprojects stored world positions into local space and emits a new
 * section for a point once it has travelled currentPrecision. It also drops the oldest vertex when
 * the count exceeds maxSections per point, then writes vertices, triangles and UVs to the mesh.
 * The world, vertex and UV lists are indexed in parallel and must stay the same length.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class LineTrail : MonoBehaviour
{
    [SerializeField]
    private Vector3[] _vertices = new Vector3[0];
    public Vector3[] vertices
    {
        get 
        {
            return _vertices;
        }
        set
        {
            _vertices = value;
            // Any new point list rebuilds the whole mesh and discards the existing trail.
            UpdateVertices();
        }
    }
    public float precision = 0.25f;
    public float smooth = 1;
    public float delay = 1;

    private List<Vector3> worldVertices = new List<Vector3>();
    private List<Vector3> meshVertices = new List<Vector3>();
    private List<Vector2> meshUV = new List<Vector2>();
    private List<int> meshTriangles = new List<int>();

    [SerializeField]
    private int _maxSections = 10;
    public int maxSections
    {
        get
        {
            return _maxSections;
        }
        set
        {
            if(_maxSections != value)
            {
                _maxSections = value;
                // The trail is rebuilt only when the value actually changes.
                UpdateVertices();
            }
        }
    }
    /// <summary>
    /// Both values start at float.Epsilon, so early on almost any movement passes the distance test
    /// and emits a section.
    /// </summary>
    private float targetPrecision = float.Epsilon;
    private float currentPrecision = float.Epsilon;

    private MeshFilter _filter;
    private MeshFilter filter
    {
        get
        {
            if (_filter == null)
                _filter = GetComponent<MeshFilter>();
            return _filter;
        }
    }
    private Mesh mesh;

    private Vector3 tempPosition;
    private Vertice tempVertice;
    private Vertice[] thisVertices;

    private void Awake()
    {
        // The mesh is created at runtime and owned here, so OnDestroy destroys it.
        mesh = new Mesh();
        mesh.MarkDynamic();
        filter.sharedMesh = mesh;
        UpdateVertices();
    }

    private void OnDestroy()
    {
        Destroy(mesh);
    }

    internal void UpdateVertices()
    {
        worldVertices.Clear();
        meshVertices.Clear();
        meshUV.Clear();
        meshTriangles.Clear();
        // Rebuilds every list from scratch, and each point gets two vertices. With two points,
        // vertices 0 and 1 are added first, then 2 and 3, and the triangles are (0,1,2) and
        // (2,1,3). These form a zero-area quad until the points move.
        thisVertices = new Vertice[_vertices.Length];

        for (int i = 0; i < _vertices.Length; i++)
        {
            thisVertices[i] = new Vertice(_vertices[i]);
            AddVertice(thisVertices[i]);
        }

        for (int i = 0; i < thisVertices.Length; i++)
        {
            tempVertice = thisVertices[i];
            meshVertices[tempVertice.index] = tempVertice.localPosition;

            var main = tempVertice.index;
            var added = AddVertice(tempVertice);
            int left = -1;
            int right = -1;

            if (i > 0)
            {
                left = thisVertices[i - 1].index;
                // A neighbour whose head is still the one joined last time gets a fresh vertex, so
                // both sides of the strip advance together.
                if (left == tempVertice.leftIndex)
                    left = AddVertice(thisVertices[i-1]);
            }
            if (i + 1 < thisVertices.Length)
            {
                right = thisVertices[i+1].index;
                if (right == tempVertice.rightIndex)
                    right = AddVertice(thisVertices[i+1]);
            }

            tempVertice.leftIndex = left;
            tempVertice.rightIndex = right;
            if (left > -1)
            {
                meshTriangles.Add(left);
                meshTriangles.Add(main);
                meshTriangles.Add(added);
            }
            if (right > -1)
            {
                meshTriangles.Add(main);
                meshTriangles.Add(right);
                meshTriangles.Add(added);
            }
        }
    }

    private void LateUpdate()
    {
        if(thisVertices == null || thisVertices.Length < 2)
            return;

        // Recomputing local positions from stored world positions keeps emitted vertices fixed in
        // the world while the object moves.
        for(int i = 0; i < meshVertices.Count; i++)
        {
            meshVertices[i] = transform.InverseTransformPoint(worldVertices[i]);
        }

        // With smooth 1 and a 0.02 s frame, currentPrecision closes 2% of the gap to its target.
        currentPrecision = Mathf.Lerp(currentPrecision, targetPrecision, Time.deltaTime / smooth);
        
        var moving = false;

        for (int i = 0; i < thisVertices.Length; i++)
        {
            tempVertice = thisVertices[i];
            tempPosition = transform.TransformPoint(tempVertice.localPosition);

            var moveDst = Vector3.Distance(tempVertice.lastPosition, tempPosition);

            // This measures speed in units per second against half the current precision. With
            // precision settled at 0.25, anything faster than 0.125 units/s counts as moving.
            if (moveDst/Time.deltaTime >= currentPrecision*.5f)
                moving = true;

            tempVertice.distance += moveDst;

            tempVertice.lastPosition = tempPosition;

            // Emits when the point has travelled far enough, or when a neighbour already forced a
            // vertex for it this pass.
            if(tempVertice.distance >= currentPrecision || tempVertice.added > -1)
            {
                // If a neighbour forced the vertex, the new head already exists. The previous
                // vertex, second-last in the history, then becomes main, and no further vertex is
                // added.
                var main = tempVertice.added < 0 ? tempVertice.index : tempVertice.indicies[tempVertice.indicies.Count-2];
                var added = tempVertice.added < 0 ? AddVertice(tempVertice) : tempVertice.index;
                int left = -1;
                int right = -1;

                if (i > 0)
                {
                    left = thisVertices[i-1].index;
                    if(thisVertices[i-1].added != left)
                        if (left == tempVertice.leftIndex)
                        {
                            left = AddVertice(thisVertices[i-1]);
                            thisVertices[i-1].added = added;
                        }
                }
                if(i + 1 < thisVertices.Length)
                {
                    right = thisVertices[i+1].index;
                    if(thisVertices[i+1].added != right)
                        if (right == tempVertice.rightIndex)
                        {
                            right = AddVertice(thisVertices[i+1]);
                            thisVertices[i+1].added = added;
                        }
                }
                tempVertice.added = -1;
                tempVertice.leftIndex = left;
                tempVertice.rightIndex = right;

                if(left > -1)
                {

                    meshTriangles.Add(left);
                    meshTriangles.Add(main);
                    meshTriangles.Add(added);
                }
                if(right > -1)
                {
                    meshTriangles.Add(main);
                    meshTriangles.Add(right);
                    meshTriangles.Add(added);
                }

                // Past maxSections vertices per point the oldest vertex is dropped from the point
                // that holds it; 3 points and 10 sections cap at 30.
                if ((right > -1 || left > -1) && meshVertices.Count > maxSections*thisVertices.Length)
                    RemoveLast(System.Array.Find(thisVertices, v => v.indicies.Contains(0)));
            }
            else
            {
                // A point that does not emit drags its head vertex along with the object.
                meshVertices[tempVertice.index] = tempVertice.localPosition;
            }
        }

        // When nothing moved, the target becomes negative, for example -1 with delay 1. Once
        // currentPrecision drops below zero, every point passes the distance test and emits every
        // frame.
        targetPrecision = moving ? Mathf.Lerp(currentPrecision, precision, Time.deltaTime / smooth) : -1/delay;
        // This runs before the mesh upload, so the UVs match the vertex count written on the same
        // frame.
        UpdateUV();

        mesh.SetVertices(meshVertices);
        mesh.SetTriangles(meshTriangles, 0);
        mesh.SetUVs(0, meshUV);
    }

    private int AddVertice(Vertice vert)
    {
        // Resets the point's travel distance, and records its current world position as both the
        // new vertex and the start of the next distance measurement.
        vert.distance = 0;
        vert.lastPosition = transform.TransformPoint(vert.localPosition);

        // The new vertex takes the next free index, so each point's history list stays in
        // ascending order.
        var value = meshVertices.Count;
        worldVertices.Add(vert.lastPosition);
        meshVertices.Add(vert.localPosition);
        meshUV.Add(Vector2.zero);

        vert.index = value;
        vert.indicies.Add(value);

        return value;
    }
    /// <summary>
    /// Removes vertex 0 from vert, the point that holds it, with every triangle that uses it, then
    /// shifts every stored index down by one.
    /// </summary>
    private void RemoveLast(Vertice vert)
    {
        // Indices only grow, so vertex 0 is always the oldest and is the first entry in its
        // owner's list.
        vert.indicies.RemoveAt(0);
        meshVertices.RemoveAt(0);
        worldVertices.RemoveAt(0);
        meshUV.RemoveAt(0);
        // Walks triangles from the end in steps of three, so RemoveRange does not disturb the
        // triples still to be checked.
        for (int j = meshTriangles.Count - 3; j >= 0; j -= 3)
            if (meshTriangles[j] == 0 || meshTriangles[j+1] == 0 || meshTriangles[j+2] == 0)
                meshTriangles.RemoveRange(j, 3);
        UpdateIndicies();
    }
    /// <summary>
    /// After vertex 0 is removed, every remaining index is exactly one too high. Each triangle
    /// entry and each stored index is therefore decremented.
    /// </summary>
    private void UpdateIndicies()
    {
        var count = meshTriangles.Count;
        
        for(int j = 0; j < count; j++)
        {
            meshTriangles[j] -= 1;
        }

        for(int i = 0; i < thisVertices.Length; i++)
        {
            var vert = thisVertices[i];
            vert.index -= 1;
            vert.leftIndex -= 1;
            vert.rightIndex -= 1;

            for(int j = 0; j < vert.indicies.Count; j++)
            {
                vert.indicies[j] -= 1;
            }
        }
    }

    private void UpdateUV()
    {
        // LateUpdate returns early below two points, so this never divides by zero. U runs from 0
        // at the first point to 1 at the last.
        var heightPart = 1f/(thisVertices.Length-1);

        for (int i = 0; i < thisVertices.Length; i++)
        {
            var vert = thisVertices[i];
            var last = vert.indicies.Count-1;
            // Example: with 4 vertices, last is 3 and lastPart is 0.5. At
            // distance/currentPrecision 0.5, the V values run 1, 0.75, 0.25 and 0.
            var lastPart = 1f/Mathf.Max(last-1, 1);

            for (int j = 0; j <= last; j++)
            {
                // The oldest vertex is pinned to V 1. The others shift continuously as distance
                // grows toward the next emission.
                if (j == 0)
                    meshUV[vert.indicies[j]] = new Vector2(i*heightPart, 1);
                else
                    meshUV[vert.indicies[j]] = new Vector2(i*heightPart, 1-Mathf.Clamp01(((j-1)*lastPart) + (1-vert.distance/currentPrecision)*lastPart));
            }
        }
    }

    private class Vertice
    {
        /// <summary>
        /// The distance travelled since this point's last vertex was added. It is compared against
        /// currentPrecision.
        /// </summary>
        public float distance;
        public Vector3 lastPosition;
        public Vector3 localPosition;

        /// <summary>
        /// Set to -1 except after a neighbour forces a vertex onto this point; then the point's
        /// next turn takes the emit branch without adding again.
        /// </summary>
        public int added = -1;
        public int index;
        public int leftIndex;
        public int rightIndex;
        /// <summary>
        /// Every mesh vertex index made for this point, oldest first; the last entry equals index.
        /// </summary>
        public List<int> indicies;
        public Vertice(Vector3 localPosition)
        {
            this.localPosition = localPosition;
            lastPosition = localPosition;
            distance = 0;
            leftIndex = -1;
            rightIndex = -1;
            index = -1;
            indicies = new List<int>();
        }
    }
}
