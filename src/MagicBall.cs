/*
 * A thrown ball that explodes on its first bounce, then after a short delay hurts enemies within a
 * sphere and destroys itself. Throw must be called first, because it caches the rigidbody and
 * transform that FixedUpdate uses.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class MagicBall : MonoBehaviour
{
	public System.Action<Collider[], int> onApplyDamage;
	
	public GameObject fireballEffect;
	public GameObject explosionEffect;

	private BoxCollider myCollider;
	private Rigidbody myRigidbody;
	private Transform myTransform;

	private bool hasExploded;
	
	private float lastVelY;
	
	private int damage;
	private float attackRadius;
	private LayerMask enemyLayer;
	
	//--Monobehavior Methods-----------------
	void FixedUpdate()
	{
		if (!hasExploded)
		{
			// A bounce is detected when the ball's local vertical velocity changes from negative
			// to positive, which ends the flight.
			var relativeVelocity = myTransform.InverseTransformDirection(myRigidbody.velocity);
			if (lastVelY < 0 && relativeVelocity.y > 0)
			{
				Explode();
			}
			lastVelY = relativeVelocity.y;
		}
	}

	//--Private Methods-----------------
	private void DisableBallAndApplyDamage()
	{
		fireballEffect.SetActive(false);

		if (damage > 0)
		{
			// Apply damage
			var hitEnemies = Physics.OverlapSphere(GetComponent<Collider>().bounds.center, attackRadius * 3, enemyLayer.value);
			if (onApplyDamage != null)
				onApplyDamage(hitEnemies, damage);
		}

		Destroy(gameObject, 5);
	}

	private void Explode()
	{
		if (!hasExploded)
		{
			hasExploded = true;
			explosionEffect.SetActive(true);
			// Damage waits 0.75 s after the explosion effect is shown; hasExploded keeps this from
			// being scheduled twice.
			Invoke("DisableBallAndApplyDamage", 0.75f);
		}
	}

	private void EnableCollider()
	{
		myCollider.enabled = true;
	}
	
	//--Public Methods-----------------
	public void Throw(Transform playerTransform, int damageValue, float attackRadius, LayerMask enemyLayer, float force = 1000f)
	{
		myCollider = GetComponent<BoxCollider>();
		myRigidbody = GetComponent<Rigidbody>();
		myTransform = GetComponent<Transform>();

		myRigidbody.isKinematic = false;

		// The collider stays off for 0.25 s, giving the ball time to leave the thrower.
		Invoke("EnableCollider", 0.25f);
		
		// Add force
		myRigidbody.AddForce(playerTransform.TransformDirection(new Vector3(0f, 0.8f, 1f)) * force * Time.fixedDeltaTime, ForceMode.Impulse);
		// Moves the ball under the parent of its hierarchy root, so it no longer follows the
		// player.
		transform.parent = transform.root.parent;
		
		// Works out to damageValue times 5, truncated; a damageValue of 3 gives 15.
		damage = (int) (damageValue * 2 * 10f * 0.25f);
		this.attackRadius = attackRadius;
		this.enemyLayer = enemyLayer;

		if (GetComponent<AudioSource>())
			GetComponent<AudioSource>().volume = GameController.SharedController().GetSfxVolume();
	}
}
