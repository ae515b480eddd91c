/*
 * Tests MyDataController's stored values directly, without loading a scene. Each test points Host
 * at a new temporary folder, calls the setters and reads the values back. The first test calls
 * Host.Start again on the same folder before reading, so its values must survive a restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	/// <summary>
	/// The prefix differs from Game.NewFolder's, but each call still gives a new random folder, so
	/// no test sees another test's saves.
	/// </summary>
	static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName());
		Host.Start(folder, 1);
		return folder;
	}

	[Fact]
	public void SavedValuesReadBackAfterASecondLaunch()
	{
		string folder = NewFolder();
		MyDataController.IncrementPoints(1500);
		MyDataController.IncrementUpgradeValue(UpgradeType.kAttack);
		MyDataController.IncrementMyMagicItem(MagicType.kIceBall, 3);
		MyDataController.UnlockCraftItem(CraftItemType.kFirePotion);
		MyDataController.PurchaseTatoo(1, 2);
		MyDataController.SetMyName("Rex");
		MyDataController.UpdateScore(300, 4);
		MyDataController.UpdateScore(100, 1);

		Host.Start(folder, 1);

		Assert.Equal(1500, MyDataController.GetMyPoints());
		// One upgrade step from zero gives 0.1.
		Assert.Equal(0.1f, MyDataController.GetUpgradeValue(UpgradeType.kAttack));
		Assert.Equal(3, MyDataController.GetMyMagicItem(MagicType.kIceBall));
		Assert.True(MyDataController.IsCraftItemUnlocked(CraftItemType.kFirePotion));
		Assert.False(MyDataController.IsCraftItemUnlocked(CraftItemType.kFireBook));
		Assert.True(MyDataController.IsTatooPurchased(1, 2));
		Assert.False(MyDataController.IsTatooPurchased(2, 1));
		Assert.Equal("Rex", MyDataController.GetMyName());
		// The last score is the most recent one (100) and the highest is the maximum (300). Kills
		// add up to 4 + 1 = 5, and the average is (300 + 100) / 2 = 200.
		Assert.Equal(100, MyDataController.GetMyLastScore());
		Assert.Equal(300, MyDataController.GetMyHighestScore());
		Assert.Equal(5, MyDataController.GetMyTotalKills());
		Assert.Equal(200, MyDataController.GetAverageScore());
	}

	[Fact]
	public void PointsNeverGoBelowZero()
	{
		NewFolder();
		MyDataController.IncrementPoints(50);
		// Taking 80 from 50 stops at 0 instead of going negative.
		MyDataController.DecrementPoints(80);
		Assert.Equal(0, MyDataController.GetMyPoints());
	}

	[Fact]
	public void UpgradesStopAtTheCap()
	{
		NewFolder();
		for (int i = 0; i < 12; i++) MyDataController.IncrementUpgradeValue(UpgradeType.kStrength);
		// Twelve steps of 0.1 would reach 1.2, but the value stops at 0.99.
		Assert.Equal(0.99f, MyDataController.GetUpgradeValue(UpgradeType.kStrength));
	}

	[Fact]
	public void OnlyAStrictlyHigherScoreIsANewHighScore()
	{
		NewFolder();
		MyDataController.UpdateScore(40, 0);
		// A score that only equals the best of 40 is not a new high score, and the best stays at
		// 40.
		Assert.True(MyDataController.IsMyNewHighestScore());
		MyDataController.UpdateScore(40, 0);
		Assert.False(MyDataController.IsMyNewHighestScore());
		Assert.Equal(40, MyDataController.GetMyHighestScore());
	}

	[Fact]
	public void TheAverageCoversEveryGame()
	{
		NewFolder();
		MyDataController.UpdateScore(10, 0);
		// The average covers every game: (10 + 20 + 60) / 3 = 30.
		Assert.Equal(10, MyDataController.GetAverageScore());
		MyDataController.UpdateScore(20, 0);
		MyDataController.UpdateScore(60, 0);
		Assert.Equal(30, MyDataController.GetAverageScore());
	}
}
