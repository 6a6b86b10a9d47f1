/*
 * Obstacle that, when hit, plays one of two falling animations chosen by the direction of the hit.
 */
using UnityEngine;

public class AnimatedObstacle : Obstacle {

	Animation animation;
	public string animationForward = "fallForward";
	public string animationBackward = "fallBackward";

	protected override void Awake() {
		base.Awake ();
		animation = GetComponent<Animation>();
	}

	public override void ReactToCollision (Collision collision)
	{
		// The angle ranges from 0 to 180 degrees. Below 90 the relative velocity points partly
		// along the local right axis, so an angle of 30 plays animationForward.
		float angle = Vector3.Angle(transform.right, collision.relativeVelocity);

		//Shitty hardcoded DITCH direction animations!
		if(angle < 90f)
		{
			animation.Play(animationForward);
		}
		else
		{
			animation.Play(animationBackward);
		}
	}
}
