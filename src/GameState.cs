/// <summary>
/// Game phases declared in sequence, from loading the Unity scene through play to the end-game
/// animation, screen and story.
/// </summary>
public enum GameState
{
	LoadingUnityScene,
	LoadingLevel,
	RestartingLevel,
	WaitingForPlayer,
	Playing,
	EndGameAnimation,
	EndGameScreen,
	EndGameStory
}
