using UnityEngine;

/* This class is for storing all data related to the player 
 * For example, things like volume, power-ups, score, username and 
 * other player related data
 * 
 * This class is also the bridge between KTPlayerPrefs and PlayerPrefs. Therefore, ALL calls, regardless of
 * being read or write, MUST go through this class for consistency
 * 
 * They will all be static to allow easy access from any other class
 */
public static class MyDataController{

	private static bool isInit;

	private const string myNameKey = "myName";
	private const string myLastScoreKey = "myLastScore";
	private const string myHighestScoreKey = "myHighestScore";

	private const string mySecondHighestScoreKey = "mySecondHighestScore";

	//1 if the last score was a new highest score, so the name text box is shown on the score board, otherwise 0
	private const string isNewHighestScoreKey = "isNewHighestScore";

	//total kills by player across the game
	private const string myTotalKillsKey = "myTotalKills";

	//player total points across all games
	private const string myTotalPointsKey = "myTotalPoints";

	//Key to check if user has removed ads or not
	private const string hasRemovedAdsKey = "hasRemovedAds";

	//Keys for magic items and their unlock status
	private const string magicItemKey = "magicItem_";
	private const string magicItemUnlockedKey = "magicItemUnlocked_";

	//keys for upgrades
	private const string upgradeItemKey = "upgradeItem_";

	//keys for avatar/body/character
	private const string purchasedCharacterKey = "purchasedCharacter_";

	//key for current character
	private const string myCurrentCharacterKey = "myCurrentCharacter";

	//keys for tatoo
	private const string tatooPurchaseKey = "tatooPurchaseKey";

	//key for my current tatoo
	private const string myCurrentTatooKey = "myCurrentTatoo_";

	//keys for weapon unlocking and mate finding
	private const string weaponUnlockKey = "weaponUnlock";
	private const string mateFoundKey = "mateFound";

	//Shelter Keys
	private const string shelterUnlockedKey = "shelterUnlocked_";

	//Mushroom count key
	private const string mushroomCountKey = "mushroomCount";

	//Taming and Mount
	private const string tamedAnimalUnlockedKey = "tamedAnimalUnlocked_";
	private const string tamedAnimaRidinglUnlockedKey = "tamedAnimalRidingUnlocked_";

	//Craft item unlock keys
	private const string craftItemUnlockKey = "craftItemUnlocked_";

	//Definitions for storing avg
	private const string gameOverCountKey = "gameOverCount";
	private const string allScoresKey = "allScores";
	private const string averageScoreKey = "averageScore";

	//For bosses
	private const string bossDefeatKey = "bossDefeat_";
	private const string resetBossesKey = "resetBosses";

	//Key for storing Quality
	private const string qualityKey = "QualityKey";

	//Initialization method to set some initial values if needed
	public static void Initialize(){
		// Runs once per app session; only seeds quality to 2 when no quality has ever been stored,
		// so a player's choice is never overwritten.
		if (!isInit) {
			isInit = true;
			if(!PlayerPrefs.HasKey(qualityKey)){
				PlayerPrefs.SetInt(qualityKey,2);
				PlayerPrefs.Save();
			}
		}
	}

	//Getting player's name, last score and highest score methods
	public static string GetMyName(){
		return KTPlayerPrefs.GetString(myNameKey);
	}

	public static void SetMyName(string name){
		//atleast some string entered, cant just be 0 or spaces
		if (!string.IsNullOrEmpty (name) &&  name.Replace(" ",string.Empty).Length>0) 
			KTPlayerPrefs.SetString (myNameKey, name);
	}

	public static long GetMyLastScore(){
		return KTPlayerPrefs.GetInt (myLastScoreKey);
	}

	public static bool IsMyNewHighestScore(){
		return KTPlayerPrefs.GetInt(isNewHighestScoreKey) == 0 ? false:true;
	}

	public static long GetMyHighestScore(){
		return KTPlayerPrefs.GetInt (myHighestScoreKey);
	}

	public static long GetMyTotalKills(){
		return KTPlayerPrefs.GetLong (myTotalKillsKey);
	}

