/*
 * Central scene controller reached through the static SharedController. Awake performs one-time
 * process setup: player data and ads, plus Game Center sign-in and in-app products on iOS. Start
 * wires settings events, sound and ad muting, and StartGame spawns and configures the player, game
 * UI, quests, enemies, mate, shelters and tamed animals. Other classes call back in to ride tamed
 * animals, unlock shelters and weapons, show popups and change quality. Upgrade values from
 * MyDataController scale the player's base stats.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public MainUI mainUI;
    public SettingsUI settingsUI;
    public GameUI gameUI;
    public GetPointsUI getPointsUI;
    public CharacterEditor characterEditor;
    public LocalEnemyGenerator localEnemyGenerator;
    public AmbushController ambushController;
    public QuestController questController;
    public SoundManager soundManager;
    public Mate matePrefab;
    public Shelter[] shelters;
    public TOD_Time todTime;
    public GameObject menuUIObj;
    public Canvas uiCanvas;
    public UIJoystick joystick;
    public Light shadowLight;
    public LayerMask groundLayer;
    public LayerMask enemyLayer;
    public Transform[] playerSpawnPoints;
    public Transform[] portPoints;
    public GameObject[] characters;
    public GameObject[] tamedCharacters;
    public TamedAnimal[] tamedAnimalPrefabs;
    public GameObject playerPrefab;
    public Camera cutSceneCamera;

    private bool isUsingControls = false;
    private bool isGameActive = false;

    /// <summary>
    /// The first Awake claims it and later instances do not replace it; OnDestroy clears it only
    /// for its owner.
    /// </summary>
    private static GameController sharedInstance;

    /// <summary>
    /// Static, so the setup below runs once per process even when the scene reloads.
    /// </summary>
    private static bool hasInitControllers = false;

    void Awake()
    {
        if(sharedInstance == null)
        {
            sharedInstance = this;
        }

        if(!hasInitControllers)
        {
            hasInitControllers = true;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            MyDataController.Initialize();

            // Read after MyDataController.Initialize so the ad-free flag comes from initialized
            // data.
            bool hasRemovedAds = MyDataController.HasRemovedAds();
            AdManager.Init(hasRemovedAds);
            
            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                KTGameCenter.SharedCenter().Authenticate();

                // The product identifiers and display names are paired by array position.
                KTInApp.SharedController().InitializeInApps(new string[] {"com.quatalin.tamed.jurassic.adventurepoints30000","com.quatalin.tamed.jurassic.adventurepoints100000","com.quatalin.tamed.jurassic.removeads"},new string[]{"InApp Pack1","InApp Pack2","Remove Ads"},false, true);
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        ChangeQuality(MyDataController.GetCurrentQuality());
        getPointsUI.Init();
        settingsUI.Init();

        // Both handlers are removed again in OnDestroy.
        settingsUI.OnSfxChanged += OnSfxVolumeChanged;
        settingsUI.OnMusicChanged += OnMusicVolumeChanged;

        // Volumes are read through settingsUI, which was initialized just above.
        soundManager.Init(GetSfxVolume(), GetMusicVolume());
        soundManager.PlayMenuBackgroundSound();

        // The static ad delegate would otherwise keep referring to this scene's soundManager, so
        // OnDestroy unsubscribes it.
        AdManager.OnMuteAudioSources += soundManager.MuteBackgroundSources;
        todTime.OnPlayBackgroundSound = delegate(bool isNight)
        {
            soundManager.IsDay = !isNight;
        };
	}

    void OnDestroy()
    {
        settingsUI.OnSfxChanged -= OnSfxVolumeChanged;
        settingsUI.OnMusicChanged -= OnMusicVolumeChanged;

        AdManager.OnMuteAudioSources -= soundManager.MuteBackgroundSources;

        if(sharedInstance == this)
        {
            sharedInstance = null;
        }
    }

	/// <summary>
	/// Seeds the game UI with the current upgraded stats, portPoints and the spawn index.
	/// </summary>
	private void InitGameUI(int spawnIndex)
	{
		float strength = GetMyStrength();
		float stamina = GetMyStamina();
		float attack = GetMyAttack();

		gameUI.Init (strength, attack, stamina, portPoints,spawnIndex);
	}

    private void OnSfxVolumeChanged(float val)
    {
        soundManager.ChangeSfxVolume(val);
    }

    private void OnMusicVolumeChanged(float val)
    {
        soundManager.ChangeBackgroundVolume(val);
    }

    private void SetupPlayer(GameObject playerObj, int characterIndex, int tatooIndex, string playerName, int health, int attack)
    {
        // An out-of-range tatoo index falls back to 0; characterIndex is used unchecked in both
        // characterEditor.characters and characters.
        if (tatooIndex >= characterEditor.tatoos.Length)
        {
            tatooIndex = 0;
        }

        Texture2D tatooTexture = characterEditor.tatoos[tatooIndex].tatooTexture;
        Vector2 offset = characterEditor.characters[characterIndex].tatooOffset;

        bool isWeaponUnlocked = MyDataController.IsWeaponUnlocked();

        // Attack comes before health in this argument list.
        playerObj.GetComponent<PlayerInitializor>().SetupPlayer(characters[characterIndex],
                                                                tatooTexture,
                                                                characterEditor.tatooMat,
                                                                offset,
                                                                attack,
                                                                health,
                                                                isWeaponUnlocked);
    }

    private void SetupMate(Transform playerTransform)
    {
        if(MyDataController.IsMateFound())
        {
            Mate mate = Instantiate(matePrefab) as Mate;
            mate.transform.localScale = matePrefab.transform.localScale;
            // Places the mate 20 units back on x and 60 on z from the player.
            mate.transform.position = playerTransform.position - new Vector3(20, 0, 60);

            mate.Activate(playerTransform);
        }
    }

    private void SetupTamedAnimals()
    {
        for (int i = 0; i < tamedAnimalPrefabs.Length; i++)
        {
            // Animal numbers are 1-based, so prefab i is unlocked under number i + 1 and stands at
            // the i-th standing point of the first shelter.
            if (MyDataController.IsTamedAnimalRidingUnlocked(i + 1))
            {
                TamedAnimal ta = Instantiate(tamedAnimalPrefabs[i]) as TamedAnimal;
                ta.transform.localScale = tamedAnimalPrefabs[i].transform.localScale;
                ta.transform.localEulerAngles = new Vector3(0, 90f, 0);

                ta.transform.position = shelters[0].standingPointsTransforms[i].position;
            }
        }
    }

    private void RemoveTamedAnimal(int number)
    {
        TamedAnimal[] animals = FindObjectsOfType<TamedAnimal>();
        List<TamedAnimal> animalsToRemove = new List<TamedAnimal>();

        for (int i = 0; i < animals.Length; i++)
        {
            if(animals[i].number == number)
            {
                animalsToRemove.Add(animals[i]);
            }
        }

        if(animalsToRemove.Count > 0)
        {
            for (int i = 0; i < animalsToRemove.Count; i++)
            {
                Destroy(animalsToRemove[i].gameObject);
            }
        }
    }

    private void RemoveAllTamedAnimals()
    {
        TamedAnimal[] animals = FindObjectsOfType<TamedAnimal>();
        List<TamedAnimal> animalsToRemove = new List<TamedAnimal>();

        for (int i = 0; i < animals.Length; i++)
        {
            animalsToRemove.Add(animals[i]);
        }

        if (animalsToRemove.Count > 0)
        {
            for (int i = 0; i < animalsToRemove.Count; i++)
            {
                Destroy(animalsToRemove[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Returns null before any Awake has run or after the owning controller is destroyed.
    /// </summary>
    public static GameController SharedController()
    {
        return sharedInstance;
    }

	public float GetMyStrength()
	{
        // Base 260 scaled by the upgrade fraction; e.g. an upgrade value of 0.5 gives 260 * 1.5 =
        // 390. The bases 260, 10 and 55 equal GameData's starting values.
        return 260f * (1f + MyDataController.GetUpgradeValue(UpgradeType.kStrength));	
	}

	public float GetMyStamina()
	{
        return 10f * (1f + MyDataController.GetUpgradeValue(UpgradeType.kStamina));
	}

	public float GetMyAttack()
	{
        return 55f * (1f + MyDataController.GetUpgradeValue(UpgradeType.kAttack));
	}

    public void AddPopup(string msg,string btnTitle = "", Action ButtonCallback = null)
    {
        // Removes an existing popup before adding the new one.
        RemovePopup();

        //do instantiate
        Popup popup = Instantiate(Resources.Load("Popup", typeof(Popup))) as Popup;
        popup.transform.SetParent(uiCanvas.transform);
        popup.transform.localScale = Vector3.one;
        // Keeps x and y from the prefab and pushes z to -2500 in canvas space.
        popup.transform.localPosition = new Vector3(popup.transform.localPosition.x,
                                                    popup.transform.localPosition.y,
                                                -2500f);

        popup.Init(msg, btnTitle, ButtonCallback);
    }

    public void RemovePopup()
    {
        if(FindObjectOfType<Popup>())
        {
            Destroy(FindObjectOfType<Popup>().gameObject);
        }
    }

    public float GetMusicVolume()
    {
        return settingsUI.GetMusicVolume();
    }

    public float GetSfxVolume()
    {
        return settingsUI.GetSfxVolume();
    }

    /// <summary>
    /// Low drops textures by two mip levels and turns shadows off. Medium drops one level with 25 m
    /// hard shadows. High keeps full textures with 50 m soft shadows. Any other level keeps 50 m
    /// distance but disables light shadows.
    /// </summary>
    public void ChangeQuality(QualityLevel quality)
    {
        int textLimit = 0;
        int shadowDistance = 50;

        LightShadows lightShadow = LightShadows.None;

        if(quality == QualityLevel.kLow)
        {
            textLimit = 2;
            shadowDistance = 0;
        }
        else if(quality == QualityLevel.kMedium)
        {
            textLimit = 1;
            shadowDistance = 25;
            lightShadow = LightShadows.Hard;
        }
        else if(quality == QualityLevel.kHigh)
        {
            textLimit = 0;
            shadowDistance = 50;
            lightShadow = LightShadows.Soft;
        }
        
        // Each texture limit level halves texture resolution, so Low renders textures at a quarter
        // of their width and height.
        QualitySettings.masterTextureLimit = textLimit;
        QualitySettings.shadowDistance = shadowDistance;

        shadowLight.shadows = lightShadow;
    }

    public void StartGame()
    {        
        // The same random index picks the spawn point and is handed to the game UI.
        int rand = UnityEngine.Random.Range(0, playerSpawnPoints.Length);
        Vector3 pos = playerSpawnPoints[rand].position;

        GameObject playerObj = Instantiate(playerPrefab,pos, Quaternion.identity) as GameObject;

        int myCharacter = MyDataController.GetMyCurrentCharacter();
        int myTatoo = MyDataController.GetMyCurrentTatoo(myCharacter);
        string playerName = MyDataController.GetMyName();

		// Strength is passed as the health value; with upgrade values of 0 that is 260 health and
		// 55 attack.
		this.SetupPlayer(playerObj, 
						myCharacter,
						myTatoo, 
						playerName, 
						(int)GetMyStrength(),
						(int)GetMyAttack());
        
        // The game UI object is activated before its Init runs.
        menuUIObj.SetActive(false);
		gameUI.gameObject.SetActive (true);
        this.InitGameUI(rand);

        soundManager.PlayGameBackgroundSound();

        // Enemies and ambushes start only once quest progress is strictly past
        // enemyPlacementQuest.
        if (questController.GetNextQuestIndex() > questController.enemyPlacementQuest)
        {
            localEnemyGenerator.Init(playerObj.transform);
            ambushController.ScheduleAmbush(playerObj.transform);
        }

        questController.Init();

        SetupMate(playerObj.transform);

        for (int i = 0; i < shelters.Length; i++)
        {
            shelters[i].Init();
        }

        SetupTamedAnimals();
    }

    public void UnlockShelterGroup(int shelterNumber)
    {
        // Every shelter with the matching number is unlocked, not just the first.
        for (int i = 0; i < shelters.Length; i++)
        {
            if(shelters[i].shelterNumber == shelterNumber)
            {
                shelters[i].UnlockGroup();
            }
        }
    }

    public void RideTamedAnimal(int number)
    { 
        // number is 1-based; e.g. 2 selects tamedCharacters[1].
        GameObject tamedAnimalPrefab = tamedCharacters[number - 1];

        PlayerInitializor playerInitializor = FindObjectOfType<PlayerInitializor>();
        playerInitializor.EditCharacter(tamedAnimalPrefab);

        // Respawning all unlocked animals returns any previously ridden one to the shelter, then
        // the ridden one is removed so it is not also standing there.
        RemoveAllTamedAnimals();
        SetupTamedAnimals();
        RemoveTamedAnimal(number);
    }

    public void UnlockWeapon()
    {
        // Does nothing when no PlayerController exists, e.g. before StartGame.
        if (FindObjectOfType<PlayerController>())
        {
            FindObjectOfType<PlayerController>().UnlockWeapon();
        }
    }

    public bool IsUsingControl
    {
        set { isUsingControls = value; }
        get { return isUsingControls; }
    }

    public bool IsGameActive
    {
        set { isGameActive = value; }
        get { return isGameActive; }
    }
}
