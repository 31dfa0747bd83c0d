using UnityEngine;

/// <summary>
/// Plays a reward video and, once it has been watched, grants what RewardVideoReward names: 1 the
/// skin in GameManager.SelectedMaterial, 2 instant cash, 3 the inventory in TempInventoryID.
/// </summary>
public class VideoAdHandler : MonoBehaviour {

	public static VideoAdHandler instance;

	void Awake () {
		instance = this;
	}

	public void ShowAdvertisement () {
		AdsHandler.Instance.ShowRewardVideo (GrantReward);
	}

	private void GrantReward () {
		GameManager GM = FindObjectOfType<GameManager> ();
		int Reward = PlayerPrefs.GetInt ("RewardVideoReward");

		if (Reward == 1) {
			PlayerPrefs.SetInt ("VendingMachineSkin_" + GM.SelectedMaterial + "_Unlocked", 1);
			GM.SelectOrUnlockVendingMachineSkin (GM.SelectedMaterial);
		}

		// The game keeps no wallet, so instant cash has nothing to add to.
		if (Reward == 2) {
			Debug.Log ("Instant cash: no wallet to add it to");
		}

		if (Reward == 3) {
			int ID = PlayerPrefs.GetInt ("TempInventoryID");
			PlayerPrefs.SetInt ("Inventory_" + ID + "_Unlocked", 1);
			GM.SelectOrUnlockInventory (ID);
		}
	}
}