	//Pointsa and Kills getter and setter methods
	public static long GetMyPoints(){
		return KTPlayerPrefs.GetLong (myTotalPointsKey);
	}

	//whenever points are earned
	public static void IncrementPoints(int points){
		long totalPoints = GetMyPoints ();
		totalPoints += points;
		KTPlayerPrefs.SetLong (myTotalPointsKey, totalPoints);
	}

	/// <summary>
	/// Points never go below 0; removing more than the balance empties it.
	/// </summary>
	public static void DecrementPoints(int points){
		long totalPoints = GetMyPoints ();
		totalPoints -= points;
		if (totalPoints < 0)
			totalPoints = 0;
		KTPlayerPrefs.SetLong (myTotalPointsKey, totalPoints);
	}

	//Purchase method
	public static void PurchaseRemoveAds(){
		KTPlayerPrefs.SetInt (hasRemovedAdsKey, 1212);
	}

	//Getter and Setter methods for the number of power-ups
	public static long GetMyMagicItem(MagicType magicItemType){
		return KTPlayerPrefs.GetLong (magicItemKey + magicItemType);
	}

	//Everytime power ups are purchased
	public static void IncrementMyMagicItem(MagicType magicItemType, int valToAdd){
		long magicItemCount = GetMyMagicItem (magicItemType);
		magicItemCount += valToAdd;
		KTPlayerPrefs.SetLong (magicItemKey + magicItemType, magicItemCount);
	}

	//Everytime power ups are used
	public static void DecrementMyMagicItem(MagicType magicItemType){
		// Count is floored at 0, so using an item with none left keeps it at 0.
		long magicItemCount = GetMyMagicItem (magicItemType);
		magicItemCount--;
		if (magicItemCount < 0)
			magicItemCount = 0;
		KTPlayerPrefs.SetLong (magicItemKey + magicItemType, magicItemCount);
	}

	//Upgrade getter and setter methods
	public static float GetUpgradeValue(UpgradeType upgradeType){
		// Upgrades go straight to PlayerPrefs with an explicit Save, unlike the KTPlayerPrefs keys
		// around it.
		return PlayerPrefs.GetFloat (upgradeItemKey + upgradeType, 0);
	}

	public static void IncrementUpgradeValue(UpgradeType upgradeType){
		// Each upgrade adds 0.1 and is capped at 0.99, so ten increments reach the cap (0.1 * 10
		// rounds past 0.99).
		float upgradeVal = GetUpgradeValue (upgradeType);
		upgradeVal += 0.1f;
		if (upgradeVal > 0.99f)
			upgradeVal = 0.99f;
		PlayerPrefs.SetFloat (upgradeItemKey + upgradeType, upgradeVal);
		PlayerPrefs.Save ();
	}

	//Character Purchase check methods
	public static bool IsCharacterPurchased(int index){
		// Only zero versus nonzero matters to every check here, so the exact stored unlock value
		// is irrelevant.
		return KTPlayerPrefs.GetInt (purchasedCharacterKey + index) == 0?false:true;
	}

	//Upon purchasing a new character
	public static void PurchaseCharacter(int index){
		KTPlayerPrefs.SetInt (purchasedCharacterKey + index, 12);
	}

	//Getting and Setting current character
	public static int GetMyCurrentCharacter(){
		return KTPlayerPrefs.GetInt (myCurrentCharacterKey);
	}

	public static void SetMyCurrentCharacter(int index){
		KTPlayerPrefs.SetInt (myCurrentCharacterKey, index);
	}

	//Tatoo Methods /////

	//Purchase check
	public static bool IsTatooPurchased(int tatooIndex,int characterIndex){
		// Key combines character then tattoo, so each character owns its tattoos separately; the
		// same order must be used in PurchaseTatoo.
		string key = tatooPurchaseKey + "_" + characterIndex + "_" + tatooIndex;
		return KTPlayerPrefs.GetInt (key) == 0 ? false : true;
	}

