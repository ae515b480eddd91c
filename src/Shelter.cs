/*
 * Reveals a shelter's child objects in batches. Init shows or hides the shelter according to its
 * saved unlock state and hides all of its children when it is locked. Each UnlockGroup call
 * activates up to maxObjectsInGroup inactive children in child order and plays a build sound. Once
 * no child is inactive, the shelter is saved as unlocked.
 */
using UnityEngine;

public class Shelter : MonoBehaviour 
{
	public int shelterNumber;

	public Transform[] standingPointsTransforms;

	public int maxObjectsInGroup = 4;

	private class ShelterGroup
	{
		public GameObject[] objs;

		public ShelterGroup(GameObject[] objs)
		{
			this.objs = objs;
		}
	}

	private bool AreAllGroupsUnlocked ()
	{
		var areAllUnlocked = true;
		for (var i=0; i<transform.childCount; i++)
		{
			if (!transform.GetChild(i).gameObject.activeSelf)
			{
				areAllUnlocked = false;
				break;
			}
		}

		return areAllUnlocked;
	}

	public void Init ()
	{
		var wasShelterUnlocked = MyDataController.IsShelterUnlocked (shelterNumber);
		
		gameObject.SetActive(wasShelterUnlocked);

		if (!wasShelterUnlocked)
		{
			for (var i=0; i<transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public void UnlockGroup ()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		var unlockedCount = 0;
		for (var i=0; i<transform.childCount; i++)
		{
			var child = transform.GetChild(i).gameObject;
			if (!child.activeSelf)
			{
				child.SetActive(true);
				unlockedCount++;
				// For example, with 10 children and the default of 4, three calls show 4, 4 and
				// then 2, and the third call saves the unlock.
				if (unlockedCount == maxObjectsInGroup)
				{
					break;
				}
			}
		}

		GameController.SharedController().soundManager.PlayWoodBuildSound();


		if (AreAllGroupsUnlocked())
		{
			MyDataController.UnlockShelter(shelterNumber);
		}
	}
}
