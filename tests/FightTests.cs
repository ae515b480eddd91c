/*
 * Checks combat against the wolf behind the spawn point: melee kills and the points they pay,
 * jumping, magic items, fireballs, eating and dying. Each test begins with MeetTheWolf, so the
 * wolf has already done damage when the test acts.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests
{
	/// <summary>Steps back toward the wolf behind the spawn point, which comes at the player.</summary>
	static PlayerController MeetTheWolf(string folder = null)
	{
		var player = Play.Start(folder);
		Play.Stick(0, -100, 0.5f);
		Game.Wait(4f);
		return player;
	}

	[Fact]
	public void AttacksKillAnEnemyForPointsAndJumpsLand()
	{
		var player = MeetTheWolf();
		Assert.True(Play.Fill("Canvas/GameUI/Health") < 1f);
		Game.Tap("Canvas/GameUI/AttackButton");
		Game.Wait(0.6f);
		Game.Do("key UpArrow");
		Game.Wait(0.6f);
		// One kill pays 100 points, shown as 100/1000, and retags the wolf so it can be eaten.
		Assert.Equal(100, MyDataController.GetMyPoints());
		Assert.Equal("100/1000", Game.Text("Canvas/GameUI/Currency"));
		Assert.Equal("EatEnemy", Game.Find("Wolf").tag);

		float ground = player.transform.position.y;
		Game.Tap("Canvas/GameUI/JumpButton");
		Game.Wait(0.3f);
		// A jump rises over half a unit within 0.3 s and, 2 s later, is back within 0.05 of the
		// starting height.
		Assert.True(player.transform.position.y > ground + 0.5f);
		Game.Wait(2f);
		Assert.InRange(player.transform.position.y, ground - 0.05f, ground + 0.05f);
	}

	[Fact]
	public void MagicDamagesEnemiesAndUsesItsItems()
	{
		MeetTheWolf(Game.Saved(() => { MyDataController.IncrementMyMagicItem(MagicType.kElectricity, 1); MyDataController.IncrementMyMagicItem(MagicType.kInvincibility, 1); }));
		Assert.False(Game.Shown("Canvas/GameUI/FireBallButton"));

		Game.Tap("Canvas/GameUI/InvincibilityButton");
		float health = Play.Fill("Canvas/GameUI/Health");
		Game.Wait(2f);
		// Invincibility holds health still for 2 s and, with its only item used, hides its button;
		// 3 s later damage gets through again.
		Assert.Equal(health, Play.Fill("Canvas/GameUI/Health"));
		Assert.False(Game.Shown("Canvas/GameUI/InvincibilityButton"));
		Game.Wait(3f);
		Assert.True(Play.Fill("Canvas/GameUI/Health") < health);

		Game.Tap("Canvas/GameUI/ElectricityButton");
		Game.Wait(1f);
		// One electricity hit leaves the wolf at 0.35 of its health, checked to three decimals.
		Assert.Equal(0.35f, Game.Get<Image>("Wolf/HealthBar/Fill").fillAmount, 3);
		Assert.Equal(0, MyDataController.GetMyMagicItem(MagicType.kElectricity));
		Assert.False(Game.Shown("Canvas/GameUI/ElectricityButton"));
	}

	[Fact]
	public void AThrownFireballExplodesOnEnemiesWhereItLands()
	{
		MeetTheWolf(Game.Saved(() => MyDataController.IncrementMyMagicItem(MagicType.kFireball, 2)));
		Game.Tap("Canvas/GameUI/FireBallButton");
		Game.Wait(1f);
		// The fireball has not hit after 1 s. By 3.5 s it has exploded, using one of the two items
		// and leaving the same 0.35 health as electricity.
		Assert.Equal(1f, Game.Get<Image>("Wolf/HealthBar/Fill").fillAmount);
		Game.Wait(2.5f);
		Assert.Equal(1, MyDataController.GetMyMagicItem(MagicType.kFireball));
		Assert.Equal(0.35f, Game.Get<Image>("Wolf/HealthBar/Fill").fillAmount, 3);
	}

	[Fact]
	public void EatingRefillsHungerAndDyingEndsTheGameWithItsScore()
	{
		var player = MeetTheWolf();
		Game.Tap("Canvas/GameUI/AttackButton");
		Game.Wait(0.6f);
		Game.Tap("Canvas/GameUI/AttackButton");
		Game.Wait(0.6f);
		float hunger = Play.Fill("Canvas/GameUI/Hunger");
		Game.Do("hold Canvas/GameUI/EatButton");
		Game.Wait(2.5f);
		Assert.True(Play.Fill("Canvas/GameUI/Hunger") > hunger + 0.15f);
		Assert.False(Game.Shown("Wolf"));

		Play.Stick(-100, 0, 1.1f);
		Play.Stick(0, 100, 1f);
		Game.Wait(8f);
		Assert.True(Game.Shown("Canvas/GameOverPopup"));
		Assert.Equal(100, MyDataController.GetMyLastScore());
		Assert.Equal(100, MyDataController.GetMyHighestScore());
		Assert.Equal(1, MyDataController.GetMyTotalKills());
		// One game scoring 100 gives last, highest and average scores of 100 and one kill.
		Assert.Equal(100, MyDataController.GetAverageScore());
	}
}
