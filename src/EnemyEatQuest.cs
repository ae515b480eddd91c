/*
 * Completes this enemy's MiniQuest the first time EnemyActions reports a finished eat, dropping
 * its handler then and again on destroy.
 */
using UnityEngine;

using IXTADOR.Enemy;

[RequireComponent(typeof(EnemyActions))]
[RequireComponent(typeof(MiniQuest))]
public class EnemyEatQuest : MonoBehaviour
{
    void Start()
    {
        GetComponent<EnemyActions>().OnEatComplete += OnEatComplete;
    }

    void OnDestroy()
    {
        GetComponent<EnemyActions>().OnEatComplete -= OnEatComplete;
    }

    void OnEatComplete()
    {
        // Removing the handler first means the quest is completed only once.
        GetComponent<EnemyActions>().OnEatComplete -= OnEatComplete;

        GetComponent<MiniQuest>().CompleteMiniQuest();
    }
}
