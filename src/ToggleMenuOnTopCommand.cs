/*
 * Keeps a switch button and a named menu in step both ways. Turning the button on opens the menu
 * if it is closed, and turning it off closes the menu if it is open. MenuManager close events, and
 * open events when reactOnMenuOpen is set, copy the menu state back onto the button without
 * raising its change event, so the two updates don't loop. The menu is looked up by name and
 * cached on first use.
 */
using UnityEngine;

public class ToggleMenuOnTopCommand : SwitchButtonCommand
{
    public string menuName;
    /// <summary>
    /// Only read when subscribing in Start and unsubscribing in OnDestroy, so set it before Start
    /// runs.
    /// </summary>
    public bool reactOnMenuOpen = false;

    private MenuWindow servedMenu;
    
    /// <summary>
    /// Gets the served menu. Automatically fetches it using MenuManager if not set.
    /// </summary>
    /// <value>
    /// The served menu.
    /// </value>
    private MenuWindow ServedMenu
    {
        get
        {
            // The lookup repeats on every access while the manager returns null, so a menu that is
            // registered later is still found.
            if (servedMenu == null)
                servedMenu = MenuManager.Instance.GetMenu(this.menuName);
            
            return servedMenu;
        }
    }
    
    private void Start()
    {
        MenuManager.Instance.MenuClose += HandleMenuManagerInstanceMenuClose;
        
        if (reactOnMenuOpen)
            MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
    }
    
    private void OnDestroy()
    {
        MenuManager.Instance.MenuClose -= HandleMenuManagerInstanceMenuClose;
        
        if (reactOnMenuOpen)
            MenuManager.Instance.MenuOpen -= HandleMenuManagerInstanceMenuOpen;
    }

    protected void HandleMenuManagerInstanceMenuOpen(MenuWindow menu)
    {
        if (menu.name == this.menuName && !this.button.State)
            this.button.SetStateWithoutEvent(true);
    }
    
    protected void HandleMenuManagerInstanceMenuClose(MenuWindow menu)
    {
        if (menu.name == this.menuName && this.button.State)
            this.button.SetStateWithoutEvent(false);
    }
    
    /// <summary>
    /// Called when the button's state changes.
    /// </summary>
    /// <param name='state'>
    /// The parameter is the state of the button.
    /// </param>
    protected override void HandleButtonStateChange (bool state, SwitchButton button)
    {
        base.HandleButtonStateChange (state, button);
        
        if (state)
        {
            // Reading ServedMenu fills the cached field, so the direct read of servedMenu after it
            // is non-null.
            if (ServedMenu != null && this.servedMenu.CurrentMenuState == MenuWindow.MenuState.Closed)
                MenuManager.Instance.OpenMenu(this.menuName, true, false);
        }
        else
        {
            if (ServedMenu != null && this.servedMenu.CurrentMenuState == MenuWindow.MenuState.Open)
                MenuManager.Instance.CloseMenu(this.menuName);
        }
    }
}
