/*
 * Companion creature that stays idle until Activate hands it the player, then runs toward the
 * player and stops while touching the player or a trigger tagged MateTrigger. Update turns it
 * toward the player and FixedUpdate drives it forward; both act only in the following state with
 * following allowed. Idle makes the rigidbody kinematic and following makes it dynamic again.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class Mate : MonoBehaviour
{
	private enum MateState
	{
		kNone,
		kIdle,
		kFollowing
	}

	private Animator myAnimator;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private Transform playerTransform;
	private MateState myState = MateState.kNone;
	private bool canFollow;
	
	const string idleAnimKey = "Idle";
	const string attackAnimKey = "Attack";
	const string runAnimKey = "Run";
	const string dieAnimKey = "Die";
	const string swimAnimKey = "Swim";
	
	const string isDeadAnimKey = "IsDead";

	const string playerTag = "Player";
	const string stopTriggerTag = "MateTrigger";
	
	const float speed = 300;
	
	void Start()
	{
		Setup(false);
		if (myState == MateState.kNone)
			GetIdle();
	}
	
	void Update()
	{
		// Rotate towards current player
		if (myState == MateState.kFollowing && canFollow && playerTransform)
		{
			// The direction is normalized before y is zeroed, so on sloped ground the flattened
			// target vector is shorter than one.
			var newForward = Vector3.Normalize(playerTransform.position - myTransform.position);
			newForward.y = 0;
			myTransform.forward = Vector3.Slerp(myTransform.forward, newForward, Time.deltaTime * 5f);
		}
	}
	
	void FixedUpdate()
	{
		// Moving forward IF it's following
		if (myState == MateState.kFollowing && canFollow)
		{
			// Only horizontal speed is set and the vertical velocity is kept, so gravity still
			// acts; with the default 0.02 s step this gives 6 units per second.
			var newVelocity = myTransform.forward * speed * Time.fixedDeltaTime;
			newVelocity.y = myRigidbody.velocity.y;
			myRigidbody.velocity = newVelocity;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Stop trigger
		if (other.CompareTag(playerTag) || other.CompareTag(stopTriggerTag))
		{
			GetIdle();
		}
	}

	void OnTriggerStay(Collider other)
	{
		// Repeating the idle call while inside the trigger fixes an animator that is still showing
		// the run state.
		if (other.CompareTag(playerTag) || other.CompareTag(stopTriggerTag))
		{
			GetIdle();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(playerTag) || other.CompareTag(stopTriggerTag))
		{
			Follow();
		}
	}

	//--Private Methods-----------------
	private void Setup(bool canRaycast)
	{
		if (myAnimator == null)
			myAnimator = GetComponentInChildren<Animator>();
		if (myTransform == null)
		{
			myTransform = transform;
			RaycastHit hit;
			if (canRaycast && Physics.Raycast(myTransform.position + new Vector3(0, 15, 0), Vector3.down, out hit, Mathf.Infinity))
				myTransform.position = hit.point;
		}
		if (myRigidbody == null)
			myRigidbody = GetComponent<Rigidbody>();
	}

	private void GetIdle()
	{
		if (myState != MateState.kIdle)
		{
			myState = MateState.kIdle;
			myAnimator.SetTrigger(idleAnimKey);
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.isKinematic = true;
		}
		else if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(runAnimKey))
			myAnimator.SetTrigger(idleAnimKey);
	}

	private void Reply()
	{
		GameController.SharedController().soundManager.PlayMateReplySound();
	}

	private void Follow()
	{	
		// Needs a player from Activate and must not already be following, so repeated trigger
		// exits do not retrigger the run animation.
		if (playerTransform != null && canFollow && myState != MateState.kFollowing)
		{
			myState = MateState.kFollowing;
			myAnimator.SetTrigger(runAnimKey);
			myRigidbody.isKinematic = false;
		}
	}
	
	//--Public Methods------------------
	public bool MateFound(Transform plTransform) 
	{
		// The found flag is kept by MyDataController, so only the first call plays the sounds,
		// completes the quest and returns true; later calls return false.
		if (!MyDataController.IsMateFound())
		{
			MyDataController.FoundMate();
			GameController.SharedController().soundManager.PlayMateFoundSound();
			Invoke("Reply", 2);
			if (GetComponent<MateQuest>())
				GetComponent<MateQuest>().CompleteMateQuest(plTransform);
			return true;
		}
		return false;
	}
	
	public void Activate(Transform playerTransform)
	{
		Setup(true);
		this.playerTransform = playerTransform;
		canFollow = true;
		Follow();
	}
}
