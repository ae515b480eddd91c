/*
 * Pickup that unlocks a shelter. Start registers a minimap marker; Touch plays a wood sound,
 * unlocks shelter group targetShelterNumber, completes any MiniQuest and destroys the object,
 * whose OnDestroy removes the marker.
 */
using UnityEngine;

public class Log : MonoBehaviour
{
    public int targetShelterNumber;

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

    public void Touch()
    {
        GameController.SharedController().soundManager.PlayWoodBuildSound();

        GameController.SharedController().UnlockShelterGroup(targetShelterNumber);
        if (GetComponent<MiniQuest>())
        {
            GetComponent<MiniQuest>().CompleteMiniQuest();
        }
        Destroy(gameObject);
    }
}
