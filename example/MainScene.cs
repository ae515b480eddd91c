// The host's part of the main scene: the objects, components and field values the game's scene
// holds, built in code with blank placeholder art, and the handlers Unity's Inspector wires.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static partial class MainScene
{
	public const string Name = "Main";

	public static void Register() { Host.RegisterScene(Name, Build); }

	/// <summary>
	/// The call order below matters. Menu sets gc.mainUI before the line that hands it the
	/// character editor. Hud must run before Quests, because FullMap stores the map icon template
	/// in mapIcon and Mapped reads it. World must run before Tools, because Tools looks up the Wolf
	/// that World creates and the OfflineButton under gc.mainUI.
	/// </summary>
	static void Build()
	{
		// Objects parented here form the template pool. The player, the characters, the enemy
		// templates, the quest roots and the effects are built under it rather than loose in the
		// scene.
		Transform prefabs = Host.PrefabRoot().transform;
		var gc = Obj("GameController", null, typeof(GameController)).GetComponent<GameController>();
		Obj("FBTracker", null, typeof(FBTracker));
		// The light stands 30 units up, and the same Light component is handed to the controller
		// as its shadow light.
		gc.shadowLight = Obj("Directional Light", null, new Vector3(0, 30, 0), typeof(Light)).GetComponent<Light>();
		gc.todTime = Obj("Sky", null, typeof(TOD_Time)).GetComponent<TOD_Time>();
		// This configures the TOD_Time that Obj already put on the Sky object and that gc.todTime
		// refers to: a two-minute day starting at hour 10.
		Add<TOD_Time>(gc.todTime.gameObject, t => { t.DayLengthInMinutes = 2f; t.Hour = 10f; });
		var camera = Obj("Main Camera", null, new Vector3(0, 5, -10), typeof(Camera), typeof(AudioListener));
		// Unity's Camera.main returns the first enabled camera tagged MainCamera. This tag
		// therefore sets this camera apart from the map, cut-scene and demo cameras built later.
		camera.tag = "MainCamera";
		// The SoundManager goes on the GameController's own object, not on the camera, and keeps a
		// reference to the camera.
		gc.soundManager = Sound(gc.gameObject, camera.GetComponent<Camera>());

		// The menu, the character editor, the HUD, the popups and the full-screen map are all
		// parented to this canvas.
		Transform canvas = UI("Canvas", null, 0, 0, typeof(Canvas)).transform;
		gc.uiCanvas = canvas.GetComponent<Canvas>();
		Menu(gc, canvas, prefabs);
		gc.characterEditor = Editor(canvas);
		gc.mainUI.characterEditor = gc.characterEditor;
		gc.gameUI = Hud(gc, canvas, prefabs);
		World(gc, prefabs, camera);
		Quests(gc, prefabs);
		Tools(gc, prefabs);
	}

	/// <summary>
	/// Returns the configured SoundManager so Build can store it in gc.soundManager.
	/// </summary>
	static SoundManager Sound(GameObject host, Camera camera)
	{
		return Add<SoundManager>(host, s =>
		{
			s.mainCamera = camera;
			// An empty array rather than null, so the field holds zero extra sources.
			s.extraBackgroundSources = new AudioSource[0];
			s.menuBackgroundClip = Clip("menu_music", 60f);
			s.gameplayDayClips = Clips("day_music", 2, 60f);
			s.gameplayNightClips = Clips("night_music", 2, 60f);
			s.buttonTapClip = Clip("tap", 0.2f);
			s.upgradeClip = Clip("upgrade"); s.magicPurchaseClip = Clip("magic_purchase"); s.ambushClip = Clip("ambush");
			s.energyLowClip = Clip("energy_low"); s.portClip = Clip("port"); s.questCompleteClip = Clip("quest_complete");
			s.woodBuildClips = Clips("wood_build", 2); s.tamingEatClip = Clip("taming_eat", 2f); s.tamedClip = Clip("tamed");
			s.animalMountClip = Clip("mount"); s.mateFoundClip = Clip("mate_found"); s.mateReplyClip = Clip("mate_reply");
			s.craftButtonClip = Clip("craft"); s.bookFoundClip = Clip("book_found"); s.nymphFoundClip = Clip("nymph_found");
			s.magicItemFoundClip = Clip("magic_item_found"); s.potionFoundClip = Clip("potion_found"); s.bossDefeatClip = Clip("boss_defeat");
			s.gameFinishClip = Clip("game_finish"); s.mushroomCollectClip = Clip("mushroom"); s.bonFireStartClip = Clip("bonfire_start", 2f);
			s.bonFireLoopClip = Clip("bonfire_loop", 5f);
		});
	}

	#region Menu
	/// <summary>
	/// Builds the start menu under the canvas. MainUI and MenuUI share one object, the labels and
	/// buttons sit at fixed canvas positions, and a row of three tabs closes the method.
	/// </summary>
	static void Menu(GameController gc, Transform canvas, Transform prefabs)
	{
		// gc.menuUIObj and gc.mainUI both refer to this one object.
		var menu = UI("MainUI", canvas, 0, 0, typeof(MainUI), typeof(MenuUI));
		gc.menuUIObj = menu;
		var ui = gc.mainUI = menu.GetComponent<MainUI>();
		Transform m = menu.transform;
		ui.gameTitle = "Survival";
		ui.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		ui.gameTitleText = Label("Title", m, 640, 680);
		ui.usernameInputField = Field("NameField", m, 640, 600);
		ui.lastScoreText = Label("LastScore", m, 400, 540);
		ui.bestScoreText = Label("BestScore", m, 640, 540);
		ui.totalKillsText = Label("TotalKills", m, 880, 540);
		// The FlashUIElement is added to the label's own object, so it acts on that "New high
		// score!" text.
		ui.flashingHighScore = Add<FlashUIElement>(Label("NewHighScore", m, 640, 500, "New high score!").gameObject);
		// Unlike the buttons below it, this button gets no click handler here; only the reference
		// is stored.
		ui.resetBossesButton = Btn("ResetBossesButton", m, 1100, 80, "Reset bosses");
		Btn("OfflineButton", m, 640, 200, "Play", ui.OnOfflineGamePressed);
		Btn("CreatureButton", m, 440, 200, "Creature", ui.OnCreaturePressed);
		Btn("GetPointsButton", m, 840, 200, "Get points", ui.OnGetPointsPressed);
		Btn("RateButton", m, 1100, 200, "Rate us", ui.OnRateUsPressed);
		var ranking = Btn("RankingButton", m, 1100, 140, "Ranking", ui.OnRankingPressed);
		// Relies on the button having a child named Text. Find returns null otherwise, and the
		// GetComponent call on it would throw. The button's own Image is the only entry in
		// dimImages.
		Add<RankingButton>(ranking.gameObject, r => { r.mainText = ranking.transform.Find("Text").GetComponent<Text>(); r.dimImages = new[] { ranking.GetComponent<Image>() }; });

		// Tab parents each toggle here under the panel name plus "Tab". The path Tabs/GetPointsTab
		// used below therefore holds only while this object is named Tabs and the panel is named
		// GetPoints.
		var tabs = UI("Tabs", m, 640, 60, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		// With switch-off allowed, every tab can be off at the same time, so all three panels can
		// be hidden together.
		tabs.allowSwitchOff = true;
		gc.settingsUI = Settings(Tab("Settings", m, tabs, 200));
		Upgrades(Tab("Upgrades", m, tabs, 400));
		gc.getPointsUI = GetPoints(Tab("GetPoints", m, tabs, 600));
		ui.getPointsToggle = m.Find("Tabs/GetPointsTab").GetComponent<Toggle>();
	}

	/// <summary>A tab toggle that shows its panel while on, as the Inspector's dynamic SetActive does.</summary>
	static GameObject Tab(string name, Transform menu, ToggleGroup tabs, float x)
	{
		// All three panels sit at the same point under the menu and overlap; only their toggles
		// decide which one shows.
		var panel = Hidden(UI(name, menu, 640, 360));
		Tog(name + "Tab", tabs.transform, x, 0, name, tabs).onValueChanged.AddListener(panel.SetActive);
		return panel;
	}

	static SettingsUI Settings(GameObject panel)
	{
		Transform p = panel.transform;
		var settings = Add<SettingsUI>(panel);
		// Each SliderControl pairs a slider with a value label 200 to its right on the same row:
		// music at 100, sfx at 50.
		settings.musicSlider = new SliderControl { slider = Slide("MusicSlider", p, 0, 100, 0.8f), valueText = Label("MusicValue", p, 200, 100) };
		settings.sfxSlider = new SliderControl { slider = Slide("SfxSlider", p, 0, 50, 1f), valueText = Label("SfxValue", p, 200, 50) };
		var group = UI("Quality", p, 0, -50, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		settings.qualityToggles = new[]
		{
			Tog("Low", group.transform, -150, 0, "Low", group),
			Tog("Medium", group.transform, 0, 0, "Medium", group),
			Tog("High", group.transform, 150, 0, "High", group)
		};
		// The quality choices react to PointerClick triggers, not to onValueChanged. The handler
		// order must match the array: index 0 is Low, 1 Medium, 2 High.
		On(settings.qualityToggles[0].gameObject, EventTriggerType.PointerClick, settings.OnLowQualityPressed);
		On(settings.qualityToggles[1].gameObject, EventTriggerType.PointerClick, settings.OnMediumQualityPressed);
		On(settings.qualityToggles[2].gameObject, EventTriggerType.PointerClick, settings.OnHighQualityPressed);
		return settings;
	}

	/// <summary>
	/// Rows run down the panel in steps of 50. Upgrade rows sit at 200 to 100, magic rows at 50 to
	/// -100 and craft rows at -200 to -350, below the points label at 300.
	/// </summary>
	static UpgradesUI Upgrades(GameObject panel)
	{
		Transform p = panel.transform;
		var upgrades = Add<UpgradesUI>(panel);
		upgrades.totalPointsText = Label("Points", p, 0, 300);
		// Array order is Strength, Stamina, Attack, and each row starts at the price of 100 that
		// UpgradeRow sets.
		upgrades.upgradeElements = new[] { UpgradeRow(p, UpgradeType.kStrength, 200), UpgradeRow(p, UpgradeType.kStamina, 150), UpgradeRow(p, UpgradeType.kAttack, 100) };
		// The last argument of each row is its purchase price: Fireball and IceBall 300,
		// Electricity 500, Invincibility 400. MagicRow sets awardCount to 3 on every row.
		upgrades.magicElements = new[]
		{
			MagicRow(p, MagicType.kFireball, 50, 300), MagicRow(p, MagicType.kIceBall, 0, 300),
			MagicRow(p, MagicType.kElectricity, -50, 500), MagicRow(p, MagicType.kInvincibility, -100, 400)
		};
		// Each craft row names a magic type, then three item types given as book, potion and a
		// third item.
		Craft(p, MagicType.kFireball, -200, CraftItemType.kFireBook, CraftItemType.kFirePotion, CraftItemType.kFireMushroom);
		Craft(p, MagicType.kIceBall, -250, CraftItemType.kIceBook, CraftItemType.kIcePotion, CraftItemType.kIceMagicSnow);
		Craft(p, MagicType.kElectricity, -300, CraftItemType.kElectricityBook, CraftItemType.kElectricityPotion, CraftItemType.kElectricityStone);
		Craft(p, MagicType.kInvincibility, -350, CraftItemType.kInvincibilityBook, CraftItemType.kInvincibilityPotion, CraftItemType.kInvincibilityGrass);
		return upgrades;
	}

	static UpgradeElement UpgradeRow(Transform p, UpgradeType type, float y)
	{
		// The row object is named after the enum value, e.g. kStrength. Its bar, price label and
		// "+" button sit side by side at x -150, 0 and 150.
		var row = UI(type.ToString(), p, 0, y, typeof(UpgradeElement)).GetComponent<UpgradeElement>();
		row.type = type;
		row.startUpgradePrice = 100;
		row.progressBar = UI("Bar", row.transform, -150, 0, typeof(UIProgressBar)).GetComponent<UIProgressBar>();
		row.priceText = Label("Price", row.transform, 0, 0);
		// No click handler is attached; only the button reference goes to the row.
		row.upgradeButton = Btn("UpgradeButton", row.transform, 150, 0, "+");
		return row;
	}

	static MagicElement MagicRow(Transform p, MagicType type, float y, int price)
	{
		// Same layout idea as UpgradeRow, but with an icon at -200, a count label at 100 and a Buy
		// button at 200. The button again has no handler here.
		var row = UI(type.ToString(), p, 0, y, typeof(MagicElement)).GetComponent<MagicElement>();
		row.type = type;
		row.purchasePrice = price;
		row.awardCount = 3;
		row.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		Picture("bg", row.transform, 0, 0);
		Picture("Icon", row.transform, -200, 0, type.ToString());
		row.priceText = Label("Price", row.transform, 0, 0);
		row.totalCountText = Label("Count", row.transform, 100, 0);
		row.purchaseButton = Btn("BuyButton", row.transform, 200, 0, "Buy");
		return row;
	}

	static CraftButton Craft(Transform p, MagicType type, float y, params CraftItemType[] items)
	{
		// The row is named "Craft" plus the enum name, e.g. CraftkFireball, which keeps the four
		// rows' names distinct.
		var row = UI("Craft" + type, p, 0, y);
		var button = UI("CraftButton", row.transform, 200, 0, typeof(Image), typeof(Button), typeof(CraftButton)).GetComponent<CraftButton>();
		Hidden(Picture("active", button.transform, 0, 0).gameObject);
		button.magicType = type;
		button.targetImage = Picture("Target", row.transform, 300, 0, type.ToString());
		// ConvertAll keeps the order of items, so craftItems follows the params order. Each item's
		// picture carries a CraftItem whose itemType is set to that same item.
		button.craftItems = Array.ConvertAll(items, i => Add<CraftItem>(Picture(i.ToString(), row.transform, -200 + 100 * (int)i % 3, 0, i.ToString()).gameObject, c => c.itemType = i));
		return button;
	}

	static GetPointsUI GetPoints(GameObject panel)
	{
		Transform p = panel.transform;
		var get = Add<GetPointsUI>(panel);
		// Reward amounts: 500 for a watched video, 30000 and 100000 points for the two packs.
		get.watchVideoRewardAmount = 500;
		get.pack1Points = 30000;
		get.pack2Points = 100000;
		get.totalPointsText = Label("TotalPoints", p, 0, 300);
		get.freePanelObj = UI("Free", p, 0, 0);
		// The paid panel goes through Hidden while the free panel is left as built. The Packs
		// button below is the only code here that activates it, and nothing here deactivates it.
		get.paidPanelObj = Hidden(UI("Paid", p, 0, -200));
		get.watchVideoRewardText = Label("Reward", get.freePanelObj.transform, 0, 100);
		Btn("WatchVideoButton", get.freePanelObj.transform, 0, 50, "Watch video", get.OnWatchVideoPressed);
		Btn("ShareButton", get.freePanelObj.transform, 0, 0, "Share", get.OnSharePressed);
		Btn("LikeButton", get.freePanelObj.transform, 0, -50, "Like us", get.OnLikeUsPressed);
		// A lambda rather than a GetPointsUI method; it reads get.paidPanelObj when clicked, and
		// that field is assigned above.
		Btn("PaidButton", p, 0, -100, "Packs", () => get.paidPanelObj.SetActive(true));
		Btn("Pack1Button", get.paidPanelObj.transform, -200, 0, "Pack 1", get.OnPurchasePack1Pressed);
		Btn("Pack2Button", get.paidPanelObj.transform, 0, 0, "Pack 2", get.OnPurchasePack2Pressed);
		Btn("RemoveAdsButton", get.paidPanelObj.transform, 200, 0, "Remove ads", get.OnRemoveAdsPressed);
		Btn("RestoreButton", get.paidPanelObj.transform, 400, 0, "Restore", get.OnRestorePurchasesPressed);
		return get;
	}
	#endregion

	#region Character editor
	static CharacterEditor Editor(Transform canvas)
	{
		// The editor panel is a child of the canvas, not of MainUI, so hiding the menu object
		// leaves it alone.
		var panel = Hidden(UI("CharacterEditor", canvas, 640, 360, typeof(CharacterEditor)));
		Transform p = panel.transform;
		var editor = panel.GetComponent<CharacterEditor>();
		editor.totalPointsText = Label("Points", p, 0, 300);
		editor.windowTitleText = Label("Title", p, 0, 330, "Creature");
		// The null group means this toggle belongs to no ToggleGroup, unlike the option toggles
		// below.
		editor.characterToggle = Tog("CharactersTab", p, -100, 250, "Characters", null, true);
		On(editor.characterToggle.gameObject, EventTriggerType.PointerClick, editor.OnCharacterSelectPressed);
		Btn("TattoosButton", p, 100, 250, "Tattoos", editor.OnTatooSelectPressed);
		var options = UI("Options", p, 0, 0, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		editor.optionToggles = new OptionToggle[3];
		// Three option toggles at x -200, 0 and 200, each with a Foreground picture and a lock
		// icon offset by 30,30. The loop bound must match the length of the OptionToggle[3] above.
		for (int i = 0; i < 3; i++)
		{
			var t = Tog("Option" + i, options.transform, -200 + 200 * i, 0, "", options);
			Picture("Foreground", t.transform, 0, 0);
			Picture("ico_locked", t.transform, 30, 30);
			editor.optionToggles[i] = Add<OptionToggle>(t.gameObject);
		}
		// Only the button's label text is kept. The button itself is not stored and calls
		// OnUnlockPressed directly.
		editor.unlockBtnText = Btn("UnlockButton", p, 0, -200, "", editor.OnUnlockPressed).transform.Find("Text").GetComponent<Text>();
		Btn("CloseButton", p, 300, 300, "X", editor.Hide);
		editor.tatooMat = Mat("tattoo");
		// The first tattoo unlocks at a price of 0, the second at 1000.
		editor.tatoos = new[]
		{
			new TatooDetail { tatooTexture = Texture("tattoo_plain"), tatooIcon = Sprite("tattoo_plain"), unlockPrice = 0 },
			new TatooDetail { tatooTexture = Texture("tattoo_stripes"), tatooIcon = Sprite("tattoo_stripes"), unlockPrice = 1000 }
		};
		// The showcase models live in the world at z -20, not on the canvas.
		Transform showcase = Obj("Showcase", null, new Vector3(0, 0, -20)).transform;
		// Raptor is priced 0 and Rex 2000; this array order is the order of editor.characters.
		editor.characters = new[] { Showcase(showcase, "Raptor", 0), Showcase(showcase, "Rex", 2000) };
		return editor;
	}

	static ShowCaseCharacter Showcase(Transform parent, string name, int price)
	{
		// Each showcase character gets a single looping Idle state whose clip is named after it,
		// e.g. Raptor_idle. Its Body uses the material named after it plus "_skin".
		var go = Hidden(Obj(name, parent, typeof(Animator)));
		var controller = new RuntimeAnimatorController();
		controller.AddState("Idle", new AnimationClip { name = name + "_idle", isLooping = true });
		go.GetComponent<Animator>().runtimeAnimatorController = controller;
		Add<SkinnedMeshRenderer>(Obj("Body", go.transform)).sharedMaterials = new[] { Mat(name + "_skin") };
		return Add<ShowCaseCharacter>(go, c => { c.showcaseSprite = Sprite(name); c.unlockPrice = price; c.tatooOffset = new Vector2(0.1f, 0f); });
	}
	#endregion
}
