using UnityEngine;

/// <summary>
/// Shows the player a short message for a few seconds; a new message takes the place of the one shown.
/// </summary>
public class MessageDisplayManager : MonoBehaviour
{
	public float displayTime = 3;

	private static MessageDisplayManager instance;
	private float hideTime;

	public static MessageDisplayManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(MessageDisplayManager)) as MessageDisplayManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// The message on screen, or null.
	/// </summary>
	public string Message { get; private set; }

	public void DisplayMessage(string message)
	{
		Debug.Log("Message: " + message);
		Message = message;
		hideTime = Time.time + displayTime;
	}

	private void Update()
	{
		if (Message != null && Time.time >= hideTime)
		{
			Message = null;
		}
	}
}
