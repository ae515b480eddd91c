/*
 * Plays quests end to end. Game.AtQuest or Game.Saved seeds a folder with a quest index,
 * Play.Start launches on it, and the stick walks the player into quest objects. The asserts read
 * the stored quest index and unlock flags, which persist as soon as a quest completes.
 */
using System.Linq;
using IXTADOR.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
	[Fact]
	public void CompletingAQuestSavesAndStartsTheNextAndTheLastWinsTheGame()
	{
		Play.Start();
		Assert.Equal("Collect 3 mushrooms", Game.Text("Canvas/GameUI/QuestTitle"));
		// Running forward for 1.2 s collects the three mushrooms. That moves the index from 0 to
		// 1, shows the weapon quest and keeps the mushroom count at 3.
		Play.Stick(0, 100, 1.2f);
		Game.Wait(2f);
		Assert.Equal(1, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));
		Assert.Equal("Find the weapon", Game.Text("Canvas/GameUI/QuestTitle"));
		Assert.Equal("3", Game.Text("Canvas/GameUI/MushroomButton/MushroomCount"));

		// Starting at index 9 with the raptor already beaten completes the last quest at once. The
		// index becomes 10, the win message shows, bosses can be reset and the quest title is
		// empty.
		Play.Start(Game.Saved(() => { PlayerPrefs.SetInt(QuestController.currentQuestIndexKey, 9); MyDataController.DefeatBoss(BossType.kRaptor, false); }));
		Assert.Equal(10, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));
		Assert.Equal("游戏胜利！", Game.Text("Canvas/GameUI/FlashingMessage"));
		Assert.True(MyDataController.CanResetBosses());
		Assert.Equal("", Game.Text("Canvas/GameUI/QuestTitle"));
	}

	[Fact]
	public void TheWeaponAndMagicItemsAreSavedAndShown()
	{
		var player = Play.Start(Game.AtQuest(1));
		Play.Stick(0, 100, 1f);
		Assert.True(MyDataController.IsWeaponUnlocked());
		// At quest 1, one second forward picks up the weapon, which is then saved and shown on the
		// default raptor model.
		Assert.True(player.transform.Find("RaptorModel(Clone)/Model/Weapon").gameObject.activeSelf);

		Play.Start(Game.AtQuest(8));
		Play.Stick(0, 100, 1.2f);
		// At quest 8 the pickup first plays a cut scene. The fire craft items are saved only three
		// seconds later, when the index reaches 9.
		Assert.True(GameController.SharedController().cutSceneCamera.gameObject.activeSelf);
		Assert.False(MyDataController.IsCraftItemUnlocked(CraftItemType.kFireMushroom));
		Game.Wait(3f);
		Assert.True(MyDataController.IsCraftItemUnlocked(CraftItemType.kFireBook));
		Assert.True(MyDataController.IsCraftItemUnlocked(CraftItemType.kFirePotion));
		Assert.True(MyDataController.IsCraftItemUnlocked(CraftItemType.kFireMushroom));
		Assert.Equal(9, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));
	}

	[Fact]
	public void TheBonfireLightsOnceAndLogsBuildTheShelter()
	{
		Play.Start(Game.AtQuest(4));
		Assert.False(Game.Shown("Shelter1"));
		Play.Stick(0, 100, 0.4f);
		Game.Wait(1f);
		// A short walk activates four of the shelter's children without unlocking the shelter. A
		// longer walk activates eight and saves shelter 1.
		Assert.Equal(4, Game.Find("Shelter1").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.False(MyDataController.IsShelterUnlocked(1));
		Play.Stick(0, 100, 1f);
		Game.Wait(1f);
		Assert.True(MyDataController.IsShelterUnlocked(1));
		Assert.Equal(8, Game.Find("Shelter1").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));

		Play.Start();
		Play.Stick(100, 0, 1.1f);
		Play.Stick(0, 60, 1.5f);
		Assert.True(Game.Shown("Bonfire/Fire"));
		// The bonfire pays 200 points the first time. Walking away and back leaves the points at
		// 200.
		Assert.Equal(200, MyDataController.GetMyPoints());
		Play.Stick(0, -60, 1.5f);
		Play.Stick(0, 60, 1.5f);
		Assert.Equal(200, MyDataController.GetMyPoints());
	}
}

/// <summary>
/// Checks quests whose results appear in the next game. Each test completes a quest on a folder,
/// then calls Play.Start on the same folder to check the unlocked companion.
/// </summary>
public class CompanionTests
{
	[Fact]
	public void TheMateIsFoundAndFollowsInLaterGames()
	{
		string folder = Game.AtQuest(5);
		Play.Start(folder);
		Play.Stick(0, 100, 1f);
		Game.Wait(1f);
		Assert.True(MyDataController.IsMateFound());
		Assert.Equal(6, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));

		var player = Play.Start(folder);
		var mate = Game.Find("Mate(Clone)");
		float far = Vector3.Distance(mate.transform.position, player.transform.position);
		Game.Wait(5f);
		// Within five seconds the mate must close more than 20 units of its distance to the
		// player.
		Assert.True(Vector3.Distance(mate.transform.position, player.transform.position) < far - 20f);
	}

	[Fact]
	public void AMushroomTamesTheAnimalWhichCanThenBeRidden()
	{
		string folder = Game.AtQuest(6);
		var player = Play.Start(folder);
		Play.Stick(0, 30, 1f);
		Game.Wait(1f);
		Game.Tap("Canvas/GameUI/MushroomButton");
		Game.Wait(25f);
		// Using a mushroom near the animal saves the taming within 25 s and moves the index from 6
		// to 7.
		Assert.True(MyDataController.IsTamedAnimalUnlocked(1));
		Assert.Equal(7, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));

		player = Play.Start(folder);
		Play.Stick(-100, 0, 0.35f);
		Play.Stick(0, 100, 3f);
		Game.Wait(3f);
		// In the next game, walking into the tamed animal opens the ride prompt and pauses time.
		// Tapping Yes attaches the ride model, restores timeScale to 1 and saves riding.
		Assert.True(Game.Shown("Canvas/RideAskPopup"));
		Assert.Equal(0f, Time.timeScale);
		Game.Tap("Canvas/RideAskPopup/YesButton");
		Game.Wait(0.1f);
		Assert.NotNull(player.transform.Find("StegoRide(Clone)"));
		Assert.False(Game.Shown("Canvas/RideAskPopup"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(MyDataController.IsTamedAnimalRidingUnlocked(1));
	}
}
