/// <summary>
/// A basic command initiating the replay the last video.
/// </summary>
public class PlayVideoReplayCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        // Plays only the last recorded video.
        VideoReplayManager.Instance.PlayLastVideo();
    }
}
