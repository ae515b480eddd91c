/*
 * Runs quests one at a time in questData order, using a PlayerPrefs integer as the index of the
 * next quest so progress survives restarts. Init creates a parent object and spawns the current
 * quest. When a quest reports completion, it is unsubscribed and destroyed, the stored index
 * becomes its index plus one, and the next quest is spawned. From index enemyPlacementQuest on,
 * completion also starts local enemy generation and schedules an ambush around the player. Past
 * the last entry, the title is cleared and nothing spawns.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestData
{
    public string title;
    public Quest questPrefab;
}

public class QuestController : MonoBehaviour
{

    public QuestData[] questData;
    public GameObject particleEffectPrefab;

    public const string currentQuestIndexKey = "currentQuestIndex";
	private Transform questsParent;

	public int enemyPlacementQuest = 10;

    void PersistQuestComplete(int questIndex)
    {
        PlayerPrefs.SetInt(currentQuestIndexKey, questIndex + 1);
        PlayerPrefs.Save();
    }

    QuestData GetQuestData()
    {
		var nextIndex = GetNextQuestIndex ();
		if (nextIndex >= questData.Length) {
			return null;
		}

        return questData[nextIndex];
    }

    void OnCompleteQuest(Quest quest, int questIndex)
    {
        quest.OnCompleteQuest -= OnCompleteQuest;

        Destroy(quest.gameObject);
        PersistQuestComplete(questIndex);
        GameController.SharedController().soundManager.PlayQuestCompleteSound();

		// With the default of 10, the eleventh quest (index 10) and every quest after it trigger
		// this.
		if (questIndex >= enemyPlacementQuest) {
			GameController.SharedController ().localEnemyGenerator.Init (FindObjectOfType<PlayerController> ().transform);
		    GameController.SharedController().ambushController.ScheduleAmbush(FindObjectOfType<PlayerController>().transform);
        }

        // setup new
        SetupQuest();
    }

    void SetupQuest()
    {
        QuestData data = GetQuestData();
        if (data != null)
        {
            GameController.SharedController().gameUI.ShowQuestTitle(data.title);

            var quest = Instantiate(
                             data.questPrefab, 
                             data.questPrefab.transform.position,
                             data.questPrefab.transform.rotation
                        );
            quest.OnCompleteQuest += OnCompleteQuest;
            quest.transform.SetParent(questsParent);
            quest.Init(GetNextQuestIndex(), particleEffectPrefab);
        }
        else
        {
            GameController.SharedController().gameUI.ShowQuestTitle(string.Empty);
        }
    }

    public void Init()
    {
		var mainObj = new GameObject("QuestsParents");
		mainObj.transform.position = Vector3.zero;
		questsParent = mainObj.transform;

		SetupQuest();
    }

    public int GetNextQuestIndex()
    {
        return PlayerPrefs.GetInt(currentQuestIndexKey, 0);
    }

    public static void ResetBossesQuest()
    {
        // Moves the stored progress so that the next quest set up is index 19.
        PlayerPrefs.SetInt(currentQuestIndexKey, 19);
        PlayerPrefs.Save();
    }
}
