/*
 * Pause dialog where Show freezes time and requests an interstitial, No hides the dialog and
 * resumes play, and Yes restarts the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePopup : MonoBehaviour
{
	#region Public Methods

	public void Show()
	{
		gameObject.SetActive(true);
		Time.timeScale = 0f;
		AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
		cls.CallStatic("showInterstitial", "intervalpause");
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
		// Time scale is global and outlives a scene load, so it is set back to 1 before reloading,
		// or else the new scene would start frozen.
		if (Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
		}

		//SetHighScore if any
		GameController.SharedController().gameUI.UpdateScores();

		AdManager.ShowInterstial(false);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	#endregion
}
