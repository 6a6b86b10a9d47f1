using UnityEngine;

/// <summary>
/// Sets off the level's mines.
/// </summary>
public class MineManager {
	private static MineManager instance;

	public static MineManager Instance {
		get { return instance ?? (instance = new MineManager()); }
	}

	/// <summary>
	/// Pushes the body away from the mine and upwards, as an explosion of that radius would: the force
	/// multiplier is the speed it gives at the mine, whatever the body's mass.
	/// </summary>
	public void Explode(Vector3 position, Rigidbody body, float explosionForceMultiplier, float explosionRadius, float upwardsModifier) {
		body.AddExplosionForce(explosionForceMultiplier, position, explosionRadius, upwardsModifier, ForceMode.VelocityChange);
	}
}
