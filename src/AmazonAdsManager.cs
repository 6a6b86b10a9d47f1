/*
 * Receives ad-state callbacks, each carrying one string that is only logged, and re-raises them as
 * parameterless static events, so subscribers need no reference to the component.
 */
using System;
using UnityEngine;

public class AmazonAdsManager : MonoBehaviour {

    public static event Action onAdLoadedEvent;
    public static event Action onAdFailedEvent;
    public static event Action onInterstitialLoadedEvent;
    public static event Action onInterstitialFailedEvent;

    // Use this for initialization
    void Awake () 
    {
        // Naming the GameObject after its type gives it a fixed name; DontDestroyOnLoad keeps it
        // alive across scene loads so callbacks keep arriving.
        name = GetType().ToString();
        DontDestroyOnLoad(this);
        Debug.Log("<<< AmazonAdsManager name: " + name);
    }

    /// <summary>
    /// Collapse, expand and load all raise onAdLoadedEvent; only a load failure raises
    /// onAdFailedEvent.
    /// </summary>
    public void onAdCollapsed(string parameter) 
    {
        Debug.Log("AMAZON onAdCollapsed: " + parameter);
        if (onAdLoadedEvent != null) 
        {
            onAdLoadedEvent();            
        }        
    }

    public void onAdExpanded(string parameter) 
    {
        Debug.Log("AMAZON onAdExpanded: " + parameter);
        if (onAdLoadedEvent != null)
        {
            onAdLoadedEvent();
        }        
    }

    public void onAdFailedToLoad(string parameter) 
    {
        Debug.Log("AMAZON onAdFailedToLoad: " + parameter);
        if (onAdFailedEvent != null)
        {
            onAdFailedEvent();
        }        
    }

    public void onAdLoaded(string parameter) 
    {
        Debug.Log("AMAZON onAdLoaded: " + parameter);
        if (onAdLoadedEvent != null) 
        {
            onAdLoadedEvent();
        }
    }
}
