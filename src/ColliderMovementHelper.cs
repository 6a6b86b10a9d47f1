/*
 * Snaps an object so that the bottom face of its box collider rests on the road, and draws that
 * box and its facing in the editor.
 */
using UnityEngine;

public class ColliderMovementHelper : MovementHelper {

	public Color gizmoColorBase = new Color(1, 1, 1, 0.5f);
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
		if(Collider != null && Road.Instance != null) {
			// (size.y / 2 − center.y) is the distance from the pivot down to the box bottom in
			// local units, scaled to world. For example, size 2, center 0.5 and scale 1 put the
			// pivot 0.5 above the road.
			return Road.Instance.transform.position.y + (collider.size.y * 0.5f - collider.center.y) * transform.localScale.y;
		}
		else {
			return transform.position.y;
		}
	}
	
	/// <summary>
	/// Draws the collider as a translucent cube in local space, then a red 2-unit ray along
	/// forward, starting near the collider's front face.
	/// </summary>
	public void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = gizmoColorBase;
		Gizmos.DrawCube(Vector3.zero + Collider.center, collider.size);
		Gizmos.color = Color.red;
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.DrawRay(transform.position + Collider.center + transform.forward * (Collider.size.z / 2f) * transform.localScale.z, transform.forward * 2);
	}
}
