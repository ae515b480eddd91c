/*
 * Drives a player character in Unity through a small state machine held in myState, turning input
 * into movement, animation, model height, attacks, magic and effects. Init must run first: it
 * caches the transform, rigidbody and collider, calls InitModelItems to copy settings from a child
 * PlayerModelDetails and subscribe to its AnimatorEvents, then reads prefabs and effects from a
 * child PlayerActionDetails. Callers then drive it through Move, Jump, Attack, ApplyMagic and the
 * eat and drink methods. Update turns the state into rotation, model height and animator speeds,
 * while FixedUpdate sets rigidbody velocity. Attacks and throws finish through animator events
 * that are subscribed per action and removed when they fire.
 */
using UnityEngine;
using System;

namespace IXTADOR.Player
{
	public class PlayerActions : MonoBehaviour 
	{
		/// <summary>
		/// Raised with true when the player touches a Water-tagged collider and with false on
		/// Terrain; cleared in OnDestroy.
		/// </summary>
		public Action<bool> OnShowDrinkButton;
		public Action OnPlayInvincibilitySound;
		public Action OnPlayJumpSound;
		public Action OnPlayDeathSound;
		public Action OnPlayAttackSound;
		/// <summary>
		/// Step actions receive isOnWater and are raised from the AnimatorEvents step callbacks
		/// subscribed in InitModelItems.
		/// </summary>
		public Action<bool> OnWalkStep, OnRunStep;
		public Action<bool> OnWalkBeforeStep, OnRunBeforeStep;
		public Action OnPlayEatSound;
		public Action OnStopEatSound;
		public Action OnPlayDrinkSound;
		public Action OnStopDrinkSound;
		public Action OnPlaySwimSound;
		public Action OnStopSwimSound;
		/// <summary>
		/// Receives the colliders hit by an electricity overlap sphere or a magic ball, plus the
		/// stored damage truncated to int.
		/// </summary>
		public Action<Collider[], int> OnApplyMagicDamage;

		/// <summary>
		/// Nothing moves myState out of kDie: every method that assigns a state first checks for
		/// kDie or requires another state.
		/// </summary>
		private enum PlayerState
		{
			kNone,
			kIdle,
			kWalk,
			kRun,
			kAttack,
			kGetHit,
			kDie,
			kJump,
			kDrinking,
			kEating
		}

		private Transform myTransform;
		private Rigidbody myRigidbody;
		private CapsuleCollider myCollider;
		private AnimatorEvents animatorEvents;
		private ActionEffectHandler effectsHandler;
		private Animator myAnimator; // animator of model
		private GameObject myModel;
		private PlayerState myState;
		/// <summary>
		/// x is the turn input, used as the yaw rate and as animator SpeedX; y is the forward
		/// speed, doubled by Move during fast run.
		/// </summary>
		private Vector2 movingVec;
		/// <summary>
		/// Local Y that the model eases toward each frame when canChangeModelPos is set; chosen by
		/// SetGroundedPos, SetFlyingPos, SetAttackingPos or ModelYPos.
		/// </summary>
		private float targetModelYPos;
		private float swimmingYPos;
		private float groundedModelYPos;
		private float flyingModelYPos;
		private float attackModelYPos;
		/// <summary>
		/// Target local Y of the player transform itself during high fly, captured in StartHighFly.
		/// </summary>
		private float highFlyingYPos;
		private float targetModelHighFlyYPos;
		private float attackRadius;
		private float sfxVolume;
		private bool isControllable;
		private bool isHighFlying;
		private bool isFastRun;
		private bool isDrinking;
		/// <summary>
		/// Set by StartHighFly and cleared only by a collision that arrives after EndHighFly.
		/// </summary>
		private bool isInAir;
		private bool isOnWater;
		private bool canSwim;
		private bool canFly;
		private bool canChangeModelPos;
		private bool canFlyOnWalk;
		private bool canHighFly;
		/// <summary>
		/// Toggled on each Attack, so the two attack triggers alternate.
		/// </summary>
		private bool isSecondAttack;
		private bool isInvincible;
		private bool canShowWaterTrail;
		private bool canChangeTransformOnDeath;
		private LayerMask terrainLayer;
		private LayerMask enemyLayer;
		private MagicBall fireBallPrefab;
		private MagicBall iceBallPrefab;
		private Propeller electricityPrefab;
		private Projectile mushroomPrefab;
		private Material invincibleMat;
		/// <summary>
		/// Original materials, captured once on the first invincibility so that later calls never
		/// capture the invincible material instead.
		/// </summary>
		private Material[] myMats;
		private float invincibleTime;
		private float magicDamageValue;
		private MagicType currentMagicType;
		private SkinnedMeshRenderer[] myRenderers;
		private Transform throwTransform;
		private Transform lookingAtTransform;
		private GameObject waterSpellEffect;
		private GameObject waterSplashEffect;
		private GameObject waterTrailEffect;
		private GameObject[] turboWaterTrailEffect;
		private GameObject idleEffect;
		private GameObject attackEffect;
		private GameObject smokeEffect;
		private GameObject weapon;
		/// <summary>
		/// Local Z of the water spell effect as authored, recorded in Init so Port can restore it
		/// after a game-start play that used Z 0.
		/// </summary>
		private float waterSpellZPos;
		private Vector3 modelDeathLocalPos;
		private Vector3 modelDeathLocalAngles;

