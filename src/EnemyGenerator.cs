/*
 * Spawns pooled enemies around a player. LocalInit creates an empty "EnemyPool" object and fills
 * it with maxCount inactive copies of each prefab, each with an EnemyLocalController and a removal
 * handler. It then calls PlaceLocalEnemies every enemyPlacementInterval seconds, which activates
 * free pooled enemies behind and beside the player while the counted total is below the sum of all
 * maxCount values. OnRemoveEnemy hides pooled enemies or destroys directly placed ones and lowers
 * the count. PlaceEnemies is public, so it can place enemies around any transform without changing
 * that count.
 */
using UnityEngine;
using System.Collections.Generic;

using IXTADOR.Enemy;

/// <summary>
/// One pool entry: the prefab to copy and how many copies GenerateAllEnemies makes.
/// </summary>
[System.Serializable]
public class EnemyData
{
    public EnemyController prefab;
    public int maxCount;
}

public class EnemyGenerator : MonoBehaviour
{
    /// <summary>
    /// Raised for each enemy AddEnemy activates, after its Init.
    /// </summary>
    public System.Action<EnemyController> OnAddedEnemy;

    public EnemyData[] enemiesData;

    public LayerMask enemyPlacementLayer;

    private Transform enemyPool;
    /// <summary>
    /// Base distance used by GetAddValue; LocalEnemyGenerator exposes it.
    /// </summary>
    public float placementDiff;

    public int enemyPlacementInterval = 25;

    private Transform playerTransform;

    /// <summary>
    /// Sum of every maxCount, set by CalculateMaxEnemies.
    /// </summary>
    private int maxEnemies;
    /// <summary>
    /// Raised only by PlaceLocalEnemies and lowered by OnRemoveEnemy, never below zero.
    /// </summary>
    private int totalEnemies;

    void OnDestroy()
    {
        if (enemyPool)
        {
            // Unsubscribes every pooled enemy so later removals no longer call into this
            // generator.
            for (int i = 0; i < enemyPool.childCount; i++)
            {
                if (enemyPool.GetChild(i).GetComponent<EnemyActions>())
                {
                    enemyPool.GetChild(i).GetComponent<EnemyActions>().OnRemove -= OnRemoveEnemy;
                }
            }
        }

        // Stops the repeating PlaceLocalEnemies.
        CancelInvoke();
    }

    void CalculateMaxEnemies()
    {
        maxEnemies = 0;

        for (int i = 0; i < enemiesData.Length; i++)
        {
            maxEnemies += enemiesData[i].maxCount;
        }
    }

    void GenerateAllEnemies()
    {
        for (int i=0; i<enemiesData.Length; i++)
        {
            EnemyData myEnemyData = enemiesData[i];

            for (int j=0; j<myEnemyData.maxCount; j++)
            {
                EnemyController mEnemy = (EnemyController)Instantiate(myEnemyData.prefab);
                // Marks pooled copies, so OnRemoveEnemy deactivates them for reuse instead of
                // destroying them.
                mEnemy.isPlacedDirectly = false;
                mEnemy.gameObject.SetActive(false);
                mEnemy.transform.SetParent(enemyPool);

                // enemy needs to listen events because eagle may not wake up
                EnemyLocalController ec = mEnemy.gameObject.AddComponent<EnemyLocalController>();
                // RegisterDelegateEvents sets a flag, so the Awake that runs when the enemy is
                // first activated does not subscribe a second time.
                ec.RegisterDelegateEvents();

                mEnemy.GetComponent<EnemyActions>().OnRemove += OnRemoveEnemy;
            }
        }
    }

    float GetAddValue()
    {
        // Distance factor for placement is (placementDiff + a whole number 5..19) * 2.5; for
        // example, placementDiff 10 and a roll of 6 give 40.
        float addValue = placementDiff;
        addValue += Random.Range(5, 20);
        addValue *= 2.5f;

        return addValue;
    }

    void CreateEnemyPool()
    {
        GameObject enemyPoolObj = new GameObject("EnemyPool");
        enemyPool = enemyPoolObj.transform;
        enemyPool.transform.position = Vector3.zero;
    }

    void OnRemoveEnemy(EnemyActions enemy)
    {
        if (enemy.GetComponent<EnemyController>().isPlacedDirectly)
        {
            Destroy(enemy.gameObject);
        }
        else
        {
            enemy.gameObject.SetActive(false);
        }

        totalEnemies --;
        // Keeps the count at zero or above when more removals than counted placements arrive.
        if (totalEnemies < 0)
        {
            totalEnemies = 0;
        }
    }

    /// <summary>
    /// Draws maxArrayCount distinct whole numbers from 0 to maxRandomNumber - 1, redrawing any
    /// value already taken.
    /// </summary>
    int[] GetRandomUniqueIndexes(int maxRandomNumber, int maxArrayCount)
    {
        List<int> ints = new List<int>();
        while (ints.Count < maxArrayCount)
        {
            int tmpInt = Random.Range(0, maxRandomNumber);

            while (ints.Contains(tmpInt))
            {
                tmpInt = Random.Range(0, maxRandomNumber);
            }

            ints.Add(tmpInt);
        }

        return ints.ToArray();
    }

