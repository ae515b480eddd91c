/*
 * Drives the main menu. Awake wires the name field and the reset-bosses button and puts
 * placeholder text in the score labels. Each OnEnable reloads the name, the scores and the button
 * state from MyDataController and asks the Java ads class for an interstitial. Menu buttons play
 * the tap sound and then hand off to GameController, the creature editor, the store page or the
 * leaderboard.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{

	#region Public Variables

	public InputField usernameInputField;
	public Text gameTitleText;
	public Text lastScoreText;
	public Text bestScoreText;
	public Text totalKillsText;
	public Toggle getPointsToggle;
	public Button resetBossesButton;
	public FlashUIElement flashingHighScore;
	public CharacterEditor characterEditor;

	public string gameTitle;
	public Color disabledColor;

	#endregion

	#region Private Methods

	void Awake()
	{
		// The typed name is saved only when editing ends, not on every keystroke.
		usernameInputField.onEndEdit.AddListener((string a) =>
		{
			EndUsernameEditing(usernameInputField);
		});

		lastScoreText.text = "...";
		bestScoreText.text = "...";
		totalKillsText.text = "...";
		flashingHighScore.gameObject.SetActive(false);

		resetBossesButton.onClick.AddListener(() =>
		{
			OnResetBossesPressed();
		});
	}

	void OnEnable()
	{
		UpdateLocalData();
		UpdateScores();
		UpdateResetButton();
		AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
		cls.CallStatic("showInterstitial", "intervalmainmenu");
	}

	/// <summary>
	/// Tints each active Image and Text on obj and its children, so the button's background and its
	/// label change together.
	/// </summary>
	void SetColor(GameObject obj, Color color)
	{
		Image[] a = obj.GetComponentsInChildren<Image>();

		if (a != null && a.Length > 0)
		{
			for (int i = 0; i < a.Length; ++i)
			{
				a[i].color = color;
			}
		}


		Text[] b = obj.GetComponentsInChildren<Text>();
		if (b != null && b.Length > 0)
		{
			for (int i = 0; i < b.Length; ++i)
			{
				b[i].color = color;
			}
		}
	}

	void UpdateResetButton()
	{
		// The button's state follows CanResetBosses, and its graphics turn white when it can be
		// used and disabledColor when it can't.
		resetBossesButton.interactable = MyDataController.CanResetBosses();
		if (resetBossesButton.interactable == true)
		{
			SetColor(resetBossesButton.gameObject, Color.white);
		}
		else
		{
			SetColor(resetBossesButton.gameObject, disabledColor);
		}
	}

	void UpdateLocalData()
	{
		usernameInputField.text = MyDataController.GetMyName();
		gameTitleText.text = gameTitle;
	}

	void EndUsernameEditing(InputField inputField)
	{
		MyDataController.SetMyName(inputField.text);
	}

	void UpdateScores()
	{
		lastScoreText.text = MyDataController.GetMyLastScore().ToString();
		bestScoreText.text = MyDataController.GetMyHighestScore().ToString();
		totalKillsText.text = MyDataController.GetMyTotalKills().ToString();

		// The high-score label flashes only when MyDataController reports a new best.
		if (MyDataController.IsMyNewHighestScore())
		{
			flashingHighScore.Flash(0.25f, 4);
		}
	}

	/// <summary>
	/// Reads the major iOS version from the system string, so "iPhone OS 12.4" becomes "12" and
	/// then 12. A first part that doesn't parse yields 0, because TryParse overwrites the out
	/// value.
	/// </summary>
	static float GetiOSVersion(){
		float version = -1f;
		string sUsableVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		string[] versionParts = sUsableVersion.Split('.');
		float.TryParse(versionParts[0], out version);
		return version;
	}

	string GetRateURL(){
		string storeURL = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			storeURL = "market://details?id=com.quatalin.tamed.jurassic";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Version 7 and up open the app page and older versions open the reviews page. Other
			// platforms get an empty string.
			float versionNumber = GetiOSVersion();
			if(versionNumber >= 7f){
				storeURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID";
			}else{
				storeURL = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID" ;
			}
		}
		return storeURL;
	}

	void OnResetBossesPressed()
	{
		// Each boss type is reset twice, once with each flag value. The button is then refreshed
		// so that it shows what CanResetBosses reports after the reset.
		MyDataController.DeactivateResetBosses();
		QuestController.ResetBossesQuest();
		foreach (BossType type in Enum.GetValues(typeof(BossType)))
		{
			MyDataController.ResetBoss(type, false);
			MyDataController.ResetBoss(type, true);
		}
		UpdateResetButton();
	}
	#endregion

	#region Public Methods

	public void OnCreaturePressed()
	{
		characterEditor.Show();
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnOfflineGamePressed()
	{
		GameController.SharedController().StartGame();
		GameController.SharedController().soundManager.PlayButtonTapSound();
	}

	public void OnGetPointsPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		getPointsToggle.isOn = true;
	}

	public void OnRateUsPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		Application.OpenURL(GetRateURL());
	}

	public void OnRankingPressed()
	{
		GameController.SharedController().soundManager.PlayButtonTapSound();
		// The leaderboard opens only on the iPhone player.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KTGameCenter.SharedCenter().ShowLeaderboard(null);
		}
	}

	#endregion

}
