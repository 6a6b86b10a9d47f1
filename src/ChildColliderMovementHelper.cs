/*
 * The ground height used when snapping is the road's world height if a road exists, otherwise the
 * current height, so the pivot sits on the road.
 */
using UnityEngine;

public class ChildColliderMovementHelper : MovementHelper {

	public Color gizmoColorBase = new Color(1, 1, 1, 0.1f);
	Bounds gizmoBounds;
	BoxCollider collider;
	BoxCollider Collider {
		get {
			if(collider == null) {
				collider = base.collider as BoxCollider;
			}
			return collider;
		}
	}
	
	protected override float CalculateGroundOffset() {
		if(Road.Instance != null) {
			return Road.Instance.transform.position.y;
		}
		else {
			return transform.position.y;
		}
	}
}
