/*
 * Deactivates its GameObject disableDelay seconds after each enable; disabling or destroying it
 * first cancels that pending call.
 */
using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
	public float disableDelay = 1f;

	void OnDestroy() 
	{
		CancelInvoke();
	}

	void OnEnable() 
	{
		Invoke("DisableSelf", disableDelay);
	}

	void OnDisable() 
	{
		CancelInvoke();
	}
	
	private void DisableSelf()
	{
		gameObject.SetActive(false);
	}
}
