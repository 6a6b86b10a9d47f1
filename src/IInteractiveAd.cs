/*
 * Contract for an ad set up under a Transform, then started and ended, that raises an event when
 * finished.
 */
using UnityEngine;

public interface IInteractiveAd
{
	event AdAction WasFinishedEvent;

	bool InProgress { get; }

	void Init(Transform parent);

	bool StartAd();

	void EndAd();
}
