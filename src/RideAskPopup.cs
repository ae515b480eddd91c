/*
 * Ride confirmation dialog where Show freezes time and keeps the callback. Yes restores time, runs
 * the callback once and requests an interstitial, and No just resumes play.
 */
using UnityEngine;
using System;

public class RideAskPopup : MonoBehaviour
{
	#region Private Variables

	Action OnYesAction;

	#endregion

	#region Unity Methods

	void OnDisable()
	{
		// Clearing the callback on disable drops one left behind by No, so a later Show never runs
		// a stale action.
		OnYesAction = null;
	}

	#endregion

	#region Public Methods

	public void Show(Action OnYesAction)
	{
		gameObject.SetActive(true);
		Time.timeScale = 0f;

		this.OnYesAction = OnYesAction;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnNoPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		Hide();
		if (Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
		}
		GameController.SharedController().IsGameActive = true;
	}

	public void OnYesPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		if (Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
		}
		GameController.SharedController().IsGameActive = true;

		// The action is cleared after it runs, so it happens only once.
		if (OnYesAction != null)
		{
			OnYesAction();
			OnYesAction = null;
		}
		Hide();

		AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
		cls.CallStatic("showInterstitial", "intervalride");
	}
	#endregion
}
