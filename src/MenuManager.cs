using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the menu windows under it by name. A menu opened on top keeps the current menu open, and
/// becomes current again when the one on top closes.
/// </summary>
public class MenuManager : MonoBehaviour {
	private static MenuManager instance;

	public static MenuManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(MenuManager)) as MenuManager;
			}
			return instance;
		}
	}

	private readonly List<MenuWindow> openMenus = new List<MenuWindow>();

	public MenuWindow CurrentMenu {
		get { return openMenus.Count > 0 ? openMenus[openMenus.Count - 1] : null; }
	}

	/// <summary>Raised as a menu opens (MenuOpen) and once it is open (MenuOpened); likewise on close.</summary>
	public event Action<MenuWindow> MenuOpen, MenuOpened, MenuClose, MenuClosed;

	public MenuWindow GetMenu(string menuName) {
		foreach (MenuWindow menu in GetComponentsInChildren<MenuWindow>(true)) {
			if (menu.name == menuName) {
				return menu;
			}
		}
		return null;
	}

	public void OpenMenu(string menuName, bool onTop = false, bool animated = true) {
		MenuWindow menu = GetMenu(menuName);
		if (menu == null) {
			Debug.LogWarning("No menu " + menuName);
			return;
		}
		if (!onTop && CurrentMenu != null && CurrentMenu != menu) {
			CloseMenu(CurrentMenu.name, animated);
		}
		if (MenuOpen != null) MenuOpen(menu);
		menu.SetState(MenuWindow.MenuState.Open);
		openMenus.Remove(menu);
		openMenus.Add(menu);
		if (MenuOpened != null) MenuOpened(menu);
	}

	public void CloseMenu(string menuName, bool animated = true) {
		MenuWindow menu = GetMenu(menuName);
		if (menu == null || menu.CurrentMenuState == MenuWindow.MenuState.Closed) {
			return;
		}
		if (MenuClose != null) MenuClose(menu);
		menu.SetState(MenuWindow.MenuState.Closed);
		openMenus.Remove(menu);
		if (MenuClosed != null) MenuClosed(menu);
	}
}

/// <summary>
/// A menu screen; it is shown while open.
/// </summary>
public class MenuWindow : MonoBehaviour {
	public enum MenuState {
		Closed,
		Open
	}

	public MenuState CurrentMenuState { get; private set; }

	public void SetState(MenuState state) {
		CurrentMenuState = state;
		gameObject.SetActive(state == MenuState.Open);
	}
}
