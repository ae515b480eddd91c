/*
 * When a mushroom comes fully to rest inside this trigger, tells the parent TamedAnimal to run to
 * it, but only the first time this happens.
 */
using UnityEngine;

public class TamedAnimalArea : MonoBehaviour 
{
	private const string eatItemTag = "TamingMushroom";

	private bool hasSeenTargetFood;

	void OnTriggerStay (Collider other) 
	{
		if (other.transform.CompareTag(eatItemTag) && !hasSeenTargetFood)
		{
			var rb = other.gameObject.GetComponent<Rigidbody>();
			if (rb.velocity.magnitude == 0.0f)
			{
				hasSeenTargetFood = true;
				GetComponentInParent<TamedAnimal>().PrepareToRun(other.transform);
			}
		}
	}
}
