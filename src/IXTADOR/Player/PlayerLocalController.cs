/*
 * Connects one player's PlayerController events to PlayerActions and PlayerSoundPlayer, and turns
 * trigger and collision contacts into gameplay calls. RegisterControllerEvents must run first: it
 * caches PlayerController and subscribes every handler. PlayerController's OnInit then reaches
 * Init, which adds PlayerActions, initialises the sound player, wires their events back here and
 * stores damage and health. OnInitMovement adds a PlayerInputController that feeds OnMove. Health,
 * the pending eat target and the teleport position live here between events, and OnDestroy removes
 * the subscriptions and clears the outgoing actions.
 */
using Networking;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

namespace IXTADOR.Player
{
    public class PlayerLocalController : MonoBehaviour
    {
        /// <summary>
        /// Forwarded from PlayerActions.OnShowDrinkButton by the wrapper set in Init, so listeners
        /// may be added before or after Init.
        /// </summary>
        public Action<bool> OnShowDrinkButton;
        /// <summary>
        /// Raised with true on entering an eatable trigger and false on leaving one.
        /// </summary>
        public Action<bool> OnShowEatButton;
        /// <summary>
        /// Receives the damage amount of each hit that got through, not the remaining health.
        /// </summary>
        public Action<int> OnUpdateHealth;

        private PlayerController playerController;
        /// <summary>
        /// Added at runtime by Init, so it is null until OnInit has fired; every handler that calls
        /// it needs Init to have run first.
        /// </summary>
        private PlayerActions playerActions;
        private PlayerSoundPlayer soundPlayer;

        /// <summary>
        /// Pending eat targets are set on trigger entry and cleared on exit or after a successful
        /// eat. When both are set, the enemy is eaten first.
        /// </summary>
        private EnemyController enemyToEat;
        private EatingItem itemToEat;

        /// <summary>
        /// Melee damage from Init, applied to every enemy collider an attack returns.
        /// </summary>
        private int damageValue;
        /// <summary>
        /// Starts at Init's health, drops in OnApplyDamage with a floor of 0, and rises in
        /// OnIncreaseHealth with no cap.
        /// </summary>
        private int myHealth;

        //post 3.1
        private Vector3 portPos;

        //tags
        private const string eatEnemyTag = "EatEnemy";
        /// <summary>
        /// Tags are compared against the other object in the trigger and collision handlers; each
        /// tag decides which component is fetched from that object.
        /// </summary>
        private const string eatFoodTag = "EatingItem";
        private const string weaponTag = "Weapon";
        private const string mateTag = "Mate";
        private const string logTag = "Log";
        private const string collectableTag = "Collectable";
        private const string tamedAnimalAreaTag = "TamedAnimalArea";
        private const string tamedAnimalRideAreaTag = "TamedAnimalRideArea";
        private const string collectableMagicItemTag = "CollectableMagicItem";
        private const string lavaTag = "Lava";
        private const string bonFireTag = "Bonfire";

