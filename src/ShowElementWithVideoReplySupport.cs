/// <summary>
/// A script in charge of enabling/disabling an gameobject based on whether the device supports video replay or not.
/// it' functionality depends on two variables; stateWithVideoAdSupport and type.  the state of the GameObject
/// will correspondent to the value of stateWithVideoAdSupport if the device supports replays and if the
/// value of type is RECORDING.
/// 
/// type is important because a user may be capable of watching a replay but not of actually recording a new one.
/// If that's the case, then the GameObject would be shown if it had a type of WATCHING_ONLY, but would be hidden
/// if it had a type of RECORDING.
/// 
/// stateWithVideoAdSupport is just an indicator of the enabled/disabled state of the GameObject if type corresponds to
/// the value of what the user can do.
/// </summary>
public class ShowElementWithVideoReplySupport : UnityEngine.MonoBehaviour
{
    /// <value>
    /// The state the object will be in if the game supports video replays or something important with watching replays.
    /// </value>
    public bool stateWithVideoAdSupport;

    /// <value>
    /// The type of support the device has to allow or deny GameObject usage.
    /// Set in editor by developers to specify the cases in which this script is important.
    /// </value>
    public VideoAccessibility type = VideoAccessibility.Recording;
 
    void Awake()
    {
        if (ApplicationInitialization.IsInitialized)
        {
            Init();
        }
        else
        {
            // Sets a state right away so the object is not left in its scene state until
            // initialization finishes.
            SetState();
            // Removed again in Init, so it runs once; OnDestroy also removes it in case
            // initialization never fires.
            ApplicationInitialization.InitializedEvent += Init;
        }
    }
    
    void OnEnable()
    {
        // Rechecks on every enable because SetActiveRecursively elsewhere may have changed the
        // object.
        SetState();
    }
	
    /// <summary>
    /// Determines the state.  Pulled out into its own function to make the Awake/OnEnable
    /// functions more readable and reusable.
    /// </summary>
    /// <returns>
    /// True if the state of the GameObject should correspond with the value of stateWithVideoAdSupport.
    /// False is the state of the GameObject should be opposite of that.
    /// </returns>
    private bool DetermineState()
    {
        // Recording support satisfies both types; viewing support alone counts only for
        // WatchingOnly.
        return VideoReplayManager.Instance.IsRecoringSupported() ||
            (VideoReplayManager.Instance.IsViewingSupported() && type == VideoAccessibility.WatchingOnly);
    }

    void OnDestroy()
    {
        ApplicationInitialization.InitializedEvent -= Init;
    }
    
    private void Init()
    {
        ApplicationInitialization.InitializedEvent -= Init;
        SetState();
    }
    
    private void SetState()
    {
        if (DetermineState())
        {
            // Object shows stateWithVideoAdSupport when supported and its negation otherwise, e.g.
            // false gives a "not supported" element.
            gameObject.SetActiveRecursively(stateWithVideoAdSupport);
        }
        else
        {
            gameObject.SetActiveRecursively(!stateWithVideoAdSupport);
        }
    }
   
    public enum VideoAccessibility
    {
        Recording,
        WatchingOnly
    }
}
