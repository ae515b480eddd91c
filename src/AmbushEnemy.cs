/*
 * Makes an enemy run away after a delay and destroys it half that delay later. A 15-second delay
 * means it flees at 15 seconds and is removed at 22.5 seconds.
 */
using UnityEngine;

public class AmbushEnemy : MonoBehaviour
{
    float delay;

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void Init(float delay)
    {
        this.delay = delay;
        Invoke("GoBack", delay);
    }

    void GoBack()
    {
        if (GetComponent<EnemyController>())
        {
            var localController = GetComponent<EnemyController>();
            localController.RunAway();
            Invoke("RemoveEnemy", delay / 2f);
        }
    }

    void RemoveEnemy()
    {
        Destroy(gameObject);
    }
}
