using UnityEngine;

/// <summary>
/// Has no behaviour; it only carries an index that defaults to -1.
/// </summary>
public class PrefabTest : MonoBehaviour {
    public int index = -1;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
