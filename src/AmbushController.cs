/*
 * Spawns a weakened enemy behind and above the player on a repeating timer once an ambush is
 * scheduled. ScheduleAmbush stores the player transform and starts InvokeRepeating, which calls
 * CreateAmbush every ambushTime minutes. CreateAmbush picks a random prefab, scales down its
 * health and damage, shows a message and plays a sound, places the enemy, and then attaches
 * AmbushEnemy so the enemy leaves after runAwayDelayInSeconds.
 */
using IXTADOR.Enemy;
using UnityEngine;

public class AmbushController : MonoBehaviour
{
    public EnemyController[] ambushEnemyPrefabs;
    public float ambushTime;
    public float runAwayDelayInSeconds = 15f;
    public float enemyAttributesMult = 0.3f;
    private Transform playerTransform;
    private bool isAmbushScheduled;

    private void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Only the first call has an effect. Nothing here sets isAmbushScheduled back to false, so
    /// later calls with another transform are ignored.
    /// </summary>
    public void ScheduleAmbush(Transform playerTransform)
    {
        if (!isAmbushScheduled)
        {
            isAmbushScheduled = true;
            var ambushAttackChance = UnityEngine.Random.Range(0, 15);
            this.playerTransform = playerTransform;
            // ambushTime is in minutes: a value of 2 gives a first ambush after 120 seconds and
            // another every 120 seconds after that, until CancelInvoke in OnDestroy stops it.
            InvokeRepeating("CreateAmbush", ambushTime * 60, ambushTime * 60);
        }
    }

    private void CreateAmbush()
    {
        var newEnemy = Instantiate(ambushEnemyPrefabs[UnityEngine.Random.Range(0, ambushEnemyPrefabs.Length)]);
        newEnemy.gameObject.AddComponent<EnemyLocalController>();

        newEnemy.isPlacedDirectly = false;

        var enemyActions = newEnemy.GetComponent<EnemyActions>();

        // The int cast truncates: with the default multiplier of 0.3, 100 health becomes 30 and 7
        // damage becomes 2.
        enemyActions.maxHealth = (int)(enemyActions.maxHealth * enemyAttributesMult);
        enemyActions.damageValue = (int)(enemyActions.damageValue * enemyAttributesMult);

        var attackMessage = "埋伏攻击";

        if (enemyActions.canFly)
        {
            attackMessage = "空中伏击攻击";
        }

        GameController.SharedController().gameUI.ShowFlashingMessage(attackMessage, 0.25f, 4);
        GameController.SharedController().soundManager.PlayAmbushSound();
        var offSetFactor = -0.5f;
        var diff = GameController.SharedController().localEnemyGenerator.GetPlacementDiff() * 0.5f;

        // The position is computed in the player's local space, behind and to the left of the
        // player. For example, a placement diff of 10 halves to 5, giving the local point (-2.5,
        // 0, -5).
        newEnemy.transform.position = playerTransform.TransformPoint(new Vector3(offSetFactor, 0, -1) * diff);
        // This keeps x and z but lifts the enemy 20 units above the player's height.
        newEnemy.transform.position = new Vector3(newEnemy.transform.position.x, playerTransform.position.y + 20, newEnemy.transform.position.z);
        newEnemy.Init(true);
        newEnemy.gameObject.AddComponent<AmbushEnemy>().Init(runAwayDelayInSeconds);
    }
}
