/*
 * Draws a circle by dragging. BeginDraw spawns the prefab at the press point, kinematic and with
 * the given material. DoDraw scales it by the drag distance. EndDraw sets its mass and releases it
 * to physics. Calls must come in that order, since the later two use the stored object.
 */
using UnityEngine;

public class CircleEntity : MonoBehaviour, IEntity
{
    public Camera PrimaryCamera;
    public GameObject CirclePrefab;

    GameObject _createdObject;
    Vector2 startScreenPosition;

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
        startScreenPosition = screenPosition;
        
        // Calculate startPosition, Camera is set to z - 10
        var position = PrimaryCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 10f));
        _createdObject = Instantiate(CirclePrefab, position, Quaternion.identity);
        _createdObject.GetComponent<Renderer>().material = objectMaterial;
        // Kinematic keeps the circle still while it is being sized.
        _createdObject.GetComponent<Rigidbody2D>().isKinematic = true;
    }

    public void DoDraw(Vector2 screenPosition)
    {
        var distance = Vector2.Distance(screenPosition, startScreenPosition);
        // Scale grows with the screen distance dragged: 200 pixels gives 2 on x and y, with z kept
        // at 1.
        _createdObject.transform.localScale = new Vector3(distance * 0.01f, distance * 0.01f, 1.0f);
    }

    public void EndDraw(Vector2 screenPosition)
    {
        var body = _createdObject.GetComponent<Rigidbody2D>();
        body.mass = 30f;
        body.isKinematic = false;
    }

    #endregion


}
