/*
 * Starts the linked EnemyGenerator's local spawning only once, ignoring later Init calls, and
 * exposes its placementDiff.
 */
using UnityEngine;

public class LocalEnemyGenerator : MonoBehaviour
{
    public EnemyGenerator enemyGenerator;

    private bool isInit;

    public void Init(Transform playerTransform)
    {
        if (!isInit)
        {
            isInit = true;
            enemyGenerator.LocalInit(playerTransform);
        }
    }

    public float GetPlacementDiff()
    {
        return enemyGenerator.placementDiff;
    }
}
