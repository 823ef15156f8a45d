/*
 * Turns a drag into a SpringJoint2D, using the same three-call flow as the joint tool. A preview
 * line follows the drag. On release, a spring is added to the collider under the start point, and
 * its anchor objects are passed to the shared LineCollection flagged as a spring, so it is drawn
 * with the spring material. BeginDraw must run first.
 */
using UnityEngine;

public class SpringEntity : MonoBehaviour, IEntity 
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
		// Converts at a depth of 10 from the camera, then forces z to -1 to match the anchors made
		// on release.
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
		
		Collider2D hitObject = Physics2D.OverlapCircle(startPointVector, 0.1f, SelectableLayers.value);
		// Without a selectable collider within 0.1 units of the press point, nothing beyond
		// removing the preview happens.
		if (hitObject == null) return;

		Collider2D hitCollider = hitObject.GetComponent<Collider2D>();
		if (hitCollider == null) return;
		
		SpringJoint2D joint = hitCollider.gameObject.AddComponent<SpringJoint2D>();
		joint.enableCollision = true;
		joint.dampingRatio = 0.6f;
		// Damping 0.6 and frequency 1.5 make the link springy rather than rigid. The two joined
		// bodies can still collide.
		joint.frequency = 1.5f;

		//local anchor
		GameObject localAnchor = new GameObject();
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
		// If the release point is over a body, the spring connects to it in that body's local
		// space; otherwise the end is pinned at the world point.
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
		
		// The rest length is the drag length; for example, it is 5 for a drag from (1,1) to (4,5).
		joint.distance = Vector2.Distance(startPointVector, remotePointVector);

		lines.Add(localAnchor.transform, remoteAnchor.transform, true);
		_createdObject = null;
	}
}
