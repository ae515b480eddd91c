/*
 * Each time the object is enabled, caches whether its item type is saved as unlocked and turns all
 * child images white if so; IsUnlocked returns that cached flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftItem : MonoBehaviour 
{
	public CraftItemType itemType;
	
	private bool isUnlocked;

	void OnEnable ()
	{
		UpdateState();
	}

	private void UpdateState ()
	{
		isUnlocked = MyDataController.IsCraftItemUnlocked(itemType);
		if (isUnlocked)
		{
			var images = GetComponentsInChildren<Image>();
			for (var i=0; i<images.Length; i++)
			{
				images[i].color = Color.white;
			}
		}
	}

	public bool IsUnlocked ()
	{
		return isUnlocked;
	}
}
