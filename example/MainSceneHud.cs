// The HUD of the main scene: GameUI with its meters, buttons (press-and-hold ones through
// EventTrigger, as the Inspector wires them), joystick, mini map, full-screen map and popups.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static partial class MainScene
{
	/// <summary>
	/// Builds the in-game HUD under the canvas and returns its GameUI. The popups and the
	/// full-screen map are parented to the canvas too, not to this GameUI object, so they do not
	/// follow its visibility.
	/// </summary>
	static GameUI Hud(GameController gc, Transform canvas, Transform prefabs)
	{
		var go = Hidden(UI("GameUI", canvas, 0, 0, typeof(GameUI)));
		Transform h = go.transform;
		var ui = go.GetComponent<GameUI>();
		ui.isDrinkingEnabled = ui.isEatingEnabled = true;
		ui.adShowTimeInMin = 1f;
		ui.invinciblityButton = Btn("InvincibilityButton", h, 900, 300, "Invincible");
		ui.iceBallButton = Btn("IceBallButton", h, 1000, 300, "Ice ball");
		ui.fireBallsButton = Btn("FireBallButton", h, 1100, 300, "Fireball");
		ui.electricityButton = Btn("ElectricityButton", h, 1200, 300, "Electricity");
		ui.pauseButton = Btn("PauseButton", h, 1230, 680, "||");
		ui.mushroomButton = Btn("MushroomButton", h, 900, 200, "Mushroom");
		// Drink, eat, high fly and run go through Hold, so their handlers run on press and again
		// on release. Attack, jump and map are plain clicks.
		ui.drinkButton = Hold("DrinkButton", h, 1000, 200, "Drink", ui.OnDrinkPressed, ui.OnDrinkReleased);
		ui.eatButton = Hold("EatButton", h, 1100, 200, "Eat", ui.OnEatPressed, ui.OnEatReleased);
		ui.highFlyButton = Hold("HighFlyButton", h, 1200, 200, "Fly", ui.OnStartHighFly, ui.OnEndHighFly);
		Btn("AttackButton", h, 1150, 100, "Attack", ui.OnAttackPressed);
		Btn("JumpButton", h, 1030, 60, "Jump", ui.OnJumpPressed);
		Hold("FastRunButton", h, 1230, 100, "Run", ui.OnFastRunPressed, ui.OnFastRunReleased);
		Btn("MapButton", h, 1230, 600, "Map", ui.OnMapPressed);
		ui.healthSlider = Meter("Health", h, 150, 680);
		ui.hungerSlider = Meter("Hunger", h, 150, 650);
		ui.thirstSlider = Meter("Thirst", h, 150, 620);
		ui.staminaBar = Bar("Stamina", h, 150, 590);
		ui.levelProgressBar = Bar("LevelProgress", h, 640, 700);
		// The eat progress bar is a child of the eat button, 30 above it, and is set to start
		// empty at fill 0.
		ui.eatProgressBar = Bar("EatProgress", ui.eatButton.transform, 0, 30);
		ui.eatProgressBar.fillAmount = 0f;
		ui.levelText = Label("Level", h, 560, 700);
		ui.currencyText = Label("Currency", h, 720, 700);
		ui.instructionsText = Label("Instructions", h, 640, 100);
		// The counter label is a child of the mushroom button at its corner, so it moves with the
		// button.
		ui.mushroomCounterText = Label("MushroomCount", ui.mushroomButton.transform, 30, 30);
		ui.questText = Add<FadingText>(Label("QuestTitle", h, 640, 640).gameObject, f => f.duration = 1f);
		ui.flashingMsgText = Add<FlashUIElement>(Hidden(Label("FlashingMessage", h, 640, 500).gameObject));
		ui.adShowText = Hidden(Label("AdCountdown", h, 640, 560).gameObject).GetComponent<Text>();
		ui.newPlayerEntryText = Label("NewPlayers", h, 1100, 500);
		ui.mushroomArrow = Hidden(Picture("MushroomArrow", h, 900, 250).gameObject);
		// The joystick reference is stored on the GameController, not on GameUI.
		gc.joystick = UI("Joystick", h, 150, 150, typeof(Image), typeof(UIJoystick)).GetComponent<UIJoystick>();
		ui.gameMiniMapObj = Hidden(UI("MiniMap", h, 1150, 500, typeof(bl_MiniMap)));
		ui.inGameMiniMap = ui.gameMiniMapObj.GetComponent<bl_MiniMap>();
		ui.portButton = UI("PortButton", h, 1100, 600, typeof(Image), typeof(Button), typeof(PortalButton)).GetComponent<PortalButton>();
		// This only activates the port button; nothing in this method hides it again.
		Btn("PortsButton", h, 1000, 600, "Ports", () => ui.portButton.gameObject.SetActive(true));
		ui.pausePopup = Dialog<PausePopup>("PausePopup", canvas, p => { Btn("YesButton", p.transform, -100, 0, "Yes", p.OnYesPressed); Btn("NoButton", p.transform, 100, 0, "No", p.OnNoPressed); });
		ui.rideAskPopup = Dialog<RideAskPopup>("RideAskPopup", canvas, p => { Btn("YesButton", p.transform, -100, 0, "Yes", p.OnYesPressed); Btn("NoButton", p.transform, 100, 0, "No", p.OnNoPressed); });
		ui.gameOverPopup = Dialog<GameOverPopup>("GameOverPopup", canvas, p =>
		{
			p.resetBossesBtnObj = Btn("ResetBossesButton", p.transform, 0, -150, "Reset bosses", p.OnResetBossesPressed).gameObject;
			p.offlineBtnObjs = new[]
			{
				Btn("RestartButton", p.transform, -200, 0, "Restart", p.OnRestartPressed).gameObject,
				Btn("BonusPointsButton", p.transform, 0, 0, "Bonus points", p.OnBonusPointsPressed).gameObject,
				Btn("MoreGamesButton", p.transform, 200, 0, "More games", p.OnMoreGamePressed).gameObject,
				Btn("RemoveAdsButton", p.transform, -100, -75, "Remove ads", p.OnRemoveAdsPressed).gameObject,
				Btn("RespawnButton", p.transform, 100, -75, "Respawn", p.OnRespawnPressed).gameObject
			};
			// An empty array rather than null: the online list holds zero buttons, while the five
			// offline buttons go into offlineBtnObjs.
			p.onlineBtnObjs = new GameObject[0];
		});
		// FullMap also fills the static mapIcon that Quests later reads through Mapped.
		ui.fullScreenMap = FullMap(ui, canvas, prefabs);
		return ui;
	}

	static T Dialog<T>(string name, Transform canvas, System.Action<T> buttons) where T : Component
	{
		// The dialog gets an Image background and a T component, then the callback runs with that
		// component. The buttons it adds are therefore wired to T's handlers before the dialog is
		// returned.
		var dialog = Hidden(UI(name, canvas, 640, 360, typeof(Image), typeof(T))).GetComponent<T>();
		buttons(dialog);
		return dialog;
	}

	static Button Hold(string name, Transform parent, float x, float y, string label, UnityEngine.Events.UnityAction down, UnityEngine.Events.UnityAction up)
	{
		// Btn gets no click handler here. The two EventTrigger entries call down on PointerDown
		// and up on PointerUp, so the action lasts as long as the press.
		var b = Btn(name, parent, x, y, label);
		On(b.gameObject, EventTriggerType.PointerDown, down);
		On(b.gameObject, EventTriggerType.PointerUp, up);
		return b;
	}

	static DecreasingSlider Meter(string name, Transform parent, float x, float y)
	{
		// A meter is a Bar with a DecreasingSlider added to the same object.
		return Add<DecreasingSlider>(Bar(name, parent, x, y).gameObject);
	}

	static UIProgressBar Bar(string name, Transform parent, float x, float y)
	{
		return UI(name, parent, x, y, typeof(UIProgressBar)).GetComponent<UIProgressBar>();
	}

	static FullScreenMap FullMap(GameUI ui, Transform canvas, Transform prefabs)
	{
		var go = Hidden(UI("FullScreenMap", canvas, 640, 360, typeof(Image)));
		Hidden(Picture("MiniFullMap", go.transform, 0, 0).gameObject);
		var icons = UI("Icons", go.transform, 0, 0);
		icons.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 450);
		Btn("CloseButton", go.transform, 450, 300, "X", ui.OnFullScreenMapClosePressed);
		// The map camera stands 300 up at z 50 and is turned to look straight down. With
		// orthographicSize 250 it sees 500 units from top to bottom, z -200 to 300, which matches
		// the 500-deep terrain that World centres at z 50.
		var mapCamera = Obj("MapCamera", null, new Vector3(0, 300, 50), typeof(Camera)).GetComponent<Camera>();
		mapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		mapCamera.orthographic = true;
		mapCamera.orthographicSize = 250f;
		// The icon template is built under the prefab root, not on the map, with its Info label 20
		// below it.
		var icon = UI("MapIcon", prefabs, 0, 0, typeof(Image), typeof(bl_IconItem)).GetComponent<bl_IconItem>();
		icon.InfoText = Label("Info", icon.transform, 0, -20);
		mapIcon = icon.gameObject;
		return Add<FullScreenMap>(go, m => { m.iconsParent = icons.transform; m.fullScreenMapCamera = mapCamera; m.buttonItemPrefab = icon; m.playerIconRect = Picture("PlayerIcon", icons.transform, 0, 0, "map_player").GetComponent<RectTransform>(); });
	}
}
