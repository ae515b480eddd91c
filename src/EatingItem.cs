using UnityEngine;

/// <summary>
/// Class to manage how a food item that is edible is managed when collected
/// </summary>
public class EatingItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The minimap marker is created on start and removed on destroy, so the two stay paired
		// for the item's lifetime.
		if (GetComponent<MiniMapItemPlacer> ())
			GetComponent<MiniMapItemPlacer> ().CreateMiniMapItem ();
	}
	
	void OnDestroy(){
		if (GetComponent<MiniMapItemPlacer> ())
			GetComponent<MiniMapItemPlacer> ().DestroyMiniMapItem ();
	}

	//Method is called when the food is eaten by player/pc, calls gameui to refill hunger and destroys itself
	public void Eaten(){
		// The quest is completed before the hunger refill and the object's destruction, while the
		// components are still present.
		if (GetComponent<MiniQuest> ())
			GetComponent<MiniQuest> ().CompleteMiniQuest ();
		
		GameController.SharedController ().gameUI.RefillHunger ();

		Destroy (this.gameObject);
	}
}
