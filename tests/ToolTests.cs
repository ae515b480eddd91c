/*
 * Checks tools and demo scripts inside a launched scene: a menu command run through Program,
 * MaterialFactory's caching and disposal, and demo scripts that react to game time and key input.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ToolTests
{
	[Fact]
	public void TheQuestUnlockerWipesSavesAndGrantsTheEarlierQuests()
	{
		Game.Launch();
		MyDataController.SetMyName("Rex");
		MyDataController.UnlockCraftItem(CraftItemType.kIceBook);
		// The unlocker clears saved data, including the name and craft items, and sets the quest
		// index to 9. It grants the weapon, the mate, shelter 1, and animal 1 with riding, but not
		// animal 2.
		Assert.Equal("ok", Game.Do("menu QuestUnlocker Remove PlayerPrefs and Unlock Quest"));
		Assert.Equal(9, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));
		Assert.Equal("", MyDataController.GetMyName());
		Assert.False(MyDataController.IsCraftItemUnlocked(CraftItemType.kIceBook));
		Assert.True(MyDataController.IsWeaponUnlocked() && MyDataController.IsMateFound() && MyDataController.IsShelterUnlocked(1));
		Assert.True(MyDataController.IsTamedAnimalUnlocked(1) && MyDataController.IsTamedAnimalRidingUnlocked(1));
		Assert.False(MyDataController.IsTamedAnimalUnlocked(2));
	}

	[Fact]
	public void TheMaterialFactoryCachesOneMaterialPerShaderAndDisposesThem()
	{
		Game.Launch();
		var factory = new MaterialFactory();
		Material standard = factory.Get("Standard");
		// Get returns the same material for the same shader name. The material is named "PostFX -
		// " plus the last segment of the shader path and is flagged DontSave. An unknown shader
		// throws ArgumentException.
		Assert.Same(standard, factory.Get("Standard"));
		Assert.Equal("PostFX - Standard", standard.name);
		Material unlit = factory.Get("Unlit/Texture");
		Assert.Equal("PostFX - Texture", unlit.name);
		Assert.Equal(HideFlags.DontSave, unlit.hideFlags);
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
		factory.Dispose();
		// Dispose destroys the cached materials, which compare equal to null after a frame, and a
		// later Get builds a new material.
		Host.Frame();
		Assert.True(standard == null && unlit == null);
		Assert.NotSame(standard, factory.Get("Standard"));
	}

	[Fact]
	public void TheDemoScriptsDoWhatTheirCodeSays()
	{
		Game.Launch();
		Transform demo = Game.Find("DemoCamera").transform;
		Transform arrow = Game.Find("Canvas/MainUI/OfflineButton/Arrow").transform;
		float arrowX = arrow.localPosition.x;
		Vector3 start = demo.position;
		Game.Wait(1f);
		// Without input the demo camera stays still while the menu arrow animates.
		Assert.Equal(start, demo.position);
		Assert.NotEqual(arrowX, arrow.localPosition.x);

		Game.Do("keydown UpArrow");
		Game.Wait(1f);
		Game.Do("keyup UpArrow");
		// Holding UpArrow for a second moves the camera and sets the wheel's _MotionAmount to
		// 0.25.
		Assert.NotEqual(start, demo.position);
		int motion = Shader.PropertyToID("_MotionAmount");
		Assert.Equal(0.25f, Game.Get<MeshRenderer>("Wheel").material.GetFloat(motion));

		Game.Wait(6.5f);
		Game.Tap("Canvas/MainUI/OfflineButton");
		// Starting a game puts the arrow back at its original x, and it is still there 1.5 s
		// later.
		Assert.Equal(arrowX, arrow.localPosition.x);

		Game.Wait(1.5f);
		Assert.Equal(arrowX, arrow.localPosition.x);
		Play.Stick(0, -100, 0.5f);
		// Pulling the stick back for half a second spawns a roar effect on the wolf, and the
		// effect is gone a second later.
		Assert.True(Game.Shown("Wolf/RoarEffect(Clone)"));
		Game.Wait(1f);
		Assert.False(Game.Shown("Wolf/RoarEffect(Clone)"));

		var bones = Game.Find("Wolf/Ragdoll").GetComponentsInChildren<Collider>();
		// EnableRagdoll with true enables every bone collider and makes every rigidbody
		// non-kinematic.
		Game.Find("Wolf/Ragdoll").SendMessage("EnableRagdoll", true);
		Assert.True(bones.All(b => b.enabled));
		Assert.True(Game.Find("Wolf/Ragdoll").GetComponentsInChildren<Rigidbody>().All(r => !r.isKinematic));
	}
}
