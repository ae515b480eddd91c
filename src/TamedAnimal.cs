/*
 * Drives an animal that the player tames with a mushroom and can then ride. It stays idle and
 * kinematic until PrepareToRun gives it a target. It then runs, steering toward the target in
 * Update and setting its velocity in FixedUpdate. Touching the target mushroom makes it eat for
 * the length of the eat sound, destroy the mushroom, and run to a standing point of the first
 * shelter. Entering that trigger saves it as tamed and makes it idle. Once tamed, AskForRide
 * offers a popup that mounts it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class TamedAnimal : MonoBehaviour 
{
	/// <summary>
	/// This number is one-based: EatComplete uses number - 1 as the standing point index, so animal
	/// 1 goes to standingPointsTransforms[0].
	/// </summary>
	public int number;

	/// <summary>
	/// This is the local y the animator's model eases toward while running; normalModelYPos is read
	/// from the model in Setup.
	/// </summary>
	public float runningModelYPos;

	private Animator myAnimator;
	private Transform myTransform;
	private Rigidbody myRigidbody;

	private Transform targetTransform;
	private TamedAnimalState myState;

	private float normalModelYPos;
	private float targetModelYPos;

	private const string idleAnimKey = "Idle";
	private const string attackAnimKey = "Attack";
	private const string runAnimKey = "Run";
	private const string dieAnimKey = "Die";
	private const string swimAnimKey = "Swim";
	private const string isDeadAnimKey = "IsDead";
	private const string eatAnimKey = "Eat";

	private const string eatItemTag = "TamingMushroom";
	private const string standingPointTag = "StandingPoint";

	/// <summary>
	/// Speed is multiplied by fixedDeltaTime, so at a 0.02 s step the animal moves 6 units per
	/// second horizontally.
	/// </summary>
	private const float speed = 300.0f;
	private enum TamedAnimalState
	{
		/// <summary>
		/// kNone is the default value of myState, so the GetIdle call in Start passes its state
		/// check.
		/// </summary>
		kNone, 
		kIdle, 
		kRunning,
		kEating
	}
	// Use this for initialization
	void Start () 
	{
		Setup();
		GetIdle();

	    if (GetComponent<MiniMapItemPlacer>())
	    {
	        GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
	    }
	}

    void OnDestroy()
    {
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
        }
    }

	// Update is called once per frame
	void Update () 
	{
		if (myState == TamedAnimalState.kRunning && targetTransform)
		{
			var vectorToTarget = Vector3.Normalize(targetTransform.position - myTransform.position);
			// The y component is dropped so the animal only turns around the vertical axis.
			vectorToTarget.y = 0.0f;
			myTransform.forward = Vector3.Slerp(myTransform.forward, vectorToTarget, Time.deltaTime * 5.0f);
		}

		var model = myAnimator.gameObject;
		model.transform.localPosition = Vector3.Lerp(model.transform.localPosition, 
		                                             new Vector3(model.transform.localPosition.x, targetModelYPos, model.transform.localPosition.z), 
		                                             Time.deltaTime * 10.0f);
	}

	void FixedUpdate ()
	{
		if (myState == TamedAnimalState.kRunning)
		{
			var vel = myTransform.forward * speed * Time.fixedDeltaTime;
			// The rigidbody's vertical velocity is kept so gravity still acts while the horizontal
			// motion is overwritten.
			vel.y = myRigidbody.velocity.y;
			myRigidbody.velocity = vel;
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		// Positions are compared, so only the mushroom sitting exactly at the target's position
		// counts, not any mushroom the animal bumps into.
		if (myState == TamedAnimalState.kRunning && targetTransform != null && 
		    collision.transform.position == targetTransform.position && 
		    collision.transform.CompareTag(eatItemTag))
		{	
			Eat();
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (myState == TamedAnimalState.kRunning && targetTransform != null && 
		    other.transform.position == targetTransform.position && 
		    other.transform.CompareTag(standingPointTag))
		{
			ReachDestination();
		}
	}

	void Setup ()
	{
		if (myAnimator == null)
		{
			myAnimator = GetComponentInChildren<Animator>();
			normalModelYPos = myAnimator.transform.localPosition.y;
		}
		if (myTransform == null)
		{
			myTransform = transform;
		}
		if (myRigidbody == null)
		{
			myRigidbody = GetComponent<Rigidbody>();
		}
	}

	void ReachDestination ()
	{
		GameController.SharedController().soundManager.PlayTamingSound();
		GameController.SharedController().gameUI.ShowFlashingMessage("成功驯服此动物！", 0.25f, 4);
		MyDataController.UnlockTamedAnimal(number);

		GetIdle();
		if (GetComponent<MiniQuest>())
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}
	}

	void Eat ()
	{
		if (myState == TamedAnimalState.kRunning)
		{
			myState = TamedAnimalState.kEating;
			myRigidbody.isKinematic = true;
			myAnimator.SetTrigger(eatAnimKey);
			targetModelYPos = normalModelYPos;
			var clipTime = GameController.SharedController().soundManager.PlayTamingEatSound();
			// EatComplete checks the state again, so it does nothing if the animal has left
			// kEating in the meantime.
			Invoke("EatComplete", clipTime);
		}
	}

	private void EatComplete ()
	{
		if (myState == TamedAnimalState.kEating)
		{
			Destroy(targetTransform.gameObject);
			PrepareToRun(GameController.SharedController().shelters[0].standingPointsTransforms[number - 1]);
		}
	}
	
	void GetIdle ()
	{
		if (myState != TamedAnimalState.kIdle)
		{
			myAnimator.SetTrigger(idleAnimKey);
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.isKinematic = true;
			myState = TamedAnimalState.kIdle;
			targetModelYPos = normalModelYPos;
		}
	}

	public void ShowMushroomMessage ()
	{
		if (targetTransform == null && !MyDataController.IsTamedAnimalUnlocked(number))
		{
			GameController.SharedController().gameUI.ShowFlashingMessage("点击蘑菇按钮向动物扔蘑菇。", 1.0f, 4);
			GameController.SharedController().gameUI.mushroomArrow.SetActive(true);
		}
	}

	public void PrepareToRun (Transform targetPoint)
	{
		// The call is ignored while the animal is already running or once it is tamed. Eating is
		// allowed so that EatComplete can send it on to the shelter.
		if ((myState == TamedAnimalState.kIdle || myState == TamedAnimalState.kEating) &&
		    !MyDataController.IsTamedAnimalUnlocked(number))
		{
			myAnimator.SetTrigger(runAnimKey);
			myRigidbody.isKinematic = false;
			targetTransform = targetPoint;
			myState = TamedAnimalState.kRunning;
			targetModelYPos = runningModelYPos;
		}
	}

	public void AskForRide ()
	{
		if (MyDataController.IsTamedAnimalUnlocked(number))
		{
			GameController.SharedController().gameUI.rideAskPopup.Show(()=>{
				GameController.SharedController().soundManager.PlayAnimalMountSound();

                if (GetComponent<MiniMapItemPlacer>())
                {
                    GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
                }
                
				// With a MiniQuest, riding is saved as unlocked and this object is kept; without
				// one, the object is destroyed after mounting.
				if (GetComponent<MiniQuest>())
				{
					MyDataController.UnlockTamedAnimalRiding(number);
					GetComponent<MiniQuest>().CompleteMiniQuest();
					GameController.SharedController().RideTamedAnimal(number);
				}
				else
				{
					GameController.SharedController().RideTamedAnimal(number);
					Destroy(gameObject);
				}
			});
		}
	}
}
