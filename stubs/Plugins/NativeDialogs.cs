// Stand-in for the device's native alert and prompt dialogs that the Etcetera plugin opens. A
// dialog stays open until the user (the example or a test) answers it; the answer goes back by
// name to the object that opened it, as the native side's messages do. See README.md.
using UnityEngine;

public static class NativeDialogs
{
	static GameObject receiver;

	/// <summary>The open dialog's title, or null.</summary>
	public static string Title { get; private set; }

	/// <summary>The open alert's buttons, or the open prompt's fields.</summary>
	public static string[] Buttons { get; private set; }

	public static void ShowAlert(GameObject from, string title, string message, string[] buttons)
	{
		receiver = from;
		Title = title;
		Buttons = buttons;
	}

	public static void ShowPrompt(GameObject from, string title, string message, string[] placeHolders)
	{
		ShowAlert(from, title, message, placeHolders);
	}

	public static void Press(string button) { Answer("OnPopupClick", button); }

	public static void Enter(string text) { Answer("OnPomptFinished", text); }

	public static void Cancel() { Answer("OnPomptCancelled", null); }

	static void Answer(string message, string value)
	{
		GameObject to = receiver;
		receiver = null;
		Title = null;
		Buttons = null;
		if (to != null) to.SendMessage(message, value);
	}
}
