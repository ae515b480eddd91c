/*
 * Checks the main menu against saved preferences. Game.Saved writes values into a fresh folder,
 * then Game.Launch or Game.Main starts the game on it, and the asserts read menu widgets and
 * PlayerPrefs. Game.Main drives the menu through text commands and returns what was printed, so a
 * test can look at the show command's dump.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void LaunchOpensTheMenuWithSavedData()
	{
		Game.Launch(Game.Saved(() => { MyDataController.SetMyName("Rex"); MyDataController.UpdateScore(120, 7); }));

		// With no quality level saved, a launch stores level 2 and sets shadowDistance to 50.
		Assert.Equal(2, PlayerPrefs.GetInt("QualityKey"));
		Assert.Equal(50f, QualitySettings.shadowDistance);
		Assert.Equal("Rex", Game.Get<InputField>("Canvas/MainUI/NameField").text);
		Assert.Equal("120", Game.Text("Canvas/MainUI/LastScore"));
		Assert.Equal("120", Game.Text("Canvas/MainUI/BestScore"));
		Assert.Equal("7", Game.Text("Canvas/MainUI/TotalKills"));
		// A single saved score of 120 is both the last and the best score, and it counts as a new
		// high score.
		Assert.True(Game.Shown("Canvas/MainUI/NewHighScore"));
		Assert.Equal("敬请\n期待", Game.Text("Canvas/MainUI/RankingButton/Text"));
		Assert.False(Game.Get<Button>("Canvas/MainUI/RankingButton").interactable);
		Assert.Equal(1, Facebook.Unity.FB.Activations);
		// Menu music starts at volume 0.80 and is muted four seconds later.
		Assert.Contains("playing menu_music volume 0.80", Program.Show("Main Camera"));
		Game.Wait(4f);
		Assert.Contains("playing menu_music muted", Program.Show("Main Camera"));
	}

	[Fact]
	public void TheNameIsSavedUnlessBlank()
	{
		string folder = Game.NewFolder();
		// Typing a blank name after a valid one leaves spaces in the field. The next launch still
		// shows the earlier name, so whitespace-only input is not stored.
		Assert.Contains("input=\"   \"", Game.Main(folder, "type Canvas/MainUI/NameField Rex", "type Canvas/MainUI/NameField    ", "show Canvas/MainUI/NameField"));
		Game.Launch(folder);
		Assert.Equal("Rex", Game.Get<InputField>("Canvas/MainUI/NameField").text);
	}

	[Fact]
	public void SettingsChangeVolumesAndQualityAndAreReadBack()
	{
		string folder = Game.NewFolder();
		string shown = Game.Main(folder, "tap Canvas/MainUI/Tabs/SettingsTab", "slide Canvas/MainUI/Settings/MusicSlider 0.3",
			"slide Canvas/MainUI/Settings/SfxSlider 0.5", "tap Canvas/MainUI/Settings/Quality/Low", "show", "show Main Camera", "quit");
		// The music slider at 0.3 shows "30%" and sets the music volume to 0.30 at once. Low
		// quality sets masterTextureLimit to 2.
		Assert.Contains("text=\"30%\"", shown);
		Assert.Contains("playing menu_music volume 0.30", shown);
		Assert.Equal(2, QualitySettings.masterTextureLimit);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("musicKey"));

		// Relaunching on the same folder must restore the SFX slider, the Low toggle, no light
		// shadows and shadow distance 0 from the stored prefs.
		Game.Launch(folder);
		Game.Tap("Canvas/MainUI/Tabs/SettingsTab");
		Assert.Equal(0.5f, Game.Get<Slider>("Canvas/MainUI/Settings/SfxSlider").value);
		Assert.True(Game.Get<Toggle>("Canvas/MainUI/Settings/Quality/Low").isOn);
		Assert.False(Game.Get<Toggle>("Canvas/MainUI/Settings/Quality/High").isOn);
		Assert.Equal(LightShadows.None, Object.FindObjectOfType<Light>().shadows);
		Assert.Equal(0f, QualitySettings.shadowDistance);
		Assert.Contains("playing menu_music volume 0.30", Program.Show("Main Camera"));
	}
}
