/*
 * Pickup object that registers a minimap marker while alive. On pickup it adds one mushroom with
 * UI and sound updates, completes an attached mini quest and destroys itself.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public enum CollectableType
    {
        kMushroom,
    }

    public CollectableType type;

    private void Start()
    {
        if (this.GetComponent<MiniMapItemPlacer>())
        {
            this.GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
        }
    }

    void OnDestroy()
    {
        if (this.GetComponent<MiniMapItemPlacer>())
        {
            this.GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
        }
    }

    public void PickUp()
    {
        if(type == CollectableType.kMushroom)
        {
            MyDataController.IncrementMushroomCount(1);
            GameController.SharedController().gameUI.UpdateMushroomCount();

            GameController.SharedController().soundManager.PlayMushroomCollectSound();
        }

        if(GetComponent<MiniQuest>())
        {
            GetComponent<MiniQuest>().CompleteMiniQuest();
        }

        // Destroying also triggers OnDestroy, which removes the minimap marker.
        Destroy(this.gameObject);
    }
}
