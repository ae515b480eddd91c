/*
 * Moves an object along the player's current forward at 25 units per second and destroys it after
 * 2 seconds. Init must run before the first Update, since only Init sets the transforms used
 * there.
 */
using UnityEngine;

public class Propeller : MonoBehaviour
{
	private Transform myTransform;
	private Transform playerTransform;
	
	void Start()
	{
	}

	public void Init(Transform pTransform)
	{
		myTransform = transform;
		myTransform.localScale = Vector3.one;
		playerTransform = pTransform;
		Destroy(gameObject, 2);
	}
	
	void Update()
	{
		myTransform.Translate(playerTransform.forward * Time.deltaTime * 25, Space.World);
	}
}
