using UnityEngine;

/// <summary>
/// A service the plugin manager starts under its own object.
/// </summary>
public interface IProvider
{
	/// <summary>
	/// Raised when the provider opens native UI, so the next return from background is not the
	/// user's.
	/// </summary>
	event AdAction FalseBackFromBackgroundEvent;

	void Initialize(Transform parent, string[] ids);
}
