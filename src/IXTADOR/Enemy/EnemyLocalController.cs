/*
 * Connects an enemy's EnemyController events and tagged trigger colliders to its EnemyActions and
 * EnemySoundPlayer. RegisterDelegateEvents subscribes once, guarded by a flag, whether it is
 * called from Awake or directly by EnemyGenerator, and OnDestroy removes the same handlers.
 * Provoke triggers make the enemy provoke the player named by the trigger's EnemyTrigger, and
 * attack triggers start and end attacks. Leaving a remove trigger lets the enemy be removed for
 * distance when this is allowed. OnInit forwards setup to EnemyActions and the sound player, which
 * then serves the three sound events.
 */
using UnityEngine;

namespace IXTADOR.Enemy
{
    public class EnemyLocalController : MonoBehaviour
    {
        private EnemyActions enemyActions;

        private EnemySoundPlayer soundPlayer;

        /// <summary>
        /// Set by OnInit; together with the absence of a MiniQuest, it allows removal when leaving
        /// a remove trigger.
        /// </summary>
        private bool canBeRemovedFromDistance;

        private bool areEventsRegistered;

        private const string enemyAttackTriggerTag = "EnemyAttackTrigger";
        private const string enemyProvokeTriggerTag = "EnemyProvokeTrigger";
        private const string enemyRemoveTriggerTag = "EnemyRemoveTrigger";

        void Awake()
        {
            RegisterDelegateEvents();
        }

        void OnDestroy()
        {
            EnemyController ec = GetComponent<EnemyController>();
            if (ec)
            {
                ec.OnInit -= OnInit;
                ec.CheckIfFree -= CheckIfFree;
                ec.OnBecomeSafe -= OnBecomeSafe;
                ec.OnApplyDamage -= OnApplyDamage;
                ec.OnEaten -= OnEaten;
                ec.OnRunAway -= OnRunAway;
            }

            if (enemyActions)
            {
                enemyActions.OnPlayAttackBeginSound -= OnPlayAttackBeginSound;
                enemyActions.OnPlayAttackSound -= OnPlayAttackSound;
                enemyActions.OnPlayDeathSound -= OnPlayDeathSound;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // The tag is checked on the other collider, not on this enemy.
            if (other.transform.CompareTag(enemyProvokeTriggerTag))
            {
                SetupForProvoking(other);
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (other.transform.CompareTag(enemyProvokeTriggerTag))
            {
                // Stay runs every physics step while overlapping, so provoke and attack are
                // requested repeatedly; OnProvoked ignores an enemy that is already provoked.
                SetupForProvoking(other);
            }
            else if (other.transform.CompareTag(enemyAttackTriggerTag))
            {
                enemyActions.Attack(true);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.transform.CompareTag(enemyAttackTriggerTag))
            {
                enemyActions.EndAttack();
            }
            else if (other.transform.CompareTag(enemyProvokeTriggerTag))
            {
                // Leaving the provoke zone uses the same handler as EnemyController.OnBecomeSafe.
                OnBecomeSafe();
            }
            else if (other.transform.CompareTag(enemyRemoveTriggerTag))
            {
                if (canBeRemovedFromDistance)
                {
                    // Enemies carrying a MiniQuest are kept however far away they are.
                    if (!GetComponent<MiniQuest>())
                    {
                        enemyActions.RemoveBecauseOfDistance();
                    }
                }
            }
        }

        void SetupForProvoking(Collider other)
        {
            // The provoking collider's object must carry an EnemyTrigger.
            PlayerController player = other.gameObject.GetComponent<EnemyTrigger>().player;
            OnProvoked(player);
        }

        void OnInit(bool isPlacedDirectly, bool canBeRemovedBecauseOfDistance, float sfxVolume)
        {
            enemyActions.Init(isPlacedDirectly, sfxVolume);

            this.canBeRemovedFromDistance = canBeRemovedBecauseOfDistance;

            // soundPlayer is assigned only here, and the three sound handlers below use it.
            soundPlayer = GetComponent<EnemySoundPlayer>();
            soundPlayer.Init(sfxVolume);
        }

        bool CheckIfFree()
        {
            return enemyActions.IsFree();
        }

        void OnProvoked(PlayerController player)
        {
            if (!enemyActions.IsAlreadyProvoked())
            {
                enemyActions.Provoke(player);
            }
        }

        void OnBecomeSafe()
        {
            enemyActions.BecomeSafe();
        }

        void OnApplyDamage(int damage)
        {
            enemyActions.ApplyDamage(damage);
        }

        void OnEaten()
        {
            enemyActions.Eaten();
        }

        void OnRunAway()
        {
            enemyActions.RunAway();
        }

        void OnPlayAttackBeginSound()
        {
            soundPlayer.PlayAttackBeginSound();
        }

        void OnPlayAttackSound()
        {
            soundPlayer.PlayAttackSound();
        }

        void OnPlayDeathSound()
        {
            soundPlayer.PlayDeathSound();
        }

        public void RegisterDelegateEvents()
        {
            // The flag makes repeated calls harmless, so the direct call from EnemyGenerator and
            // the later Awake subscribe only once.
            if (!areEventsRegistered)
            {
                // enemyActions is cached here, and every handler in this class relies on it.
                enemyActions = GetComponent<EnemyActions>();

                EnemyController ec = GetComponent<EnemyController>();
                if (ec)
                {
                    ec.OnInit += OnInit;
                    ec.CheckIfFree += CheckIfFree;
                    ec.OnBecomeSafe += OnBecomeSafe;
                    ec.OnApplyDamage += OnApplyDamage;
                    ec.OnEaten += OnEaten;
                    ec.OnRunAway += OnRunAway;
                }

                if (enemyActions)
                {
                    enemyActions.OnPlayAttackBeginSound += OnPlayAttackBeginSound;
                    enemyActions.OnPlayAttackSound += OnPlayAttackSound;
                    enemyActions.OnPlayDeathSound += OnPlayDeathSound;
                }

                areEventsRegistered = true;
            }
        }
    }
}