		private const string idleAnimKey = "Idle";
		private const string startAnimKey = "Start";
		private const string speedXAnimKey = "SpeedX";
		private const string speedYAnimKey = "SpeedY";
		private const string attackAnimKey = "Attack";
		private const string dieAnimKey = "Death";
		private const string getHitAnimKey = "GotHit";
		private const string inAirAnimKey = "InAir";
		private const string jumpAnimKey = "Jump";
		private const string eatAnimKey = "Eat";
		private const string howlAnimKey = "Howl";
		private const string attack2AnimKey = "Attack2";
		private const string isInWaterAnimKey = "IsInWater";
		private const string isDeadAnimKey = "IsDead";
		private const string deadAnimKey = "Dead";

		/// <summary>
		/// Clears only the drink-button and magic-damage listeners; the other Action fields keep
		/// their subscribers. The step unsubscriptions mirror the ones made in InitModelItems.
		/// </summary>
		private void OnDestroy()
		{
			OnShowDrinkButton = null;
			OnApplyMagicDamage = null;

			animatorEvents.OnWalkStep -= OnWalkStepTrigger;
			animatorEvents.OnRunStep -= OnRunStepTrigger;
			animatorEvents.OnWalkBeforeStep -= OnWalkBeforeStepTrigger;
			animatorEvents.OnRunBeforeStep -= OnRunBeforeStepTrigger;

			if(effectsHandler)
			{
				effectsHandler.DisableEffects();
			}
		}

		private void Update()
		{
			if(myState == PlayerState.kRun || myState == PlayerState.kWalk)
			{
				if(isControllable)
				{
					// Rotate takes degrees for this frame, so the yaw rate is movingVec.x * 2
					// degrees per second; for example x = 45 turns 90 degrees per second.
					myTransform.Rotate(0, movingVec.x * Time.deltaTime * 2, 0);
				}
				
				if(myState == PlayerState.kRun)
				{
					if(isHighFlying)
					{
						float posYToReach = highFlyingYPos;
						
						// Lerp with a factor of deltaTime closes a fraction of the remaining gap
						// each frame, about 1.7% at 60 fps, so the height eases toward
						// highFlyingYPos without a fixed arrival time.
						myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(myTransform.localPosition.x, posYToReach, myTransform.localPosition.z), Time.deltaTime);
					}
				}
			}

			// look
			if(isControllable)
			{
				// Look runs before RotateOnSlope, which then sets pitch and roll from the ground
				// or levels them.
				Look();

				RotateOnSlope();
			}

			// change model pos
			if(canChangeModelPos)
			{
				if(myModel)
				{
					if(myState == PlayerState.kDie && canChangeTransformOnDeath)
					{
						// Vector3.Lerp on Euler angles blends each component separately, so a
						// change from 350 to 10 degrees sweeps through 180 rather than through 0.
						myModel.transform.localPosition = Vector3.Lerp(myModel.transform.localPosition, modelDeathLocalPos, Time.deltaTime * 10);
						myModel.transform.localEulerAngles = Vector3.Lerp(myModel.transform.localEulerAngles, modelDeathLocalAngles, Time.deltaTime * 10);
					}
					else
					{
						// Only Y changes; a factor of 10 * deltaTime closes about a sixth of the
						// gap per frame at 60 fps.
						myModel.transform.localPosition = Vector3.Lerp(myModel.transform.localPosition, new Vector3(myModel.transform.localPosition.x, targetModelYPos, myModel.transform.localPosition.z), Time.deltaTime * 10);
					}
				}
			}
				
			// movement
			if(myState != PlayerState.kDie && isControllable && myAnimator && !isInAir)
			{
				// Animator speeds are written only while alive, controllable and on the ground.
				myAnimator.SetFloat(speedYAnimKey, movingVec.y);
				myAnimator.SetFloat(speedXAnimKey, movingVec.x);

				// Idle needs both components in [0, 1): (0.5, 0.2) becomes idle, while (-0.3, 0)
				// or (0, 1) does not. Only myState changes here, with no idle trigger, and a jump
				// is left alone until it lands.
				if(movingVec.y < 1 && movingVec.x < 1 && movingVec.y >= 0 && movingVec.x >= 0 && myState != PlayerState.kJump)
				{
					myState = PlayerState.kIdle;
				}	
			}
		}

		private void FixedUpdate()
		{
			// Velocity is set in the physics step so it stays in step with the rigidbody.
			DoPhysicsCalculations();
		}

		private void OnCollisionEnter(Collision other)
		{
			// Any collision ends a jump, since the jump state holds until contact.
			if(myState == PlayerState.kJump)
			{
				BecomeIdle();
			}

			// After EndHighFly clears isHighFlying, the next contact ends the air phase and stops
			// the upward force applied in DoPhysicsCalculations.
			if(isInAir && !isHighFlying && canHighFly)
			{
				isInAir = false;
				BecomeIdle();
			}

			// Colliders with other tags leave isOnWater unchanged.
			if(other.transform.CompareTag("Terrain") || other.transform.CompareTag("Water"))
			{
				if(other.transform.CompareTag("Water"))
				{
					isOnWater = true;

					if(OnShowDrinkButton != null)
					{
						OnShowDrinkButton(true);
					}

					ShowWaterSplashEffect();
				}
				else
				{
					isOnWater = false;

					CheckToStopSwimSound();

					if(OnShowDrinkButton != null)
					{
						OnShowDrinkButton(false);
					}
				}
			}
		}

		// PRIVATE
		private void DoPhysicsCalculations()
		{
			// During walk or run, horizontal velocity becomes forward * movingVec.y units per
			// second while vertical velocity is kept so gravity and jumps still act; for example y
			// = 6 moves 6 units per second.
			if(isControllable)
			{
				if(myState == PlayerState.kWalk || myState == PlayerState.kRun)
				{
					Vector3 foward = transform.TransformDirection(Vector3.forward);
					Vector3 moveV = foward * movingVec.y;
					moveV.y = myRigidbody.velocity.y;
					myRigidbody.velocity = moveV;
				}

				if(!isHighFlying && isInAir && canHighFly)
				{
					// Continuous 300-unit upward force on every physics step from EndHighFly until
					// the next collision; while high flying, Y is frozen, so it is skipped.
					myRigidbody.AddForce(Vector3.up * 300);
				}
			}
		}

