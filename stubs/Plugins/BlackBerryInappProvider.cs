// Stand-in for the BlackBerry billing service behind the plugin manager's storeKit. Nothing can be
// paid on this machine: every purchase answers unpaid (PurchaseFailEvent), no item is bought, and
// there is nothing to restore. See README.md.
using UnityEngine;

public class BlackBerryInappProvider : MonoBehaviour
{
	public event AdActionString PurchaseSucesfullEvent;
	public event AdActionString PurchaseFailEvent;
	public event AdAction RestoreInappsFailEvent;
	public event AdAction RestoreInappsSuccessfullEvent;
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction InitInappsSuccessfullEvent;

	public void Initialize(Transform parent, string[] ids)
	{
		transform.parent = parent;
	}

	public void InitInapps(string[] keys)
	{
		if (InitInappsSuccessfullEvent != null) InitInappsSuccessfullEvent();
	}

	public void BuyInapp(string key)
	{
		if (PurchaseFailEvent != null) PurchaseFailEvent(key);
	}

	public bool IsInappBought(string key)
	{
		return false;
	}

	public void RestoreInapps()
	{
		if (RestoreInappsSuccessfullEvent != null) RestoreInappsSuccessfullEvent();
	}

	public string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol)
	{
		priceSymbol = string.Empty;
		return string.Empty;
	}
}
