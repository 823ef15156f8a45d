/*
 * Turns a drag into a DistanceJoint2D. BeginDraw and DoDraw keep a preview line running from the
 * press point to the pointer. EndDraw throws the preview away, attaches the joint to the collider
 * under the start point, and hands two empty anchor objects to the LineCollection on this object,
 * which draws the lasting link. BeginDraw must run first, because it sets the fields the other two
 * read.
 */
using UnityEngine;

public class JointEntity : MonoBehaviour, IEntity 
{
	public Camera PrimaryCamera;
	public GameObject LinePrefab;
	public LayerMask SelectableLayers;
	private GameObject _createdObject;
	private LineRenderer currentLine;
	private Vector2 startScreenPosition;
	private LineCollection lines;

	public GameObject CreatedObject
	{
		get 
		{
			return _createdObject;
		}
	}

	void Start ()
	{
		lines = GetComponent<LineCollection>();
	}

	public void BeginDraw (Vector2 screenPosition, Material objectMaterial)
	{
		startScreenPosition = screenPosition;
		// The conversion uses a depth of 10 from the camera, then forces z to -1, the same value
		// EndDraw gives both anchors.
		Vector3 point = PrimaryCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 10));
		point.z = -1;
		GameObject lineObject = Instantiate(LinePrefab);
		currentLine = lineObject.GetComponent<LineRenderer>();
		currentLine.SetVertexCount(2);
		currentLine.SetPosition(0, point);
	}

	public void DoDraw (Vector2 screenPosition)
	{
		Vector3 point = PrimaryCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 10));
		point.z = -1;
		currentLine.SetPosition(1, point);
	}

	public void EndDraw (Vector2 screenPosition)
	{
		Destroy(currentLine.gameObject);

		Vector3 point = PrimaryCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 10));
		point.z = -1;

		Vector3 startPoint = PrimaryCamera.ScreenToWorldPoint(new Vector3(startScreenPosition.x, startScreenPosition.y, 10));
		startPoint.z = -1;

		Vector2 startPointVector = new Vector2(startPoint.x, startPoint.y);

		// The drag must start within 0.1 world units of a collider on SelectableLayers; otherwise
		// only the preview is removed.
		Collider2D hitObject = Physics2D.OverlapCircle(startPointVector, 0.1f, SelectableLayers.value);
		if (hitObject == null) return;
		
		Collider2D hitCollider = hitObject.GetComponent<Collider2D>();
		if (hitCollider == null) return;
		
		DistanceJoint2D joint = hitCollider.gameObject.AddComponent<DistanceJoint2D>();
		joint.enableCollision = true;
		// With maxDistanceOnly off, the joint holds its length in both directions. enableCollision
		// lets the two joined bodies still collide.
		joint.maxDistanceOnly = false;

		//local anchor
		GameObject localAnchor = new GameObject();
		// Parenting the start marker to the body turns its world position into body-local
		// coordinates for joint.anchor, and makes it move with the body.
		localAnchor.name += ".local";
		localAnchor.transform.position = startPoint;
		localAnchor.transform.parent = hitCollider.gameObject.transform;
		joint.anchor = new Vector2(localAnchor.transform.localPosition.x,localAnchor.transform.localPosition.y);
		
		//remote anchor
		Vector2 remotePointVector = new Vector2(point.x, point.y);
		hitObject = Physics2D.OverlapCircle(remotePointVector, 0.1f, SelectableLayers.value);
		hitCollider = hitObject != null ? hitObject.GetComponent<Collider2D>() : null;
		
		GameObject remoteAnchor = new GameObject();
		remoteAnchor.name += ".remote";
		remoteAnchor.transform.position = point;
		// Over a body, the far end binds to that body's attached Rigidbody2D in its local space.
		// Over empty space, no connectedBody is set, so the world point itself is the fixed end.
		if (hitObject != null && hitCollider != null)
		{
			remoteAnchor.transform.parent = hitCollider.gameObject.transform;
			joint.connectedBody = hitCollider.attachedRigidbody;
			joint.connectedAnchor = new Vector2(remoteAnchor.transform.localPosition.x,remoteAnchor.transform.localPosition.y);
		}
		else
		{
			joint.connectedAnchor = remotePointVector;
		}
		
		// The rest length is the straight drag length; for example, from (0,0) to (3,4) it is 5.
		joint.distance = Vector2.Distance(startPointVector, remotePointVector);

		lines.Add(localAnchor.transform, remoteAnchor.transform);
		_createdObject = null;
	}
}
