using System;
using UnityEngine;

/// <summary>
/// A collider-backed button: Unity sends it OnMouseUpAsButton when the player clicks it. A press runs its
/// commands only when every ButtonCondition on it is fulfilled.
/// </summary>
public class Button : MonoBehaviour {
	public event Action<Button> Pressed;

	void OnMouseUpAsButton() {
		bool fulfilled = true;
		foreach (ButtonCondition condition in gameObject.GetComponents(typeof(ButtonCondition))) {
			fulfilled &= condition.IsFullfiled();
		}
		if (fulfilled) {
			HandlePressed();
		}
	}

	protected virtual void HandlePressed() {
		if (Pressed != null) {
			Pressed(this);
		}
	}
}

/// <summary>
/// A button with an on/off state that flips on each press.
/// </summary>
public class SwitchButton : Button {
	public bool State { get; private set; }

	public event Action<bool, SwitchButton> StateChanged;

	protected override void HandlePressed() {
		base.HandlePressed();
		State = !State;
		if (StateChanged != null) {
			StateChanged(State, this);
		}
	}

	public void SetStateWithoutEvent(bool state) {
		State = state;
	}
}

/// <summary>
/// Asked before a button's commands run; false stops them.
/// </summary>
public abstract class ButtonCondition : MonoBehaviour {
	public abstract bool IsFullfiled();
}

/// <summary>
/// What a button does when it is pressed.
/// </summary>
public class ButtonCommand : MonoBehaviour {
	protected virtual void Awake() {
		GetComponent<Button>().Pressed += HandlePressed;
	}

	protected virtual void HandlePressed(Button button) {
	}
}

/// <summary>
/// What a switch button does when its state changes.
/// </summary>
public class SwitchButtonCommand : MonoBehaviour {
	protected SwitchButton button;

	protected virtual void Awake() {
		button = GetComponent<SwitchButton>();
		button.StateChanged += HandleButtonStateChange;
	}

	protected virtual void HandleButtonStateChange(bool state, SwitchButton button) {
	}
}