		private void Look()
		{
			// Only idle, hit and attack states face the target, so walking and running keep
			// steering control.
			if(myState == PlayerState.kIdle || myState == PlayerState.kGetHit || myState == PlayerState.kAttack)
			{
				if(lookingAtTransform != null)
				{
					float distance = Vector3.Distance(lookingAtTransform.position, myTransform.position);

					// Targets 20 units or more away are ignored; only yaw follows the target, and
					// pitch and roll are kept.
					if(distance < 20)
					{
						Quaternion toRotation = Quaternion.LookRotation(lookingAtTransform.position - myTransform.position);
						Vector3 eulers = myTransform.eulerAngles;
						toRotation.eulerAngles = new Vector3(eulers.x, toRotation.eulerAngles.y, myTransform.eulerAngles.z);
						myTransform.rotation = Quaternion.Slerp(myTransform.rotation, toRotation, Time.deltaTime * 5);
					}
				}
			}
		}
			
		private void RotateOnSlope()
		{
			RaycastHit hit;
			Bounds bounds= myCollider.bounds;
			Ray ray = new Ray(bounds.center, Vector3.down);

			// The ray reaches twice the half-height below the collider centre, so it finds ground
			// about one full body height down, and only on terrainLayer.
			if(Physics.Raycast(ray, out hit, myCollider.bounds.extents.y * 2, terrainLayer))
			{
				if(hit.transform.tag.Equals("Terrain"))
				{
					// Tilts the current rotation so its up vector matches the ground normal,
					// blended at 2 * deltaTime per frame.
					Quaternion toRotation = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
					Vector3 eulers = toRotation.eulerAngles;
					toRotation.eulerAngles = new Vector3(eulers.x, toRotation.eulerAngles.y, toRotation.eulerAngles.z);
					myTransform.rotation = Quaternion.Lerp(myTransform.rotation, toRotation, Time.deltaTime * 2);	
				}
				else
				{
					// A hit without the Terrain tag, or no hit at all, levels the body to its yaw
					// only.
					myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
				}
			}
			else
			{
				myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
			}
		}

		private void Walk()
		{
			if(myState != PlayerState.kDie)
			{
				// In the air the InAir trigger fires and the state is left unchanged.
				if(isInAir)
				{
					myAnimator.SetTrigger(inAirAnimKey);
				}
				else
				{
					myState = PlayerState.kWalk;
				}

				// Models that fly on walk rise to flying height; others go to ground or swim
				// height.
				if(canFlyOnWalk)
				{
					SetFlyingPos();
				}
				else
				{
					SetGroundedPos();
				}

				ShowWaterTrailEffect(true);

				if(isOnWater)
				{
					CheckToPlaySwimSound();
				}
			}
		}

		private void Run()
		{
			if(myState != PlayerState.kDie)
			{
				// Swimmers on water stay in kWalk, so the height block below is skipped and
				// targetModelYPos keeps its last value.
				if(isOnWater && canSwim)
				{
					myState = PlayerState.kWalk;
				}
				else
				{
					myState = PlayerState.kRun;
				}

				if(myState == PlayerState.kRun)
				{
					if(canFly)
					{
						// Flying models rise only while moving forward; turning on the spot or
						// reversing keeps them grounded.
						if(movingVec.y > 0)
						{
							SetFlyingPos();
						}
						else
						{
							SetGroundedPos();
						}
					}
					else
					{
						SetGroundedPos();
					}
				}

				ShowWaterTrailEffect(true);

				if(isOnWater)
				{
					CheckToPlaySwimSound();
				}
			}
		}

		private void BecomeIdle()
		{
			// Always ends in kIdle at ground or swim height unless dead; the trigger depends on
			// whether the player is airborne.
			if(myState != PlayerState.kDie)
			{
				if(isInAir)
				{
					myAnimator.SetTrigger(inAirAnimKey);
				}
				else
				{
					myAnimator.SetTrigger(idleAnimKey);
				}
				
				myState = PlayerState.kIdle;
				SetGroundedPos();

				if(isOnWater)
				{
					CheckToStopSwimSound();
				}
			}	
		}

		private void SetGroundedPos(bool isForcedGround = false)
		{
			// Does nothing unless the model can fly, swim or change height, or the height is
			// forced. Swim height is used only on water for swimmers when not forced.
			if(canFly || canChangeModelPos || canSwim || isForcedGround)
			{
				if(isOnWater  && !isForcedGround && canSwim)
				{
					targetModelYPos = swimmingYPos;
				}
				else
				{
					targetModelYPos = groundedModelYPos;
				}
			}	
		}

		private void SetFlyingPos()
		{
			if(canFly)
			{
				targetModelYPos = flyingModelYPos;
			}
		}

		private void SetAttackingPos()
		{
			if(canFly)
			{
				targetModelYPos = attackModelYPos;
			}
		}

		/// <summary>
		/// Unsubscribes itself first so one completion event ends exactly one attack.
		/// </summary>
		private void OnAttackComplete()
		{
			animatorEvents.OnAttackComplete -= OnAttackComplete;
			BecomeIdle();
		}

