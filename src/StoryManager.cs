/*
 * Plays a level's start or end dialog across a fixed set of StoryLineWindow objects, with one
 * window per speaking character. After the vehicle loads, it finds the level's StoryLevelElement
 * and sets the background texture. PlayDialog assigns windows and avatars, then opens every
 * window; for the end dialog this happens only after a fade to black and back. Once all windows
 * report open, a coroutine plays each line in its speaker's window and waits for the time the
 * window returns. When every window has reported closed again, it unpauses a start dialog, closes
 * the story menu and raises DialogFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoryManager : MonoBehaviour
{


    public event Action DialogStarted;
    public event Action DialogFinished;

    /// <summary>
    /// Words read per second when timing a line; StoryLineWindow divides a line's word count by it.
    /// </summary>
    public float worldsPerSecond = 3.5f;
    /// <summary>
    /// Lower bound, in seconds, on the display time of any single line.
    /// </summary>
    public float minimumLineTime = 0.5f;

    public enum DialogType
    {
        Start,
        End
    }

    public Material backgroundMaterial;
    public StoryLineWindow[] lineWindows;

    private Texture originalBackground;
    /// <summary>
    /// Incremented by WindowOpened events after OpenDialogWindows resets it, and decremented by
    /// WindowClosed events; it gates both the start and the end of a dialog.
    /// </summary>
    private int windowsOpened = 0;

    private StoryLevelElement storyLevelElement;

    /// <summary>
    /// Maps a lowercased character name to an index in lineWindows.
    /// </summary>
    private Dictionary<string, int> characterWindowMap = new Dictionary<string, int>();

    private static StoryManager instance;

    /// <summary>
    /// A story counts as present only when it has at least one dialog entry. The end story is read
    /// from storyData and the start story from storyStartData.
    /// </summary>
    public bool HasEndStory
    {
        get
        {
            return storyLevelElement != null && storyLevelElement.storyData.dialogText.Length > 0;
        }
    }

    public bool HasStartStory
    {
        get
        {
            return storyLevelElement != null && storyLevelElement.storyStartData.dialogText.Length > 0;
        }
    }

    public DialogType CurrentDialogType { get; private set; }

    private StoryLevelElement.StoryData CurrentDialog { get; set; }

    /// <summary>
    /// Looked up once with FindObjectOfType and then cached. While no StoryManager exists in the
    /// scene, it returns null and searches again on each access.
    /// </summary>
    public static StoryManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (backgroundMaterial != null)
        {
            // Captured so OnDestroy can put the background back after LoadStoryData replaces it.
            originalBackground = backgroundMaterial.mainTexture;
        }

        for (int i = 0; i < lineWindows.Length; i++)
        {
            lineWindows[i].WindowOpened += HandleWindowOpened;
            lineWindows[i].WindowClosed += HandleWindowClosed;
        }

        // GameManager.Instance must exist here, since it is dereferenced without a check.
        GameManager.Instance.VehicleLoaded += HandleLevelLoaded;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < lineWindows.Length; i++)
        {
            lineWindows[i].WindowOpened -= HandleWindowOpened;
            lineWindows[i].WindowClosed -= HandleWindowClosed;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.VehicleLoaded -= HandleLevelLoaded;
        }

        // Restores the background captured in Awake and empties each avatar texture, undoing what
        // LoadStoryData and SetupDialogWindows set on the materials.
        if (backgroundMaterial != null)
        {
            backgroundMaterial.mainTexture = originalBackground;
        }
        
        for (int i = 0; i < lineWindows.Length; i++)
        {
            if(lineWindows[i] != null && lineWindows[i].avatarMaterial != null)
            {
                lineWindows[i].avatarMaterial.mainTexture = null;
            }
        }
    }

    #region LEVEL LOADING
    private void HandleLevelLoaded()
    {
        LoadStoryData();
    }

    private void LoadStoryData()
    {
        storyLevelElement = FindObjectOfType(typeof(StoryLevelElement)) as StoryLevelElement;

        // Only the end story's background path is used; an empty path leaves the current texture
        // in place.
        if (storyLevelElement != null && !string.IsNullOrEmpty(storyLevelElement.storyData.backgroundTexturePath))
        {
            backgroundMaterial.mainTexture = Resources.Load(storyLevelElement.storyData.backgroundTexturePath) as Texture;
        }
    }
    #endregion

    #region DIALOG
    /// <summary>
    /// When the chosen story has no entries, only the type is recorded: no menu opens and no events
    /// fire.
    /// </summary>
    public void PlayDialog(DialogType dialogType)
    {
        CurrentDialogType = dialogType;

        switch (dialogType)
        {
            case DialogType.Start:
                if (HasStartStory)
                {
                    CurrentDialog = storyLevelElement.storyStartData;

                    MenuManager.Instance.OpenMenu("StoryMenu", false, false);
                    // The start dialog pauses the level here and HandleWindowClosed resumes it;
                    // the end dialog leaves the pause state alone.
                    GameManager.Instance.PauseLevel(true);

                    SetupDialogWindows(CurrentDialog);

                    OpenDialogWindows();
                }
                break;
            case DialogType.End:
                if (HasEndStory)
                {
                    CurrentDialog = storyLevelElement.storyData;

                    SetupDialogWindows(CurrentDialog);

                    // The end dialog runs in three steps. It fades to black, then opens the menus
                    // behind the black in HandleDimmerEnabled, then fades back in and opens the
                    // windows in HandleDimmerDisabled. Each handler unsubscribes itself, so it
                    // runs once per dialog.
                    DimmManager.Instance.DimmerEnabled += HandleDimmerEnabled;
                    DimmManager.Instance.EnableDimm(true, DimmLayer.TotalBlack);
                }
                break;
        }
    }

    private void HandleDimmerEnabled()
    {
        DimmManager.Instance.DimmerEnabled -= HandleDimmerEnabled;

        MenuManager.Instance.OpenMenu("BackgroundMenu", false, false);
        MenuManager.Instance.OpenMenu("StoryMenu", false, false);

        DimmManager.Instance.DisableDimm(true, DimmLayer.TotalBlack);
        DimmManager.Instance.DimmerDisabled += HandleDimmerDisabled;
    }

    private void HandleDimmerDisabled()
    {
        DimmManager.Instance.DimmerDisabled -= HandleDimmerDisabled;

        OpenDialogWindows();
    }

    public void SkipDialog()
    {
        // Stops ShowDialog and its waits; each window's HideWindow then stops that window's own
        // line coroutine.
        StopAllCoroutines();

        FinishDialog();
    }
    #endregion

    #region WINDOW HANDLING
    private void OpenDialogWindows()
    {
        // Reset before showing so the count starts fresh for this dialog.
        windowsOpened = 0;

        for (int i = 0; i < lineWindows.Length; i++)
        {
            lineWindows[i].ShowWindow();
        }
    }

    private void HandleWindowOpened()
    {
        windowsOpened++;
        // ShowDialog begins only after every window in lineWindows has raised WindowOpened.
        if (windowsOpened >= lineWindows.Length)
        {
            StartCoroutine(ShowDialog(CurrentDialog));
        }
    }

    /// <summary>
    /// Matches the character speeches with window avatars and sets up window textures accordingly.
    /// </summary>
    private void SetupDialogWindows(StoryLevelElement.StoryData dialogData)
    {
        // Characters get windows in the order they first speak, with names compared
        // case-insensitively. The first character that finds no free window ends assignment. The
        // map persists between calls, so a name mapped earlier keeps its window and a new name takes
        // the next window no one holds yet.
        int currentDialogWindow = characterWindowMap.Count;
        for (int i = 0; i < dialogData.dialogText.Length; i++)
        {
            if (!characterWindowMap.ContainsKey(dialogData.dialogText[i].characterName.ToLower()))
            {
                if (currentDialogWindow < lineWindows.Length)
                {
                    characterWindowMap[dialogData.dialogText[i].characterName.ToLower()] = currentDialogWindow;

                    if (dialogData.avatars != null)
                    {
                        // The avatar lookup compares names exactly as written, while the map keys
                        // are lowercased.
                        var characterTextures = Array.Find(dialogData.avatars, x => x.characterName == dialogData.dialogText[i].characterName);
                        if (characterTextures != null)
                        {
                            lineWindows[currentDialogWindow].avatarMaterial.mainTexture = Resources.Load(characterTextures.avatarTexturePath) as Texture;
                        }
                    }

                    currentDialogWindow++;
                }
                else
                {
                    break;
                }
            }
        }
    }

    private IEnumerator ShowDialog(StoryLevelElement.StoryData dialogData)
    {
        OnDialogStarted();
        for (int i = 0; i < dialogData.dialogText.Length; i++)
        {
            int windowIndex;
            // Entries whose speaker got no window are skipped without any wait.
            if (characterWindowMap.TryGetValue(dialogData.dialogText[i].characterName.ToLower(), out windowIndex))
            {
                float waitTime = lineWindows[windowIndex].PlayMessage(dialogData.dialogText[i]);
                // Waits for the whole message: all its lines plus the window's box animation.
                yield return StartCoroutine(Util.WaitForSecondsRealTime(waitTime));
            }
        }

        FinishDialog();
    }

    private void FinishDialog()
    {
        for (int i = 0; i < lineWindows.Length; i++)
        {
            lineWindows[i].HideWindow();
        }
    }

    private void HandleWindowClosed()
    {
        windowsOpened--;
        // Mirrors HandleWindowOpened. Once the count falls back to zero, the dialog counts as
        // finished.
        if (windowsOpened <= 0)
        {
            if (CurrentDialogType == DialogType.Start)
            {
                GameManager.Instance.PauseLevel(false);
            }
            MenuManager.Instance.CloseMenu("StoryMenu", false);

            OnDialogFinished();
        }
    }
    #endregion

    private void OnDialogStarted()
    {
        if (DialogStarted != null)
        {
            DialogStarted();
        }
    }

    private void OnDialogFinished()
    {
        if (DialogFinished != null)
        {
            DialogFinished();
        }
    }
}
