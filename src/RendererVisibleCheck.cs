using System;
using UnityEngine;

/// <summary>
/// On a traffic car's model: tells the car, and whoever listens, when the camera starts or stops seeing the model.
/// </summary>
public class RendererVisibleCheck : MonoBehaviour
{
	public TrafficCarBehaviour car;

	/// <summary>
	/// True when the model came into view, false when it went out of it.
	/// </summary>
	public event Action<bool> VehicleVisibilityChanged;

	private void OnBecameVisible()
	{
		SetVisible(true);
	}

	private void OnBecameInvisible()
	{
		SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		car.isVisible = visible;
		if (VehicleVisibilityChanged != null)
		{
			VehicleVisibilityChanged(visible);
		}
	}
}