		private void ApplyInvincibility()
		{
			PlayInvincibilitySound();

			// keep the normal mats
			if(myMats == null || myMats.Length == 0)
			{
				myMats = new Material[myRenderers.Length];

				for(int i = 0; i < myRenderers.Length; i ++)
				{
					myMats[i] = myRenderers[i].material;
				}
			}

			// set the invincible mat
			for(int i = 0; i < myRenderers.Length; i ++)
			{
				myRenderers[i].material = invincibleMat;
			}

			isInvincible = true;
			// Restarts the timer: a second pickup 3 s into a 5 s invincibility ends it at 8 s.
			// Invoke finds the method by this name string.
			CancelInvoke("TurnOffInvincibility");
			Invoke("TurnOffInvincibility", invincibleTime);
		}

		/// <summary>
		/// Restores materials by index, so it relies on myRenderers keeping the order it had when
		/// myMats was captured.
		/// </summary>
		private void TurnOffInvincibility()
		{
			isInvincible = false;

			// set the normal mat
			for(int i = 0; i < myRenderers.Length; i ++)
			{
				myRenderers[i].material = myMats[i];
			}
		}

		/// <summary>
		/// Stores the magic type and damage for ApplyThrowEffect, which runs when the animator
		/// raises OnThrow.
		/// </summary>
		private void ApplyThrowingItem(MagicType magicType, float damageValue)
		{
			if(myState != PlayerState.kDie)
			{
				myState = PlayerState.kAttack;
				this.currentMagicType = magicType;
				this.magicDamageValue = damageValue;
				myAnimator.SetFloat(speedYAnimKey, 0);
				myAnimator.SetFloat(speedXAnimKey, 0);
				myAnimator.SetTrigger(attackAnimKey);
				SetAttackingPos();

				myRigidbody.velocity /= 2f; // slow down player when attacking

				animatorEvents.OnThrow += ApplyThrowEffect;
			}
		}

		private void CheckToPlaySwimSound()
		{
			if(OnPlaySwimSound != null && OnPlaySwimSound != null)
			{
				OnPlaySwimSound();
			}
		}

		private void CheckToStopSwimSound()
		{
			if(OnStopSwimSound != null)
			{
				OnStopSwimSound();
			}
		}

		/// <summary>
		/// One-shot OnThrow handler: spawns the mushroom at throwTransform, throws it with force
		/// 1000, then waits for OnAttackComplete.
		/// </summary>
		private void OnLaunchMushroom()
		{
			animatorEvents.OnThrow -= OnLaunchMushroom;

			Projectile mushroomInst = Instantiate(mushroomPrefab) as Projectile;
			mushroomInst.transform.SetParent(throwTransform);
			mushroomInst.transform.localPosition = Vector3.zero;
			mushroomInst.Throw(myTransform, 1000);

			if(mushroomInst.GetComponent<AudioSource>())
			{
				mushroomInst.GetComponent<AudioSource>().volume = this.sfxVolume;
			}

			animatorEvents.OnAttackComplete += OnAttackComplete;
		}

		private void ApplyThrowEffect()
		{
			animatorEvents.OnThrow -= ApplyThrowEffect;

			// Electricity damages at once, in a sphere three times the melee radius around this
			// collider; for example attackRadius 2 hits within 6 units.
			if(currentMagicType == MagicType.kElectricity)
			{
				Propeller elecInst = Instantiate(electricityPrefab, throwTransform.position, Quaternion.identity) as Propeller;
				elecInst.Init(myTransform);

				Collider[] hitColliders = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, (attackRadius * 3), enemyLayer.value);

				if(OnApplyMagicDamage != null)
				{
					OnApplyMagicDamage(hitColliders, (int)magicDamageValue);
				}

				if(elecInst.GetComponent<AudioSource>())
				{
					elecInst.GetComponent<AudioSource>().volume = this.sfxVolume;
				}
			}
			else
			{
				// Any type other than electricity or ice uses the fire ball.
				MagicBall selectedMagicBallPrefab = fireBallPrefab;

				if(currentMagicType == MagicType.kIceBall)
				{
					selectedMagicBallPrefab = iceBallPrefab;
				}

				MagicBall magicBallInst = Instantiate(selectedMagicBallPrefab) as MagicBall;
				magicBallInst.transform.SetParent(throwTransform);
				magicBallInst.transform.localPosition = Vector3.zero;

				// Damage is reported when the ball hits. The forwarded value is magicDamageValue
				// as read at that moment, not the damage argument.
				magicBallInst.onApplyDamage = (Collider[] hitColliders, int damage) => {

					if(OnApplyMagicDamage != null)
					{
						OnApplyMagicDamage(hitColliders, (int)magicDamageValue);
					}
				};

				magicBallInst.Throw(transform, (int)magicDamageValue, attackRadius, enemyLayer, 1000);

				if(magicBallInst.GetComponent<AudioSource>())
				{
					magicBallInst.GetComponent<AudioSource>().volume = this.sfxVolume;
				}
			}

