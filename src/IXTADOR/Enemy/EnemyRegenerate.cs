/*
 * Respawns an enemy where it started. Start records the position, subscribes to
 * EnemyActions.OnDeathComplete and initializes the EnemyController. Sixty seconds after each
 * completed death, Regenerate checks that the controller is free, notifies OnEnemyRegenerate with
 * the spawn position, moves the enemy back, reactivates it and re-initializes it.
 */
using UnityEngine;

namespace IXTADOR.Enemy
{
    public class EnemyRegenerate : MonoBehaviour
    {
        public System.Action<Vector3> OnEnemyRegenerate;

        /// <summary>
        /// Seconds between a completed death and the respawn, passed to Invoke.
        /// </summary>
        private const int spawnTime = 60;

        private Vector3 spawnPos;

        void Start()
        {
            Init(transform.position);
            GetComponent<EnemyController>().Init(false);
        }

        void OnDestroy()
        {
            CancelInvoke();

            if (GetComponent<EnemyActions>())
            {
                GetComponent<EnemyActions>().OnDeathComplete -= DeathComplete;
            }

            // Clears all listeners along with the pending respawn.
            OnEnemyRegenerate = null;
        }

        void DeathComplete()
        {
            Invoke("Regenerate", spawnTime);
        }

        void Regenerate()
        {
            if (GetComponent<EnemyController>())
            {
                EnemyController ec = GetComponent<EnemyController>();
                // An enemy that is not free is skipped, and no retry is scheduled.
                if (ec.IsFree())
                {
                    if (OnEnemyRegenerate != null)
                    {
                        OnEnemyRegenerate(spawnPos);
                    }
                    ec.transform.position = spawnPos;
                    ec.gameObject.SetActive(true);
                    ec.Init(false);
                }
            }
        }

        public void Init(Vector3 spawnPos)
        {
            this.spawnPos = spawnPos;
            if (GetComponent<EnemyActions>())
            {
                GetComponent<EnemyActions>().OnDeathComplete += DeathComplete;
            }
        }
    }
}
