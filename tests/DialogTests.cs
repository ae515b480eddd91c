/*
 * Checks the game's dialogs end to end. Each test starts a session and drives it with taps on UI
 * paths, key, touch and typing commands, and waits of game time. It then asserts on
 * Time.timeScale, saved preferences, which UI is shown and what the console printed. Pause, game
 * over, interval ads, the back key and a hidden tap-and-password route to the ad test suite each
 * get one test.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
	[Fact]
	public void PauseStopsTimeAndYesSavesAndReturnsToTheMenu()
	{
		Play.Start();
		Game.Tap("Canvas/GameUI/PauseButton");
		// Pausing freezes game time by setting timeScale to 0, and No brings it back to 1 with the
		// game still running.
		Assert.Equal(0f, Time.timeScale);
		Game.Tap("Canvas/PausePopup/NoButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameController.SharedController().IsGameActive);

		Game.Tap("Canvas/GameUI/PauseButton");
		// Kept so the test can see Yes destroy it. The local still references the object, so only
		// the overloaded == against null, not Assert.Null, can show it was destroyed.
		var before = GameController.SharedController();
		Game.Tap("Canvas/PausePopup/YesButton");
		Assert.Equal(1, KTPlayerPrefs.GetInt("gameOverCount"));
		Assert.True(Game.Shown("Canvas/MainUI"));
		Assert.Null(Game.Find("Player(Clone)"));
		Assert.True(before == null);
		Assert.NotNull(GameController.SharedController());
		Assert.Equal(1, Facebook.Unity.FB.Activations);
	}

	[Fact]
	public void GameOverOffersRestartBonusPointsMoreGamesAndRespawn()
	{
		Play.Start();
		Game.Do("key K");
		Assert.True(Game.Shown("Canvas/GameOverPopup"));
		Assert.False(Game.Shown("Canvas/GameOverPopup/ResetBossesButton"));
		Game.Tap("Canvas/GameOverPopup/BonusPointsButton");
		// Six seconds of game time pass before the 500 bonus points are counted and the popup
		// confirms them.
		Game.Wait(6f);
		Assert.Equal(500, MyDataController.GetMyPoints());
		Assert.Equal("成功获取 500 能量点", Game.Popup());
		Game.Tap("Canvas/Popup(Clone)/Button");
		Game.Tap("Canvas/GameOverPopup/RespawnButton");
		Assert.Equal("请稍等...", Game.Popup());
		Assert.False(Game.Shown("Canvas/Popup(Clone)/Button"));
		Game.Tap("Canvas/GameOverPopup/MoreGamesButton");
		Assert.Contains("muted", Program.Show("Player(Clone)/Main Camera"));
		Game.Tap("Canvas/GameOverPopup/RestartButton");
		Assert.True(Game.Shown("Canvas/MainUI"));
	}

	[Fact]
	public void IntervalAdsCountDownThenPauseTheGameUntilTheyEnd()
	{
		Play.Start();
		// Traced timing: there is no countdown at 57 s, and at 60 s it reads 4 seconds. By 64.5 s
		// time is stopped under the pause popup, and by 70.5 s play has resumed.
		Game.Wait(57f);
		Assert.False(Game.Shown("Canvas/GameUI/AdCountdown"));
		Game.Wait(3f);
		Assert.Equal("Ad will show in 4 seconds", Game.Text("Canvas/GameUI/AdCountdown"));
		Game.Wait(4.5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Game.Shown("Canvas/PausePopup"));
		Game.Wait(6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.Shown("Canvas/PausePopup"));

		// With a saved ad-removal purchase, 62 s pass with no countdown.
		Play.Start(Game.Saved(MyDataController.PurchaseRemoveAds));
		Game.Wait(62f);
		Assert.False(Game.Shown("Canvas/GameUI/AdCountdown"));
	}

	[Fact]
	public void TheBackKeyExitsTheMenuPausesAndClosesDialogs()
	{
		Game.Launch();
		Assert.Contains("com.crazy.craft.Ads.exitGame()", Game.Output(() => Game.Do("key Escape")));
		Game.Tap("Canvas/MainUI/OfflineButton");
		Game.Wait(1.5f);
		Game.Do("key Escape");
		Assert.True(Game.Shown("Canvas/PausePopup"));
		Game.Do("key Escape");
		Assert.False(Game.Shown("Canvas/PausePopup"));
		Assert.Equal(1f, Time.timeScale);
		Game.Tap("Canvas/GameUI/MapButton");
		Game.Do("key Escape");
		Assert.False(Game.Shown("Canvas/FullScreenMap"));
		Assert.Equal(1f, Time.timeScale);
		Game.Do("key K");
		Game.Do("key Escape");
		Assert.True(Game.Shown("Canvas/MainUI"));
	}

	[Fact]
	public void TheTapSequenceAndPasswordOpenTheAdTestSuite()
	{
		Game.Launch();
		string said = Game.Output(() =>
		{
			// Each round is three taps, each followed by a lift. The first round ends at the
			// centre of the 1280 by 720 screen and is rejected. The second ends near a corner and
			// brings up the password canvas, where the first entry fails and the second opens the
			// suite.
			foreach (string tap in new[] { "10 700", "10 700", "640 360" }) { Game.Do("touch " + tap); Game.Do("lift"); }
			foreach (string tap in new[] { "10 700", "10 700", "1270 10" }) { Game.Do("touch " + tap); Game.Do("lift"); }
			Game.Do("type PasswordCanvas(Clone)/Background/PasswordInputField 1111");
			Game.Tap("PasswordCanvas(Clone)/Background/OkButton");
			Game.Do("type PasswordCanvas(Clone)/Background/PasswordInputField 4321");
			Game.Tap("PasswordCanvas(Clone)/Background/OkButton");
		});
		Assert.Contains("Cheat Seq Failed: Wrong Sequence. Try again.", said);
		Assert.Contains("Cheat Seq Failed: Wrong Password.", said);
		Assert.Contains("Heyzap mediation test suite shown", said);
		Assert.Null(Game.Find("PasswordCanvas(Clone)"));
	}
}
