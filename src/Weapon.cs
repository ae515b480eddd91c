/*
 * Shows a minimap marker while the pickup exists. PickUp completes any attached MiniQuest, unlocks
 * the weapon in MyDataController and in GameController, and then destroys the object, whose
 * OnDestroy removes the marker.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	#region Unity Methods
	void Start()
	{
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
	#endregion

	#region Public Methods

	public void PickUp()
	{
		if (GetComponent<MiniQuest>())
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}

		MyDataController.UnlockWeapon();
		GameController.SharedController().UnlockWeapon();

		Destroy(this.gameObject);
	}
	#endregion

}
