/*
 * Rebuilds a full-screen map each time it is shown: it destroys the previous icons, creates one
 * icon for every minimap item that has a target, and places each by projecting its world position
 * through the map camera. Show must set the player pose and the started flag before activating the
 * object, because OnEnable reads them. Before the game has started only the icon parent is
 * recentred and the player marker is hidden. Disabling resets the started flag and removes the
 * icons, so each Show has to pass it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullScreenMap : MonoBehaviour
{
	#region References

	public Transform iconsParent;
	public Camera fullScreenMapCamera;
	public RectTransform playerIconRect;
	public bl_IconItem buttonItemPrefab;

	#endregion

	#region Private members

	private List<bl_IconItem> iconItems;
	private bool hasGameStarted;

	private Vector3 playerPos;
	private Vector3 playerEulerAngles;

	// Original y pos. CAUSES CLIPPING UNLESS WE APPLY UP OFFSET SO WE CACHE IT
	private float originalYPos;

	#endregion

	void Awake()
	{
		// Cached once in Awake, because OnEnable zeroes the position when the game has not
		// started.
		originalYPos = iconsParent.localPosition.y;
	}

	void OnEnable()
	{
		if (hasGameStarted)
		{
			iconsParent.localPosition = new Vector2 (0f, originalYPos);
			playerIconRect.gameObject.SetActive(true);
			RemovePlacedItems();
			AddNewItems();
		}
		else
		{
			playerIconRect.gameObject.SetActive(false);
			iconsParent.localPosition = Vector2.zero;
		}
	}

	void OnDisable()
	{
		hasGameStarted = false;
		RemovePlacedItems();
		transform.Find("MiniFullMap").gameObject.SetActive(false);
	}

	private void RemovePlacedItems()
	{
		if (iconItems != null)
		{
			// Takes items from the end of the list so each removal does not shift the remaining
			// entries.
			while (iconItems.Count > 0)
			{
				bl_IconItem iconItem = iconItems[iconItems.Count - 1];
				iconItems.Remove(iconItem);
				iconItem.DestroyIcon(true);
			}

			iconItems.Clear();
		}
	}

	/// <summary>
	/// Heights are zeroed before projection, so an icon's placement depends only on the horizontal
	/// position plus the item's offset.
	/// </summary>
	private void AddNewItems()
	{
		iconItems = new List<bl_IconItem>();
		
		RectTransform rectTransform = iconsParent.GetComponent<RectTransform>();
		
		bl_MiniMapItem[] items = FindObjectsOfType<bl_MiniMapItem>();
		
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].Target == null) 
			{
				continue;
			}

			Sprite spriteIcon = items[i].Icon;
			float iconSize = items[i].Size;
			Vector3 itemPosition = items[i].Target.position;
			itemPosition.y = 0;
			Vector3 itemOffSet = items[i].OffSet;
			bl_IconItem newItem = Instantiate(buttonItemPrefab);
			newItem.GetComponent<Image>().sprite = spriteIcon;
			// Icons are drawn a quarter larger than the item's size; size 40 gives a 50 by 50
			// rect.
			newItem.GetComponent<RectTransform>().sizeDelta = Vector2.one * iconSize * 1.25f;
			newItem.InfoText.text = string.Empty;
			newItem.transform.SetParent(iconsParent);
			newItem.transform.localScale = Vector3.one;
			newItem.transform.localPosition = Vector3.zero;
			// point + zero offset 
			Vector2 pos = fullScreenMapCamera.WorldToViewportPoint(itemPosition + itemOffSet);
			// Maps viewport coordinates in 0 to 1 onto the parent rect, centred on its middle:
			// with a parent sized 800 by 600, viewport (0.5, 0.5) gives (0, 0) and (1, 1) gives
			// (400, 300).
			Vector2 WorldObject_ScreenPosition = new Vector2(((pos.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)), ((pos.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f)));
			newItem.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
			iconItems.Add(newItem);
			// Icons whose sprite name matches one of these strings are moved to the end of the
			// sibling list and so drawn above the others; all other icons go to index 2.
			if (spriteIcon.name.Contains("map_green") ||
			    spriteIcon.name.Contains("book") ||
			    spriteIcon.name.Contains("nymph") ||
			    spriteIcon.name.Contains("map_orange") ||
			    spriteIcon.name.Contains("map_black") ||
			    spriteIcon.name.Contains("map_blue") ||
			    spriteIcon.name.Contains("map_green") ||
			    spriteIcon.name.Contains("map_queen") ||
			    spriteIcon.name.Contains("map_red") ||
			    spriteIcon.name.Contains("map_ant") ||
			    spriteIcon.name.Contains("map_wizard") ||
			    spriteIcon.name.Contains("map_yellow"))
			{
				newItem.transform.SetAsLastSibling();
			}
			else
			{
				newItem.transform.SetSiblingIndex(2);
			}
		}

		playerPos.y = 0;
		Vector2 newPos = fullScreenMapCamera.WorldToViewportPoint(playerPos);
		Vector2 playerPosition = new Vector2(((newPos.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)), ((newPos.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f)));

		playerIconRect.anchoredPosition = playerPosition;
		
		// The player's yaw is negated for the UI rotation, so the marker turns with the player as
		// seen from the map camera.
		playerIconRect.eulerAngles = new Vector3(0, 0, -playerEulerAngles.y);
		
		// Set last after all icons are added, so the player marker draws on top.
		playerIconRect.SetAsLastSibling();
	}

	public void Show(Transform playerTransform, bool hasGameStarted)
	{
		this.hasGameStarted = hasGameStarted;
		
		playerPos = playerTransform.position;
		playerEulerAngles = playerTransform.eulerAngles;
		
		gameObject.SetActive(true);
		transform.Find("MiniFullMap").gameObject.SetActive(true);
	}
}
