/*
 * Opens the Help menu and pauses the level on each level load until Help has been opened once,
 * which is recorded in PlayerPrefs under WasHelpOpened. When that pref is already nonzero, Start
 * hooks no events and nothing happens. Closing Help unpauses the level and stops listening for
 * closes.
 */
using UnityEngine;

public class HelpWatcher : MonoBehaviour
{
    void Start()
    {
        // GetInt returns 0 when the key was never saved, so a first run counts as not yet opened.
        if (PlayerPrefs.GetInt(PrefNamesInt.WasHelpOpened.ToString()) == 0)
        {
            MenuManager.Instance.MenuOpened += HandleMenuManagerInstanceMenuOpened;
            MenuManager.Instance.MenuClosed += HandleMenuClosed;

            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            }
        }
    }

    void OnDestroy()
    {
        // Runs even when Start subscribed nothing; removing a handler that was never added does
        // nothing.
        MenuManager.Instance.MenuOpened -= HandleMenuManagerInstanceMenuOpened;
        MenuManager.Instance.MenuClosed -= HandleMenuClosed;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    void HandleLevelLoaded()
    {
        MenuManager.Instance.OpenMenu(mMenuName);
        GameManager.Instance.PauseLevel(true);
    }

    void HandleMenuManagerInstanceMenuOpened(MenuWindow menu)
    {
        if (menu.name == mMenuName)
        {
            PlayerPrefs.SetInt(PrefNamesInt.WasHelpOpened.ToString(), 1);
            if (GameManager.Instance != null)
            {
                // After Help is first opened, later level loads no longer open it.
                GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            }
        }
    }

    void HandleMenuClosed(MenuWindow menu)
    {
        if (menu.name == mMenuName)
        {
            MenuManager.Instance.MenuClosed -= HandleMenuClosed;
            if (GameManager.Instance != null)
            {
                GameManager.Instance.PauseLevel(false);
            }
        }
    }

    readonly string mMenuName = "Help";
}
