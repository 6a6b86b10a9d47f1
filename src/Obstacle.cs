using UnityEngine;

/// <summary>
/// ReactToCollision does nothing unless a subclass overrides it.
/// </summary>
public class Obstacle : LevelElement {
	
	// Penalty for players that collide with obstacles
	public float collisionPenalty = 0;
	
	// this should be a low overhead method
	public virtual void ReactToCollision(Collision collision) {
		
	}

}
