// Stand-in for the BlackBerry billing service behind the plugin manager's storeKit. Nothing can be
// paid on this machine: every purchase the app asks for answers unpaid (PurchaseFailEvent), and
// there is nothing to restore. Only Pay, the user paying on the service's own page (a test acting
// as the user), buys an item; the service keeps it for this device, in later runs too. See README.md.
using System.IO;
using System.Linq;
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

	/// <summary>The service's record of the items paid for on this device.</summary>
	static string Purchases { get { return Path.Combine(Application.persistentDataPath, "BlackBerryInapp.txt"); } }

	/// <summary>
	/// The user pays for the item: the service keeps the purchase and reports it to the running app.
	/// </summary>
	public static void Pay(string key)
	{
		File.AppendAllLines(Purchases, new[] { key });
		foreach (BlackBerryInappProvider provider in FindObjectsOfType(typeof(BlackBerryInappProvider)))
			if (provider.PurchaseSucesfullEvent != null) provider.PurchaseSucesfullEvent(key);
	}

	public bool IsInappBought(string key)
	{
		return File.Exists(Purchases) && File.ReadAllLines(Purchases).Contains(key);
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
