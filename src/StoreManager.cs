using UnityEngine;

namespace IAP {
	/// <summary>
	/// The store's items, named as the billing service knows them. iap_skip_level is a consumable: each one
	/// bought adds one to its count, and each use takes one away.
	/// </summary>
	public enum IAPItemID {
		iap_level_all,
		iap_skip_level
	}

	/// <summary>
	/// The scene's store: ownership comes from the platform's billing service through the plugin manager, the
	/// counts of consumables are kept in PlayerPrefs under the item's name, and unlocks go to the score data.
	/// </summary>
	public class StoreManager : MonoBehaviour {
		private static StoreManager instance;
		private static readonly IAPItemID[] consumables = { IAPItemID.iap_skip_level };

		public static StoreManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType(typeof(StoreManager)) as StoreManager;
				}
				return instance;
			}
		}

		private void Awake() {
			PluginManager.PurchaseInappSucesfullEvent += HandlePurchase;
		}

		private void OnDestroy() {
			PluginManager.PurchaseInappSucesfullEvent -= HandlePurchase;
		}

		private void HandlePurchase(string key) {
			foreach (IAPItemID item in consumables) {
				if (item.ToString() == key) {
					PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
				}
			}
		}

		/// <summary>
		/// True when the billing service says the item is bought. No item of this store is part of another, so the
		/// item's own purchase is the only one that counts.
		/// </summary>
		public bool ItemOrDependenciesPurchaseCheck(IAPItemID itemID) {
			return PluginManager.IsInappBought(itemID.ToString());
		}

		/// <summary>
		/// Takes one from the item's count; a count of 0 stays 0.
		/// </summary>
		public void UseConsumableItem(IAPItemID itemID) {
			int count = PlayerPrefs.GetInt(itemID.ToString());
			if (count > 0) {
				PlayerPrefs.SetInt(itemID.ToString(), count - 1);
			}
		}

		/// <summary>
		/// levelNumber is one-based: 2 unlocks the level at index 1.
		/// </summary>
		public void UnlockLevel(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelNumber) {
			LevelScoreDataManager.Instance.UnlockLevel(gameMode, gameDifficulty, vehicleType, levelNumber - 1);
		}

		public void UnlockAllLevels() {
			LevelScoreDataManager.Instance.UnlockAllLevels();
		}
	}
}
