/*
 * Gives a mate a minimap marker while its quest is open and finishes the quest when the mate is
 * found, removing that marker and its particle system as this component is destroyed.
 */
using UnityEngine;

public class MateQuest : MonoBehaviour
{
	void Start()
	{
		if (GetComponent<MiniMapItemPlacer>())
			GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
	}
	
	void OnDestroy()
	{
		if (GetComponentInChildren<ParticleSystem>())
			Destroy(GetComponentInChildren<ParticleSystem>());
		if (GetComponent<MiniMapItemPlacer>())
			GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
	}

	public void CompleteMateQuest(Transform pTransform)
	{
		transform.SetParent(pTransform.parent);
		// Destroy takes effect later in the frame, so the next lines still run and GetComponent
		// still works on the same GameObject.
		Destroy(this);
		if (GetComponent<MiniQuest>())
			GetComponent<MiniQuest>().CompleteMiniQuest();
	}
}
