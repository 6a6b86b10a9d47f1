// Stand-in for the ex2D sprite plug-in: only the members the game's files call. See README.md.
using UnityEngine;

public class exSpriteFontLayout : MonoBehaviour {
	public string text;

	public void SetText(string text) {
		this.text = text;
	}

	public void SetText(string text, bool updateLayout) {
		this.text = text;
	}
}

/// <summary>
/// A sprite: a quad of width by height on its object's MeshFilter, tinted by color.
/// </summary>
public class exSprite : MonoBehaviour {
	public float width = 1f;
	public float height = 1f;
	public Color color = Color.white;

	void Awake() {
		MeshFilter meshFilter = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
		meshFilter.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f)) };
	}
}
