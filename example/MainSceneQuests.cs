// The quests of the main scene, in order, with the world's pick-ups.
using UnityEngine;
using static SceneKit;

public static partial class MainScene
{
	static void Quests(GameController gc, Transform prefabs)
	{
		var quests = Add<QuestController>(Obj("QuestController", null), q => { q.enemyPlacementQuest = 0; q.particleEffectPrefab = Effect(prefabs, "QuestMarker"); });
		gc.questController = quests;
		quests.questData = new[]
		{
			new QuestData { title = "Collect 3 mushrooms", questPrefab = Quest(prefabs, "MushroomQuest", "Mushrooms collected!", q =>
			{
				for (int i = 0; i < 3; i++) Mushroom(q, new Vector3(-4 + 4 * i, 0.5f, 12));
			}) }
		};
	}

	static Quest Quest(Transform prefabs, string name, string message, System.Action<Transform> content)
	{
		var quest = Obj(name, prefabs, typeof(Quest), typeof(QuestCompleteAction));
		quest.GetComponent<Quest>().completeOnAllMiniQuests = true;
		quest.GetComponent<QuestCompleteAction>().messageToShow = message;
		content(quest.transform);
		return quest.GetComponent<Quest>();
	}

	static GameObject Mushroom(Transform parent, Vector3 position)
	{
		var m = Tagged(Obj("Mushroom", parent, position, typeof(Collectable), typeof(MiniQuest)), "Collectable");
		Collider<BoxCollider>(m, Vector3.one, Vector3.zero, true);
		return m;
	}
}
