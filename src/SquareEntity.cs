/*
 * Draws a box by dragging. BeginDraw spawns SquarePrefab at the press point with the given
 * material, builds a four-corner mesh, and holds the body kinematic. DoDraw scales the box by the
 * drag distance, and EndDraw gives it mass 30 and hands it to physics. Unlike the line tools, it
 * exposes the spawned object through CreatedObject.
 */
using UnityEngine;

public class SquareEntity : MonoBehaviour, IEntity 
{
    public Camera PrimaryCamera;
    public GameObject SquarePrefab;
    private GameObject _createdObject;
    private Vector2 startPoint;

    public GameObject CreatedObject
    {
        get
        {
            return _createdObject;
        }
    }

    public void BeginDraw(Vector2 screenPosition, Material objectMaterial)
    {
    	startPoint = screenPosition;
        Vector3 point = PrimaryCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 10));

        _createdObject = Instantiate(SquarePrefab, point, Quaternion.identity);
        _createdObject.GetComponent<Renderer>().material = objectMaterial;
        _createdObject.GetComponent<Rigidbody2D>().isKinematic = true;

        MeshFilter mf = _createdObject.GetComponent<MeshFilter>();
        BoxCollider2D col = _createdObject.GetComponent<BoxCollider2D>();

        Mesh mesh = new Mesh();

        Vector3[] vertices = new Vector3[4];
        // The corners run top-left, top-right, bottom-right, bottom-left from the collider's
        // extents. Triangulator turns this clockwise list into two triangles.
        vertices[0] = new Vector3(_createdObject.transform.position.x-col.bounds.center.x - col.bounds.extents.x, _createdObject.transform.position.y-col.bounds.center.y + col.bounds.extents.y, 10);
        vertices[1] = new Vector3(_createdObject.transform.position.x-col.bounds.center.x + col.bounds.extents.x, _createdObject.transform.position.y-col.bounds.center.y + col.bounds.extents.y, 10);
        vertices[2] = new Vector3(_createdObject.transform.position.x-col.bounds.center.x + col.bounds.extents.x, _createdObject.transform.position.y-col.bounds.center.y - col.bounds.extents.y, 10);
        vertices[3] = new Vector3(_createdObject.transform.position.x-col.bounds.center.x - col.bounds.extents.x, _createdObject.transform.position.y-col.bounds.center.y - col.bounds.extents.y, 10);

        Triangulator tr = new Triangulator(vertices);
        int[] triangles = tr.Triangulate();
        mesh.vertices = vertices;
        mesh.triangles = triangles;

        mf.mesh = mesh;
    }

    public void DoDraw(Vector2 screenPosition)
    {
        // Scale grows by 0.03 per pixel of drag: 100 pixels right and 50 up give (3, 1.5, 1).
        // Dragging left or down gives a negative scale.
        float scaleX = screenPosition.x - startPoint.x;
        float scaleY = screenPosition.y - startPoint.y;
        _createdObject.transform.localScale = new Vector3(scaleX*0.03f, scaleY*0.03f, 1f);
    }

    public void EndDraw(Vector2 screenPosition)
    {
        Rigidbody2D body = _createdObject.GetComponent<Rigidbody2D>();
        body.mass = 30f;
        // While kinematic during the drag, the body ignored forces. It now falls and collides with
        // mass 30.
        body.isKinematic = false;
    }
}
