/*
 * Pairs a suggested two-dimensional size with a flag that says whether to show only in that size.
 */
using UnityEngine;

public struct AdditionalParameters
{
	public Vector2 suggestedSize;

	public bool showOnlyInSuggestedSize;
}
