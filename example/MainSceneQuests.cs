// The quests of the main scene, in order, with the world's pick-ups: food, the bonfire, the
// shelter and its standing point, the mate and the animal to tame, weather and the day clock.
using DigitalRuby.ThunderAndLightning;
using IXTADOR.Enemy;
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
	/// <summary>
	/// FullMap sets this while the HUD is built, and Mapped hands it to every MiniMapItemPlacer. If
	/// Quests ran before Hud, every placer would receive null.
	/// </summary>
	static GameObject mapIcon;

	static void Quests(GameController gc, Transform prefabs)
	{
		// The quest marker effect is built under the prefab root, as in Effect.
		var quests = Add<QuestController>(Obj("QuestController", null), q => { q.enemyPlacementQuest = 0; q.particleEffectPrefab = Effect(prefabs, "QuestMarker"); });
		gc.questController = quests;
		// The standing point is 10 units beyond the shelter at z 35, and its transform is the
		// shelter's only standing point.
		var standingPoint = Tagged(Obj("StandingPoint1", null, new Vector3(-25, 0.5f, 45)), "StandingPoint");
		Collider<SphereCollider>(standingPoint, Vector3.one * 2f, Vector3.zero, true);
		var shelter = Add<Shelter>(Obj("Shelter1", null, new Vector3(-25, 0, 35)), s => { s.shelterNumber = 1; s.standingPointsTransforms = new[] { standingPoint.transform }; s.maxObjectsInGroup = 4; });
		// Eight pieces in two rows of four. i % 4 - 1.5 gives x values -1.5, -0.5, 0.5 and 1.5,
		// and integer i / 4 gives height 0 or 1; for example i = 5 lands at (-0.5, 1, 0).
		for (int i = 0; i < 8; i++) Obj("Piece" + i, shelter.transform, new Vector3(i % 4 - 1.5f, i / 4, 0));
		gc.shelters = new[] { shelter };
		// These are templates under the prefab root with isQuest false. The mate and stego quests
		// build their own copies with isQuest true.
		gc.tamedAnimalPrefabs = new[] { Animal(prefabs, "Stego", false) };
		gc.matePrefab = Mate(prefabs, "Mate", false);

		Add<Bonfire>(Collider<BoxCollider>(Tagged(Obj("Bonfire", null, new Vector3(8, 0.5f, 0)), "Bonfire"), new Vector3(2, 1, 2), Vector3.zero, true).gameObject);
		// Root finds the Bonfire by name through Host.Find, so this line must come after the one
		// that creates it.
		Hidden(Obj("Fire", Root("Bonfire"), typeof(ParticleSystem)));
		// The null parent puts the fruit loose in the scene at x -8, opposite the bonfire at x 8.
		Food(null, "Fruit", new Vector3(-8, 0.5f, 0));
		var weather = Add<EnvironmentalEffectsHandler>(Obj("Weather", null), w =>
		{
			w.canSnow = true;
			w.rainEffects = new[] { Hidden(Obj("Rain", null, typeof(ParticleSystem), typeof(AudioSource))) };
			w.snowEffects = new[] { Hidden(Obj("Snow", null, typeof(ParticleSystem), typeof(AudioSource))) };
			w.firstRainTime = 0.5f; w.otherRainTime = 2f; w.rainDurationInMinutes = 0.5f;
			w.firstSnowTime = 1.5f; w.otherSnowTime = 2f; w.snowDurationInMinutes = 0.25f;
		});
		// With playOnAwake off, the thunder clip stays silent until something plays the source.
		Add<AudioSource>(Obj("Thunder", null, typeof(ThunderAndLightningScript)), a => { a.clip = Clip("thunder", 2f); a.playOnAwake = false; });

		// Array order is the quest order. Data builds each quest's object under the prefab root
		// while this array is being filled.
		quests.questData = new[]
		{
			Data("Collect 3 mushrooms", prefabs, "Mushrooms collected!", q => { for (int i = 0; i < 3; i++) Mushroom(q, new Vector3(0, 0.5f, 10 + 4 * i)); }),
			Data("Find the weapon", prefabs, "You found a weapon!", q => Mapped(Add<Weapon>(Trigger(q, "Weapon", new Vector3(0, 0.5f, 12), typeof(MiniQuest))).gameObject, "map_orange")),
			Data("Hunt and eat the deer", prefabs, "", q =>
			{
				// The deer is placed in the scene with 50 health and cannot attack. It carries an
				// EnemyHuntQuest with shouldEatToo set, not a MiniQuest.
				var deer = Enemy(q, "Deer", new Vector3(0, 0, 25), false, true, 50).gameObject;
				deer.GetComponent<EnemyActions>().canAttack = false;
				Add<EnemyHuntQuest>(deer, h => { h.shouldEatToo = true; h.messageToShow = "Deer eaten!"; });
			}),
			Data("Drink at the lake", prefabs, "You are not thirsty!", q => Mapped(Obj("Lake", q, new Vector3(-60, 0, 0), typeof(WaterQuest), typeof(MiniQuest)), "map_blue")),
			Data("Bring logs to the shelter", prefabs, "The shelter is built!", q => { Log(q, new Vector3(0, 0.5f, 10)); Log(q, new Vector3(0, 0.5f, 16)); }),
			Data("Find your mate", prefabs, "", q => Mate(q, "Mate", true).transform.localPosition = new Vector3(0, 0, 15)),
			Data("Tame the stego with a mushroom", prefabs, "", q => Animal(q, "Stego", true).transform.localPosition = new Vector3(0, 0, 25)),
			Data("Ride the tamed stego", prefabs, "Ride on!", q => Animal(q, "Stego", true).transform.localPosition = new Vector3(-25, 0, 45)),
			Data("Collect the fire book, potion and mushroom", prefabs, "Fire magic collected!", q =>
			{
				// The book may rotate and the potion may play its animation. The potion also
				// carries a Petals child with Idle and BlowPetals states and a Glow child.
				MagicItem(q, CraftItemType.kFireBook, new Vector3(0, 0.5f, 10)).canRotate = true;
				var potion = MagicItem(q, CraftItemType.kFirePotion, new Vector3(0, 0.5f, 14));
				potion.canPlayAnim = true;
				Obj("Petals", potion.transform, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController = Controller("Petals", "Idle:1:loop", "BlowPetals:1");
				Obj("Glow", potion.transform);
				MagicItem(q, CraftItemType.kFireMushroom, new Vector3(0, 0.5f, 18));
			}),
			Data("Defeat the raptor boss", prefabs, "", q =>
			{
				// Guards at x -10 and 10 on z 160 with 100 health each. The boss stands 10
				// further, at z 170, with 150 health, and lists them in guardingEnemies.
				var guards = new[] { Enemy(q, "RaptorGuard1", new Vector3(-10, 0, 160), false, true, 100), Enemy(q, "RaptorGuard2", new Vector3(10, 0, 160), false, true, 100) };
				var boss = Enemy(q, "RaptorBoss", new Vector3(0, 0, 170), false, true, 150).gameObject;
				Add<EnemyBossActions>(boss, b => { b.bossType = BossType.kRaptor; b.guardingEnemies = guards; b.message = "Boss defeated!"; });
				boss.AddComponent<MiniQuest>();
				// AllQuestsCompleteAction is added to this last quest's object only.
				q.gameObject.AddComponent<AllQuestsCompleteAction>();
			})
		};
	}

	static Transform Root(string name) { return Host.Find(name).transform; }

	static QuestData Data(string title, Transform prefabs, string message, System.Action<Transform> content)
	{
		// The quest object is named after the title without spaces, e.g. "Find the weapon" becomes
		// Findtheweapon. An empty message is stored as is.
		var quest = Obj(title.Replace(" ", ""), prefabs, typeof(Quest), typeof(QuestCompleteAction));
		quest.GetComponent<Quest>().completeOnAllMiniQuests = true;
		quest.GetComponent<QuestCompleteAction>().messageToShow = message;
		// content receives the quest's transform, so the objects it builds are parented under this
		// quest.
		content(quest.transform);
		return new QuestData { title = title, questPrefab = quest.GetComponent<Quest>() };
	}

	static GameObject Mapped(GameObject go, string icon)
	{
		// The icon name picks the sprite, e.g. map_blue for the lake. The same object is returned
		// so calls can be chained.
		Add<MiniMapItemPlacer>(go, m => { m.miniMapGraphicPrefab = mapIcon; m.miniMapIcon = Sprite(icon); });
		return go;
	}

	static GameObject Trigger(Transform parent, string tag, Vector3 position, params System.Type[] components)
	{
		// The tag also becomes the object's name, and a unit-sized box collider is added.
		var go = Tagged(Obj(tag, parent, position, components), tag);
		Collider<BoxCollider>(go, Vector3.one, Vector3.zero, true);
		return go;
	}

	static void Mushroom(Transform parent, Vector3 position) { Mapped(Trigger(parent, "Collectable", position, typeof(Collectable), typeof(MiniQuest)), "map_mushroom"); }
	/// <summary>
	/// The name is set after Mapped returns, so the object is first named by its tag EatingItem and
	/// then renamed, e.g. to Fruit.
	/// </summary>
	static void Food(Transform parent, string name, Vector3 position) { Mapped(Trigger(parent, "EatingItem", position, typeof(EatingItem)), "map_green").name = name; }

	static void Log(Transform parent, Vector3 position)
	{
		var log = Mapped(Tagged(Obj("Log", parent, position, typeof(Log), typeof(MiniQuest)), "Log"), "map_black");
		// A log gets a 2 by 1 by 1 box and targets shelter 1, the shelterNumber that Quests gives
		// Shelter1.
		Collider<BoxCollider>(log, new Vector3(2, 1, 1), Vector3.zero);
		log.GetComponent<Log>().targetShelterNumber = 1;
	}

	static CollectableMagicItem MagicItem(Transform parent, CraftItemType type, Vector3 position)
	{
		var item = Mapped(Trigger(parent, "CollectableMagicItem", position, typeof(CollectableMagicItem), typeof(MiniQuest)), "book").GetComponent<CollectableMagicItem>();
		item.itemType = type;
		return item;
	}

	static Mate Mate(Transform parent, string name, bool isQuest)
	{
		// The box is 2 high and centred at 1, so its base sits at the mate's origin. The body is
		// kinematic with mass 30, and the FollowRange child carries a sphere sized 5.
		var mate = Tagged(Obj(name, parent, typeof(Rigidbody), typeof(BoxCollider), typeof(Mate)), "Mate", "Ignore Raycast");
		mate.GetComponent<Rigidbody>().isKinematic = true;
		mate.GetComponent<Rigidbody>().mass = 30f;
		mate.GetComponent<BoxCollider>().size = new Vector3(1, 2, 2);
		mate.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		Obj("Model", mate.transform, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController = Controller(name, "Idle:1:loop", "Run:0.6:loop");
		Collider<SphereCollider>(Tagged(Obj("FollowRange", mate.transform), "Untagged", "Ignore Raycast"), Vector3.one * 5f, Vector3.zero, true);
		// Only a quest mate gets MateQuest, MiniQuest and a map icon; the template built in Quests
		// gets none of them.
		if (isQuest) { mate.AddComponent<MateQuest>(); mate.AddComponent<MiniQuest>(); Mapped(mate, "map_queen"); }
		return mate.GetComponent<Mate>();
	}

	static TamedAnimal Animal(Transform parent, string name, bool isQuest)
	{
		// Unlike the mate, the animal's body is not made kinematic. Every animal gets number 1, a
		// map icon, an Area sphere sized 15 and a RideArea sphere sized 3, each child tagged for
		// its own area.
		var animal = Obj(name, parent, typeof(Rigidbody), typeof(BoxCollider), typeof(TamedAnimal));
		animal.GetComponent<Rigidbody>().mass = 50f;
		animal.GetComponent<BoxCollider>().size = new Vector3(1.5f, 2, 3);
		animal.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		animal.GetComponent<TamedAnimal>().number = 1;
		Obj("Model", animal.transform, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController = Controller(name, "Idle:1:loop", "Run:0.6:loop", "Eat:1:loop");
		Collider<SphereCollider>(Tagged(Obj("Area", animal.transform, typeof(TamedAnimalArea)), "TamedAnimalArea"), Vector3.one * 15f, Vector3.zero, true);
		Collider<SphereCollider>(Tagged(Obj("RideArea", animal.transform), "TamedAnimalRideArea"), Vector3.one * 3f, Vector3.zero, true);
		Mapped(animal, "map_yellow");
		if (isQuest) animal.AddComponent<MiniQuest>();
		return animal.GetComponent<TamedAnimal>();
	}
}
