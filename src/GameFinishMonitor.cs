/*
 * Ends a level once a subclass's CanEndGame check passes. Update polls it only while the game is
 * started and no end-game animation is playing, then calls EndGame, which by default raises
 * FinishGame. LevelLoaded clears the latch so each loaded level can finish once.
 */
using UnityEngine;

public abstract class GameFinishMonitor : LevelElement
{
    private bool finishTriggered;
	
	public event System.Action FinishGame;
	
	protected abstract bool CanEndGame();
	
    protected override void Awake()
    {
        if(Application.isPlaying)
        {
            base.Awake();
            GameManager.Instance.LevelLoaded += HandleLevelLoaded;
        }
    }
    
    protected override void OnDestroy()
    {
        if(Application.isPlaying)
        {
            base.OnDestroy();
            
			if(GameManager.Instance != null)
				GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }
    
    private void HandleLevelLoaded()
    {
        finishTriggered = false;
    }
    
    protected virtual void Update()
	{
        if(Application.isPlaying && GameManager.Instance.IsGameStarted && !finishTriggered && CanEndGame() && !GameManager.Instance.EndGameAnimation.IsPlaying)
        {
            // Latched first so later frames skip the check until the next level loads.
            finishTriggered = true;
            EndGame();
        }
	}
	
	protected virtual void EndGame()
	{
		OnFinishGame();
	}
	
	public void OnFinishGame()
	{
		if(FinishGame != null)
			FinishGame();
	}
}
