/*
 * Plain serializable holders for one level element's saved transform and its parameter table. The
 * nested variant adds a minimum device performance class and an index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelElementSerializable {
	public TransformValue transformValue;
	public Hashtable elementParameters;

	/// <summary>
	/// Both fields start non-null, so callers can write parameters straight away.
	/// </summary>
	public LevelElementSerializable() {
		transformValue = new TransformValue();
		elementParameters = new Hashtable();
	}
}
[System.Serializable]
public class NestedLevelElementSerializable {
	public TransformValue transformValue;
	public Performance.DevicePerformanceClass minimalDevicePerformance;
	public Hashtable elementParameters;
	/// <summary>
	/// -1 is the default when no index has been assigned.
	/// </summary>
	public int index = -1;

	public NestedLevelElementSerializable() {
		transformValue = new TransformValue();
		elementParameters = new Hashtable();
	}
}
