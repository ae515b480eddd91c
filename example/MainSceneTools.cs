// The helper and demo objects of the main scene: the cheat suite, the quest unlocker, the demo
// camera on its own path, the wheel, the sliding arrow and the enemy effects.
using IXTADOR.Enemy;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class MainScene
{
	static void Tools(GameController gc, Transform prefabs)
	{
		// Needs World and Menu to have run, since this method finds the Wolf by name and the
		// OfflineButton under gc.mainUI.
		Add<CheatUnlocker>(Obj("CheatUnlocker", null), c =>
		{
			c.passwordToUnlock = "4321";
			// In array order, the unlock sequence is two taps at the top left, then one tap at the
			// bottom right.
			c.unlockSeq = new[] { new TapControl { side = ScreenSide.TopLeft, tapCount = 2 }, new TapControl { side = ScreenSide.BottomRight, tapCount = 1 } };
		}).gameObject.AddComponent<CheatAccessor>();
		// The quest list built in Quests holds ten entries.
		Add<QuestUnlocker>(Obj("QuestUnlocker", null)).questNumberToUnlock = 10;

		var demo = Obj("DemoCamera", null, new Vector3(50, 10, -50), typeof(Camera), typeof(SWS.splineMove));
		var path = Obj("DemoPath", demo.transform, typeof(SWS.PathManager));
		// Three waypoints along x at 0, 10 and 20, under a path that is itself a child of the demo
		// camera.
		for (int i = 0; i < 3; i++) Obj("Waypoint" + i, path.transform, new Vector3(10 * i, 0, 0));
		demo.GetComponent<SWS.splineMove>().pathContainer = path.GetComponent<SWS.PathManager>();
		demo.AddComponent<CameraInputDemo>();

		var wheel = Obj("Wheel", null, new Vector3(-50, 1, -50), typeof(Rigidbody), typeof(MeshRenderer));
		// With gravity off and position frozen, the wheel's body can only rotate.
		Add<Rigidbody>(wheel, r => { r.useGravity = false; r.constraints = RigidbodyConstraints.FreezePosition; });
		wheel.GetComponent<MeshRenderer>().sharedMaterials = new[] { Mat("motion_blur") };
		Add<ExampleWheelController>(wheel, w => { w.acceleration = 50f; w.motionVectorRenderer = wheel.GetComponent<MeshRenderer>(); });

		// The arrow is parented to the menu's OfflineButton, found by name under gc.mainUI.
		Add<MoveLeftRight>(Picture("Arrow", gc.mainUI.transform.Find("OfflineButton"), 150, 0, "arrow").gameObject, m => { m.xPosDecVal = 20f; m.animTime = 0.5f; m.ease = DG.Tweening.Ease.InOutSine; });

		var wolf = GameObject("Wolf");
		Add<ActionEffectHandler>(wolf, e =>
		{
			e.attackBeginEffectPrefab = Flash(prefabs, "RoarEffect");
			e.takeDamageEffectPrefab = Flash(prefabs, "WolfHitEffect");
			e.deathEffectPrefab = Effect(prefabs, "DeathEffect");
			e.effectsParentTransform = wolf.transform;
		});
		var ragdoll = Add<RagdollSwitcher>(Obj("Ragdoll", wolf.transform));
		// Two bones at heights 0.5 and 1.5, with their colliders disabled. Passing true on the
		// next line also reaches bodies on inactive children, so every one of them is made
		// kinematic.
		for (int i = 0; i < 2; i++) Collider<BoxCollider>(Obj("Bone" + i, ragdoll.transform, new Vector3(0, 0.5f + i, 0), typeof(Rigidbody)), Vector3.one * 0.4f, Vector3.zero).enabled = false;
		foreach (var r in ragdoll.GetComponentsInChildren<Rigidbody>(true)) r.isKinematic = true;
		// GetComponent finds EnemyActions because Enemy added it to the Wolf in World.
		wolf.GetComponent<EnemyActions>().ragdollSwitcher = ragdoll;
	}

	static GameObject GameObject(string name) { return Root(name).gameObject; }
}
