/*
 * Holds compile-time constants for store and bundle identifiers, leaderboard ids, sharing text and
 * the player's starting stats.
 */
using UnityEngine;

public class GameData
{
	public const string appleBundleId = "com.quatalin.tamed.jurassic";
	public const string removeAdsInApp = "com.quatalin.tamed.jurassic.removeads";
	public const string inAppPack1Id = "com.quatalin.tamed.jurassic.adventurepoints30000";
	public const string inAppPack2Id = "com.quatalin.tamed.jurassic.adventurepoints100000";
	public const string facebookPageURL = "https://www.facebook.com/fenvelio/";

    /// <summary>
    /// A const, so any branch on it is fixed at compile time.
    /// </summary>
    public const bool isAmazon = false;

    public const string googlePackageName = "com.quatalin.tamed.jurassic";
	public const string amazonPackageName = "com.quatalin.tamed.jurassic.amazon";

	public const string appleId = "YOUR_APPLE_APP_ID";

    public const string topScoreLeaderboardId = "com.quatalin.tamed.jurassic.topscoreranking";
    public const string topAverageScoreLeaderboardId = "com.quatalin.tamed.jurassic.topaveragescore";
    public const string topLevelLeaderboardId = "com.quatalin.tamed.jurassic.topoveralllevel";
	
	public const string shareMsg = "Come check out Tamed Jurrasic. Complete the quests, Defeat Bosses and Super Bosses. Boars, Raptors, Velociraptors. Huge Open World. Free Free Free!! ";


    public const string characterName = "Character";
    /// <summary>
    /// These equal the bases GameController multiplies in GetMyStrength, GetMyStamina and
    /// GetMyAttack, which use literals rather than these constants.
    /// </summary>
    public const int healthStartingVal = 260;
    public const int staminaStartingValue = 10;
    public const int attackStartingValue = 55;
    public const int levelIncrementScore = 1000;
}
