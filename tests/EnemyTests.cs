/*
 * Checks enemy behaviour over long stretches of game time: pooled enemies placed around the
 * player, ambushes that leave, an eaten enemy that regenerates, and a beaten boss. The boss's
 * defeat is saved, so it and its guards are absent on the next start. Saved state is prepared with
 * Game.Saved and passed to Play.Start, which lets the last test start twice from the same folder.
 */
using System.Linq;
using IXTADOR.Enemy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
	[Fact]
	public void PastThePlacementQuestEnemiesComeAroundThePlayerAndAmbushesRunAway()
	{
		var player = Play.Start(Game.Saved(() => PlayerPrefs.SetInt(QuestController.currentQuestIndexKey, 1)));
		Transform pool = Game.Find("EnemyPool").transform;
		// The pool holds five enemies, all inactive at the start; five seconds later exactly one
		// is active, between 5 and 60 units from the player.
		Assert.Equal(5, pool.childCount);
		Assert.Equal(0, pool.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Game.Wait(5f);
		Transform placed = pool.Cast<Transform>().Single(t => t.gameObject.activeSelf);
		Vector3 placedAt = placed.position;
		Assert.InRange(Vector3.Distance(placedAt, player.transform.position), 5f, 60f);
		Play.Stick(0, -100, 0.5f);
		Game.Wait(4f);
		Assert.True(Vector3.Distance(placed.position, placedAt) > 5f);
		Assert.True(Play.Fill("Canvas/GameUI/Health") < 1f);

		Game.Wait(20f);
		var ambusher = Object.FindObjectOfType<AmbushEnemy>();
		Assert.NotNull(ambusher);
		Assert.Contains(Game.Text("Canvas/GameUI/FlashingMessage"), new[] { "埋伏攻击", "空中伏击攻击" });
		Game.Wait(23f);
		// Uses == rather than Assert.Null, since the local still holds the destroyed ambusher; 23
		// s after it was found it is gone.
		Assert.True(ambusher == null);
		Game.Wait(12f);
		Assert.Equal(5, pool.Cast<Transform>().Count(t => t.gameObject.activeSelf));
	}

	[Fact]
	public void AnEatenRegeneratingEnemyComesBack()
	{
		Play.Start();
		Play.Stick(0, -100, 0.5f);
		Game.Wait(4f);
		Game.Tap("Canvas/GameUI/AttackButton");
		Game.Wait(0.6f);
		Game.Tap("Canvas/GameUI/AttackButton");
		Game.Wait(0.6f);
		Game.Do("hold Canvas/GameUI/EatButton");
		Game.Wait(2.5f);
		// The eaten wolf is hidden at once and shown again within 75 s, untagged and with a full
		// health bar.
		Assert.False(Game.Shown("Wolf"));
		Game.Wait(75f);
		Assert.True(Game.Shown("Wolf"));
		Assert.Equal("Untagged", Game.Find("Wolf").tag);
		Assert.Equal(1f, Game.Get<Image>("Wolf/HealthBar/Fill").fillAmount);
	}

	[Fact]
	public void ABeatenBossIsSavedAndGoneWithItsGuardsNextTime()
	{
		string folder = Game.Saved(() =>
		{
			PlayerPrefs.SetInt(QuestController.currentQuestIndexKey, 9);
			MyDataController.IncrementMyMagicItem(MagicType.kInvincibility, 1);
			MyDataController.IncrementMyMagicItem(MagicType.kElectricity, 3);
		});
		Play.Start(folder);
		Transform boss = Object.FindObjectOfType<EnemyBossActions>().transform;
		Game.Do("hold Canvas/GameUI/FastRunButton");
		Play.Stick(0, 100, 4.5f);
		Game.Do("release Canvas/GameUI/FastRunButton");
		Game.Tap("Canvas/GameUI/InvincibilityButton");
		Game.Wait(4f);
		Assert.True(boss.forward.z < 0f);
		for (int i = 0; i < 3; i++) { Game.Tap("Canvas/GameUI/ElectricityButton"); Game.Wait(0.7f); }
		Assert.True(MyDataController.IsBossDefeated(BossType.kRaptor, false));

		Play.Start(folder);
		Assert.Null(Object.FindObjectOfType<EnemyBossActions>());
		Assert.Equal(0, Object.FindObjectsOfType<EnemyController>().Count(e => e.name.StartsWith("RaptorGuard")));
		Assert.NotNull(Game.Find("Wolf"));
	}
}
