using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The follow mission's HUD: a bar of how close the player is to the followed car, with its warning zones; the
/// countdowns shown while the player is out of the good distance or has lost sight of the car; and a marker over
/// the car. It hides, and its countdowns stop, when the game ends or restarts.
/// </summary>
public class FollowIndicator : MonoBehaviour
{
	public enum DistanceBracket
	{
		JustRight,
		TooClose,
		TooFar
	}

	public ProgressBar barProgress = new ProgressBar();
	public TargetIndicator carIndicator = new TargetIndicator();

	private static FollowIndicator instance;
	private int currentZone = -1;
	private float distanceTimeLeft = -1;
	private float visibilityTimeLeft = -1;

	/// <summary>
	/// Raised when the bar's fill moves into another zone, and for the first fill after ShowIndicator.
	/// </summary>
	public event Action<DistanceBracket> WarningDistanceChanged;
	public event Action DistanceTimePassed;
	public event Action VisibilityTimePassed;

	public static FollowIndicator Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(FollowIndicator)) as FollowIndicator;
			}
			return instance;
		}
	}

	public bool IsEnabled { get; private set; }

	/// <summary>
	/// The bar's fill: 1 at the near end of the distance band, 0 at the far end, beyond them outside 0 to 1.
	/// </summary>
	public float Progress
	{
		set
		{
			barProgress.value = value;
			int zone = barProgress.zone;
			if (zone != currentZone)
			{
				currentZone = zone;
				if (WarningDistanceChanged != null)
				{
					WarningDistanceChanged(zone == 0 ? DistanceBracket.TooFar : zone == barProgress.colorZones.Length ? DistanceBracket.TooClose : DistanceBracket.JustRight);
				}
			}
		}
	}

	/// <summary>
	/// Whether the lost-sight countdown runs.
	/// </summary>
	public bool IsRunning
	{
		get
		{
			return visibilityTimeLeft >= 0;
		}
	}

	private void Start()
	{
		GameManager.Instance.EndGameAnimationStarted += Hide;
		GameManager.Instance.GameRestart += Hide;
	}

	private void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.EndGameAnimationStarted -= Hide;
			GameManager.Instance.GameRestart -= Hide;
		}
	}

	public void ShowIndicator()
	{
		IsEnabled = true;
		currentZone = -1;
	}

	public void ShowDistanceTimer(float seconds)
	{
		distanceTimeLeft = seconds;
	}

	public void HideDistanceTimer()
	{
		distanceTimeLeft = -1;
	}

	public void ShowVisibilityTimer(float seconds)
	{
		visibilityTimeLeft = seconds;
	}

	public void HideVisibilityTimer()
	{
		visibilityTimeLeft = -1;
	}

	private void Hide()
	{
		IsEnabled = false;
		HideDistanceTimer();
		HideVisibilityTimer();
	}

	private void Update()
	{
		if (CountDown(ref distanceTimeLeft) && DistanceTimePassed != null)
		{
			DistanceTimePassed();
		}
		if (CountDown(ref visibilityTimeLeft) && VisibilityTimePassed != null)
		{
			VisibilityTimePassed();
		}
	}

	/// <summary>
	/// Counts a running countdown down in game time; true when it runs out, which stops it.
	/// </summary>
	private static bool CountDown(ref float timeLeft)
	{
		if (timeLeft < 0)
		{
			return false;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0)
		{
			return false;
		}
		timeLeft = -1;
		return true;
	}
}

/// <summary>
/// A bar with coloured zones. The bar fills from its far end, while a zone's changeValue is where it ends as a
/// fraction of the distance band from its near end, so on the bar it ends at 1 - changeValue.
/// </summary>
[Serializable]
public class ProgressBar
{
	[Serializable]
	public class ColorZone
	{
		public float changeValue;
	}

	public ColorZone[] colorZones = { new ColorZone(), new ColorZone() };
	public float value;

	private float[] limits = new float[0];

	/// <summary>
	/// The zone the fill ends in: 0 at the far end, up to the number of zone limits at the near end.
	/// </summary>
	public int zone
	{
		get
		{
			return limits.Count(limit => value >= limit);
		}
	}

	public void InitColorZones()
	{
		limits = colorZones.Select(colorZone => 1 - colorZone.changeValue).OrderBy(limit => limit).ToArray();
	}
}

/// <summary>
/// A marker the HUD draws over a world object, raised by the offset.
/// </summary>
[Serializable]
public class TargetIndicator
{
	public Transform worldTarget;
	public Vector3 targetOffset;
}
