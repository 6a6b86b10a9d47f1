/// <summary>
/// Button command that opens the video replay menu after the base press handling.
/// </summary>
public class OpenVideoReplayMenuCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        VideoReplayManager.Instance.OpenMenu();
    }
}
