using UnityEngine;

public class PromptHandler : MonoBehaviour {

	public PromptHandler() {}
	

    private void Start() {
        // subscribe to when the game is initialized
        if (ApplicationInitialization.IsInitialized) {
            Init();
        } else {
            ApplicationInitialization.InitializedEvent += Init;
        }
    }

    private void OnDestroy() {
        // Covers destruction before initialization; the static event must not keep this handler.
        ApplicationInitialization.InitializedEvent -= Init;
    }

    /// <summary>
    /// Called once everything has been initialized
    /// </summary>
    private void Init() {
        // Keeps a later raise of the event from showing the prompt again.
        ApplicationInitialization.InitializedEvent -= Init;

        TryShowPrompt();
    }
    private void HandleBackFromBackground() {
        TryShowPrompt();
    }

    /// <summary>
    /// Show the prompt of the remote configuration
    /// </summary>
    private void TryShowPrompt() {
        PluginManager.ShowValvitixPrompt();
    }
}
