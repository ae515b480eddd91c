using UnityEngine;
using UnityEngine.UI;

public class CraftButton : MonoBehaviour 
{
	public MagicType magicType;

	public CraftItem[] craftItems;

	public Image targetImage;

	void Awake ()
	{
		GetComponent<Button>().onClick.AddListener(()=>{
			OnPressedCraftButton();
		});
	}

	void OnEnable ()
	{
		Invoke("UpdateState", 0.2f);
	}

	void OnDisable ()
	{
		CancelInvoke();
	}

	private void SetButtonInteractable (bool interactable)
	{
		GetComponent<Button>().interactable = interactable;
		transform.Find("active").gameObject.SetActive(interactable);
	}

	private bool AreAllCraftItemsUnlocked ()
	{
		var areAllUnlocked = true;
		for (var i=0; i<craftItems.Length; i++)
		{
			if (!craftItems[i].IsUnlocked())
			{
				areAllUnlocked = false;
				break;
			}
		}

		return areAllUnlocked;
	}
	
	void OnPressedCraftButton ()
	{
		MyDataController.UnlockMagicItem(magicType);
		SetButtonInteractable(false);
		GameController.SharedController().soundManager.PlayCraftButtonSound();

        #if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass ajo = new AndroidJavaClass("com.crazy.craft.Ads");
        ajo.CallStatic("showInterstitial","intervalcraft");
        #endif
    }
	
	void UpdateState ()
	{
		if (AreAllCraftItemsUnlocked())
		{
			var images = targetImage.GetComponentsInChildren<Image>();
			for (var i=0; i<images.Length; i++)
			{
				images[i].color = Color.white;
			}
			SetButtonInteractable(!MyDataController.IsMagicItemUnlocked(magicType));
		}		
		else
		{
			SetButtonInteractable(false);
		}
	}
}
