/*
 * Adds a bl_MiniMapItem component at runtime and removes it again on request. The item is set up
 * from the prefab, the icon and mapItemSize, with fixed off-screen and effect values. Creation
 * does nothing unless both the prefab and the icon are set.
 */
using UnityEngine;

public class MiniMapItemPlacer : MonoBehaviour
{

	#region Public Variables

	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;

	#endregion

	#region Private Variables

	bl_MiniMapItem mapItem;

	#endregion

	#region Public Methods
	public float mapItemSize = 10f;

	public void DestroyMiniMapItem()
	{
		if (mapItem != null)
		{
			// The item's own cleanup runs before the component is removed.
			mapItem.DestroyItem(true);
			Destroy(mapItem);
		}
	}

	public void CreateMiniMapItem()
	{
		if (miniMapGraphicPrefab != null && miniMapIcon != null)
		{
			mapItem = this.gameObject.AddComponent<bl_MiniMapItem>();
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			mapItem.Size = mapItemSize;
			mapItem.InfoItem = string.Empty;
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10f;
			mapItem.m_Effect = ItemEffect.None;
		}
	}

	#endregion          
}
