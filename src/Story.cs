using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A level's story: the dialog before the start and the one after the finish. The level data gives
/// them as the parameters "storyStartData" and "storyData"; one left out stays empty.
/// </summary>
public class StoryLevelElement : LevelElement {
	public StoryData storyStartData = new StoryData();
	public StoryData storyData = new StoryData();

	protected override void ElementParametersLoaded() {
		storyStartData = elementParameters["storyStartData"] as StoryData ?? storyStartData;
		storyData = elementParameters["storyData"] as StoryData ?? storyData;
	}

	[Serializable]
	public class StoryData {
		public LineData[] dialogText = new LineData[0];
		public string backgroundTexturePath;
		public AvatarData[] avatars;
	}

	[Serializable]
	public class LineData {
		public string characterName;
		public string[] lines;
	}

	[Serializable]
	public class AvatarData {
		public string characterName;
		public string avatarTexturePath;
	}
}

public enum DimmLayer {
	TotalBlack
}

/// <summary>
/// Dims the screen. The events are raised a frame after the call, once the fade is done.
/// </summary>
public class DimmManager : MonoBehaviour {
	private static DimmManager instance;

	public event Action DimmerEnabled;
	public event Action DimmerDisabled;

	public static DimmManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(DimmManager)) as DimmManager;
			}
			return instance;
		}
	}

	public void EnableDimm(bool animated, DimmLayer layer) {
		StartCoroutine(Fade(true));
	}

	public void DisableDimm(bool animated, DimmLayer layer) {
		StartCoroutine(Fade(false));
	}

	private IEnumerator Fade(bool dimmed) {
		yield return null;
		Action finished = dimmed ? DimmerEnabled : DimmerDisabled;
		if (finished != null) {
			finished();
		}
	}
}

/// <summary>
/// Plays a window's show animation forwards or back, in unscaled time; undefined when it has no length.
/// </summary>
public class GameObjectAnimation : MonoBehaviour {
	public float animationTime;

	public event Action<GameObjectAnimation> AnimationFinished;

	public bool IsDefined {
		get { return animationTime > 0; }
	}

	public void Play() {
		Stop();
		StartCoroutine(Run());
	}

	public void PlayReverse() {
		Play();
	}

	public void Stop() {
		StopAllCoroutines();
	}

	public void Rewind() {
		Stop();
	}

	private IEnumerator Run() {
		yield return StartCoroutine(Util.WaitForSecondsRealTime(animationTime));
		if (AnimationFinished != null) {
			AnimationFinished(this);
		}
	}
}

public enum TextDisplayMode {
	Normal,
	UpperCase
}

public static class TextUtils {
	public static string ApplyDisplayMode(string text, TextDisplayMode mode) {
		return mode == TextDisplayMode.UpperCase ? text.ToUpperInvariant() : text;
	}
}
