/*
 * Drives the game-over panel. Show activates it with the offline button set visible, and its
 * public handlers serve the panel's buttons, each playing the tap sound through the shared
 * GameController before it acts. The bonus-points button plays a rewarded video, and the video's
 * completion callback credits the points and unregisters itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverPopup : MonoBehaviour {

	public GameObject resetBossesBtnObj;
	public GameObject[] offlineBtnObjs;
	public GameObject[] onlineBtnObjs;

	private void ShowOfflineButtons (bool show) {
		EnableObjs (offlineBtnObjs, show);
	}

	private void ShowOnlineButtons (bool show) {
		EnableObjs (onlineBtnObjs, show);
	}

	/// <summary>
	/// Toggles every object in the array; a null array throws, so both inspector arrays need to be
	/// assigned.
	/// </summary>
	private void EnableObjs (GameObject[] objs, bool enable) {
		for (int i = 0; i < objs.Length; i++) {
			objs [i].SetActive (enable);
		}
	}

	/// <summary>
	/// Clears the completion callback first, so this handler runs once for each registration made
	/// by OnBonusPointsPressed.
	/// </summary>
	private void RewardedVideoSeen () {
		AdManager.UnRegisterRewardVideoCompletion ();

		AwardPoints(GameController.SharedController().getPointsUI.watchVideoRewardAmount);
		GameController.SharedController().AddPopup("成功获取 " 
			+ GameController.SharedController().getPointsUI.watchVideoRewardAmount + " 能量点", "好的", null);
	}

	private void AwardPoints (int points) {
		MyDataController.IncrementPoints (points);
	}

	#region button listeners
	public void Show () {
		gameObject.SetActive(true);
		resetBossesBtnObj.SetActive(false);

		ShowOfflineButtons(true);
		ShowOnlineButtons(false);
	}

	public void Hide () {
		gameObject.SetActive(false);
	}

	public void OnRemoveAdsPressed () {
		GameController.SharedController().soundManager.PlayButtonTapSound();
		GameController.SharedController().getPointsUI.OnRemoveAdsPressed();
	}

	public void OnRestartPressed () {
		GameController.SharedController().soundManager.PlayButtonTapSound();
		// Reloading the active scene by its name restarts the level from scratch.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void OnMoreGamePressed () {
		GameController.SharedController().soundManager.PlayButtonTapSound();
		AdManager.ShowInterstial(true);
	}

	public void OnResetBossesPressed () {
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnRespawnPressed () {
		GameController.SharedController().AddPopup("请稍等...", string.Empty, null);
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnBonusPointsPressed () {
		if (!AdManager.IsRewardedVideoAvailable()) {
			GameController.SharedController().AddPopup("暂时不可用，请稍后再试！", "好的", null);
			return;
		}

		// Registration comes before ShowRewardedVideo so the completion callback is already in
		// place when the video ends.
		AdManager.RegisterRewardVideoCompletion(new AdManager.AdManagerDelegate(RewardedVideoSeen));
		AdManager.ShowRewardedVideo();
	}

	#endregion
}
