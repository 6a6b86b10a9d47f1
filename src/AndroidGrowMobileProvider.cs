/*
 * Starts the GrowMobileSDK and reports an app open during Initialize; beyond that, it only exposes
 * the IProvider enable flag.
 */
using UnityEngine;

public class AndroidGrowMobileProvider : MonoBehaviour, IProvider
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

        // ids must hold at least two entries, and init is called before reportOpen.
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
