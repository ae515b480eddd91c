// The world side of the main scene: ground, water and lava, the player prefab and its models,
// the camera's intro path, the HUD, enemies and their generators.
using IXTADOR.Enemy;
using IXTADOR.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static partial class MainScene
{
	/// <summary>
	/// This is also the position of the only entry in gc.playerSpawnPoints.
	/// </summary>
	public static readonly Vector3 SpawnPoint = new Vector3(0, 0.5f, 0);

	static readonly string[] playerStates =
	{
		"Idle:1:loop", "Start:0.5", "InAir:1:loop", "GotHit:0.3", "Eat:1:loop", "Jump:0.8",
		"Attack:0.5:Throw@0.2,AttackComplete@0.45", "Attack2:0.5:AttackComplete@0.45", "Dead:1:DeathComplete@0.9"
	};

	static void World(GameController gc, Transform prefabs, GameObject camera)
	{
		// The 600 by 500 terrain box centred at z 50 spans x -300 to 300 and z -200 to 300, and
		// its top is at y 0. Terrain and Water get Ground as the third Tagged argument, the name
		// gc.groundLayer is built from; Lava does not.
		Collider<BoxCollider>(Tagged(Obj("Terrain", null, new Vector3(0, -0.5f, 50)), "Terrain", "Ground"), new Vector3(600, 1, 500), Vector3.zero);
		Collider<BoxCollider>(Tagged(Obj("Water", null, new Vector3(-70, -0.5f, 0)), "Water", "Ground"), new Vector3(40, 1, 60), Vector3.zero);
		Collider<BoxCollider>(Tagged(Obj("Lava", null, new Vector3(25, -0.4f, -10)), "Lava"), new Vector3(10, 1, 30), Vector3.zero);
		// LayerMask.GetMask gives 0 when none of the names is a defined layer, so both masks
		// depend on Ground and Enemy existing.
		gc.groundLayer = LayerMask.GetMask("Ground");
		gc.enemyLayer = LayerMask.GetMask("Enemy");
		gc.playerSpawnPoints = new[] { Obj("SpawnPoint", null, SpawnPoint).transform };
		gc.portPoints = new[] { Obj("PortPoint1", null, new Vector3(0, 0.5f, 80)).transform, Obj("PortPoint2", null, new Vector3(-80, 0.5f, 0)).transform };
		gc.cutSceneCamera = Hidden(Obj("CutSceneCamera", null, typeof(Camera))).GetComponent<Camera>();

		Add<CameraLocalController>(camera, c => { c.startingPos = new Vector3(0, 3, -6); c.startingEulerAngles = new Vector3(15, 0, 0); c.speed = 0.5f; });
		var path = Obj("IntroPath", camera.transform, typeof(SWS.PathManager));
		// The intro waypoints alternate in x: (0,0,0), (6,0,6) and (0,0,12).
		for (int i = 0; i < 3; i++) Obj("Waypoint" + i, path.transform, new Vector3(6 * (i % 2), 0, 6 * i));
		Add<SWS.splineMove>(camera, m => { m.speed = 20f; m.pathContainer = path.GetComponent<SWS.PathManager>(); });

		gc.playerPrefab = Player(prefabs);
		var anims = Controller("Player", playerStates);
		// Both playable characters share anims, and neither can high fly; only the ride model
		// below can.
		gc.characters = new[] { Character(prefabs, "RaptorModel", anims, false), Character(prefabs, "RexModel", anims, false) };
		var ride = Character(prefabs, "StegoRide", anims, true);
		ride.GetComponent<PlayerModelDetails>().animalRideClip = Clip("stego_ride", 3f);
		// The Rider sits 2 above the ride model and has its own one-state Idle controller.
		Add<Rider>(Obj("Rider", ride.transform, new Vector3(0, 2, 0), typeof(Animator))).GetComponent<Animator>().runtimeAnimatorController = Controller("Rider", "Idle:1:loop");
		gc.tamedCharacters = new[] { ride };

		// One object carries both generator components, and the LocalEnemyGenerator gets the
		// EnemyGenerator from that same object.
		var generator = Obj("EnemyGenerator", null, typeof(EnemyGenerator), typeof(LocalEnemyGenerator));
		// Boar and eagle are templates under the prefab root at zero and are not placed in the
		// scene. The generator caps them at 3 and 2, and the ambush reuses the same two.
		var boar = Enemy(prefabs, "Boar", Vector3.zero, false, false, 100);
		var eagle = Enemy(prefabs, "Eagle", Vector3.zero, true, false, 60);
		Add<EnemyGenerator>(generator, g => { g.enemiesData = new[] { new EnemyData { prefab = boar, maxCount = 3 }, new EnemyData { prefab = eagle, maxCount = 2 } }; g.placementDiff = 2; g.enemyPlacementInterval = 10; g.enemyPlacementLayer = gc.groundLayer; });
		gc.localEnemyGenerator = Add<LocalEnemyGenerator>(generator, l => l.enemyGenerator = generator.GetComponent<EnemyGenerator>());
		gc.ambushController = Add<AmbushController>(Obj("AmbushController", null), a => { a.ambushEnemyPrefabs = new[] { boar, eagle }; a.ambushTime = 0.5f; a.runAwayDelayInSeconds = 15f; });

		var wolf = Enemy(null, "Wolf", new Vector3(0, 0, -45), false, true, 100);
		// Enemy sets isPlacedDirectly to true for enemies placed in the scene, so this override
		// has to come after that call.
		wolf.isPlacedDirectly = false;
		wolf.gameObject.AddComponent<EnemyRegenerate>();
	}

	static GameObject Player(Transform prefabs)
	{
		// Player is both the tag and the third Tagged argument.
		var p = Tagged(Obj("Player", prefabs, typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlayerController), typeof(PlayerInitializor),
			typeof(PlayerSoundPlayer), typeof(PlayerActionDetails), typeof(ActionEffectHandler)), "Player", "Player");
		Add<Rigidbody>(p, r => { r.mass = 40f; r.constraints = RigidbodyConstraints.FreezeRotation; });
		var controller = p.GetComponent<PlayerController>();
		Add<PlayerInitializor>(p, i => { i.lookAtTarget = Obj("LookAtTarget", p.transform, new Vector3(0, 1.5f, 0)).transform; i.homeTransform = Obj("Home", p.transform).transform; });
		// Only the provoke trigger, sized 40, gets an EnemyTrigger with a reference to the
		// controller. The attack and remove triggers are sized 3 and 150.
		Add<EnemyTrigger>(Trigger(p, "EnemyProvokeTrigger", 40f)).player = controller;
		Trigger(p, "EnemyAttackTrigger", 3f);
		Trigger(p, "EnemyRemoveTrigger", 150f);
		Add<PlayerActionDetails>(p, d =>
		{
			d.sphereRadius = 1f;
			d.fireBallPrefab = Ball(prefabs, "FireBall");
			d.iceBallPrefab = Ball(prefabs, "IceBall");
			d.electricityPrefab = Add<Propeller>(Obj("Electricity", prefabs, typeof(ParticleSystem)));
			d.mushroomPrefab = Add<Projectile>(Thrown(prefabs, "ThrownMushroom", "TamingMushroom"));
			d.invincibleMat = Mat("invincible");
			d.invinciblityClip = Clip("invincibility");
			d.smokeEffect = Hidden(Obj("Smoke", p.transform, typeof(ParticleSystem)));
			d.waterSplashEffect = Hidden(Obj("WaterSplash", p.transform, typeof(ParticleSystem)));
			d.waterTrailEffect = Hidden(Obj("WaterTrail", p.transform, typeof(TrailRenderer)));
			d.turboWaterTrailEffect = new GameObject[0];
		});
		Add<ActionEffectHandler>(p, e => { e.takeDamageEffectPrefab = Flash(prefabs, "HitEffect"); e.effectsParentTransform = p.transform; });
		return p;
	}

	static GameObject Trigger(GameObject player, string tag, float radius)
	{
		// Each trigger is named and tagged after its role and gets PlayerTrigger as the third
		// Tagged argument.
		var t = Tagged(Obj(tag, player.transform), tag, "PlayerTrigger");
		Collider<SphereCollider>(t, Vector3.one * radius, Vector3.zero, true);
		return t;
	}

	static GameObject Effect(Transform prefabs, string name) { return Obj(name, prefabs, typeof(ParticleSystem)); }

	/// <summary>An effect that hides itself a second after it is shown.</summary>
	static GameObject Flash(Transform prefabs, string name) { return Obj(name, prefabs, typeof(ParticleSystem), typeof(DisableGameObject)); }

	static MagicBall Ball(Transform prefabs, string name)
	{
		// The fireball and ice ball share Thrown with the taming mushroom but stay Untagged, and
		// each gets a visible Flame and a hidden Explosion child.
		var ball = Thrown(prefabs, name, "Untagged");
		return Add<MagicBall>(ball, b => { b.fireballEffect = Obj("Flame", ball.transform, typeof(ParticleSystem)); b.explosionEffect = Hidden(Obj("Explosion", ball.transform, typeof(ParticleSystem))); });
	}

	static GameObject Thrown(Transform prefabs, string name, string tag)
	{
		// Thrown objects start kinematic with their collider disabled. The sound clip is the name
		// plus "_whoosh", e.g. FireBall_whoosh.
		var go = Tagged(Obj(name, prefabs, typeof(Rigidbody), typeof(AudioSource)), tag);
		Add<Rigidbody>(go, r => { r.mass = 3f; r.isKinematic = true; });
		Collider<BoxCollider>(go, Vector3.one * 0.5f, Vector3.zero).enabled = false;
		go.GetComponent<AudioSource>().clip = Clip(name + "_whoosh");
		return go;
	}

	static GameObject Character(Transform prefabs, string name, RuntimeAnimatorController anims, bool canHighFly)
	{
		// The root is returned, not the model. Sound names derive from the root name, e.g.
		// RaptorModel_attack, and the three effect parents all point at the model.
		var root = Obj(name, prefabs);
		var model = Obj("Model", root.transform, typeof(Animator), typeof(AnimatorEvents));
		model.GetComponent<Animator>().runtimeAnimatorController = anims;
		var body = Add<SkinnedMeshRenderer>(Obj("Body", model.transform));
		body.sharedMaterials = new[] { Mat(name + "_skin") };
		Add<PlayerModelDetails>(root, d =>
		{
			d.model = model;
			d.colliderCenter = new Vector3(0, 1, 0); d.colliderRadius = 0.5f; d.colliderHeight = 2f; d.colliderAxis = 1;
			d.canHighFly = canHighFly; d.modelHighFlyingYPos = 10f;
			d.throwTransform = Obj("ThrowPoint", model.transform, new Vector3(0, 1.5f, 1)).transform;
			d.idleEffectParentTransform = d.attackEffectParentTransform = d.actionEffectsParentTransform = model.transform;
			d.myRenderers = new[] { body };
			d.weapon = Obj("Weapon", model.transform);
			d.attackClips = Clips(name + "_attack", 2); d.deathClips = Clips(name + "_death", 1); d.startingClips = Clips(name + "_roar", 1);
			d.randomClips = Clips(name + "_growl", 2); d.jumpClips = Clips(name + "_jump", 1);
			d.flyingClip = Clip("flying"); d.swimmingClip = Clip("swimming"); d.footStepClip = Clip("step", 0.2f); d.footStepBeforeClip = Clip("step_before", 0.2f);
			d.eatingClip = Clip("eating"); d.drinkingClip = Clip("drinking"); d.pickUpClip = Clip("pick_up"); d.dropClip = Clip("drop");
		});
		return root;
	}

	static EnemyController Enemy(Transform parent, string name, Vector3 position, bool flying, bool placedInScene, int health)
	{
		// The box is 1.5 high and centred at 0.75, so its base sits at the enemy's origin.
		// rewardValue equals health, e.g. 100 for the boar and 60 for the eagle.
		var go = Tagged(Obj(name, parent, position, typeof(Rigidbody), typeof(BoxCollider), typeof(EnemyController), typeof(EnemyActions), typeof(EnemySoundPlayer)), "Untagged", "Enemy");
		go.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 2f);
		go.GetComponent<BoxCollider>().center = new Vector3(0, 0.75f, 0);
		var model = Obj("Model", go.transform, typeof(Animator));
		model.GetComponent<Animator>().runtimeAnimatorController = Controller(name, "Idle:1:loop", "Run:0.6:loop", "Swim:1:loop", "Attack:0.6:loop", "Die:1");
		Add<MeshRenderer>(Obj("Body", model.transform)).sharedMaterials = new[] { Mat(name + "_skin") };
		var bar = Obj("HealthBar", go.transform, new Vector3(0, 2.5f, 0), typeof(HealthBar));
		bar.GetComponent<HealthBar>().progressImage = Picture("Fill", bar.transform, 0, 0);
		Add<EnemyActions>(go, a =>
		{
			a.myType = flying ? EnemyType.kBoth : EnemyType.kLand;
			a.healthBar = bar.GetComponent<HealthBar>();
			a.groundLayer = LayerMask.GetMask("Ground");
			// A flying enemy gets type kBoth and canFly and cannot be eaten; a ground enemy gets
			// kLand and can be eaten.
			a.canAttack = true; a.canFly = flying; a.canBeEaten = !flying;
			a.maxHealth = health; a.rewardValue = health; a.damageValue = 25; a.speed = 300;
			a.flyingModelYPos = 3f; a.deathModelYPos = 0f;
		});
		Add<EnemySoundPlayer>(go, s => { s.attackBeginClips = Clips(name + "_growl", 1); s.attackClips = Clips(name + "_bite", 2); s.deathClips = Clips(name + "_death", 1); });
		// A flying enemy gets a glide clip under the title name plus "_Run", e.g. Eagle_Glide
		// under Eagle_Run. A ground enemy instead gets brown and grey materials, e.g. Boar_brown.
		if (flying) Add<EnemyExtraAnims>(go).animationData = new[] { new AnimData { animTitle = name + "_Run", animClips = new[] { new AnimationClip { name = name + "_Glide", length = 0.8f, isLooping = true } } } };
		else Add<EnemyExtraMats>(go).enemyExtraMats = new[] { Mat(name + "_brown"), Mat(name + "_grey") };
		// Only enemies placed in the scene get EnemyLocalController and isPlacedDirectly set to
		// true.
		if (placedInScene) { go.AddComponent<EnemyLocalController>(); go.GetComponent<EnemyController>().isPlacedDirectly = true; }
		return go.GetComponent<EnemyController>();
	}
}