			animatorEvents.OnAttackComplete += OnAttackComplete;
		}

		private void PlayInvincibilitySound()
		{
			if(OnPlayInvincibilitySound != null)
			{
				OnPlayInvincibilitySound();
			}
		}

		private void PlayAttackSound()
		{
			if(OnPlayAttackSound != null)
			{
				OnPlayAttackSound();
			}
		}

		private void PlayJumpSound()
		{
			if(OnPlayJumpSound != null)
			{
				OnPlayJumpSound();
			}
		}

		private void PlayDeathSound()
		{
			if(OnPlayDeathSound != null)
			{
				OnPlayDeathSound();
			}
		}

		private void ShowWaterSplashEffect()
		{
			if(waterSplashEffect && isControllable)
			{
				// Turning the object off before on restarts the effect if it is already playing.
				if(waterSplashEffect.activeSelf)
				{
					waterSplashEffect.SetActive(false);
				}

				waterSplashEffect.SetActive(true);
			}
		}

		private void ShowWaterTrailEffect(bool show)
		{
			if(waterTrailEffect && isControllable)
			{
				// The trail shows only on water and when the model allows trails, whatever show
				// is.
				waterTrailEffect.SetActive(show && isOnWater && canShowWaterTrail);
			}
		}

		private void ShowTurboWaterTrailEffect(bool show)
		{
			// Reads Length without a null check, so Init must have set the array.
			if(turboWaterTrailEffect.Length > 0 && isControllable)
			{
				for(int i = 0; i < turboWaterTrailEffect.Length; i ++)
				{
					turboWaterTrailEffect[i].gameObject.SetActive(show && isOnWater && canShowWaterTrail);
				}
			}
		}

		private void ShowWaterSpellEffect(bool playingAtGameStart)
		{
			if(waterSpellEffect)
			{
				if(waterSpellEffect.activeSelf)
				{
					waterSpellEffect.SetActive(false);
				}

				// At game start the effect plays at Z 0; otherwise it uses the Z recorded in Init.
				if(playingAtGameStart)
				{
					waterSpellEffect.transform.localPosition = new Vector3(waterSpellEffect.transform.localPosition.x, waterSpellEffect.transform.localPosition.y, 0);
				}
				else
				{
					waterSpellEffect.transform.localPosition = new Vector3(waterSpellEffect.transform.localPosition.x, waterSpellEffect.transform.localPosition.y, waterSpellZPos);
				}

				waterSpellEffect.SetActive(true);
			}
		}

		private void ShowAttackEffect()
		{
			if(attackEffect)
			{
				if(attackEffect.activeSelf)
				{
					attackEffect.SetActive(false);
				}

				attackEffect.SetActive(true);
			}
		}

		/// <summary>
		/// The four step triggers forward animator step events with the current water flag.
		/// </summary>
		private void OnWalkStepTrigger()
		{
			if(OnWalkStep != null)
			{
				OnWalkStep(isOnWater);
			}
		}

		private void OnRunStepTrigger()
		{
			if(OnRunStep != null)
			{
				OnRunStep(isOnWater);
			}
		}

		private void OnWalkBeforeStepTrigger()
		{
			if(OnWalkBeforeStep != null)
			{
				OnWalkBeforeStep(isOnWater);
			}
		}

		private void OnRunBeforeStepTrigger()
		{
			if(OnRunBeforeStep != null)
			{
				OnRunBeforeStep(isOnWater);
			}
		}

		/// <summary>
		/// Clones the prefab under the parent with the prefab's local position and rotation, zero
		/// scale and the given volume, inactive; returns null for a null prefab.
		/// </summary>
		private GameObject InitEffect(GameObject effectPrefab, Transform effectsParentTransform, float sfxVolume)
		{
			if(effectPrefab != null)
			{
				GameObject effectInst = Instantiate(effectPrefab) as GameObject;
				effectInst.transform.SetParent(effectsParentTransform);
				effectInst.transform.localPosition = effectPrefab.transform.localPosition;
				effectInst.transform.localEulerAngles = effectPrefab.transform.localEulerAngles;
				effectInst.transform.localScale = Vector3.zero;

				if(effectInst.GetComponent<AudioSource>())
				{
					effectInst.GetComponent<AudioSource>().volume = sfxVolume;
				}

				effectInst.gameObject.SetActive(false);

				return effectInst;
			}

			return null;
		}

		public void InitModelItems(PlayerModelDetails modelDetails)
		{
			myModel = modelDetails.model;
			myAnimator = modelDetails.model.GetComponent<Animator>();
			myAnimator.SetTrigger(startAnimKey);
			// The flags below are copied only after this call, so its SetGroundedPos sees earlier
			// values; Init calls SetGroundedPos again once they are set.
			BecomeIdle();

			animatorEvents = myAnimator.gameObject.GetComponent<AnimatorEvents>();
			animatorEvents.OnWalkStep += OnWalkStepTrigger;
			animatorEvents.OnRunStep += OnRunStepTrigger;
			animatorEvents.OnWalkBeforeStep += OnWalkBeforeStepTrigger;
			animatorEvents.OnRunBeforeStep += OnRunBeforeStepTrigger;

			this.canSwim = modelDetails.canSwim;
			this.canFly = modelDetails.canFly;
			this.canChangeModelPos = modelDetails.canChangeModelPos;
			this.canFlyOnWalk = modelDetails.canFlyOnWalk;
			this.swimmingYPos = modelDetails.modelSwimYPos;
			this.groundedModelYPos = modelDetails.modelNormalYPos;
			this.flyingModelYPos = modelDetails.modelFlyingYPos;
			this.attackModelYPos = modelDetails.modelAttackYPos;
			this.targetModelHighFlyYPos = modelDetails.modelHighFlyingYPos;
			this.canHighFly = modelDetails.canHighFly;
			this.myRenderers = modelDetails.myRenderers;
			this.throwTransform = modelDetails.throwTransform;
			myModel.transform.localEulerAngles = Vector3.zero;
			this.weapon = modelDetails.weapon;
			this.canChangeTransformOnDeath = modelDetails.changeTransformOnDeath;
			this.modelDeathLocalPos = modelDetails.deathLocalPos;
			this.modelDeathLocalAngles = modelDetails.deathLocalAngles;

			// Sets every child SphereCollider's transform to an absolute uniform scale of
			// scaleMult rather than multiplying its current scale.
			foreach(SphereCollider col in this.GetComponentsInChildren<SphereCollider>())
			{
				col.transform.localScale = Vector3.one * modelDetails.scaleMult;
			}
		}

		public void Init(LayerMask terrainLayer, LayerMask enemyLayer, float sfxVolume, bool isControllable, bool showWeapon)
		{
			// Components are cached first because every later method uses them.
			myTransform = transform;
			myRigidbody = GetComponent<Rigidbody>();
			myCollider = GetComponent<CapsuleCollider>();

			PlayerModelDetails modelDetails = GetComponentInChildren<PlayerModelDetails>();
			InitModelItems(modelDetails);

			PlayerActionDetails actionDetails = GetComponentInChildren<PlayerActionDetails>();
			// The radius scales with the model; for example 2 * 1.5 = 3.
			attackRadius = actionDetails.attackRadius * modelDetails.scaleMult;
			this.fireBallPrefab = actionDetails.fireBallPrefab;
			this.iceBallPrefab = actionDetails.iceBallPrefab;
			this.electricityPrefab = actionDetails.electricityPrefab;
			this.invincibleMat = actionDetails.invincibleMat;
			invincibleTime = actionDetails.invincibleTime;
			this.mushroomPrefab = actionDetails.mushroomPrefab;
			this.waterSpellEffect = actionDetails.waterSpellEffect;
			this.waterSplashEffect = actionDetails.waterSplashEffect;
			this.waterTrailEffect = actionDetails.waterTrailEffect;
			this.turboWaterTrailEffect = actionDetails.turboWaterTrailEffect;

			this.isControllable = isControllable;
			this.terrainLayer = terrainLayer;
			this.enemyLayer = enemyLayer;
			this.smokeEffect = actionDetails.smokeEffect;

			SetGroundedPos();

			// weapon comes from InitModelItems, so that call must come first.
			weapon.SetActive(showWeapon);

			if(waterSpellEffect)
			{
				if(waterSpellEffect.GetComponent<AudioSource>())
				{
					waterSpellEffect.GetComponent<AudioSource>().volume = sfxVolume;
				}

				waterSpellZPos = waterSpellEffect.transform.localPosition.z;
			}

			if(waterSplashEffect)
			{
				if(waterSplashEffect.GetComponent<AudioSource>())
				{
					waterSplashEffect.GetComponent<AudioSource>().volume = sfxVolume;
				}
			}

			if(waterTrailEffect)
			{
				waterTrailEffect.transform.localPosition = new Vector3(waterTrailEffect.transform.localPosition.x, modelDetails.waterTrailEffectYPos, waterTrailEffect.transform.localPosition.z);

				TrailRenderer waterTrail = waterTrailEffect.GetComponent<TrailRenderer>();
				// Trail length in seconds scales with model size.
				waterTrail.time *= modelDetails.scaleMult;
			}

			if(turboWaterTrailEffect != null && turboWaterTrailEffect.Length > 0)
			{
				float xPos = modelDetails.turboWaterXPos;

				for(int i = 0; i < turboWaterTrailEffect.Length; i ++)
				{
					GameObject turboTrailEffect = turboWaterTrailEffect[i].gameObject;
					turboTrailEffect.transform.localPosition = new Vector3(xPos, modelDetails.waterTrailEffectYPos, modelDetails.turboWaterZPos);

					TrailRenderer waterTrail = turboTrailEffect.GetComponent<TrailRenderer>();
					waterTrail.time *= modelDetails.scaleMult;
					// Flips the X side for each trail: with turboWaterXPos 0.5 the trails sit at
					// 0.5, -0.5, 0.5 and so on.
					xPos *= -1;
				}
			}

			idleEffect = InitEffect(modelDetails.idleEffectPrefab, modelDetails.idleEffectParentTransform, sfxVolume);
			attackEffect = InitEffect(modelDetails.attackEffectPrefab, modelDetails.attackEffectParentTransform, sfxVolume);

			this.canShowWaterTrail = modelDetails.canShowWaterTrail;

			if(GetComponent<ActionEffectHandler>())
			{
				effectsHandler = GetComponent<ActionEffectHandler>();
				effectsHandler.Init(modelDetails.actionEffectsParentTransform, sfxVolume);
				effectsHandler.ResetEffects();
			}

			// Kept for projectiles spawned later by throws.
			this.sfxVolume = sfxVolume;
		}

		public void Move(Vector2 moveVec)
		{
			// Input is ignored while attacking, dead, jumping or not controllable.
			if(myState != PlayerState.kAttack && myState != PlayerState.kDie && myState != PlayerState.kJump && isControllable)
			{
				movingVec = moveVec;

				// Fast run doubles only forward speed: y = 3 becomes 6 and is classed as a run.
				float speedMult = isFastRun == true? 2 : 1;
				movingVec.y *= speedMult;

				if(myState == PlayerState.kDrinking)
				{
					SetDrink(false);
				}
				else if(myState == PlayerState.kEating)
				{
					EndEat();
				}
					
				// Zero goes idle and 0 < y < 4 walks; everything else runs, including turning on
				// the spot such as (1, 0) and any negative y.
				if(movingVec == Vector2.zero)
				{
					BecomeIdle();
				}
				else if(movingVec.y < 4 && movingVec.y > 0)
				{
					Walk();
				}
				else 
				{
					Run();
				}
			}
		}

		/// <summary>
		/// Stores the flag for the next Move; movingVec already holds the earlier doubled value.
		/// Returns true when the input is nonzero and either axis lies outside [0, 1), the inverse
		/// of Update's idle test.
		/// </summary>
		public bool SetFastRun(bool isRunningFast)
		{
			isFastRun = isRunningFast;

			ShowTurboWaterTrailEffect(isFastRun);

			if((movingVec.y >= 1 || movingVec.x >= 1 || movingVec.y < 0 || movingVec.x < 0) && movingVec != Vector2.zero)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only stores the flag and reports whether the player is idle; the state does not change.
		/// </summary>
		public bool SetDrink(bool canDrink)
		{
			isDrinking = canDrink;

			if(myState == PlayerState.kIdle)
			{
				return true;
			}

			return false;
		}

		public void StartEat()
		{
			// Eating can start only from idle.
			if(myState == PlayerState.kIdle)
			{
				myState = PlayerState.kEating;
				myAnimator.SetTrigger(eatAnimKey);

				if(OnPlayEatSound != null)
				{
					OnPlayEatSound();
				}

				CheckToStopSwimSound();
			}
		}

		public void EndEat()
		{
			// Also accepts idle, so an eat ended by Move after the state changed still stops the
			// sound.
			if(myState == PlayerState.kEating || myState == PlayerState.kIdle)
			{
				BecomeIdle();

				if(OnStopEatSound != null)
				{
					OnStopEatSound();
				}
			}
		}

		public void StartDrink()
		{
			// Drinking reuses the kEating state and eat trigger, which is what EndDrink and Move
			// check for.
			if(myState == PlayerState.kIdle)
			{
				myState = PlayerState.kEating;
				myAnimator.SetTrigger(eatAnimKey);

				if(OnPlayDrinkSound != null)
				{
					OnPlayDrinkSound();
				}

				CheckToStopSwimSound();
			}
		}

		public void EndDrink()
		{
			if(myState == PlayerState.kEating || myState == PlayerState.kIdle)
			{
				BecomeIdle();
			}

			// The sound stops even when the player has moved off while drinking.
			if(OnStopDrinkSound != null)
			{
				OnStopDrinkSound();
			}
		}

		/// <summary>
		/// Melee hits are found at once with an overlap sphere of attackRadius and returned to the
		/// caller; an empty array is returned when dead.
		/// </summary>
		public Collider[] Attack()
		{
			if(myState != PlayerState.kDie)
			{
				myState = PlayerState.kAttack;
				CheckToStopSwimSound();
				myAnimator.SetFloat(speedYAnimKey, 0);
				myAnimator.SetFloat(speedXAnimKey, 0);

				if(isSecondAttack)
				{
					myAnimator.SetTrigger(attack2AnimKey);
				}
				else
				{
					myAnimator.SetTrigger(attackAnimKey);
				}

				isSecondAttack = !isSecondAttack;
				SetAttackingPos();

				myRigidbody.velocity /= 2f; // slow down player when attacking

				Collider[] hitColliders = Physics.OverlapSphere(myCollider.bounds.center, attackRadius, enemyLayer.value);

				PlayAttackSound();
				ShowAttackEffect();

				// Zeroing input keeps Update from writing walk speeds to the animator during the
				// attack.
				movingVec = Vector2.zero;
				animatorEvents.OnAttackComplete += OnAttackComplete;

				return hitColliders;
			}

			return new Collider[0];
		}

		public void Jump()
		{
			if(myState != PlayerState.kDie)
			{
				bool canJump = false;

				CheckToStopSwimSound();


				// check to see if can jump
				RaycastHit hit;
				Bounds bounds= myCollider.bounds;
				Ray ray = new Ray(bounds.center, Vector3.down);

				// Uses the same ground probe as RotateOnSlope, but accepts Terrain or Water tags.
				if(Physics.Raycast(ray, out hit, myCollider.bounds.extents.y * 2, terrainLayer))
				{
					if(hit.transform.CompareTag("Terrain") || hit.transform.CompareTag("Water"))
					{
						canJump = true;
					}
				}

				// Jumps start only from idle, walk or run, so a second jump cannot start before
				// landing.
				if(myState == PlayerState.kIdle || myState == PlayerState.kWalk || myState == PlayerState.kRun)
				{
					if(canJump)
					{
						movingVec = Vector2.zero;
						// A 200-unit impulse; the kJump state then blocks Move until
						// OnCollisionEnter.
						myRigidbody.AddForce(Vector3.up * 200, ForceMode.Impulse);
						myAnimator.SetFloat(speedYAnimKey, 0);
						myAnimator.SetFloat(speedXAnimKey, 0);
						myAnimator.SetTrigger(jumpAnimKey);
						PlayJumpSound();

						ShowWaterTrailEffect(false);

						myState = PlayerState.kJump;
					}
				}
			}
		}

		public void Die()
		{
			if(myState != PlayerState.kDie)
			{
				// Set first so that repeated calls, and every guarded method, stop here.
				myState = PlayerState.kDie;

				CheckToStopSwimSound();

				RemoveAnimatorGenericEvents();

				myAnimator.SetFloat(speedYAnimKey, 0);
				myAnimator.SetFloat(speedXAnimKey, 0);
				myRigidbody.velocity = Vector3.zero;

				myAnimator.SetTrigger(deadAnimKey);
				myAnimator.SetBool(isDeadAnimKey, true);

				// When the handler has a death effect, it plays at the model parent and the
				// animated model is hidden.
				if(effectsHandler && effectsHandler.CanPlayDeathEffect())
				{
					effectsHandler.PlayDeathEffect(myAnimator.transform.parent);
					myAnimator.gameObject.SetActive(false);
				}

				SetGroundedPos(false);
				PlayDeathSound();

				// Freezing every axis and disabling the collider keeps the body in place and stops
				// further collisions.
				myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
				myCollider.enabled = false;

				if(GetComponentInChildren<Rider>()) {
					GetComponentInChildren<Rider>().Stop();
				}
				if(transform.Find("EnemyProvokeTrigger")) {
					transform.Find("EnemyProvokeTrigger").gameObject.SetActive(false);
				}

				AndroidJavaClass jcAdsClass = new AndroidJavaClass ("com.crazy.craft.Ads");
				jcAdsClass.CallStatic ("showInterstitial", "intervaldead");
			}
		}

		/// <summary>
		/// Removing a handler that is not subscribed has no effect, so calling this again, as
		/// OnDestroy does, is harmless.
		/// </summary>
		public void RemoveAnimatorGenericEvents()
		{
			animatorEvents.OnWalkStep -= OnWalkStepTrigger;
			animatorEvents.OnRunStep -= OnRunStepTrigger;
			animatorEvents.OnWalkBeforeStep -= OnWalkBeforeStepTrigger;
			animatorEvents.OnRunBeforeStep -= OnRunBeforeStepTrigger;
		}

		public void ApplyMagic(MagicType magicType, float damageValue)
		{
			// Invincibility applies at once; other magic goes through the throw animation.
			if(magicType == MagicType.kInvincibility)
			{
				ApplyInvincibility();
			}
			else
			{
				ApplyThrowingItem(magicType, damageValue);
			}
		}

		public void ApplyDamage(bool isDead)
		{
			// isDead true does nothing here; Die handles death separately.
			if(!isDead)
			{
				// Only idle or already-hit players react, so walking, attacking and jumping
				// players show no hit animation.
				if(myState == PlayerState.kIdle || myState == PlayerState.kGetHit)
				{
					myState = PlayerState.kGetHit;
					myAnimator.SetTrigger(getHitAnimKey);

					// The take-damage effect plays only for players that are not controllable.
					if(effectsHandler && !isControllable)
					{
						effectsHandler.PlayTakeDamageEffect();
					}

					SetGroundedPos();
				}
			}
		}

		public void LookAt(Transform lookingAtTransform)
		{
			// The first target is kept until StopLookAt, and later calls are ignored.
			if(this.lookingAtTransform == null)
			{
				this.lookingAtTransform = lookingAtTransform;
			}
		}

		public void StopLookAt()
		{
			if(lookingAtTransform != null)
			{
				lookingAtTransform = null;
			}
		}

		public void Port(Vector3 pos)
		{
			// Plays the water spell effect at its recorded Z.
			if(myState != PlayerState.kDie)
			{
				ShowWaterSpellEffect(false);
			}
		}

		public void ShowIdleEffect()
		{
			if(idleEffect)
			{
				idleEffect.gameObject.SetActive(true);
			}
		}

		public bool IsDead()
		{
			return myState == PlayerState.kDie;
		}

		public void UnlockWeapon()
		{
			if(weapon)
			{
				weapon.SetActive(true);
			}
		}

		/// <summary>
		/// Same attack setup as ApplyThrowingItem, but OnThrow launches a mushroom.
		/// </summary>
		public void LaunchMushroom()
		{
			if(myState != PlayerState.kDie)
			{
				myState = PlayerState.kAttack;
				CheckToStopSwimSound();
				movingVec = Vector2.zero;
				myAnimator.SetFloat(speedYAnimKey, 0);
				myAnimator.SetFloat(speedXAnimKey, 0);
				myAnimator.SetTrigger(attackAnimKey);
				SetAttackingPos();

				myRigidbody.velocity /= 2f; // slow down player when attacking

				animatorEvents.OnThrow += OnLaunchMushroom;
			}
		}

		public void StartHighFly()
		{
			if(canHighFly && !isHighFlying)
			{
				// High fly starts only while running or attacking.
				if(myState == PlayerState.kRun || myState == PlayerState.kAttack)
				{
					// The target height is taken only when starting from the ground: local Y 2
					// plus 5 gives 7. Re-entering from the air keeps the earlier target.
					if(!isInAir)
					{
						this.highFlyingYPos = myTransform.localPosition.y + targetModelHighFlyYPos;
					}

					CheckToStopSwimSound();

					// Freezing Y removes gravity, so Update's lerp is the only vertical motion.
					myRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

					isHighFlying = true;
					isInAir = true;
				}
			}
		}

		public void EndHighFly()
		{
			if(canHighFly && isHighFlying)
			{
				// Unfreezes position and keeps rotation frozen; isInAir stays true until a
				// collision.
				myRigidbody.constraints = RigidbodyConstraints.FreezeRotationX |RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

				isHighFlying = false;
			}
		}

		public void ShowSmokeEffect()
		{
			// Already-active smoke is not restarted.
			if(smokeEffect && !smokeEffect.activeSelf)
			{
				smokeEffect.SetActive(true);
			}
		}

		public void HideSmokeEffect()
		{
			if(smokeEffect)
			{
				smokeEffect.SetActive(false);
			}
		}

		// PROPERTIES

		public bool IsInvincible
		{
			get
			{
				return isInvincible;
			}
		}

		public float AnimSpeedX {
			get { 
				// Returns 0 before a model is set up; the setter has no such guard.
				return myAnimator ? myAnimator.GetFloat (speedXAnimKey) : 0;
			}
			set { 
				myAnimator.SetFloat(speedXAnimKey, value);
			}
		}

		public float AnimSpeedY {
			get { 
				return myAnimator ? myAnimator.GetFloat (speedYAnimKey) : 0;
			}
			set { 
				myAnimator.SetFloat(speedYAnimKey, value);
			}
		}

		/// <summary>
		/// A value set here holds until the next SetGroundedPos, SetFlyingPos or SetAttackingPos
		/// call.
		/// </summary>
		public float ModelYPos {
			get {
				return targetModelYPos;
			}
			set {
				targetModelYPos = value;
			}
		}
	}
}
