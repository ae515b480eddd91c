/*
 * Shows this object and its component on Activate, then hides and disables both four seconds later
 * through an Invoke of Deactivate by name.
 */
using UnityEngine;

public class BackAndForth : MonoBehaviour 
{
	public Vector3 pointB;

	// Use this for initialization
	void Start () 
	{
		RectTransform rt=GetComponent<RectTransform>();
		Vector2 current=rt.anchoredPosition;
		float duration = 0.5f;
	}

	private void Activate()
	{
		enabled = true;
		gameObject.SetActive(true);
		Invoke("Deactivate", 4.0f);
	}

	private void Deactivate()
	{
		enabled = false;
		gameObject.SetActive(false);
	}
}