	//Upon purchasing a new tatoo
	public static void PurchaseTatoo(int tatooIndex,int characterIndex){
		string key = tatooPurchaseKey + "_" + characterIndex + "_" + tatooIndex;
		KTPlayerPrefs.SetInt (key, 22);
	}

	//Getting and Setting current tatoo
	public static int GetMyCurrentTatoo(int characterIndex){
		return KTPlayerPrefs.GetInt (myCurrentTatooKey + characterIndex);
	}

	public static void SetMyCurrentTatoo(int tatooIndex, int characterIndex){
		KTPlayerPrefs.SetInt (myCurrentTatooKey + characterIndex, tatooIndex);
	}

	//Method to check if player has purchased remove ads or not
	public static bool HasRemovedAds(){
		return KTPlayerPrefs.GetInt (hasRemovedAdsKey) == 0 ? false : true;
	}

	//Method to update scores after a game over
	//For calculating average score, keep track of how many times game is played, and get the score sum everytime
	//Then calculate average
	public static void UpdateScore(int score, int kills){
		KTPlayerPrefs.SetInt(myLastScoreKey, score);

		//first check if new score is higher
		int currentHighScore = (int)GetMyHighestScore();
		// Strictly greater, so tying the stored best leaves the flag at 0 and the name box stays
		// hidden. An empty store reads as 0, so any positive first score becomes the high score.
		if(score > currentHighScore){
			//Then set new high score
			KTPlayerPrefs.SetInt(myHighestScoreKey, score);
			KTPlayerPrefs.SetInt (isNewHighestScoreKey, 1);
		}else{
		//if new score is lower, set to 0 meaning dont show the text box on the scoreboard
			KTPlayerPrefs.SetInt(isNewHighestScoreKey, 0);
		}

		KTPlayerPrefs.SetLong(myTotalKillsKey, GetMyTotalKills() + kills);

		//Get the number of times the game has been played before, to calculate average correctly
		int gamesPreviouslyPlayed = KTPlayerPrefs.GetInt(gameOverCountKey);
		//Set a temporary variable for average, it will be the avg only in the first game over instance, 
		//after that it will be recalculated
		int averageScore = 0;

		//Get the past score added, then add current score to it
		long scoreTotal = KTPlayerPrefs.GetLong(allScoresKey);
		//After this game, there will be +1 more game played, so divide stored value by current game count+1 

		if(gamesPreviouslyPlayed == 0){
			//for the first game, avg = score
			averageScore = score;
		}else{
			//otherwise use scoreTotal+score
			averageScore = (int)((scoreTotal+score)/(gamesPreviouslyPlayed+1));
		}

		//store the total score till now
		KTPlayerPrefs.SetLong(allScoresKey, scoreTotal+score);
		//store the new avg
		KTPlayerPrefs.SetInt(averageScoreKey,averageScore);
		
		//Increment game counts
		gamesPreviouslyPlayed = gamesPreviouslyPlayed + 1;
		//Store the game count
		KTPlayerPrefs.SetInt (gameOverCountKey, gamesPreviouslyPlayed);
	}

	//Just a method to return the average
	public static int GetAverageScore(){
		return KTPlayerPrefs.GetInt(averageScoreKey);
	}

	//MagicType Methods Check, Unlock

	//Check
	public static bool IsMagicItemUnlocked(MagicType magicType){
		return KTPlayerPrefs.GetInt(magicItemUnlockedKey+magicType) == 0 ? false : true;
	}

	//Unlocking
	public static void UnlockMagicItem(MagicType magicType){
		KTPlayerPrefs.SetInt (magicItemUnlockedKey + magicType, 1212);
	}

	//weapon Unlock methods
	//Check
	public static bool IsWeaponUnlocked(){
		return KTPlayerPrefs.GetInt (weaponUnlockKey) == 0 ? false : true;
	}

	//Unlocking
	public static void UnlockWeapon(){
		KTPlayerPrefs.SetInt (weaponUnlockKey, 1212);
	}

	//Mate Found Methods
	//Check
	public static bool IsMateFound(){
		return KTPlayerPrefs.GetInt (mateFoundKey) == 0 ? false : true;
	}

