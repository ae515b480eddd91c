/*
 * Runs the panel for earning points. Init subscribes to the KTInApp purchase and restore events,
 * and each success is mapped by product id to removing ads or adding a point pack through
 * MyDataController. A rewarded video adds watchVideoRewardAmount the same way, and every award
 * refreshes the total shown. OnDestroy drops the event subscriptions, and the share and like
 * buttons send the player to outside pages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetPointsUI : MonoBehaviour
{

	#region Public Variables

	public GameObject freePanelObj;
	public GameObject paidPanelObj;
	public Text totalPointsText;
	public Text watchVideoRewardText;

	public int watchVideoRewardAmount;
	public int pack1Points;
	public int pack2Points;

	#endregion

	#region Private Methods

	void OnDestroy()
	{
		UnRegisterInAppEvents();
	}

	void UnRegisterInAppEvents()
	{
		KTInApp.SharedController().KTPurchaseSuccessful -= Handle_KTPurchaseSuccessful;
		KTInApp.SharedController().KTPurchaseFailed -= Handle_KTPurchaseFailed;
		KTInApp.SharedController().KTRestorePurchaseSuccessful -= Handle_KTRestorePurchaseSuccessful;
		KTInApp.SharedController().KTRestorePurchaseFailed -= Handle_KTRestorePurchaseFailed;
	}

	void OnEnable()
	{
		paidPanelObj.SetActive(false);
		// Each time the panel is shown, the paid panel is hidden and the free panel is moved back
		// to x = -205, keeping its y and z.
		freePanelObj.transform.localPosition = new Vector3(-205f, freePanelObj.transform.localPosition.y, freePanelObj.transform.localPosition.z);
		watchVideoRewardText.text = watchVideoRewardAmount.ToString() + " AP";
		UpdateTotalPointsText();
	}

	void Handle_KTPurchaseSuccessful(string productId)
	{
		Reward(productId);
	}

	void Handle_KTPurchaseFailed(string error)
	{
	}

	void Handle_KTRestorePurchaseSuccessful(string productId)
	{
		Reward(productId);
	}

	void Handle_KTRestorePurchaseFailed(string error)
	{
	}

	/// <summary>
	/// Purchases and restores share this mapping. Ids that match none of the three cases are
	/// ignored, and the remove-ads id grants no points.
	/// </summary>
	void Reward(string productId)
	{
		//check if remove ads or points is success.
		if (productId == "com.quatalin.tamed.jurassic.removeads")
		{
			MyDataController.PurchaseRemoveAds();
			AdManager.RemoveAds();
			return;
		}

		if (productId == "com.quatalin.tamed.jurassic.adventurepoints30000")
		{
			AwardPoints(pack1Points);
			return;
		}

		if (productId == "com.quatalin.tamed.jurassic.adventurepoints100000")
		{
			AwardPoints(pack2Points);
			return;
		}
	}

	void UpdateTotalPointsText()
	{
		// The n0 format adds group separators and no decimals, so 30000 shows as 30,000 under a
		// culture that uses commas.
		totalPointsText.text = MyDataController.GetMyPoints().ToString("n0");
	}

	void AwardPoints(int points)
	{		
		MyDataController.IncrementPoints(points);
		UpdateTotalPointsText();
	}

	void RewardedVideoSeen()
	{
		// The completion callback is unregistered before points are added, and OnWatchVideoPressed
		// registers it again each time a video is shown.
		AdManager.UnRegisterRewardVideoCompletion();
		AwardPoints(watchVideoRewardAmount);
		GameController.SharedController().AddPopup(String.Concat("成功获取 ", watchVideoRewardAmount, " 能量点"), "好的", null);
	}

	string GetShareURL()
	{
		// Platforms other than Android and the iPhone player get an empty string.
		string storeURL = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			storeURL = "https://play.google.com/store/apps/details?id=com.quatalin.tamed.jurassic";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			storeURL = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";
		}
		return storeURL;
	}

	#endregion

	#region Public Methods

	public void Init()
	{
		// Removing the handlers before adding them keeps repeated Init calls from leaving
		// duplicate subscriptions, which would run Reward more than once per purchase.
		UnRegisterInAppEvents();
		KTInApp.SharedController().KTPurchaseSuccessful += Handle_KTPurchaseSuccessful;
		KTInApp.SharedController().KTPurchaseFailed += Handle_KTPurchaseFailed;
		KTInApp.SharedController().KTRestorePurchaseSuccessful += Handle_KTRestorePurchaseSuccessful;
		KTInApp.SharedController().KTRestorePurchaseFailed += Handle_KTRestorePurchaseFailed;
	}

	public void OnRemoveAdsPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnPurchasePack1Pressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnPurchasePack2Pressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnRestorePurchasesPressed()
	{
		// A restore is only requested on the iPhone player, so on other platforms this button does
		// nothing.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KTInApp.SharedController().RestorePurchases();
		}
	}

	public void OnWatchVideoPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		// When no video is ready the player gets a popup. Otherwise the completion callback is
		// registered before the video starts, so the reward path is in place when the video
		// finishes.
		if (AdManager.IsRewardedVideoAvailable() == false)
		{
			GameController.SharedController().AddPopup("暂时不可用，请稍后再试！", "好的", null);
		}
		else
		{
			AdManager.RegisterRewardVideoCompletion(RewardedVideoSeen);
			AdManager.ShowRewardedVideo();
		}
	}

	public void OnSharePressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		string shareText = "Come check out Tamed Jurrasic. Complete the quests, Defeat Bosses and Super Bosses. Boars, Raptors, Velociraptors. Huge Open World. Free Free Free!! ";
		string shareURL = GetShareURL();

		// Android shares through ShareBunch and the iPhone player through ShareController, and
		// both send the text followed directly by the store link.
		if (Application.platform == RuntimePlatform.Android)
		{
			ShareBunch.GetInstance().ShareText(shareText + shareURL);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			ShareController.SharedController().ShowView(shareText + shareURL, null);
		}
	}

	public void OnLikeUsPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		Application.OpenURL("https://www.facebook.com/examplegamestudio/");
	}
	#endregion
}
