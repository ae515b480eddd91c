/*
 * Drives one enemy through a small state machine. Init resets a fresh or pooled instance and drops
 * it onto ground found by a downward raycast. The first collision with Water or Terrain ends that
 * starting placement. Provoke starts a chase that FixedUpdate turns into rigidbody velocity, and
 * Attack, BecomeSafe, RunAway, Die, Eaten and Remove move the enemy between states. Update eases
 * the animated child model toward targetModelYPos, which the Set*ModelPos helpers choose from the
 * state. Sounds, health and removal are reported through the public Action fields, so listeners
 * attached after Init miss the calls Init makes.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace IXTADOR.Enemy
{
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(BoxCollider))]
	public class EnemyActions : MonoBehaviour
	{
		/// <summary>
		/// When set, Remove hands the instance to this listener instead of destroying or
		/// deactivating it; OnDestroy clears it.
		/// </summary>
		public System.Action<Renderer> OnInitialized;
		public System.Action<EnemyActions> OnRemove;
		public System.Action OnDeathComplete;
		public System.Action OnEatComplete;
		public System.Action OnPlayAttackBeginSound;
		public System.Action OnPlayAttackSound;
		public System.Action OnPlayDeathSound;
		public System.Action<int> OnSetMaximumHealth;
		public System.Action<int> OnSetCurrentHealth;

		/// <summary>
		/// CanPlace compares this with the tag of the ground below: kWater needs Water, kLand needs
		/// Terrain, kBoth takes either.
		/// </summary>
		public EnemyType myType;
		public HealthBar healthBar;
		public LayerMask groundLayer;
		public bool isSmallInSize;
		public bool canAttack;
		public bool canFly;
		public bool canDrown;
		public bool attackInAir;
		public bool isDeadAtStart;
		public bool changeModelPosOnDeath;
		public bool changeModelPosOnAttack;
		public bool onWaterOnly;
		public bool canBeEaten;
		public bool isStatic;
		public bool canPlaySwimAnim;
		public int maxHealth;
		public int rewardValue;
		/// <summary>
		/// Attack sends damageValue / 25 in integer division, so 60 deals 2 and anything under 25
		/// deals 0.
		/// </summary>
		public int damageValue;
		/// <summary>
		/// MoveWithVelocity sets velocity to speed × fixedDeltaTime, so speed 300 with a 0.02s step
		/// moves 6 units per second.
		/// </summary>
		public int speed;
		/// <summary>
		/// Local heights for the animated child model; the Set*ModelPos helpers copy one into
		/// targetModelYPos and Update eases the model toward it.
		/// </summary>
		public float normalModelYPos;
		public float flyingModelYPos;
		public float deathModelYPos;
		public float attackModelYPos;
		public float swimmingModelYPos;
		/// <summary>
		/// After death the model's local Euler angles are eased toward these each frame, but only
		/// if canChangeAngleOnDeath is set.
		/// </summary>
		public Vector3 deathAngles;
		public bool canChangeAngleOnDeath;
		public RagdollSwitcher ragdollSwitcher;
		public float ragdollEnableDelayMultiplier;
		public bool enableRagdoll;

		enum EnemyState
		{
			kFree,
			kIdle,
			kRun,
			kDead,
			kAttack,
			kEaten,
			kRunAway,
			kChangingForcedDirection
		}

		/// <summary>
		/// Starts as kFree, the enum's zero value, until Init places the enemy.
		/// </summary>
		EnemyState myState;
		float targetModelYPos;
		bool isPlacedDirectly;
		bool isOnWater;
		bool isBeginAttackSoundPlayed;
		/// <summary>
		/// Set by Init and cleared by the first Water or Terrain collision, which then chooses
		/// between idle and death-at-start.
		/// </summary>
		bool isStartingPlacement;
		/// <summary>
		/// Guards the mini map item so it is created and destroyed at most once per placement.
		/// </summary>
		bool isMiniMapItemCreated;
		Rigidbody myRigidbody;
		Transform myTransform;
		BoxCollider myCollider;
		PlayerController player;
		Vector3 targetDir;
		/// <summary>
		/// Heading a water-only enemy turns toward after leaving water; used only in
		/// kChangingForcedDirection.
		/// </summary>
		Vector3 targetForcedDir;
		Animator myAnimator;
		ActionEffectHandler effectsHandler;

		const string deadEnemyLayerName = "EnemyDead";
		const string originalEnemyLayerName = "Enemy";
		const string eatEnemyTag = "EatEnemy";
		const string idleAnimKey = "Idle";
		const string attackAnimKey = "Attack";
		const string runAnimKey = "Run";
		const string dieAnimKey = "Die";
		const string swimAnimKey = "Swim";
		const string isDeadAnimKey = "IsDead";

		#region Unity methods

		void Update()
		{
			// In the live states the model height eases by about 2 × deltaTime of the remaining
			// gap per frame, roughly 3% at 60 fps. kFree, kEaten and kChangingForcedDirection
			// leave the model untouched.
			if(myState == EnemyState.kRun ||
				myState == EnemyState.kAttack ||
				myState == EnemyState.kRunAway ||
				myState == EnemyState.kIdle)
			{
				GameObject myAnimatorModel = myAnimator.gameObject;
				if(myAnimatorModel != null)
				{
					myAnimatorModel.transform.localPosition = Vector3.Lerp(myAnimatorModel.transform.localPosition,
						new Vector3(myAnimatorModel.transform.localPosition.x, targetModelYPos, myAnimatorModel.transform.localPosition.z), Time.deltaTime * 2.0f);
				}

				// During kAttack the body is not tilted to the ground normal.
				if(myState != EnemyState.kAttack)
				{
					RotateOnSlope();
				}
			}
			else if(myState == EnemyState.kDead)
			{
				GameObject myAnimatorModel = myAnimator.gameObject;
				// A dead model follows the height only for fliers or when changeModelPosOnDeath is
				// set; otherwise it stays where it was.
				if(canFly || changeModelPosOnDeath)
				{
					if(myAnimatorModel != null)
					{
						myAnimatorModel.transform.localPosition = Vector3.Lerp(myAnimatorModel.transform.localPosition,
							new Vector3(myAnimatorModel.transform.localPosition.x, targetModelYPos, myAnimatorModel.transform.localPosition.z), Time.deltaTime * 2.0f);
					}
				}
				if(canChangeAngleOnDeath)
				{
					if(myAnimatorModel != null)
					{
						myAnimatorModel.transform.localEulerAngles = Vector3.Lerp(myAnimatorModel.transform.localEulerAngles, deathAngles, Time.deltaTime * 2.0f);
					}
				}
			}
		}

		void FixedUpdate()
		{
			DoPhysicsCalculations();
		}

		void OnCollisionEnter(Collision other)
		{
			if(other.gameObject.CompareTag("Water"))
			{
				isOnWater = true;
				SetGroundedModelPos();
				if(myState == EnemyState.kRun || myState == EnemyState.kRunAway)
				{
					PlaySwimOrRunAnim();
				}
				// On first landing, an enemy that is not chasing becomes idle, and one flagged
				// isDeadAtStart dies at once and stays as a corpse.
				if(isStartingPlacement)
				{
					isStartingPlacement = false;
					if(!IsFollowingPlayer() && !CanAttack())
					{
						BecomeIdle();
					}
					if(isDeadAtStart)
					{
						Die();
					}
				}
			}
			else if(other.gameObject.CompareTag("Terrain"))
			{
				if(isStartingPlacement)
				{
					isStartingPlacement = false;
					if(!IsFollowingPlayer() && !CanAttack())
					{
						BecomeIdle();
					}
					if(isDeadAtStart)
					{
						Die();
					}
				}		
			}
		}

		void OnCollisionExit(Collision other)
		{
			if(other.gameObject.CompareTag("Water"))
			{
				isOnWater = false;
				SetGroundedModelPos();
				if(myState == EnemyState.kRun || myState == EnemyState.kRunAway)
				{
					// A water-only enemy that runs off the water turns round;
					// DoPhysicsCalculations eases the turn and returns it to kRun.
					if(onWaterOnly)
					{
						targetForcedDir = myTransform.forward * -1.0f;
						myState = EnemyState.kChangingForcedDirection;
					}
					PlaySwimOrRunAnim();
				}
			}
		}

		void OnDestroy()
		{
			OnRemove = null;
			healthBar.OnHealthZero -= OnHealthZero;
			DestroyMiniMapItem();
		}

		#endregion

		#region private methods
		/// <summary>
		/// Casts down from 15 units above the enemy against groundLayer. On success it moves the
		/// enemy to 5 units above the hit, so it falls onto the ground and the collision ends
		/// placement. For example, an enemy at y=2 over terrain at y=0 is lifted to y=5. A miss or
		/// an unknown myType rejects placement.
		/// </summary>
		bool CanPlace()
		{
			bool result = true;
			RaycastHit hit;
			if(Physics.Raycast(myTransform.position + new Vector3(0.0f, 15.0f, 0.0f), Vector3.down, out hit, Mathf.Infinity, groundLayer.value))
			{
				string tag = hit.transform.tag;

				if(myType == EnemyType.kBoth)
				{
					result = true;
				}
				else if(myType == EnemyType.kWater)
				{
					if(tag.Equals("Water"))
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else if(myType == EnemyType.kLand)
				{
					if(tag.Equals("Terrain"))
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}

			if(result == true)
			{
				myTransform.position = hit.point + new Vector3(0.0f, 5.0f, 0.0f);
			}

			return result;
		}

		/// <summary>
		/// Releases the instance, and kFree makes IsFree true. With an OnRemove listener, the
		/// listener decides what happens next; otherwise a directly placed enemy is destroyed and
		/// any other is deactivated for reuse.
		/// </summary>
		void Remove()
		{
			myState = EnemyState.kFree;
			DestroyMiniMapItem();
			EnableRigidbody(false);
			if(effectsHandler)
			{
				effectsHandler.DisableEffects();
			}
			if(OnRemove != null)
			{
				OnRemove(this);
			}
			else if(isPlacedDirectly)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		void OnHealthZero()
		{
			// Init subscribes again on every placement, so dropping the handler here keeps
			// handlers from piling up.
			healthBar.OnHealthZero -= OnHealthZero;
			Die();
		}

		void CreateMiniMapItem()
		{
			if(GetComponent<MiniMapItemPlacer>() && isMiniMapItemCreated == false)
			{
				GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
				isMiniMapItemCreated = true;
			}
		}

		void DestroyMiniMapItem()
		{
			if(GetComponent<MiniMapItemPlacer>() && isMiniMapItemCreated == true)
			{
				GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
				isMiniMapItemCreated = false;
			}
		}

		/// <summary>
		/// Ignored once dead or eaten. The body is stopped and made kinematic, so an idle enemy is
		/// not pushed around by physics.
		/// </summary>
		void BecomeIdle()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				myState = EnemyState.kIdle;

				if(canPlaySwimAnim && isOnWater)
				{
					myAnimator.SetTrigger(swimAnimKey);
				}
				else
				{
					myAnimator.SetTrigger(idleAnimKey);
				}

				myRigidbody.velocity = Vector3.zero;
				EnableRigidbody(false);
				SetGroundedModelPos();
			}
		}

		void Run()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				myState = EnemyState.kRun;
				
				PlaySwimOrRunAnim();
				SetGroundedModelPos();
				// Comes after SetGroundedModelPos, so a flier's flying height overrides the
				// grounded one.
				if(canFly)
				{
					SetFlyingModelPos();
				}
			}
		}

		/// <summary>
		/// Does nothing once the enemy is dead or eaten, so it runs once per life. When a death
		/// effect plays, an edible enemy still plays the die animation. One that cannot be eaten
		/// hides its model and is removed after 1s.
		/// </summary>
		void Die()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				myState = EnemyState.kDead;

				myAnimator.SetBool(isDeadAnimKey, true);
				bool isDeathEffectPlayed = false;
				if(effectsHandler)
				{
					if(effectsHandler.CanPlayDeathEffect())
					{
						effectsHandler.PlayDeathEffect(myAnimator.transform.parent);
						if(canBeEaten)
						{
							myAnimator.SetTrigger(dieAnimKey);
						}
						else
						{
							myAnimator.gameObject.SetActive(false);
							Invoke("Remove", 1.0f);
						}
						isDeathEffectPlayed = true;
					}
					else
					{
						myAnimator.SetTrigger(dieAnimKey);
					}
				}
				else
				{
					myAnimator.SetTrigger(dieAnimKey);
				}

				healthBar.gameObject.SetActive(false);

				// Only horizontal motion is stopped; vertical velocity is kept.
				Vector3 newVel = myRigidbody.velocity;
				newVel.x = 0.0f;
				newVel.z = 0.0f;
				myRigidbody.velocity = newVel;
				SetGroundedModelPos();
				DestroyMiniMapItem();
				// Drowning enemies are lifted straight up by an impulse with their collider off,
				// and are removed after 2s, in place of any earlier removal. Others become a
				// kinematic trigger that stays in place.
				if(canDrown && isOnWater)
				{
					myRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
					myRigidbody.AddForce(Vector3.up * 100.0f, ForceMode.Impulse);
					CancelInvoke("Remove");
					Invoke("Remove", 2.0f);
					EnableCollider(false);
				}
				else
				{	
					EnableRigidbody(false);
					myCollider.isTrigger = true;
				}
				gameObject.layer = LayerMask.NameToLayer(deadEnemyLayerName);
				// Edible corpses are tagged and stay until Eaten removes them. Other corpses with
				// no death effect are removed after 3s, unless a removal is already pending, such
				// as the 2s drowning one.
				if(canBeEaten)
				{
					gameObject.tag = eatEnemyTag;
				}
				else
				{
					if(!isDeathEffectPlayed && !IsInvoking("Remove"))
					{
						Invoke("Remove", 3.0f);
					}
				}
				PlayDeathSound();
				// A reward is paid only when a chase has set player.
				if(player)
				{
					player.StopLookAt();
					player.ReceiveReward(rewardValue, String.Empty);
					player = null;
				}

				// Raised last, after the reward, so listeners see the enemy fully dead.
				if(OnDeathComplete != null)
				{
					OnDeathComplete();
				}
			}
		}

		/// <summary>
		/// Casts down from the collider centre for 5 half-heights, or 10 for small enemies;
		/// extents.y of 1 gives a 5 unit ray. With no hit the rotation is left as it is.
		/// </summary>
		void RotateOnSlope()
		{
			RaycastHit hit;
			Ray ray;
			Bounds myColliderBounds = myCollider.bounds;
			ray = new Ray(myColliderBounds.center, Vector3.down);
			float distance = 5.0f;
			if(isSmallInSize)
			{
				distance = 10.0f;
			}
			if(Physics.Raycast(ray, out hit, (myCollider.bounds.extents.y * distance), groundLayer.value))
			{
				// On Terrain or Water the body is blended toward the ground normal at 10 ×
				// deltaTime per frame; any other ground levels it and keeps only yaw.
				if(hit.transform.tag.Equals("Terrain") || hit.transform.tag.Equals("Water"))
				{
					Quaternion newRot = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
					Vector3 euler = newRot.eulerAngles;
					newRot.eulerAngles = new Vector3(euler.x, newRot.eulerAngles.y, newRot.eulerAngles.z);
					myTransform.rotation = Quaternion.Lerp(myTransform.rotation, newRot, Time.deltaTime * 10.0f);						
				}
				else
				{
					myTransform.localEulerAngles = new Vector3(0.0f, myTransform.localEulerAngles.y, 0.0f);
				}
			}
		}

		void EnableRigidbody(bool enable)
		{
			// Disabling makes the body kinematic rather than removing it, so the velocity writes
			// in MoveWithVelocity have no effect until it is enabled again.
			myRigidbody.isKinematic = !enable;
		}

		void EnableCollider(bool enable)
		{
			myCollider.enabled = enable;
		}

		void DoPhysicsCalculations()
		{
			if(myState == EnemyState.kRun)
			{
				// A chase whose player reference has been cleared falls back to idle through
				// BecomeSafe.
				if(player != null)
				{
					if(canAttack)
					{
						// Attackers head straight at the player on the horizontal plane.
						targetDir = Vector3.Normalize(player.transform.position - myTransform.position);
						targetDir.y = 0.0f;
					}
					else
					{
						// Non-attackers keep the targetDir set by Provoke and only bend it when
						// CalculateNoAttackMoveDirection sees a height difference.
						CalculateNoAttackMoveDirection();
					}
					MoveWithVelocity(targetDir);
				}
				else
				{
					BecomeSafe();
				}
			}
			else if(myState == EnemyState.kRunAway)
			{
				MoveWithVelocity(targetDir);
			}
			else if(myState == EnemyState.kChangingForcedDirection)
			{
				// Forward and targetForcedDir are unit vectors, so the 0.1 threshold means the
				// turn is almost complete before kRun resumes.
				myTransform.forward = Vector3.Slerp(myTransform.forward, targetForcedDir, Time.fixedDeltaTime * 10);   
				float directionChangeRemainDistance = Vector3.Distance(myTransform.forward, targetForcedDir);
				if(directionChangeRemainDistance < 0.1f)
				{
					myState = EnemyState.kRun;
				}
			}
		}

		/// <summary>
		/// Turns forward gradually toward dir, then sets horizontal velocity along forward and
		/// keeps the current y velocity, so gravity still acts.
		/// </summary>
		void MoveWithVelocity(Vector3 dir)
		{
			myTransform.forward = Vector3.Slerp(myTransform.forward, dir, Time.fixedDeltaTime * 2); 
			Vector3 pos = myTransform.forward * speed * Time.fixedDeltaTime;
			pos.y = myRigidbody.velocity.y;
			myRigidbody.velocity = pos;
		}

		/// <summary>
		/// Changes targetDir only when the normalized enemy-minus-player vector has |y| above 0.02.
		/// localForward is about (0,0,1), so a player on the left gives local (0.4,0,1), forward
		/// and to the right, away from the player.
		/// </summary>
		void CalculateNoAttackMoveDirection()
		{
			Vector3 playerToEnemyDirection = Vector3.zero;
			playerToEnemyDirection = myTransform.position - player.transform.position;
			playerToEnemyDirection.Normalize();
			Vector3 localForward = myTransform.InverseTransformDirection(myTransform.forward);
			if(playerToEnemyDirection.y > 0.02f || playerToEnemyDirection.y < -0.02f)
			{
				if(IsPlayerOnLeft())
				{
					targetDir = myTransform.TransformDirection(new Vector3(0.4f, localForward.y, localForward.z));
				}
				else
				{
					targetDir = myTransform.TransformDirection(new Vector3(-0.4f, localForward.y, localForward.z));
				}
			}
		}

		//If this is not true, player is on right
		bool IsPlayerOnLeft()
		{
			Vector3 playerLocalPos = Vector3.zero;
		
			// get the player position relative to the object
			playerLocalPos = myTransform.InverseTransformPoint(player.transform.position);

			// if the player is to the left of the object then return true
			if(playerLocalPos.x < 0.0f) 
			{
				return true;
			}

			// return false if the player is to the right
			return false;
		}


		/// <summary>
		/// halfFlying halves the height, so a flyingModelYPos of 6 gives 3; nothing changes without
		/// an Animator.
		/// </summary>
		void SetFlyingModelPos(bool halfFlying = false)
		{
			if(canFly)
			{
				if(myAnimator != null)
				{
					if(halfFlying)
					{
						targetModelYPos = flyingModelYPos / 2.0f;
					}
					else
					{
						targetModelYPos = flyingModelYPos;
					}
				}
			}
		}

		void SetGroundedModelPos()
		{
			// The dead and attack states may have their own height. Every other state takes the
			// normal or swimming height.
			if(myAnimator != null)
			{
				if(myState == EnemyState.kDead)
				{
					if(changeModelPosOnDeath)
					{
						targetModelYPos = deathModelYPos;
					}
					else
					{
						SetNormalGroundPos();
					}
				}
				else if(myState == EnemyState.kAttack)
				{
					if(changeModelPosOnAttack)
					{
						targetModelYPos = attackModelYPos;
					}
					else
					{
						SetNormalGroundPos();
					}
				}
				else
				{
					SetNormalGroundPos();
				}
			}
		}

		/// <summary>
		/// Water picks swimmingModelYPos whether or not the enemy is moving.
		/// </summary>
		void SetNormalGroundPos()
		{
			if(isOnWater)
			{
				targetModelYPos = swimmingModelYPos;
			}
			else
			{
				targetModelYPos = normalModelYPos;
			}
		}

		/// <summary>
		/// Plays at most once per chase; BecomeSafe clears the flag so the next provocation plays
		/// it again.
		/// </summary>
		void PlayAttackBeginSound()
		{
			if(isBeginAttackSoundPlayed == false)
			{
				isBeginAttackSoundPlayed = true;
				if(OnPlayAttackBeginSound != null)
				{
					OnPlayAttackBeginSound();
				}
			}
		}

		void PlayAttackSound()
		{
			if(OnPlayAttackSound != null)
			{
				OnPlayAttackSound();
			}
		}

		void PlayDeathSound()
		{
			if(OnPlayDeathSound != null)
			{
				OnPlayDeathSound();
			}
		}

		void PlaySwimOrRunAnim()
		{
			if(canPlaySwimAnim && isOnWater)
			{
				myAnimator.SetTrigger(swimAnimKey);
			}
			else
			{
				myAnimator.SetTrigger(runAnimKey);
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Sets health from the given values and passes both to the health listeners without
		/// changing the enemy state.
		/// </summary>
		public void SetSyncHealth(int maxHealth, int currentHealth)
		{
			healthBar.Init(maxHealth);
			healthBar.SetCurrentHealth(currentHealth);
			if(OnSetMaximumHealth != null)
			{
				OnSetMaximumHealth(maxHealth);
			}
			if(OnSetCurrentHealth != null)
			{
				OnSetCurrentHealth(currentHealth);
			}
		}

		/// <summary>
		/// Reset for both fresh and pooled instances. Components are cached once, and everything
		/// death changes (layer, tag, trigger, collider, constraints, model) is restored here.
		/// </summary>
		public void Init(bool isPlacedDirectly, float sfxVolume)
		{
			if(myTransform == null)
			{
				myTransform = transform;
			}
			if(myRigidbody == null)
			{
				myRigidbody = GetComponent<Rigidbody>();
			}
			if(myCollider == null)
			{
				myCollider = GetComponent<BoxCollider>();
			}
			if(myAnimator == null)
			{
				myAnimator = GetComponentInChildren<Animator>();
			}
			if(effectsHandler == null)
			{
				effectsHandler = GetComponent<ActionEffectHandler>();
				if(effectsHandler)
				{
					effectsHandler.Init(sfxVolume);
				}
			}
			// Reactivates a model hidden by a death effect and puts it back at its normal height
			// at once, not by easing.
			myAnimator.gameObject.SetActive(true);
			myAnimator.transform.localPosition = new Vector3(myAnimator.transform.localPosition.x, normalModelYPos, myAnimator.transform.localPosition.z); 
			if(effectsHandler)
			{
				effectsHandler.ResetEffects();
			}
			myAnimator.SetBool(isDeadAnimKey, false);
			myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			myRigidbody.isKinematic = false;
			myCollider.isTrigger = false;
			EnableCollider(true);
			// Clears any slope tilt and heading left from a previous life.
			myTransform.eulerAngles = Vector3.zero;
			this.isPlacedDirectly = isPlacedDirectly;
			gameObject.tag = "Untagged";
			gameObject.layer = LayerMask.NameToLayer(originalEnemyLayerName);
			Renderer gameRenderer = GetComponentInChildren<Renderer>();
			if(gameRenderer && OnInitialized != null)
			{
				OnInitialized(gameRenderer);
			}
			isStartingPlacement = true;

			// With no matching ground below, the instance is released at once through Remove.
			if(CanPlace())
			{
				CreateMiniMapItem();
				myState = EnemyState.kIdle;
				healthBar.Init(maxHealth);
				healthBar.OnHealthZero += OnHealthZero;
				if(OnSetMaximumHealth != null)
				{
					OnSetMaximumHealth(maxHealth);
				}
				if(OnSetCurrentHealth != null)
				{
					OnSetCurrentHealth(maxHealth);
				}
				// Water enemies take the swimming height before they first touch water.
				if(myType == EnemyType.kWater)
				{
					isOnWater = true;
					SetGroundedModelPos();
				}
			}
			else
			{
				Remove();
			}
		}

		/// <summary>
		/// Only non-static enemies that are idle, running or attacking react; calling again with
		/// another player retargets. The body becomes dynamic and the state becomes kRun.
		/// </summary>
		public void Provoke(PlayerController player)
		{
			if(myState == EnemyState.kIdle || myState == EnemyState.kAttack || myState == EnemyState.kRun)
			{
				if(!isStatic)
				{
					this.player = player;
					EnableRigidbody(true);
					Run();
					if(canAttack)
					{
						PlayAttackBeginSound();
						if(effectsHandler)
						{
							effectsHandler.PlayAttackBeginEffect();
						}
					}
					else
					{
						// Non-attackers start running the way the player faces.
						targetDir = player.transform.forward;
					}
				}
			}
		}

		/// <summary>
		/// Unlike Provoke, this leaves out kRun, so a running enemy reports false here although
		/// Provoke would still accept it.
		/// </summary>
		public bool CanBeProvoked()
		{
			if(myState == EnemyState.kIdle || myState == EnemyState.kAttack)
			{
				if(!isStatic)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsAlreadyProvoked()
		{
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack)
			{
				if(!isStatic)
				{
					return true;
				}
			}
			return false;
		}

		public void BecomeSafe()
		{
			// Resets the begin-attack sound and releases the player's look-at; from other states
			// it does nothing.
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack)
			{
				BecomeIdle();
				isBeginAttackSoundPlayed = false;
				if(player)
				{
					player.StopLookAt();
					player = null;
				}
			}
		}

		public bool CanBecomeSafe()
		{
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack || myState == EnemyState.kIdle)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Flees directly away from the player when one is set; otherwise it keeps the current
		/// targetDir.
		/// </summary>
		public void RunAway()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kRunAway && myState != EnemyState.kEaten)
			{
				myState = EnemyState.kRunAway;
				PlaySwimOrRunAnim();
				SetGroundedModelPos();
				if(canFly)
				{
					SetFlyingModelPos();
				}
				EnableRigidbody(true);
				if(player != null)
				{
					targetDir = Vector3.Normalize(player.transform.position - myTransform.position);
					targetDir *= -1.0f;
				}
			}
		}

		public bool CanRunAway()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kRunAway && myState != EnemyState.kEaten)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Never changes the state itself; death comes through the health bar's OnHealthZero event
		/// subscribed in Init.
		/// </summary>
		public void ApplyDamage(int damage)
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				int currentHealth = healthBar.ReduceHealth(damage);

				if(OnSetCurrentHealth != null)
				{
					OnSetCurrentHealth(currentHealth);
				}

				if(effectsHandler)
				{
					effectsHandler.PlayTakeDamageEffect();
				}
			}
		}

		public bool CanApplyDamage()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				return true;
			}
			return false;
		}

		public bool IsAlive()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only a corpse can be eaten. The state becomes kEaten before OnEatComplete and Remove
		/// run, so later Die, damage or provoke calls are ignored.
		/// </summary>
		public void Eaten()
		{
			if(myState == EnemyState.kDead)
			{
				myState = EnemyState.kEaten;
				if(OnEatComplete != null)
				{
					OnEatComplete();
				}
				Remove();
			}
		}

		public bool CanBeEaten()
		{
			if(myState == EnemyState.kDead)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Needs a chase state, canAttack and a player. With canDamagePlayer false nothing is sent
		/// and the attack still starts. The trigger and sound fire only on entering kAttack, so
		/// repeat calls only keep the player looking at this enemy.
		/// </summary>
		public void Attack(bool canDamagePlayer)
		{
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack)
			{
				if(canAttack && player != null)
				{
					bool isPlayerBlocked = false;
					if(canDamagePlayer)
					{
						isPlayerBlocked = player.ApplyDamage(damageValue / 25, NetworkInstanceId.Invalid);
					}
					// When the player blocks, the player stops looking at this enemy, the target is
					// dropped and EndAttack then returns the enemy to idle.
					if(isPlayerBlocked)
					{
						player.StopLookAt();
						player = null;
						EndAttack();
					}
					else
					{
						if(myState != EnemyState.kAttack)
						{
							myState = EnemyState.kAttack;
							myAnimator.SetTrigger(attackAnimKey);
							PlayAttackSound();
						}
						player.LookAt(myTransform);
					}
					SetGroundedModelPos();
				}
			}
		}

		/// <summary>
		/// A shorter death: no animation, effect, sound or drowning branch, and removal after 1s
		/// whether or not canBeEaten is set. It still pays the reward and raises OnDeathComplete.
		/// </summary>
		public void ForcedDie()
		{
			if(myState != EnemyState.kDead && myState != EnemyState.kEaten)
			{
				myState = EnemyState.kDead;

				healthBar.gameObject.SetActive(false);

				Vector3 newVel = myRigidbody.velocity;
				newVel.x = 0.0f;
				newVel.z = 0.0f;
				myRigidbody.velocity = newVel;
				SetGroundedModelPos();
				DestroyMiniMapItem();
				EnableRigidbody(false);
				myCollider.isTrigger = true;
				gameObject.layer = LayerMask.NameToLayer(deadEnemyLayerName);
				Invoke("Remove", 1.0f);
				if(player)
				{
					player.StopLookAt();
					player.ReceiveReward(rewardValue, String.Empty);
					player = null;
				}
				if(OnDeathComplete != null)
				{
					OnDeathComplete();
				}	
			}
		}

		public bool IsFollowingPlayer()
		{
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack)
			{
				return true;
			}
			return false;
		}

		public bool CanAttack()
		{
			if(myState == EnemyState.kRun || myState == EnemyState.kAttack)
			{
				if(canAttack && player != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With a player still set, this re-provokes, returning to kRun to continue the chase; the
		/// begin sound stays silent because its flag is still set. Without a player it goes idle.
		/// </summary>
		public void EndAttack()
		{
			if(myState == EnemyState.kAttack || myState == EnemyState.kRun)
			{
				if(canAttack)
				{
					if(player != null)
					{
						player.StopLookAt();
						Provoke(player);
					}
					else
					{
						BecomeSafe();
					}
				}
			}
		}

		public bool CanEndAttack()
		{
			if(myState == EnemyState.kAttack && canAttack)
			{
				return true;
			}
			return false;
		}

		public void RemoveBecauseOfDistance()
		{
			// A trigger collider is set only by Die's non-drowning branch and by ForcedDie, so
			// those corpses are left to their own timed or eaten removal.
			if(myCollider.isTrigger == false)
			{
				Remove();
			}
		}

		public bool IsFree()
		{
			return(myState == EnemyState.kFree ? true : false);
		}
		#endregion
	}
}