        /// <summary>
        /// Every block is guarded because the references are only assigned by
        /// RegisterControllerEvents and Init. Removing a handler that was never added is a no-op
        /// for C# delegates, so a partly initialised object tears down without error.
        /// </summary>
        private void OnDestroy()
        {
            //player controller
            if (playerController)
            {
                playerController.OnInit -= Init;
                playerController.OnInitMovement -= InitMovement;
                playerController.OnAttack -= OnAttack;
                playerController.OnJump -= OnJump;
                playerController.OnSetFastRun -= SetFastRun;
                playerController.OnSetDrink -= SetDrink;
                playerController.OnEatStart -= OnEatStart;
                playerController.OnEatEnd -= OnEatEnd;
                playerController.OnDeath -= OnDeath;
                playerController.OnApplyMagic -= OnApplyMagic;
                playerController.OnApplyDamage -= OnApplyDamage;
                playerController.OnLookAt -= OnLookAt;
                playerController.OnStopLookAt -= OnStopLookAt;
                playerController.OnPort -= OnPort;
                playerController.OnPortComplete -= OnPortComplete;
                playerController.OnIncreaseHealth -= OnIncreaseHealth;
                playerController.OnUnlockWeapon -= OnUnlockWeapon;
                playerController.OnLaunchMushroom -= OnLaunchMushroom;
                playerController.OnStartHighFly -= OnStartHighFly;
                playerController.OnEndHighFly -= OnEndHighFly;
                playerController.OnDrinkStart -= OnDrinkStart;
                playerController.OnDrinkEnd -= OnDrinkEnd;
            }

            //player actions
            if (playerActions)
            {
                playerActions.OnPlayJumpSound -= PlayJumpSound;
                playerActions.OnPlayDeathSound -= PlayDeathSound;
                playerActions.OnPlayAttackSound -= PlayAttackSound;
                playerActions.OnPlayInvincibilitySound -= PlayInvincibilitySound;
                playerActions.OnApplyMagicDamage -= OnApplyMagicDamage;
                playerActions.OnWalkStep -= OnWalkStep;
                playerActions.OnRunStep -= OnRunStep;
                playerActions.OnWalkBeforeStep -= OnWalkBeforeStep;
                playerActions.OnRunBeforeStep -= OnRunBeforeStep;
                playerActions.OnPlayEatSound -= OnPlayEatSound;
                playerActions.OnStopEatSound -= OnStopEatSound;
                playerActions.OnPlayDrinkSound -= OnPlayDrinkSound;
                playerActions.OnStopDrinkSound -= OnStopDrinkSound;
                playerActions.OnPlaySwimSound -= OnPlaySwimSound;
                playerActions.OnStopSwimSound -= OnStopSwimSound;
            }

            //sound player
            if (soundPlayer)
                soundPlayer.OnPlayRandomSound -= OnPlayRandomSound;

            //actions
            OnShowDrinkButton = null;
            OnShowEatButton = null;

            OnUpdateHealth = null;
        }

        /// <summary>
        /// The first matching tag wins, and other tags, including lava and log, do nothing here.
        /// Each branch fetches its component without a check, so an object with one of these tags
        /// must carry the matching component.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.CompareTag(eatEnemyTag))
            {
                EnemyController enemy = other.gameObject.GetComponent<EnemyController>();
                ShowEatButton(enemy);
            }
            else if (other.transform.CompareTag(eatFoodTag))
            {
                EatingItem item = other.gameObject.GetComponent<EatingItem>();
                ShowEatButton(item);
            }
            else if (other.transform.CompareTag(weaponTag))
            {
                other.gameObject.GetComponent<Weapon>().PickUp();
            }
            else if (other.transform.CompareTag(collectableTag))
            {
                other.gameObject.GetComponent<Collectable>().PickUp();
            }
            else if (other.transform.CompareTag(tamedAnimalAreaTag))
            {
                // The area is a child collider, and TamedAnimal lives on its parent, as in the
                // ride branch below.
                other.transform.parent.gameObject.GetComponent<TamedAnimal>().ShowMushroomMessage();
            }
            else if (other.transform.CompareTag(tamedAnimalRideAreaTag))
            {
                other.transform.parent.gameObject.GetComponent<TamedAnimal>().AskForRide();
            }
            else if (other.transform.CompareTag(collectableMagicItemTag))
            {
                other.GetComponent<CollectableMagicItem>().Collect();
            }
            else if (other.transform.CompareTag(bonFireTag))
            {
                other.GetComponent<Bonfire>().LightUp();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Leaving either kind of eatable hides the button and clears both pending targets
            // together.
            if (other.transform.CompareTag(eatEnemyTag) || other.transform.CompareTag(eatFoodTag))
            {
                HideEatButton();
            }
        }

        /// <summary>
        /// Mate and log respond to solid collisions rather than to triggers.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            //check if mate is complete
            if (collision.gameObject.CompareTag(mateTag))
            {
                Mate mate = collision.gameObject.GetComponent<Mate>();
                // Activate runs only when MateFound accepts this player's transform.
                bool found = mate.MateFound(transform);

                if (found)
                    mate.Activate(transform);
            }
            //touch log
            else if (collision.gameObject.CompareTag(logTag))
            {
                Log log = collision.gameObject.GetComponent<Log>();
                log.Touch();
            }
        }

