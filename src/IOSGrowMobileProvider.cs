/*
 * Starts GrowMobileSDK with two ids and reports an app open, optionally under a given parent; the
 * enable flag is only stored for callers to read.
 */
using UnityEngine;

public class IOSGrowMobileProvider : MonoBehaviour, IProvider
{

    public event AdAction FalseBackFromBackgroundEvent;

    private bool isProviderEnable = true;
    
    public void Initialize(Transform parent, string[] ids)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }
        if (Logger.DEBUG)
        {
            Logger.Log("START GrowMobile INITIALIZE");
        }
        // ids needs at least two entries, and reportOpen comes after init.
        GrowMobileSDK.init(ids[0], ids[1]);
        GrowMobileSDK.reportOpen();
        if (Logger.DEBUG)
        {
            Logger.Log("END GrowMobile INITIALIZE");
        }
    }
    
    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }
}
