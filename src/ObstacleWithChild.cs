/*
 * Level element that saves and restores the local transforms of a fixed list of child objects
 * under the "childrenTransforms" parameter.
 */
using System.Collections;
using UnityEngine;

public class ObstacleWithChild : LevelElement {

	[SerializeField]
	public Transform[] childTransforms;

	
	protected override void ElementParametersLoaded ()
	{
		base.ElementParametersLoaded ();
		// Stored values are applied by index. Entries beyond the length of childTransforms are
		// skipped, and children without a stored value keep their current transform.
		TransformValue[] tValues = (TransformValue[])elementParameters["childrenTransforms"];
		for(int i=0; i<tValues.Length; i++) {
			if(childTransforms.Length > i) {
				childTransforms[i].localPosition = tValues[i].Position;
			    childTransforms[i].localRotation = Quaternion.Euler(tValues[i].Rotation);
				childTransforms[i].localScale = tValues[i].Scale;
			}
		}
	}
	
	/// <summary>
	/// Creates the table if needed, then stores one TransformValue per child, in the same order the
	/// loader reads them.
	/// </summary>
	protected override void ElementParametersSaving ()
	{
		base.ElementParametersSaving ();
		if(elementParameters == null) {
			elementParameters = new Hashtable();
		}
		TransformValue[] tValues = new TransformValue[childTransforms.Length];
		for(int i=0; i<tValues.Length; i++) {
			tValues[i] = new TransformValue(childTransforms[i].localPosition, childTransforms[i].localRotation, childTransforms[i].localScale);
		}
		elementParameters["childrenTransforms"] = tValues;
	}

}