    Vector2 GetXAndZRandomAddValues()
    {
        // Integer Random.Range excludes the maximum, so each offset is 35..69.
        int xValue = Random.Range(35, 70);
        int zValue = Random.Range(35, 70);

        return new Vector2(xValue, zValue);
    }

    bool AddEnemy(Vector3 dir, Vector2 addVector)
    {
        EnemyController mEnemy = GetEnemyToAdd();

        if (mEnemy != null)
        {
            // The direction is scaled and taken in the player's local space, so Vector3.back lands
            // behind the player at that distance.
            Vector3 enemyPosition = playerTransform.TransformPoint(dir * GetAddValue());
            enemyPosition.x += addVector.x;
            enemyPosition.z += addVector.y;
            // Height is always 10 above the player, independent of the ground below.
            enemyPosition.y = playerTransform.position.y + 10.0f;
            mEnemy.transform.position = enemyPosition;
            mEnemy.gameObject.SetActive(true);
            // If no free enemy is found, the slot is skipped and PlaceEnemies does not count it.
            mEnemy.Init(true);

            if (OnAddedEnemy != null)
            {
                OnAddedEnemy(mEnemy);
            }
        }

        return mEnemy != null;
    }

    EnemyController GetEnemyToAdd()
    {
        EnemyController mEnemy = null;

        int tryCount = 0;
        do
        {
            // Samples a random pool child up to six times (tryCount 0 to 5) and returns null if
            // none of those samples is free.
            int randomFreeEnemyIndex = Random.Range(0, enemyPool.childCount);
            EnemyController enemyController = enemyPool.GetChild(randomFreeEnemyIndex).GetComponent<EnemyController>();
            if (enemyController && enemyController.IsFree())
            {
                mEnemy = enemyController;
                break;
            }

            tryCount ++;
        } while(tryCount <= 5);

        return mEnemy;
    }

    void PlaceLocalEnemies()
    {
        if (totalEnemies < maxEnemies)
        {
            // The gap is always positive here, and PlaceEnemies never places more enemies than a
            // positive gap.
            int enemyPlacementDiff = maxEnemies - totalEnemies;
            int addCount = PlaceEnemies(enemyPlacementDiff, playerTransform);
            totalEnemies += addCount;
        }
    }

    public int PlaceEnemies(int enemyPlacementDiff, Transform pTransform)
    {
        playerTransform = pTransform;

        int randomEnemyCount = 0;

        if (enemyPlacementDiff > 5)
        {
            // Integer Random.Range(2, 5) yields 2..4, so a gap above five gives 3 to 5 slots; a
            // gap of five or fewer gives one slot.
            randomEnemyCount = Random.Range(2, 5) + 1;
        }
        else if (enemyPlacementDiff <= 5)
        {
            randomEnemyCount = 1;
        }

        Vector3[] enemyDirs = new Vector3[randomEnemyCount];

        Vector2[] xAndZRandomAddValue = new Vector2[randomEnemyCount];

        int i = 0;
        // Slot order is back, left, right, then right and left again with world-space offsets that
        // shift them further sideways and toward negative z.
        enemyDirs[0] = Vector3.back;
        xAndZRandomAddValue[0] = Vector2.zero;
        if (randomEnemyCount > 1)
        {
            enemyDirs[1] = Vector3.left;
            xAndZRandomAddValue[1] = Vector2.zero;
        }
        if (randomEnemyCount > 2)
        {
            enemyDirs[2] = Vector3.right;
            xAndZRandomAddValue[2] = Vector2.zero;
        }
        if (randomEnemyCount > 3)
        {
            enemyDirs[3] = Vector3.right;
            Vector2 tmpVector = GetXAndZRandomAddValues();
            xAndZRandomAddValue[3] = new Vector2(tmpVector.x, -tmpVector.y);
        }
        if (randomEnemyCount > 4)
        {
            enemyDirs[4] = Vector3.left;
            Vector2 tmpVector = GetXAndZRandomAddValues();
            xAndZRandomAddValue[4] = new Vector2(-tmpVector.x, -tmpVector.y);
        }

        int addedCount = 0;
        for (i=0; i<randomEnemyCount; i++)
        {
            // Only slots that found a free enemy are counted, so the result can be below
            // randomEnemyCount.
            if (AddEnemy(enemyDirs[i], xAndZRandomAddValue[i]))
            {
                addedCount++;
            }
        }

        return addedCount;
    }

    public void LocalInit(Transform playerTransform)
    {
        this.playerTransform = playerTransform;

        CreateEnemyPool();

        totalEnemies = 0;
        CalculateMaxEnemies();
        GenerateAllEnemies();

        // The first round comes after enemyPlacementInterval / 2 seconds with integer division (12
        // for the default 25), then every 25 seconds.
        InvokeRepeating("PlaceLocalEnemies", enemyPlacementInterval / 2, enemyPlacementInterval);
    }

    /// <summary>
    /// The pool transform, null until LocalInit has run.
    /// </summary>
    public Transform Pool
    {
        get
        {
            return enemyPool;
        }
    }
}
