/*
 * Drives video recording and thumbnails through PluginManager for gameplay sessions. Init must be
 * called once to hook plugin thumbnail events and GameManager's instance creation;
 * HandleInstanceInit then subscribes to game and menu events, so recording starts with a game,
 * stops on finish or restart, and pauses while overlay menus are open. Thumbnails pass through a
 * chain of plugin callbacks: TakeThumbnail, a file path event that triggers loading, then success
 * or error, re-raised as ThumbnailLoaded or ThumbnailError.
 */
using UnityEngine;
using System;

public class VideoReplayManager {

	private static VideoReplayManager instance;

	public event Action<Texture2D> ThumbnailLoaded;
	public event Action ThumbnailError;

	public static VideoReplayManager Instance {
		get {
			if (instance == null) {
				instance = new VideoReplayManager();
			}
			return instance;
		}
	}

	public void Init()
	{
		GameManager.InstanceInit +=HandleInstanceInit;
		PluginManager.ThumbnailReadyAtFilePathEvent +=HandleThumbnailReadyAtFilePathEvent;
		PluginManager.ThumbnailLoadSuccessEvent +=HandleThumbnailLoadSuccessEvent;		
		PluginManager.ThumbnailLoadErrorEvent +=HandleThumbnailLoadErrorEvent;	
	}

	private void HandleInstanceInit ()
	{
		GameManager.Instance.GameStarted +=HandleGameStarted;
		GameManager.Instance.GameFinished +=HandleGameFinished;
		GameManager.Instance.GameRestart +=HandleGameFinished;
		
		MenuManager.Instance.MenuOpen += HandleMenuManagerInstanceMenuOpen;
		MenuManager.Instance.MenuClosed += HandleMenuManagerInstanceMenuClosed;
		
		if (IsRecoringSupported() && Everyplay.SharedInstance != null){
			// Caps each recording at five minutes, set only where recording is supported.
			Everyplay.SharedInstance.SetMaxRecordingMinutesLength(5);
		}
	}

	private void HandleMenuManagerInstanceMenuClosed (MenuWindow menu)
	{
		// Matches the four menu names in HandleMenuManagerInstanceMenuOpen, so a pause from
		// opening one is paired with a resume on closing; resuming acts only when the plugin
		// reports a paused recording.
		if (menu.name == "PauseMenu" || menu.name == "FaceCamWarning" || menu.name == "CrashMenu" || menu.name == "VideoAdMenu") {
			ResumeRecording ();
		}
	}

	private void HandleMenuManagerInstanceMenuOpen (MenuWindow menu)
	{
		if (menu.name == "PauseMenu" || menu.name == "FaceCamWarning" || menu.name == "CrashMenu" || menu.name == "VideoAdMenu") {
			PauseRecording ();
		}
	}

	private void HandleGameStarted ()
	{
		
		if (IsRecoringSupported()){
			TakeThumbnail();
			StartRecording();
		}
	}

	private void HandleGameFinished ()
	{
		if (IsRecoringSupported()){
			StopRecording();
		}
	}

	public void OpenMenu()
	{
		PluginManager.ShowVideoManager();
	}

	public void PlayLastVideo(){
		SetMetadata();
		PluginManager.PlayLastRecordingVideo();
	}
	
	private void SetMetadata(){
		// Reads the score at the current level index; the level metadata strips "level" from the
		// level name, and level_name carries the game mode name.
		LevelScoreData data = GameManager.Instance.CurrentModeScoreData[GameManager.Instance.LevelIndex];
		PluginManager.SetVideoMetadata(VideoManagerMetadata.level, Settings.GameSettings.Instance.levelSettings.LevelName.ToString().Replace("level", string.Empty));
		PluginManager.SetVideoMetadata(VideoManagerMetadata.level_name, Settings.GameSettings.Instance.levelSettings.GameMode.ToString());
		PluginManager.SetVideoMetadata(VideoManagerMetadata.score, data.scoreFinal.ToString());
	}

	public void StartRecording(){
		Debug.Log("RECORDING STARTED");
		PluginManager.StartRecordingVideo();
	}

	public void StopRecording(){
		// Does nothing when no recording is in progress, so a finish or restart without a started
		// recording is ignored.
		if (PluginManager.IsDuringRecordingVideo()){
			Debug.Log("RECORDING STOPPED");
			PluginManager.StopRecordingVideo();
		}

	}

	public void PauseRecording(){
		PluginManager.PauseRecordingVideo();
	}

	public void ResumeRecording(){
		if (PluginManager.IsRecordingVideoPaused()){
			PluginManager.ResumeRecordingVideo();
		}
	}

	public void ShareLastVideo()
	{
		SetMetadata();
		Debug.Log("SHARE VIDEO");
		PluginManager.VideoSharingModal();
	}

	public bool IsViewingSupported()
	{
		return PluginManager.IsRecordingSupported();
	}

	public bool IsRecoringSupported()
	{
		// Needs a device class faster than Medium_Fast for this feature, the feature not disabled
		// on the device, and plugin support; a Medium_Fast device is refused.
		return 	Performance.DevicePerformance.Instance.ClassSlowerEqual(Performance.PerformanceFunctionality.EVERYPLAY, Performance.DevicePerformanceClass.Medium_Fast) == false &&
				Performance.DevicePerformance.Instance.IsFunctionalityDisabledOnDevice(Performance.PerformanceFunctionality.EVERYPLAY) == false &&
				IsViewingSupported();
	}

	public void TakeThumbnail(){
		Debug.Log("CALL TAKE THUMB");
		if (IsRecoringSupported()){
			Debug.Log("TAKE THUMBNAIL REALLY");
			PluginManager.TakeThumbnail();
		}
	}

	private void HandleThumbnailLoadSuccessEvent(Texture2D texture)
	{
		Debug.Log("THUMB SUCCESS "+texture.name);
		OnThumbnailLoaded(texture);
	}

	private void HandleThumbnailLoadErrorEvent()
	{
		Debug.Log("THUMB ERROR ");
		OnThumbnailError();
	}

	private void HandleThumbnailReadyAtFilePathEvent(string filePath)
	{
		Debug.Log("LOAD THUMB FROM FILE "+filePath);
		PluginManager.LoadThumbnailFromFile(filePath);
	}

	private void OnThumbnailLoaded(Texture2D texture){
		if (ThumbnailLoaded != null){
			ThumbnailLoaded (texture);
		}
	}

	private void OnThumbnailError(){
		if (ThumbnailError != null){
			ThumbnailError ();
		}
	}
}
