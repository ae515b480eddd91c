/*
 * Runs the in-game HUD for one player. Init wires the meter events, the button listeners and,
 * unless ads were removed, a repeating ad timer, while AssignPlayer hooks the PlayerController's
 * events. Each frame, Update drains thirst and hunger, fills the eat bar, trades stamina for fast
 * running and refills thirst while the player drinks; all of this stops once the death callback
 * sets isGameOver. Empty meters kill the player, and kill rewards add persistent points, health
 * and session score, which UpdateScores stores at death. The map, upgrades and pause paths set
 * Time.timeScale and GameController.IsGameActive together, and the back key chooses its action
 * from them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameUI : MonoBehaviour {

	public bool isDrinkingEnabled;
	public bool isEatingEnabled;

	public Button invinciblityButton;
	public Button iceBallButton;
	public Button fireBallsButton;
	public Button electricityButton;
	public Button pauseButton;
	public Button drinkButton;
	public Button eatButton;
	public Button mushroomButton;
	public Button highFlyButton;
	public DecreasingSlider healthSlider;
	public DecreasingSlider hungerSlider;
	public DecreasingSlider thirstSlider;
	public UIProgressBar staminaBar;
	public UIProgressBar levelProgressBar;
	public UIProgressBar eatProgressBar;
	public Text levelText;
	public Text currencyText;
	public Text instructionsText;
	public Text mushroomCounterText;
	public FadingText questText;
	public FlashUIElement flashingMsgText;
	public Text adShowText;
	public Text newPlayerEntryText;

	public GameObject gameMiniMapObj;

	public PausePopup pausePopup;
	public RideAskPopup rideAskPopup;
	public GameOverPopup gameOverPopup;
	public bl_MiniMap inGameMiniMap;
	public FullScreenMap fullScreenMap;
	public PortalButton portButton;
	public GameObject mushroomArrow;

	public float adShowTimeInMin;

	private float healthRefillValue;
	private float attackVal;
	private float staminaVal;
	private bool isDrinkButtonPressed;
	private bool isEatButtonPressed;
	private bool canRunFast;
	private bool canDrink;
	/// <summary>
	/// Only assigned here, so thirst and hunger drain every frame while the game runs.
	/// </summary>
	private bool canDecreaseMeters = true;
	private bool isGameOver;
	private bool isInGameUpgradesPanelShowing;

	private PlayerController player;
	private int currentScore;

	private int currentKills;
	private int killPoints;

	/// <summary>
	/// A value of -1 marks that UpdateUI has not run yet, so the first refresh sets the level
	/// without a level-up flash.
	/// </summary>
	private int lastLevel = -1;

	private int adCounter;
	/// <summary>
	/// Number of seconds DecreaseCounter counts down before an interstitial is shown.
	/// </summary>
	private const int maxAdCounter = 5;

	private const int maxNameListSize = 6;
	private List<string> enteredPlayerNames = new List<string> ();

	void OnEnable () {
		UpdateUI();

		gameMiniMapObj.SetActive(true);
	}

	/// <summary>
	/// Undoes the subscriptions made in Init and AssignPlayer, using the same isDrinkingEnabled and
	/// isEatingEnabled checks. Removing handlers that OnPlayerDeath already removed has no effect
	/// in C#. It also stops the interval-ad invokes.
	/// </summary>
	void OnDestroy () {
		healthSlider.SliderEmpty -= SliderEmpty;
		healthSlider.SliderLessThan20 -= HealthSliderLessThan20;

		if (isDrinkingEnabled) {
			thirstSlider.SliderEmpty -= SliderEmpty;
			thirstSlider.SliderLessThan30 -= WaterSliderLessThan30;
		}

		if (isEatingEnabled) {
			hungerSlider.SliderEmpty -= SliderEmpty;
			hungerSlider.SliderLessThan30 -= HungerSliderLessThan30;
		}

		if (player) {
			player.OnDeath -= OnPlayerDeath;
			player.OnShowDrinkButton -= ShowDrinkButton;
			player.OnShowEatButton -= ShowEatButton;
			player.OnReceiveReward -= ReceiveReward;
			player.OnUpdateHealth -= UpdateHealth;
			player.OnInitMovement -= InitPlayerMovement;
			player.OnPortComplete -= OnPortComplete;
			player = null;
		}

		AdManager.OnAdStart -= OnAdStart;
		AdManager.OnAdEnd -= OnAdEnd;

		CancelInvoke ();
	}
		
	// Update is called once per frame
	void Update () {
		// After game over every per-frame meter, stamina and play-control update stops; the back
		// key is still read.
		if (!isGameOver) {
			
			UpdateThirstAndHunger ();
			UpdateEatBar ();

			if (player) {
				if (canRunFast) {
					// Stamina drains only while the button is held, the player reports it can fast
					// run and the bar is above this frame's threshold; in every other case fast
					// running is switched off explicitly each frame.
					var canDepleteStamina = CanDepleteStamina ();
					var lastFastRunVal = player.CanFastRun (canDepleteStamina);

					if (lastFastRunVal && canDepleteStamina) {
						DepleteStamina ();
					} else {
						player.CanFastRun (false);
					}
				} else {
					player.CanFastRun (false);
				}

				if (canDrink) {
					// CanDrink's result sets isDrinkButtonPressed, which UpdateThirstAndHunger
					// turns into a thirst refill of 0.05 per second. While drinking, any
					// WaterQuest in the scene is told to complete, every frame.
					var drinkVal = player.CanDrink (canDrink);

					if (drinkVal) {
						isDrinkButtonPressed = true;

						if (FindObjectOfType<WaterQuest> ()) {
							FindObjectOfType<WaterQuest> ().CompleteWaterQuest ();
						}

					} else {
						isDrinkButtonPressed = false;
					}
				} else {
					isDrinkButtonPressed = false;
				}
			}

			// Regeneration also runs while sprinting: 0.15 drained minus 0.05 regained is a net
			// drain of 0.10 per second, so a full bar lasts about 10 seconds.
			IncreaseStamina ();

			EditorControls ();
		}
		// Still read after game over, so the back key can act on the game-over popup.
		AndroidControls ();
	}

	void UpdateUI () {
		var invin = MyDataController.GetMyMagicItem (MagicType.kInvincibility);
		var ice = MyDataController.GetMyMagicItem (MagicType.kIceBall);
		var fire = MyDataController.GetMyMagicItem (MagicType.kFireball);
		var electro = MyDataController.GetMyMagicItem (MagicType.kElectricity);

		// Each magic button shows only while at least one of that item is owned, so using the last
		// one hides it.
		invinciblityButton.gameObject.SetActive (invin > 0);
		iceBallButton.gameObject.SetActive (ice > 0);
		fireBallsButton.gameObject.SetActive (fire > 0);
		electricityButton.gameObject.SetActive (electro > 0);

		var level = GetLevel ();

		if (lastLevel != -1) {
			if (level > lastLevel) {
				ShowFlashingMessage ("等级提升！");
			}
		}
		levelText.text = level.ToString ();

		lastLevel = level;

		UpdateGameplayCurrencyText ();
	}

	void UpdateThirstAndHunger () {
		if (isDrinkingEnabled) {
			// update thirst and hunger
			if (isDrinkButtonPressed) {
				// Increase thirst value
				thirstSlider.IncrementSliderValue (Time.deltaTime * 0.05f);
			} else {
				// Decrease thirst value
				if (canDecreaseMeters) {
					// Thirst drains at 0.001 per second, half the hunger rate below, and refills
					// fifty times faster while drinking.
					thirstSlider.DecrementSliderValue (Time.deltaTime * 0.001f);
				}
			}
		}
		
		if (canDecreaseMeters) {
			if (isEatingEnabled) {
				hungerSlider.DecrementSliderValue (Time.deltaTime * 0.002f);
			}
		}
	}

	int GetLevel () {
		var currentPoints = MyDataController.GetMyPoints ();
		int level = 1;
		if (currentPoints == 0) {
			level = 1;
		} else {
			// Every 1000 points is one level: 0 to 999 gives level 1 and 2500 gives 3. The clamp
			// keeps negative totals at level 1.
			level = (int)(currentPoints / 1000) + 1;
			if (level <= 1) {
				level = 1;
			}
		}

		return level;
	}

	void IncreaseStamina () {
		if (staminaBar.fillAmount < 1) {
			staminaBar.fillAmount += Time.deltaTime * 0.05f;
		}
	}

	void UpdateEatBar () {
		if (eatButton.gameObject.activeSelf) {
			// At 0.5 per second the bar fills after two seconds of holding eat; releasing early
			// resets it through OnEatReleased.
			if (eatProgressBar.fillAmount < 1) {
				if (isEatButtonPressed) {
					eatProgressBar.fillAmount += Time.deltaTime * 0.5f;
				}
			}

			// Completion hides the eat button, which keeps this branch from running again, and
			// adds 0.3 to hunger.
			if (eatProgressBar.fillAmount >= 1) {
				// Eat complete
				player.EatEnd (true);
				OnEatReleased ();
				ShowEatButton (false);
				UpdateHunger (0.3f);
			}
		}
	}

	void OnMagicPressed (MagicType magicType) {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();
		MyDataController.DecrementMyMagicItem (magicType);
		UpdateUI ();

		// Magic strength is the sum of the values stored by Init; for example, attackVal 10 and
		// staminaVal 5 give 15.
		player.ApplyMagic(magicType, attackVal + staminaVal);

		// Calls a static Java method on the Android side, passing a tag that names the trigger;
		// the same call follows several other actions below.
		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "OnMagicPressed");
	}

	void OnPausePressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();
		pausePopup.Show ();
		GameController.SharedController ().IsGameActive = false;
	}

	/// <summary>
	/// A free mushroom is allowed while any tamed animal in the scene has a MiniQuest component.
	/// FindObjectsOfType scans the whole scene on every call.
	/// </summary>
	bool CanAddFreeMushroom () {
		var result = false;
		
		var listTamedAnim = FindObjectsOfType<TamedAnimal>();
		foreach (var tamedAnim in listTamedAnim) {
			var miniQuest = tamedAnim.GetComponent<MiniQuest>();
			if (miniQuest) {
				result = true;
				break;
			}
		}

		return result;
	}

	void OnMushroomPressed () {
		var mushroomCount = MyDataController.GetMushrooms ();
		if (mushroomCount == 0) {
			// An empty stock gets three free mushrooms only when CanAddFreeMushroom allows it, and
			// one is spent right away, leaving two.
			if (CanAddFreeMushroom()) {
				MyDataController.IncrementMushroomCount (3);
				mushroomCount = 3;
			}
		}

		if (mushroomCount > 0) {
			MyDataController.DeductMushroom ();
			player.LaunchMushroom ();
			UpdateMushroomCount ();
			mushroomArrow.gameObject.SetActive (false);
		}

		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalmushroom");
	}

	#region event handlers
	/// <summary>
	/// Shared by the health slider and by any enabled thirst or hunger slider, so emptying any
	/// subscribed meter kills the player.
	/// </summary>
	void SliderEmpty () {
		player.Die ();
	}

	void HealthSliderLessThan20 () {
		ShowFlashingMessage ("能量低，\n快战斗！");
		GameController.SharedController ().soundManager.PlayEnergyLowSound ();
	}

	void WaterSliderLessThan30 () {
		ShowFlashingMessage ("你的角色口渴了！");
	}

	void HungerSliderLessThan30 () {
		ShowFlashingMessage ("你的角色饿了！");
	}
	#endregion

	#region controls

	void EditorControls () {
		if (player) {
			// Keyboard bindings for play actions; the else-if chain handles at most one key event
			// per frame.
			if (Input.GetKeyDown(KeyCode.D))
			{
				OnFastRunPressed ();
			}
			else if (Input.GetKeyUp(KeyCode.D))
			{
				OnFastRunReleased ();
			}
			else if (Input.GetKeyUp(KeyCode.J))
			{
				OnJumpPressed ();
			}
			else if (Input.GetKeyUp(KeyCode.UpArrow))
			{
				OnAttackPressed ();
			}
			else if (Input.GetKeyUp(KeyCode.K))
			{
				player.Die ();
			}
			else if (Input.GetKeyUp(KeyCode.F))
			{
				OnMagicPressed (MagicType.kFireball);
			}
			else if (Input.GetKeyUp(KeyCode.S))
			{
				OnMagicPressed (MagicType.kIceBall);
			}
			else if (Input.GetKeyUp(KeyCode.E))
			{
				OnMagicPressed (MagicType.kElectricity);
			}
			else if (Input.GetKeyUp(KeyCode.I))
			{
				OnMagicPressed (MagicType.kInvincibility);
			}
			else if (Input.GetKeyDown(KeyCode.M))
			{
				player.LaunchMushroom ();
			}
			else if (Input.GetKeyDown(KeyCode.H)) {
				// start high fly
				player.StartHighFly ();
			}
			else if (Input.GetKeyUp(KeyCode.H)) {
				player.EndHighFly ();
			}
		}
	}

	void AndroidControls () {
		// In Unity, Escape is also the Android back key. While the game is active it pauses.
		// Otherwise it closes the first open panel in this order: pause, game over (which restarts
		// the scene), full-screen map. It quits only when none of these is open, and it is ignored
		// while the upgrades panel is flagged.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			print ("IsGameActive= " + GameController.SharedController().IsGameActive);
			if (GameController.SharedController ().IsGameActive) {
				OnPausePressed ();
			} else {
				if (!isInGameUpgradesPanelShowing) {
					if (pausePopup.gameObject.activeSelf) {
						pausePopup.OnNoPressed ();
					} else if (gameOverPopup.gameObject.activeSelf) {
						gameOverPopup.OnRestartPressed ();
					} else if (fullScreenMap.gameObject.activeSelf) {
						OnFullScreenMapClosePressed ();
					} else {
						Application.Quit ();
					}
				}
			}
		}
	}

	#endregion

	#region callbacks

	void OnPlayerDeath () {
		// Unsubscribes five of the seven player events; OnInitMovement and OnPortComplete stay
		// subscribed until InitPlayerMovement or OnDestroy removes them.
		player.OnDeath -= OnPlayerDeath;
		player.OnShowDrinkButton -= ShowDrinkButton;
		player.OnShowEatButton -= ShowEatButton;
		player.OnReceiveReward -= ReceiveReward;
		player.OnUpdateHealth -= UpdateHealth;

		isGameOver = true;

		// Stops the repeating interval-ad timer and hides its label, so no countdown runs or
		// shows on the game-over screen.
		CancelInvoke ();
		adShowText.gameObject.SetActive (false);

		// Stores this session's score and kills through MyDataController before the popup opens.
		UpdateScores ();
		gameOverPopup.Show ();
		GameController.SharedController ().IsGameActive = false;

		AdManager.OnAdStart -= OnAdStart;
		AdManager.OnAdEnd -= OnAdEnd;
		AdManager.ShowInterstial(false);
	}

	void ShowDrinkButton (bool show) {
		// When the feature is off, the button is forced hidden whatever the player asks for.
		if (!isDrinkingEnabled) {
			show = false;
		}
		drinkButton.gameObject.SetActive (show);
	}

	void ShowEatButton (bool show) {
		if (!isEatingEnabled) {
			show = false;
		}
		eatButton.gameObject.SetActive (show);
	}

	/// <summary>
	/// Each kill reward saves the points, refills health by healthRefillValue and refreshes the
	/// HUD, which may flash a level-up. It also adds to the session totals.
	/// </summary>
	void ReceiveReward (int points, string killedUsername) {
		MyDataController.IncrementPoints (points);
		IncreaseHealth ();
		UpdateUI ();

		currentScore += points;
		currentKills ++;

		killPoints = points;
	}

	void InitPlayerMovement () {
		// Handles the event once, then unsubscribes itself.
		player.OnInitMovement -= InitPlayerMovement;
	}

	void OnPortComplete () {
		GameController.SharedController ().soundManager.PlayPortSound ();
		ShowFlashingMessage ("移植！");
	}


	void UpdateHealth (int damage) {
		ReduceHealth (damage);
	}

	#endregion

	void ReduceHealth (float decValue) {
		healthSlider.DecrementSliderValue (decValue);
	}

	void IncreaseHealth () {
		healthSlider.IncrementCurrentValue (healthRefillValue);
		player.IncreaseHealth (healthRefillValue);
	}

	void DepleteHunger () {
		if (isEatingEnabled) {
			hungerSlider.DecrementSliderValue (hungerSlider.CurrentValue / 2);
		}
	}

	void DepleteWater () {
		if (isDrinkingEnabled) {
			thirstSlider.DecrementSliderValue (thirstSlider.CurrentValue / 2);
		}
	}

	bool CanDepleteStamina () {
		// The threshold is five frames of regeneration. At 60 frames per second deltaTime is about
		// 0.0167, giving about 0.0042, so sprinting stops just before the bar empties.
		var maxValue = Time.deltaTime * 0.05f * 5;
		if (staminaBar.fillAmount <= maxValue) {
			return false;
		} 

		return true;
	}

	void DepleteStamina () {
		staminaBar.fillAmount -= Time.deltaTime * 0.15f;
	}


	void RefillHealth () {
		healthSlider.Refill ();
	}

	void RefillWater () {
		if (isDrinkingEnabled) {
			thirstSlider.Refill ();
		}
	}

	void RefillStamina () {
		staminaBar.fillAmount = 1;
	}

	void UpdateHunger (float val) {
		if (isEatingEnabled) {
			hungerSlider.IncrementSliderValue (val);
		}
	}

	void ShowSideText (string txt) {
		// The check runs before Add, so six names grow to seven, and after that each new name
		// drops the oldest first; the display holds seven lines, newest last.
		if (enteredPlayerNames.Count > maxNameListSize) {
			enteredPlayerNames.Remove (enteredPlayerNames [0]);
		}
		enteredPlayerNames.Add (txt);

		var displayText = string.Empty;
		for (int i = 0; i < enteredPlayerNames.Count; i++) {
			displayText += enteredPlayerNames [i] + "\n";
		}

		newPlayerEntryText.text = displayText;
	}

	void SetupToShowAd () {
		// A countdown starts only when an interstitial is ready; otherwise this interval passes
		// with no ad.
		var adToShow = AdManager.IsInterstitialAvailable ();
		if (adToShow) {
			// Ad is available
			adCounter = maxAdCounter;
			adShowText.text = "Ad will show in " + adCounter + " seconds";
			adShowText.gameObject.SetActive (true);

			// DecreaseCounter runs every second starting one second from now, so the label counts
			// down from 5 and the ad shows after five seconds.
			InvokeRepeating ("DecreaseCounter", 1f, 1f);
		}
	}

	void DecreaseCounter () {
		adCounter --;

		adShowText.text = "Ad will show in " + adCounter + " seconds";
		if (adCounter == 0) {
			CancelInvoke ("DecreaseCounter");
			adShowText.gameObject.SetActive (false);
			AdManager.ShowInterstial (false);
		}
	}

	/// <summary>
	/// Ads pause through the same path as the pause button and resume through the pause popup's no
	/// handler.
	/// </summary>
	void OnAdStart () {
		// Pause game
		OnPausePressed();
	}

	void OnAdEnd () {
		// UnPause game
		pausePopup.OnNoPressed ();
	}

	public void Init (float healthVal, float attackVal, float staminaVal, Transform[] portPlaces, int spawnIndex) {
		// Each call adds the listeners and event handlers again, so repeated calls stack them.
		healthSlider.SliderEmpty += SliderEmpty;
		healthSlider.SliderLessThan20 += HealthSliderLessThan20;

		if (isDrinkingEnabled) {
			thirstSlider.SliderEmpty += SliderEmpty;
			thirstSlider.SliderLessThan30 += WaterSliderLessThan30;
			thirstSlider.Init (1);
			// Each enabled meter starts 0.2 below its Init value, so play opens slightly thirsty
			// and hungry.
			thirstSlider.DecrementSliderValue (0.2f);
		} else {
			thirstSlider.gameObject.SetActive (false);
		}
		
		if (isEatingEnabled) {
			hungerSlider.SliderEmpty += SliderEmpty;
			hungerSlider.SliderLessThan30 += HungerSliderLessThan30;
			hungerSlider.Init (1);
			hungerSlider.DecrementSliderValue (0.2f);
		} else {
			hungerSlider.gameObject.SetActive (false);
		}

		this.attackVal = attackVal;
		this.staminaVal = staminaVal;

		healthSlider.Init (healthVal);
		// Each kill restores 30% of the starting health; for example, 100 gives 30 through
		// IncreaseHealth.
		healthRefillValue = healthVal * 0.3f;

		invinciblityButton.onClick.AddListener (() => {
			OnMagicPressed (MagicType.kInvincibility);
		});

		iceBallButton.onClick.AddListener (() => {
			OnMagicPressed (MagicType.kIceBall);
		});

		fireBallsButton.onClick.AddListener (() => {
			OnMagicPressed (MagicType.kFireball);
		});

		electricityButton.onClick.AddListener (() => {
			OnMagicPressed (MagicType.kElectricity);
		});

		pauseButton.onClick.AddListener (() => {
			OnPausePressed ();
		});

		mushroomButton.onClick.AddListener (() => {
			OnMushroomPressed ();
		});

		ShowDrinkButton (false);
		ShowEatButton (false);

		GameController.SharedController ().IsGameActive = true;

		portButton.Init (portPlaces, spawnIndex);

		newPlayerEntryText.text = string.Empty;
		questText.GetComponent<Text>().text = string.Empty;

		mushroomCounterText.text = MyDataController.GetMushrooms ().ToString ();

		highFlyButton.gameObject.SetActive (false);

		// Players who removed ads get neither the ad pause hooks nor the interval timer.
		if (!MyDataController.HasRemovedAds ()) {
			AdManager.OnAdStart += OnAdStart;
			AdManager.OnAdEnd += OnAdEnd;

			// The interval is converted from minutes to seconds; for example, 3 gives an ad
			// countdown every 180 seconds.
			InvokeRepeating ("SetupToShowAd", adShowTimeInMin*60, adShowTimeInMin*60);
		}
	}

	public void UpdateScores () {
		MyDataController.UpdateScore (currentScore, currentKills); 

		int highScore = (int)MyDataController.GetMyHighestScore ();
		int totalKills = (int)MyDataController.GetMyTotalKills ();

		var level = GetLevel ();
		int avgScore = MyDataController.GetAverageScore ();
	}

	public void UpdateGameplayCurrencyText () {
		var currentPoints = MyDataController.GetMyPoints ();
		// Shows progress within the current level: 2500 points gives level 3, the text "2500/3000"
		// and a fill of (2500 - 2000) / 1000 = 0.5.
		var levelPoints = GetLevel () * 1000;
		currencyText.text = (currentPoints + "/" + levelPoints).ToString ();

		float minPoints = levelPoints - 1000;
		float maxPoints = levelPoints;
		float currentPts = currentPoints;

		levelProgressBar.fillAmount = (currentPts - minPoints) / (maxPoints - minPoints);
	}

	#region gameui actions
	public void OnDrinkPressed () {
		if (isDrinkingEnabled) {
			GameController.SharedController ().soundManager.PlayButtonTapSound ();
			canDrink = true;
			player.DrinkStart ();
		}
	}

	public void OnDrinkReleased () {
		if (isDrinkingEnabled) {
			canDrink = false;
			player.DrinkEnd ();
		}
	}

	public void OnEatPressed () {
		if (isEatingEnabled) {
			GameController.SharedController ().soundManager.PlayButtonTapSound ();
			isEatButtonPressed = true;
			// Pressing and releasing both reset the eat bar, so an interrupted meal starts again
			// from empty.
			eatProgressBar.fillAmount = 0;
			player.EatStart ();
		}
	}

	public void OnEatReleased () {
		if (isEatingEnabled) {
			isEatButtonPressed = false;
			eatProgressBar.fillAmount = 0;
			player.EatEnd (false);

			new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalmushroom");
		}
	}

	public void OnAttackPressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();
		player.Attack ();
		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalattack");
	}

	public void OnJumpPressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();
		player.Jump ();
		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalattack");
	}

	public void OnFastRunPressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();
		canRunFast = true;
	}

	public void OnFastRunReleased () {
		canRunFast = false;
		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalattack");
	}

	public void OnMapPressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();

		// The press count is kept in PlayerPrefs across sessions; every third press (3, 6, 9 and
		// so on) shows an interstitial before the map opens.
		var mapPressCount = PlayerPrefs.GetInt("MapPressCount");
		mapPressCount++;
		PlayerPrefs.SetInt("MapPressCount", mapPressCount);
		PlayerPrefs.Save();

		if (mapPressCount > 0) {
			if (mapPressCount%3 == 0) {
				// Show Inter ad
				AdManager.ShowInterstial(false);
			}
		}

		fullScreenMap.Show (player.transform, true);
		// A timeScale of 0 makes Time.deltaTime zero, which freezes the meters driven by Update;
		// OnFullScreenMapClosePressed sets it back to 1.
		Time.timeScale = 0;
		GameController.SharedController ().IsGameActive = false;
	}

	public void OnFullScreenMapClosePressed () {
		Time.timeScale = 1;
		GameController.SharedController ().IsGameActive = true;
		fullScreenMap.gameObject.SetActive (false);

		// This close handler also clears the upgrades-panel flag set by OnUpgradesPressed; it is
		// the only place the flag is reset.
		isInGameUpgradesPanelShowing = false;

		UpdateUI ();
	}

	public void OnUpgradesPressed () {
		GameController.SharedController ().soundManager.PlayButtonTapSound ();	
			
		Time.timeScale = 0;
		GameController.SharedController ().IsGameActive = false;

		// While this flag is set, the back key does nothing in AndroidControls.
		isInGameUpgradesPanelShowing = true;
	}

	public void OnStartHighFly () {
		player.StartHighFly ();
	}

	public void OnEndHighFly () {
		player.EndHighFly ();

		new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", "intervalmushroom");
	}
	#endregion

	#region external events
	public void ShowFlashingMessage (string message, float duration = 0.25f, int loops = 4) {
		flashingMsgText.Flash (duration, loops, message);
	}

	public void ShowQuestTitle (string title) {
		questText.Show (title);
	}
	#endregion

	public void RefillHunger () {
		if (isEatingEnabled) {
			hungerSlider.Refill ();
		}
	}

	public void UpdateMushroomCount () {
		mushroomCounterText.text = MyDataController.GetMushrooms ().ToString ();
	}

	public void AssignPlayer (PlayerController player, string onlinePlayerName = "") {
		// Has to run before Update can drive the player. The port button's callback passes the
		// chosen position to this player's Port.
		this.player = player;
		this.player.OnDeath += OnPlayerDeath;
		this.player.OnShowDrinkButton += ShowDrinkButton;
		this.player.OnShowEatButton += ShowEatButton;
		this.player.OnReceiveReward += ReceiveReward;
		this.player.OnUpdateHealth += UpdateHealth;
		this.player.OnInitMovement += InitPlayerMovement;
		this.player.OnPortComplete += OnPortComplete;

		inGameMiniMap.m_Target = this.player.gameObject;

		portButton.gameObject.SetActive (false);
		portButton.OnPortPlayer = (Vector3 portPosition) => {
			this.player.Port (portPosition);
		};
	}

	public void IncreasePoints (int points) {
		MyDataController.IncrementPoints (points);
		currentScore += points;
	}

	public bool IsInGamePanelShowing {
		get {
			return isInGameUpgradesPanelShowing;
		}
	}
}