	//Unlocking
	public static void FoundMate(){
		KTPlayerPrefs.SetInt (mateFoundKey, 1212);
	}

	//Shelter Methods //////

	//Check if shelter discovered
	public static bool IsShelterUnlocked(int shelterNumber){
		return KTPlayerPrefs.GetInt (shelterUnlockedKey + shelterNumber) == 0 ? false : true;
	}

	//Discovering a shelter
	public static void UnlockShelter(int shelterNumber){
		KTPlayerPrefs.SetInt (shelterUnlockedKey + shelterNumber, 1212);
	}

	//Mushroom Methods //////
	public static int GetMushrooms(){
		return KTPlayerPrefs.GetInt (mushroomCountKey);
	}

	public static void IncrementMushroomCount(int addCount=1){
		KTPlayerPrefs.SetInt (mushroomCountKey, GetMushrooms () + addCount);
	}

	/// <summary>
	/// Floored at 0 like the other counters.
	/// </summary>
	public static void DeductMushroom(){
		int count = GetMushrooms () - 1;
		if (count < 0)
			count = 0;
		KTPlayerPrefs.SetInt (mushroomCountKey, count);
	}

	/// Taming ANimals Methods /////////

	//Checking if animal unlocked
	public static bool IsTamedAnimalUnlocked(int number){
		return KTPlayerPrefs.GetInt(tamedAnimalUnlockedKey+number) == 0 ? false : true;
	}

	public static void UnlockTamedAnimal(int number){
		KTPlayerPrefs.SetInt (tamedAnimalUnlockedKey + number, 212);
	}

	//Checking if mount unlocked
	public static bool IsTamedAnimalRidingUnlocked(int number){
		return KTPlayerPrefs.GetInt (tamedAnimaRidinglUnlockedKey + number) == 0 ? false : true;
	}

	public static void UnlockTamedAnimalRiding(int number){
		KTPlayerPrefs.SetInt (tamedAnimaRidinglUnlockedKey + number, 212);
	}

	/// Crafting item methods ////////

	public static bool IsCraftItemUnlocked(CraftItemType itemType){
		return KTPlayerPrefs.GetInt(craftItemUnlockKey+itemType) == 0 ? false : true;
	}

	public static void UnlockCraftItem(CraftItemType itemType){
		KTPlayerPrefs.SetInt (craftItemUnlockKey + itemType, 12);
	}

	//Boss methods
	public static bool IsBossDefeated(BossType bossType, bool isSuperBoss){
		// The bool is appended as its text form, so normal and super versions of a boss are
		// tracked under separate keys.
		return KTPlayerPrefs.GetInt (bossDefeatKey + bossType + "_" + isSuperBoss) == 0 ? false : true;
	}

	public static void DefeatBoss(BossType bossType,bool isSuperBoss){
		KTPlayerPrefs.SetInt (bossDefeatKey + bossType + "_" + isSuperBoss, 1212);
	}

	//This is for if a particular boss is killed and we want to reset him to test behavior changes
	public static void ResetBoss(BossType bossType,bool isSuperBoss){
		KTPlayerPrefs.SetInt (bossDefeatKey + bossType + "_" + isSuperBoss, 0);
	}

	//For resetting bosses
	public static bool CanResetBosses(){
		return KTPlayerPrefs.GetInt (resetBossesKey) == 0 ? false : true;
	}

	public static void ActivateResetBosses(){
		KTPlayerPrefs.SetInt (resetBossesKey, 1212);
	}

	public static void DeactivateResetBosses(){
		KTPlayerPrefs.SetInt (resetBossesKey, 0);
	}

	/// ////
	/// Setting and Getting quality settings level
	/// /////
	public static void SetCurrentQuality(QualityLevel quality){
		PlayerPrefs.SetInt (qualityKey, (int)quality);
		PlayerPrefs.Save ();
	}

	public static QualityLevel GetCurrentQuality(){
		// Falls back to 0 if Initialize never ran, since GetInt returns 0 for a missing key.
		int qualInt = PlayerPrefs.GetInt (qualityKey);
		return (QualityLevel)qualInt;
	}
	}
