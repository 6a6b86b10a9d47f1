/*
 * Mine that blasts a vehicle entering its trigger, then rearms after a four-second cooldown. The
 * explosion itself is handed to MineManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mine : LevelElement {

	/// <summary>
	/// Allows one explosion per cooldown. It is cleared on detonation and restored by
	/// ResetObjectState.
	/// </summary>
	bool _canApplyForce = true;
	public bool CanApplyForce {
		get {
			return _canApplyForce;
		}
	}
	public float explosionForceMultiplier = 6;
	public float explosionRadius = 5;
	public float upwardsModifier = 3;

	void OnTriggerEnter(Collider other) {
		// This unbraced if wraps the next one, so nothing happens while paused, on Baby
		// difficulty, or for colliders outside the Vehicle layer.
		if(!GameManager.Instance.IsPaused)
		//ignore if we are playing on baby mode
		if(Settings.GameSettings.Instance.levelSettings.GameDifficulty != GameDifficulty.Baby && other.gameObject.layer == LayerMask.NameToLayer("Vehicle")) {
			// The body two parents above the hit collider is preferred, and the collider's own
			// rigidbody is the fallback.
			Rigidbody rigidBody = other.transform.parent.transform.parent.rigidbody;
			if(rigidBody == null)
			{
				rigidBody = other.rigidbody;
			}

			if(rigidBody != null) {
				if(_canApplyForce) {
					// The flag is cleared before exploding, so further trigger entries during the
					// cooldown are ignored.
					_canApplyForce = false;
					MineManager.Instance.Explode(transform.position, rigidBody, explosionForceMultiplier, explosionRadius, upwardsModifier);
					StartCoroutine("ResetMe");
				}
			}
			else {
				Debug.Log("Did not find rigidbody");
			}
		}
	}

	/// <summary>
	/// Started by name from OnTriggerEnter. It rearms the mine four seconds after a blast.
	/// </summary>
	public  IEnumerator ResetMe() {
		yield return new WaitForSeconds(4);
		ResetObjectState();
	}

	public override void ResetObjectState() {
		base.ResetObjectState();
		_canApplyForce = true;
	}
}
