/*
 * Exercises the in-game map features through full launches. Each test starts the game with
 * Play.Start or Game.Launch, advances game time with Game.Wait, and reads scene objects by
 * hierarchy path. Game resets statics on every launch and disables test parallelization, so
 * timeScale and the scene objects belong only to the current launch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	[Fact]
	public void ThePortButtonMovesThePlayerThenRefills()
	{
		var player = Play.Start();
		// Game.Tap asserts that the command answered "ok", so PortButton must become tappable once
		// PortsButton has been tapped.
		Assert.False(Game.Shown("Canvas/GameUI/PortButton"));
		Game.Tap("Canvas/GameUI/PortsButton");
		Game.Tap("Canvas/GameUI/PortButton");
		Game.Wait(1.2f);
		// After 1.2 s the player must be within 0.6 units of (-80, 0.5, 0). A fill between 0.01
		// and 0.2 shows that the button's refill has only just begun.
		Assert.InRange(Vector3.Distance(new Vector3(-80, 0.5f, 0), player.transform.position), 0f, 0.6f);
		Assert.Equal("移植！", Game.Text("Canvas/GameUI/FlashingMessage"));
		Assert.InRange(Game.Get<Image>("Canvas/GameUI/PortButton").fillAmount, 0.01f, 0.2f);

		// Tapping again while the button is refilling keeps x within one unit of -80. After 20
		// more seconds the fill must be exactly 1.
		Game.Tap("Canvas/GameUI/PortButton");
		Game.Wait(1.2f);
		Assert.InRange(player.transform.position.x, -81f, -79f);
		Game.Wait(20f);
		Assert.Equal(1f, Game.Get<Image>("Canvas/GameUI/PortButton").fillAmount);
	}

	[Fact]
	public void TheFullScreenMapShowsEveryMapItemAndFreezesTime()
	{
		Play.Start();
		// The scene holds four minimap items, and each one must get exactly one child under
		// MiniMap.
		int items = Object.FindObjectsOfType<bl_MiniMapItem>().Length;
		Assert.Equal(4, items);
		Assert.Equal(items, Game.Find("Canvas/GameUI/MiniMap").transform.childCount);
		Game.Tap("Canvas/GameUI/MapButton");
		// Opening the full map sets timeScale to 0, and closing it must restore exactly 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Game.Shown("Canvas/FullScreenMap/MiniFullMap"));
		Transform icons = Game.Find("Canvas/FullScreenMap/Icons").transform;
		// The full map holds one icon per item plus the player icon, which must be the last child.
		Assert.Equal(items + 1, icons.childCount);
		Assert.Equal("PlayerIcon", icons.GetChild(icons.childCount - 1).name);
		Game.Tap("Canvas/FullScreenMap/CloseButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.Shown("Canvas/FullScreenMap"));

		// Replays the same flow through Program.Main with scripted console lines. The waits of 9
		// and 2 seconds cover the launch delay and the intro, and the printed output must contain
		// no exception.
		string said = Game.Main(Game.NewFolder(), "wait 9", "tap Canvas/MainUI/OfflineButton", "wait 2", "tap Canvas/GameUI/MapButton", "quit");
		Assert.DoesNotContain("Exception", said);
	}

	[Fact]
	public void RainAndSnowComeAndGoAndNightPicksTheNightMusic()
	{
		Game.Launch();
		var thunder = Object.FindObjectOfType<DigitalRuby.ThunderAndLightning.ThunderAndLightningScript>();
		// The weather follows game time from launch. Rain is off at 29 s and on by 31 s, there are
		// two thunder strikes by 41 s, and the rain is over by 61 s.
		Game.Wait(29f);
		Assert.False(Game.Shown("Rain"));
		Game.Wait(2f);
		Assert.True(Game.Shown("Rain"));
		Game.Wait(10f);
		Assert.Equal(2, thunder.strikes);
		Assert.Contains("playing thunder", Program.Show("Thunder"));
		Game.Wait(20f);
		Assert.False(Game.Shown("Rain"));
		Assert.False(Game.Shown("Snow"));
		Game.Tap("Canvas/MainUI/OfflineButton");
		// A game started at about 61 s picks night_music1. PlayTests starts right after launch and
		// gets day_music1.
		Assert.Contains("playing night_music1", Program.Show("Player(Clone)/Main Camera"));
		Game.Wait(30f);
		Assert.True(Game.Shown("Snow"));
		Game.Wait(16f);
		Assert.False(Game.Shown("Snow"));
	}
}
