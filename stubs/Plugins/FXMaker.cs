// Stand-in for the FXMaker effect scripts (NcCurveAnimation, NcParticleSystem) that NcEffectsController
// plays: only the members it calls. Effects are not drawn here; the emitter and renderers they sit beside
// are the engine stand-in's.
using UnityEngine;

/// <summary>
/// Animates its object along curves over m_fDurationTime seconds; no curves are drawn here.
/// </summary>
public class NcCurveAnimation : MonoBehaviour
{
	public float m_fDurationTime;

	/// <summary>
	/// Would set the curves to the elapsed rate of the duration (0 is the start), with bResetStartTime
	/// playing on from there; no curves are held here, so nothing changes.
	/// </summary>
	public void UpdateAnimation(float fElapsedRate, bool bResetStartTime)
	{
	}
}

/// <summary>
/// Emits through the object's ParticleEmitter in bursts, one every m_fBurstRepeatTime seconds.
/// </summary>
public class NcParticleSystem : MonoBehaviour
{
	public float m_fBurstRepeatTime;
}
