/*
 * Button command that, when pressed, asks MenuManager to open the menu named by menuName.
 */
using UnityEngine;
public class OpenMenuOnTopCommand : ButtonCommand
{
    public string menuName;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);

		MenuManager.Instance.OpenMenu(menuName, true, false);
	}

}
