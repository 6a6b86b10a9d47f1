/*
 * Snaps an object so that the combined bounds of all renderers in it and its children rest on the
 * road, rather than its pivot.
 */
using UnityEngine;

public class ChildRendererMovementHelper : MovementHelper {

	Bounds rendererBounds;

	protected Vector3 boundsOffset;

	/// <summary>
	/// A zero Bounds marks "nothing found yet", so the first renderer seeds the box and the rest
	/// are merged in. boundsOffset is the vector from the box centre to the pivot.
	/// </summary>
	protected virtual void CalculateBounds() {
		rendererBounds = new Bounds();
		foreach(Renderer r in gameObject.GetComponentsInChildren<Renderer>()) {
			if(rendererBounds == new Bounds()) {
				rendererBounds = r.bounds;
			}
			else {
				rendererBounds.Encapsulate(r.bounds);
			}
		}
		boundsOffset = transform.position - rendererBounds.center;
	}
	
	protected override float CalculateGroundOffset() {
		CalculateBounds();
		if(rendererBounds != new Bounds() && Road.Instance != null) {
			// Example: pivot y 0, bounds centre y 1 and extents y 0.5 give road minus 0.5. The
			// centre then lands at road plus 0.5 and the bottom on the road.
			return Road.Instance.transform.position.y + boundsOffset.y + rendererBounds.extents.y ;
		}
		else {
			return transform.position.y;
		}
	}
}
