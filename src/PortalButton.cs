/*
 * A teleport button with a cooldown. Each press made at full fill sends the next place in
 * portPlaces to OnPortPlayer and then refills the image over 20 seconds. Init must run first to
 * supply the places and the starting index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;

public class PortalButton : MonoBehaviour
{

	#region Public Variables

	public Action<Vector3> OnPortPlayer;

	#endregion

	#region Private Variables

	int currentIndex;
	Transform[] portPlaces;

	#endregion

	#region Private Methods

	void OnSelfPressed()
	{
		var img = GetComponent<Image>();
		if (img.fillAmount == 1f)
		{
			//fetch port location
			//reset fill to 0
			//animate timer
			//wait until timer ends
			//start portation after timer ends
			//trigger port player
			img.fillAmount = 0f;
			var timer = 20f;
			img.DOFillAmount(1f, timer);

			// Init already moved the index one past the start. With three places and a start of 2,
			// the first press ports to place 0 and sets the index to 1.
			var prevIndex = currentIndex;
			currentIndex++;
			if (currentIndex >= portPlaces.Length)
			{
				currentIndex = 0;
			}

			var nextPlace = portPlaces[prevIndex];

			if (OnPortPlayer != null)
			{
				OnPortPlayer(nextPlace.position);
			}
		}
	}

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			OnSelfPressed();
		});
	}

	void OnDestroy()
	{
		OnPortPlayer = null;
	}

	#endregion

	#region Public Methods

	public void Init(Transform[] portPlaces, int startingIndex)
	{
		this.portPlaces = portPlaces;

		currentIndex = startingIndex + 1;
		if (currentIndex >= portPlaces.Length)
		{
			currentIndex = 0;
		}
	}

	#endregion
}
