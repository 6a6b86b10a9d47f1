/*
 * Drives a group of child curve animations and particle emitters as one effect. Awake caches each
 * child's duration or burst repeat time. PlayParticleAnimations stamps a start time and switches
 * everything on. Update then switches each part off once its own time has passed since that start.
 * ResetAnimations stops everything at once.
 */
using UnityEngine;

public class NcEffectsController : MonoBehaviour
{

		float[] ncCurveAnimationsTime;
		float[] emittersControllersTime;
		private NcCurveAnimation[] ncCurveAnimations;
		private NcParticleSystem[] emittersControllers;

		bool firstUpdate = true;
		/// <summary>
		/// float.MinValue keeps every timeout already expired before the first play, so Update
		/// holds all parts off until PlayParticleAnimations is called.
		/// </summary>
		private float startTime = float.MinValue;

		void Awake ()
		{
				ncCurveAnimations = GetComponentsInChildren<NcCurveAnimation> ();
				emittersControllers = GetComponentsInChildren<NcParticleSystem> ();

				if (ncCurveAnimations.Length > 0) {
						ncCurveAnimationsTime = new float[ncCurveAnimations.Length];
						for (int i = 0; i < ncCurveAnimations.Length; i++) {
								// The duration recorded here is what Update uses to switch this
								// animation off.
								ncCurveAnimationsTime [i] = ncCurveAnimations [i].m_fDurationTime;
								ncCurveAnimations [i].gameObject.renderer.enabled = true;
						}
				}

				emittersControllersTime = new float[emittersControllers.Length];
				for (int i = 0; i < emittersControllers.Length; i++) {
						// Each emitter stops emitting after its burst repeat time.
						emittersControllersTime [i] = emittersControllers [i].m_fBurstRepeatTime;
						emittersControllers [i].gameObject.GetComponent<ParticleRenderer> ().enabled = true;
				}
		}

		void Update ()
		{
				if (firstUpdate) {
						firstUpdate = false;
						// Disabling the particle effects on awake in update fixes the issue with bad first impulse playing of powerups
						// The issue was that the first method Awake was called BEFORE the model with the rigs weas disabled 
						for (int i = 0; i < ncCurveAnimations.Length; i++) {
								ncCurveAnimations [i].gameObject.active = false;
						}
				}

				for (int i = 0; i < ncCurveAnimations.Length; i++) {
						// Example: a duration of 1.5 played at time 10 is deactivated on the first
						// Update at or after 11.5.
						if (startTime + ncCurveAnimationsTime [i] <= Time.time)
								ncCurveAnimations [i].gameObject.active = false;
				}
				for (int i = 0; i < emittersControllers.Length; i++) {
						if (startTime + emittersControllersTime [i] <= Time.time)
								emittersControllers [i].particleEmitter.emit = false;
				}
		}

		public void PlayParticleAnimations ()
		{
				startTime = Time.time;
				foreach (NcCurveAnimation animation in ncCurveAnimations) {
						// Rewinds to time 0 so each play starts from the beginning.
						animation.UpdateAnimation (0, true);
						animation.gameObject.active = true;
				}
				foreach (NcParticleSystem em in emittersControllers) {
						em.particleEmitter.emit = true;
				}
		}

		/// <summary>
		/// Stops everything immediately without touching startTime, so a later play still works
		/// normally.
		/// </summary>
		public void ResetAnimations ()
		{
				for (int i = 0; i < ncCurveAnimations.Length; i++) {
						ncCurveAnimations [i].gameObject.active = false;
				}
				for (int i = 0; i < emittersControllers.Length; i++) {
						emittersControllers [i].particleEmitter.emit = false;
				}
		}
}
