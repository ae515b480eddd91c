/*
 * Shows the player's total points and refreshes them whenever a magic or upgrade element reports a
 * purchase. Handlers are added on enable and removed on disable, so repeated showings don't stack
 * them. Enabling the panel also requests an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesUI : MonoBehaviour
{

	#region Public Variables

	public Text totalPointsText;
	public MagicElement[] magicElements;
	public UpgradeElement[] upgradeElements;

	#endregion

	#region Unity Methods

	void OnEnable()
	{
		UpdateUI();

		for(int i =0; i < magicElements.Length; ++i){
			magicElements[i].OnPurchaseSuccessful += UpdateUI;
		}
		for (int i = 0; i < upgradeElements.Length; ++i)
		{
			upgradeElements[i].OnPurchaseSuccessful += UpdateUI;
		}

		AndroidJavaClass cls = new AndroidJavaClass("com.crazy.craft.Ads");
		cls.CallStatic("showInterstitial", "intervalupgrade");
	}

	void OnDisable()
	{
		for (int i = 0; i < magicElements.Length; ++i)
		{
			magicElements[i].OnPurchaseSuccessful -= UpdateUI;
		}
		for (int i = 0; i < upgradeElements.Length; ++i)
		{
			upgradeElements[i].OnPurchaseSuccessful -= UpdateUI;
		}
	}
	#endregion

	#region Private Methods

	void UpdateUI()
	{
		// The n0 format prints whole numbers with group separators.
		totalPointsText.text = MyDataController.GetMyPoints().ToString("n0");
	}

	#endregion
}
