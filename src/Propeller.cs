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
		// Lives two seconds; Init must run before the first Update, which reads both transforms.
		Destroy(gameObject, 2);
	}
	
	void Update()
	{
		// Translate works in local space by default, so the player's world forward vector is
		// applied along this object's own axes.
		myTransform.Translate(playerTransform.forward * Time.deltaTime * 25);
	}
}
