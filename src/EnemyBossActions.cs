/*
 * Keeps a boss from coming back once it has been beaten. On Start, a boss already recorded as
 * defeated destroys its guards and itself and completes any MiniQuest. Otherwise it waits for
 * EnemyActions to report death, then shows the message, plays the sound and records the defeat.
 */
using UnityEngine;
using IXTADOR.Enemy;

[RequireComponent(typeof(EnemyActions))]
public class EnemyBossActions : MonoBehaviour
{
	public BossType bossType;
	public bool isSuperBoss;
	public EnemyController[] guardingEnemies;
	public string message = "你击败了主机！";

	void Start()
	{
		if(MyDataController.IsBossDefeated(bossType, isSuperBoss))
		{
			for(int i = 0; i < guardingEnemies.Length; i++)
			{
				Destroy(guardingEnemies[i].gameObject);
			}
			if(GetComponent<MiniQuest>())
			{
				GetComponent<MiniQuest>().CompleteMiniQuest();
			}
			Destroy(gameObject);
		}
		else
		{
			GetComponent<EnemyActions>().OnDeathComplete += OnBossDeath;
		}
	}

	void OnDestroy()
	{
		GetComponent<EnemyActions>().OnDeathComplete -= OnBossDeath;
	}

	void OnBossDeath()
	{
		// Unsubscribing first means a later death event on this instance cannot record the defeat
		// or complete the quest a second time.
		GetComponent<EnemyActions>().OnDeathComplete -= OnBossDeath;
		GameController.SharedController().gameUI.ShowFlashingMessage(message, 0.25f, 4);
		GameController.SharedController().soundManager.PlayBossDefeatSound();
		MyDataController.DefeatBoss(bossType, isSuperBoss);
		if(GetComponent<MiniQuest>())
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}
	}
}
