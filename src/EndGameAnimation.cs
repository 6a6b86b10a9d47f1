using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The short end-of-level sequence between the finish and the end screen.
/// </summary>
public class EndGameAnimation : MonoBehaviour {
	public float duration = 1.5f;

	public event Action AnimationFinished;

	public bool IsPlaying { get; private set; }

	public void Play() {
		IsPlaying = true;
		StartCoroutine(PlayAnimation());
	}

	private IEnumerator PlayAnimation() {
		yield return new WaitForSeconds(duration);
		IsPlaying = false;
		if (AnimationFinished != null) {
			AnimationFinished();
		}
	}
}
