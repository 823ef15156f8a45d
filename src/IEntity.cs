/*
 * A three-step drawing contract: BeginDraw once, DoDraw while dragging, then EndDraw.
 */
using UnityEngine;

public interface IEntity
{
	GameObject CreatedObject { get; }
	void BeginDraw (Vector2 screenPosition, Material objectMaterial);
	void DoDraw (Vector2 screenPosition);
	void EndDraw (Vector2 screenPosition);
}
