/*
 * Shop entry for one magic type. When it is enabled and the type is unlocked, it shows the price
 * and the owned count; when the type is locked, it tints its children with disabledColor, shows
 * Locked, and turns its button off. Pressing the button spends purchasePrice points, adds
 * awardCount items, refreshes the display and raises OnPurchaseSuccessful. With too few points it
 * plays a tap sound and shows a popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MagicElement : MonoBehaviour 
{
	public Action OnPurchaseSuccessful;
	
	public MagicType type;
	public Text priceText, totalCountText;
	public Button purchaseButton;
	public int purchasePrice;
	public int awardCount;
	public Color disabledColor;

	void Awake ()
	{
		purchaseButton.onClick.AddListener(OnPurchasePressed);
	}

	void OnEnable ()
	{
		UpdateUI();
	}

	private void UpdateUI ()
	{
	    var isItemUnlocked = MyDataController.IsMagicItemUnlocked(type);
        if (isItemUnlocked)
	    {
	        priceText.text = purchasePrice + " AP";

	        var totalCount = MyDataController.GetMyMagicItem(type);
	        totalCountText.text = totalCount.ToString();
	        SetColor(Color.white);
	    }
	    else
	    {
	        SetColor(disabledColor);
	        totalCountText.text = "0";
	        priceText.text = "Locked";
	    }

        purchaseButton.interactable = isItemUnlocked;
	}

	private void SetColor (Color color)
	{
		var images = gameObject.GetComponentsInChildren<Image>();
		if (images != null && images.Length > 0)
		{
			for (var i=0; i<images.Length; i++)
			{
				// Children named bg keep their own color, so only the foreground is tinted.
				if (!images[i].name.Equals("bg"))
				{
					images[i].color = color;
				}
			}
		}

		var texts = gameObject.GetComponentsInChildren<Text>();
		if (texts != null && texts.Length > 0)
		{
			for (var i=0; i<texts.Length; i++)
			{
				texts[i].color = color;
			}
		}
	}

	private void OnPurchasePressed ()
	{
		// Equal points are enough: 100 points buys a 100-point item and leaves 0.
		if (MyDataController.GetMyPoints() >= purchasePrice)
		{
			GameController.SharedController().soundManager.PlayMagicPurchaseSound();

			MyDataController.DecrementPoints(purchasePrice);
			MyDataController.IncrementMyMagicItem(type, awardCount);
			UpdateUI();

            if (OnPurchaseSuccessful != null)
                OnPurchaseSuccessful();

			return;
		}

		GameController.SharedController().soundManager.PlayButtonTapSound();
		GameController.SharedController().AddPopup("没有足够的能量点购买此物品", "好的", null);
	}
}
