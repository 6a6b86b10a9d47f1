using System.Collections;
using UnityEngine;

/// <summary>
/// An object placed by level data: its default transform and its parameters come from the level record.
/// </summary>
public class LevelElement : MonoBehaviour {
	protected Hashtable elementParameters;
	private TransformValue defaultTransform;

	protected virtual void Awake() {
	}

	protected virtual void OnDestroy() {
	}

	public virtual void ResetObjectState() {
	}

	protected virtual void ElementParametersLoaded() {
	}

	protected virtual void ElementParametersSaving() {
	}

	/// <summary>
	/// Places the element and hands it its parameters, never null.
	/// </summary>
	public void Load(LevelElementSerializable record) {
		defaultTransform = record.transformValue;
		ResetTransformToDefault();
		elementParameters = record.elementParameters ?? new Hashtable();
		ElementParametersLoaded();
	}

	/// <summary>
	/// The element's record as it stands: its local transform, and its parameters, which it writes first.
	/// </summary>
	public LevelElementSerializable Save() {
		ElementParametersSaving();
		return new LevelElementSerializable {
			transformValue = new TransformValue(transform.localPosition, transform.localRotation, transform.localScale),
			elementParameters = elementParameters
		};
	}

	public void SetCollidersState(bool state) {
		foreach (Collider elementCollider in GetComponentsInChildren<Collider>(true)) {
			elementCollider.enabled = state;
		}
	}

	public void ResetTransformToDefault() {
		if (defaultTransform != null) {
			transform.localPosition = defaultTransform.Position;
			transform.localRotation = Quaternion.Euler(defaultTransform.Rotation);
			transform.localScale = defaultTransform.Scale;
		}
	}
}

/// <summary>
/// An element of the scenery rather than of the level.
/// </summary>
public class NestedLevelElement : LevelElement {
}
