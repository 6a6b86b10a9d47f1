using System;
using UnityEngine;

/// <summary>
/// A saved local transform; Rotation is in Euler degrees.
/// </summary>
[Serializable]
public class TransformValue {
	public Vector3 Position;
	public Vector3 Rotation;
	public Vector3 Scale = Vector3.one;

	public TransformValue() {
	}

	public TransformValue(Vector3 localPosition, Quaternion localRotation, Vector3 localScale) {
		Position = localPosition;
		Rotation = localRotation.eulerAngles;
		Scale = localScale;
	}
}
