/*
 * When a MiniMapItemPlacer is attached, gives the object a minimap marker at start and removes it
 * on destroy. Completing the quest is passed on to an attached MiniQuest.
 */
using UnityEngine;

public class WaterQuest : MonoBehaviour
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

	public void CompleteWaterQuest()
	{
		//call miniquest methods
		if (GetComponent<MiniQuest>())
		{
			GetComponent<MiniQuest>().CompleteMiniQuest();
		}
	}
	#endregion

}
