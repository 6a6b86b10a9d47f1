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
