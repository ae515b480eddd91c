/*
 * Drives a started game through the on-screen controls. Play.Start launches, waits out the menu
 * delay and taps the offline button, and Play.Stick holds the joystick and drags it from its
 * centre at (150, 150). After fixed waits the asserts read positions, HUD fill amounts and camera
 * offsets, mostly as ranges.
 */
using IXTADOR.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	[Fact]
	public void StartingAGameSpawnsTheChosenCharacterAndOpensTheHud()
	{
		// The saved purchase and choice of character 1, plus the weapon unlock, decide which model
		// spawns and whether its weapon is active.
		string folder = Game.Saved(() => { MyDataController.PurchaseCharacter(1); MyDataController.SetMyCurrentCharacter(1); MyDataController.UnlockWeapon(); });
		Game.Launch(folder);
		Game.Tap("Canvas/MainUI/OfflineButton");
		var player = Object.FindObjectOfType<PlayerController>();
		Assert.InRange(Vector3.Distance(MainScene.SpawnPoint, player.transform.position), 0f, 0.1f);
		Assert.NotNull(player.transform.Find("RexModel(Clone)"));
		Assert.True(player.transform.Find("RexModel(Clone)/Model/Weapon").gameObject.activeSelf);
		Assert.False(Game.Shown("Canvas/MainUI"));
		Assert.True(Game.Shown("Canvas/GameUI"));
		Assert.Equal(0.8f, Play.Fill("Canvas/GameUI/Hunger"), 3);
		Assert.Contains("playing day_music1", Program.Show("Player(Clone)/Main Camera"));
		// During the camera intro there is no input controller and the camera swings to the side.
		// By 1.5 s the controller exists and the camera is back at (0, 3, -6).
		Assert.Null(player.GetComponent<PlayerInputController>());
		Game.Wait(0.4f);
		Assert.True(Camera.main.transform.localPosition.x < -2f);

		Game.Wait(1.1f);
		Assert.Equal("Collect 3 mushrooms", Game.Text("Canvas/GameUI/QuestTitle"));
		Assert.NotNull(player.GetComponent<PlayerInputController>());
		Assert.Equal(new Vector3(0, 3, -6), Camera.main.transform.localPosition);
	}

	[Fact]
	public void TheJoystickWalksAndRunsAndFastRunUsesStamina()
	{
		var player = Play.Start();
		Play.Stick(0, 30, 1f);
		// A 30-pixel drag walks 3 to 4.5 units in one second, and a 100-pixel drag runs 11 to 13
		// units, so the speed depends on how far the stick is dragged.
		float walked = player.transform.position.z;
		Game.Wait(3f);
		float z = player.transform.position.z;
		Play.Stick(0, 100, 1f);
		float ran = player.transform.position.z - z;
		Assert.InRange(walked, 3f, 4.5f);
		Assert.InRange(ran, 11f, 13f);

		Game.Do("hold Canvas/GameUI/FastRunButton");
		Game.Wait(3f);
		z = player.transform.position.z;
		Play.Stick(0, 100, 1f);
		// Holding FastRunButton doubles the run distance to within a unit, and afterwards the
		// stamina bar reads between 0.85 and 0.95.
		Assert.InRange(player.transform.position.z - z, 2 * ran - 1f, 2 * ran + 1f);
		Assert.InRange(Play.Fill("Canvas/GameUI/Stamina"), 0.85f, 0.95f);
		Play.Stick(-100, 0, 1.1f);
		Game.Do("hold Canvas/GameUI/Joystick");
		Game.Do("drag 150 250");
		Game.Wait(9f);
		// Nine more seconds of fast running drain stamina to at most 0.05. The next second then
		// covers between ran - 1 and 1.5 × ran, which is below the doubled pace.
		Assert.InRange(Play.Fill("Canvas/GameUI/Stamina"), 0f, 0.05f);
		float x = player.transform.position.x;
		Game.Wait(1f);
		Assert.InRange(x - player.transform.position.x, ran - 1f, 1.5f * ran);
		Game.Do("release Canvas/GameUI/Joystick");
		Game.Do("release Canvas/GameUI/FastRunButton");
		Game.Wait(2f);
		// Two seconds after both controls are released, stamina has risen back above 0.05.
		Assert.True(Play.Fill("Canvas/GameUI/Stamina") > 0.05f);
	}

	[Fact]
	public void DraggingTurnsTheCameraWhichEasesBack()
	{
		Play.Start();
		// Touch-drags away from the joystick move the camera off its rest offset. After the finger
		// lifts, the camera must be within 0.1 of (0, 3, -6) inside three seconds.
		Game.Do("touch 600 300");
		Game.Do("drag 700 300");
		Game.Do("drag 800 300");
		Assert.NotEqual(new Vector3(0, 3, -6), Camera.main.transform.localPosition);
		Game.Do("lift");
		Game.Wait(3f);
		Assert.InRange(Vector3.Distance(new Vector3(0, 3, -6), Camera.main.transform.localPosition), 0f, 0.1f);
	}
}
