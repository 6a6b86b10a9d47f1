/// <summary>
/// Button command that shares the last video through the replay manager after the base press
/// handling.
/// </summary>
public class ShareVideoReplayCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        VideoReplayManager.Instance.ShareLastVideo();
    }
}
