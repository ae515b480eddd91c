/*
 * Waits for this enemy's death to finish. It then either completes the MiniQuest, flashing
 * messageToShow if set, or, with shouldEatToo, announces an eat step and replaces itself with an
 * EnemyEatQuest that completes the quest once the enemy is eaten.
 */
using UnityEngine;

using IXTADOR.Enemy;

[RequireComponent(typeof(EnemyActions))]
[RequireComponent(typeof(MiniQuest))]
public class EnemyHuntQuest : MonoBehaviour
{
    public string messageToShow;
    public bool shouldEatToo;

    void Start()
    {
        GetComponent<EnemyActions>().OnDeathComplete += OnDeathComplete;
    }

    void OnDestroy()
    {
        GetComponent<EnemyActions>().OnDeathComplete -= OnDeathComplete;
    }

    void OnDeathComplete()
    {
        GetComponent<EnemyActions>().OnDeathComplete -= OnDeathComplete;

        if (shouldEatToo)
        {
            GameController.SharedController().gameUI.ShowQuestTitle("吃掉此动物");
            GameController.SharedController().soundManager.PlayQuestCompleteSound();
            gameObject.AddComponent<EnemyEatQuest>();
            // Removing this component leaves only the EnemyEatQuest to finish the quest.
            Destroy(this);
        }
        else
        {
            CompleteMiniQuest();
        }
    }

    void CompleteMiniQuest()
    {
        if (!string.IsNullOrEmpty(messageToShow))
        {
            GameController.SharedController().gameUI.ShowFlashingMessage(messageToShow, 0.25f, 4);
            // When a message is shown, the enemy is also moved under the parent of the
            // GameController object.
            transform.SetParent(GameController.SharedController().transform.parent);
        }

        GetComponent<MiniQuest>().CompleteMiniQuest();
    }
}
