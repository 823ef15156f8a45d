using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a polygon body from a drawn stroke: the points form both the collider and the mesh, with
/// the first point as the local origin.
/// </summary>
public class FreeformEntity : MonoBehaviour, IEntity
{
    #region Properties
    public Camera PrimaryCamera;
    public GameObject LinePrefab;
    public GameObject FreePolygonPrefab;
    #endregion

    #region Private members
    GameObject _createdObject;

    LineRenderer currentLine;
    List<Vector3> linePositions = new List<Vector3>();
    Material _objectMaterial;
    int currentIndex;
    #endregion

    #region IEntity Implementation

    public GameObject CreatedObject
    {
        get
        {
            return _createdObject;
        }
    }

    public void BeginDraw(Vector2 screenPosition, Material objectMaterial)
    {
        _objectMaterial = objectMaterial;

        // Create a new line
        var go = GameObject.Instantiate(LinePrefab);

        // Set it as our current line
        currentLine = go.GetComponent<LineRenderer>();

        // Set our index to 0
        currentIndex = 0;

        // Clear points collection
        linePositions.Clear();
        
        // Start drawing line
        AddNextPoint(screenPosition);
    }

    public void DoDraw(Vector2 screenPosition)
    {
        AddNextPoint(screenPosition);
    }

    public void EndDraw(Vector2 screenPosition)
    {
        AddNextPoint(screenPosition);
        CreatePhysicsObject();

        DestroyLine();
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Add current touch position to line
    /// </summary>
    void AddNextPoint(Vector2 position)
    {
        var pos3d = PrimaryCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, 10));
        var last = GetLastPoint();

        // Prevents duplication if mouse/touch stands still
        if (linePositions.Count > 0 && Mathf.Abs(pos3d.x - last.x) < 0.1 && Mathf.Abs(pos3d.y - last.y) < 0.1)
            return;

        currentIndex++;
        // The vertex count grows one at a time, so the renderer index stays one behind
        // currentIndex.
        currentLine.SetVertexCount(currentIndex);
        currentLine.SetPosition(currentIndex - 1, pos3d);

        linePositions.Add(pos3d);
    }

    /// <summary>
    /// Get the last line point added to position list
    /// </summary>
    Vector3 GetLastPoint()
    {
        if (linePositions.Count > 0)
        {
            return linePositions[linePositions.Count - 1];
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Creates and stores a PolygonCollider2D at mesh drawn location
    /// <note>Using a game object pool is a good performance optimization</note>
    /// </summary>
    void CreatePhysicsObject()
    {
        // Fewer than three points cannot form a polygon, so CreatedObject keeps its previous
        // value.
        if (linePositions.Count < 3)
            return;

        // Create from prefab
        var freeObject = GameObject.Instantiate(FreePolygonPrefab);
        var collider = freeObject.GetComponent<PolygonCollider2D>();

        var colliderPoints = new Vector2[linePositions.Count];

        // Remove start offset as object physics should start at origin
        // Every point is shifted by the first point, so the first point becomes local 0,0; a
        // stroke from 3,4 to 5,4 becomes 0,0 to 2,0.
        var offset = new Vector2(linePositions[0].x, linePositions[0].y);
        colliderPoints[0] = Vector2.zero; // We can't subtract from initial point
        for (int i = 1; i < linePositions.Count; i++)
        {
            colliderPoints[i] = new Vector2(linePositions[i].x - offset.x, linePositions[i].y - offset.y);
        }
        collider.SetPath(0, colliderPoints);
        // Mass is the number of kept points, so a stroke of 40 points weighs 40.
        freeObject.GetComponent<Rigidbody2D>().mass = linePositions.Count; // Mass = length of user action

        // Draw mesh
        var meshFilter = freeObject.GetComponent<MeshFilter>();
        var mesh = new Mesh();

        var count = colliderPoints.Length;
        var vertices = new Vector3[count]; // 2D to 3D conversion
        for (var i = 0; i < count; i++)
        {           
            var p = colliderPoints[i];
            // Mesh vertices use z 10, the same depth used to turn screen points into world points.
            vertices[i] = new Vector3(p.x, p.y, 10);
        }
        var triangulator = new Triangulator(colliderPoints);
        var triangles = triangulator.Triangulate();
         
        // Assign vertices and triangles
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;

        var meshRenderer = freeObject.GetComponent<Renderer>();
        meshRenderer.material = _objectMaterial;

        // Set location
        freeObject.transform.position = new Vector3(offset.x, offset.y, 0);

        _createdObject = freeObject;
    }
    #endregion
    #region Cleanup
    private void DestroyLine()
    {
        GameObject.Destroy(currentLine.gameObject);
    }
    #endregion
}