        private void OnCollisionStay(Collision collision)
        {
            // This fires on every physics step in contact with lava, so damage is 1 per step: with
            // Unity's default 0.02 s fixed step that is about 50 per second. Damage is routed
            // through PlayerController, and NetworkInstanceId.Invalid passes no attacking player.
            if (collision.transform.CompareTag(lavaTag))
            {
                GetComponent<PlayerController>().ApplyDamage(1, NetworkInstanceId.Invalid);
                playerActions.ShowSmokeEffect();
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (collision.transform.CompareTag(lavaTag))
            {
                // The smoke shown during lava contact is hidden when contact ends.
                playerActions.HideSmokeEffect();
            }
        }

        /// <summary>
        /// Both overloads raise the show event and store only their own kind of target; the other
        /// kind is left as it was.
        /// </summary>
        private void ShowEatButton(EnemyController enemy)
        {
            if (OnShowEatButton != null)
                OnShowEatButton.Invoke(true);

            enemyToEat = enemy;
        }

        private void ShowEatButton(EatingItem item)
        {
            if (OnShowEatButton != null)
                OnShowEatButton.Invoke(true);

            itemToEat = item;
        }

        private void HideEatButton()
        {
            if (OnShowEatButton != null)
                OnShowEatButton.Invoke(false);

            enemyToEat = null;
            itemToEat = null;
        }

        /// <summary>
        /// Colliders without an EnemyController are skipped. An enemy with several colliders in the
        /// array takes the damage once per collider.
        /// </summary>
        private void ApplyDamageToEnemies(Collider[] hitColliders, int damageToApply)
        {
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (hitColliders[i].gameObject.GetComponent<EnemyController>())
                    {
                        EnemyController controller = hitColliders[i].gameObject.GetComponent<EnemyController>();
                        controller.ApplyDamage(damageToApply);
                    }
                }
            }
        }

        //event handlers
        private void OnMove(Vector2 moveVec)
        {
            playerActions.Move(moveVec);
        }

        private void OnAttack()
        {
            // PlayerActions.Attack returns the colliders hit; they take the damageValue stored by
            // Init.
            Collider[] hitColliders = playerActions.Attack();
            ApplyDamageToEnemies(hitColliders, damageValue);
        }

        /// <summary>
        /// Magic damage arrives with its own amount from PlayerActions instead of damageValue.
        /// </summary>
        private void OnApplyMagicDamage(Collider[] hitColliders, int magicDamage)
        {
            ApplyDamageToEnemies(hitColliders, magicDamage);
        }

        private void OnJump()
        {
            playerActions.Jump();
        }

        private bool SetFastRun(bool isRunningFast)
        {
            // The bool from PlayerActions is returned to whoever raised PlayerController's event.
            return playerActions.SetFastRun(isRunningFast);
        }

        private bool SetDrink(bool canDrink)
        {
            return playerActions.SetDrink(canDrink);
        }

        private void OnEatStart()
        {
            playerActions.StartEat();
        }

        //post 3.0
        private void OnEatEnd(bool isEaten)
        {
            // The eat animation ends either way. Only a successful eat consumes a target, enemy
            // before item, and clears it, so the next eat needs a new trigger entry.
            playerActions.EndEat();

            if (isEaten)
            {
                if (enemyToEat != null)
                {
                    enemyToEat.Eaten();
                    enemyToEat = null;
                }
                else if (itemToEat != null)
                {
                    itemToEat.Eaten();
                    itemToEat = null;
                }
            }
        }

        private void OnDrinkStart()
        {
            playerActions.StartDrink();
        }

        private void OnDrinkEnd()
        {
            playerActions.EndDrink();
        }

        private void OnDeath()
        {
            playerActions.Die();
        }

        private void OnApplyMagic(MagicType magicType, float damage)
        {
            playerActions.ApplyMagic(magicType, damage);
        }

        private bool OnApplyDamage(int damage, NetworkInstanceId attackingPlayerId)
        {
            // While invincible, the hit is ignored, nothing is raised and false is returned.
            // Otherwise true means this hit ended the player: health 3 and damage 5 give -2, which
            // is clamped to 0, so isDead is true and OnUpdateHealth receives 5.
            if (playerActions.IsInvincible == false)
            {
                myHealth -= damage;
                bool isDead = false;

                if (myHealth <= 0)
                {
                    myHealth = 0;
                    isDead = true;
                }

                if (OnUpdateHealth != null)
                    OnUpdateHealth.Invoke(damage);

                playerActions.ApplyDamage(isDead);

                return isDead;
            }

            return false;
        }

        private void OnLookAt(Transform targetTransform)
        {
            playerActions.LookAt(targetTransform);
        }

        private void OnStopLookAt()
        {
            playerActions.StopLookAt();
        }

        private void OnPort(Vector3 pos)
        {
            // Teleport has two phases: PlayerActions.Port starts it and the target is kept, then
            // OnPortComplete moves the transform there.
            playerActions.Port(pos);

            portPos = pos;
        }

        private void OnPortComplete()
        {
            // Without a prior OnPort, portPos is still Vector3.zero.
            transform.position = portPos;
        }

        private void OnIncreaseHealth(float health)
        {
            // The cast truncates toward zero, so 2.9 adds 2 and -0.5 adds 0.
            myHealth += (int)health;
        }

        private void OnUnlockWeapon()
        {
            playerActions.UnlockWeapon();
        }

        private void OnPlayRandomSound()
        {
            // Each idle sound from the sound player also shows the idle visual effect.
            playerActions.ShowIdleEffect();
        }

        private void OnLaunchMushroom()
        {
            playerActions.LaunchMushroom();
        }

        private void OnStartHighFly()
        {
            playerActions.StartHighFly();
        }

        private void OnEndHighFly()
        {
            playerActions.EndHighFly();
        }

        //post 3.4
        private void OnPlaySwimSound()
        {
            soundPlayer.PlaySwimSound();
        }

        private void OnStopSwimSound()
        {
            soundPlayer.StopSwimSound();
        }

        //init
        private void Init(int damageValue, int health, bool showWeapon)
        {
            // Unsubscribing first limits Init to one run per subscription. PlayerActions is added
            // here, so the handlers that use playerActions or soundPlayer depend on OnInit having
            // fired.
            playerController.OnInit -= Init;

            //add player actions
            playerActions = gameObject.AddComponent<PlayerActions>();
            // The ground and enemy layers and the sfx volume come from the shared GameController.
            playerActions.Init(GameController.SharedController().groundLayer, GameController.SharedController().enemyLayer, GameController.SharedController().GetSfxVolume(), true, showWeapon);

            //init sound player
            soundPlayer = GetComponent<PlayerSoundPlayer>();
            // PlayerSoundPlayer must already be on this object; its Init reads clips from the
            // model details in children.
            soundPlayer.Init(GameController.SharedController().GetSfxVolume());
            soundPlayer.OnPlayRandomSound += OnPlayRandomSound;

            // These subscriptions mirror the removals in OnDestroy, so adding an event here needs
            // a matching removal there.
            playerActions.OnPlayJumpSound += PlayJumpSound;
            playerActions.OnPlayDeathSound += PlayDeathSound;
            playerActions.OnPlayAttackSound += PlayAttackSound;
            playerActions.OnPlayInvincibilitySound += PlayInvincibilitySound;
            playerActions.OnApplyMagicDamage += OnApplyMagicDamage;
            playerActions.OnWalkStep += OnWalkStep;
            playerActions.OnRunStep += OnRunStep;
            playerActions.OnWalkBeforeStep += OnWalkBeforeStep;
            playerActions.OnRunBeforeStep += OnRunBeforeStep;
            playerActions.OnPlayEatSound += OnPlayEatSound;
            playerActions.OnStopEatSound += OnStopEatSound;
            playerActions.OnPlayDrinkSound += OnPlayDrinkSound;
            playerActions.OnStopDrinkSound += OnStopDrinkSound;
            playerActions.OnPlaySwimSound += OnPlaySwimSound;
            playerActions.OnStopSwimSound += OnStopSwimSound;

            this.damageValue = damageValue;
            this.myHealth = health;

            // The lambda reads OnShowDrinkButton at call time, so listeners added after Init are
            // still reached. Plain assignment replaces any handler already on PlayerActions.
            playerActions.OnShowDrinkButton = (bool show) =>
            {
                if (OnShowDrinkButton != null)
                    OnShowDrinkButton.Invoke(show);
            };
        }

        private void InitMovement()
        {
            // Runs once, like Init, and sets up movement input independently of OnInit.
            playerController.OnInitMovement -= InitMovement;

            //add player input controller
            PlayerInputController inputController = gameObject.AddComponent<PlayerInputController>();
            // Joystick input reaches OnMove, which passes the vector to PlayerActions.Move.
            inputController.Init(GameController.SharedController().joystick, OnMove);
        }

        //play sounds
        private void PlayInvincibilitySound()
        {
            soundPlayer.PlayInvincibilitySound();
        }

        private void PlayAttackSound()
        {
            soundPlayer.PlayAttackSound();
        }

        private void PlayJumpSound()
        {
            soundPlayer.PlayJumpSound();
        }

        private void PlayDeathSound()
        {
            soundPlayer.PlayDeathSound();
        }

        private void OnWalkStep(bool isOnWater)
        {
            // Step sounds are skipped on water; swimming has its own sound events.
            if (!isOnWater)
                soundPlayer.PlayWalkStepSound();
        }

        private void OnRunStep(bool isOnWater)
        {
            if (!isOnWater)
                soundPlayer.PlayRunStepSound();
        }

        private void OnWalkBeforeStep(bool isOnWater)
        {
            if (!isOnWater)
                soundPlayer.PlayWalkStepBeforeSound();
        }

        private void OnRunBeforeStep(bool isOnWater)
        {
            if (!isOnWater)
                soundPlayer.PlayRunStepBeforeSound();
        }

        private void OnPlayEatSound()
        {
            soundPlayer.PlayEatSound();
        }

        private void OnStopEatSound()
        {
            soundPlayer.StopEatSound();
        }

        private void OnPlayDrinkSound()
        {
            soundPlayer.PlayDrinkSound();
        }

        private void OnStopDrinkSound()
        {
            soundPlayer.StopDrinkSound();
        }

        /// <summary>
        /// This method registers all the player local controller events to the concerned player controller events.
        /// </summary>
        public void RegisterControllerEvents()
        {
            // Nothing subscribes automatically, so this must be called before PlayerController
            // raises OnInit. A second call would add every handler again, so each event would run
            // its handler twice.
            playerController = GetComponent<PlayerController>();

            playerController.OnInit += Init;
            playerController.OnInitMovement += InitMovement;
            playerController.OnAttack += OnAttack;
            playerController.OnJump += OnJump;
            playerController.OnSetFastRun += SetFastRun;
            playerController.OnSetDrink += SetDrink;
            playerController.OnEatStart += OnEatStart;
            playerController.OnEatEnd += OnEatEnd;
            playerController.OnDeath += OnDeath;
            playerController.OnApplyMagic += OnApplyMagic;
            playerController.OnApplyDamage += OnApplyDamage;
            playerController.OnLookAt += OnLookAt;
            playerController.OnStopLookAt += OnStopLookAt;
            playerController.OnPort += OnPort;
            playerController.OnPortComplete += OnPortComplete;
            playerController.OnIncreaseHealth += OnIncreaseHealth;
            playerController.OnUnlockWeapon += OnUnlockWeapon;
            playerController.OnLaunchMushroom += OnLaunchMushroom;
            playerController.OnStartHighFly += OnStartHighFly;
            playerController.OnEndHighFly += OnEndHighFly;
            playerController.OnDrinkStart += OnDrinkStart;
            playerController.OnDrinkEnd += OnDrinkEnd;
        }
    }
}
