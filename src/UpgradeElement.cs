/*
 * A purchase row for one upgrade type. When enabled, it reads the stored upgrade value, shows it
 * as progress and prices the next step. Its button spends points to raise the value, then notifies
 * OnPurchaseSuccessful.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeElement : MonoBehaviour {

	public Action OnPurchaseSuccessful;

    public UpgradeType type;

    public UIProgressBar progressBar;
    public Button upgradeButton;
    public Text priceText;

    private int upgradesPrice;
	public int startUpgradePrice = 100;

    private void Awake () {
        upgradeButton.onClick.AddListener(OnUpgradePressed);
    }

    private void OnEnable () {
        UpdateUI();
    }

    private void UpdateUI () {
        var value = MyDataController.GetUpgradeValue(type);
        int multiplier = 1;
        // The price doubles for each 0.1 step of value: a value of 0 costs startUpgradePrice, and
        // 0.25 loops three times for a multiplier of 8, which is 800 at the default of 100.
        for (float f = 0; f < value; f+=0.1f) {
            multiplier*=2;
        }

		upgradesPrice = startUpgradePrice * multiplier;

        progressBar.fillAmount = value;

        priceText.text = upgradesPrice.ToString() + " AP";

        if (value == 0.99f) {
            upgradeButton.gameObject.SetActive(false);
        }
    }

    private void OnUpgradePressed () {
        // Compares against the price set by the latest UpdateUI.
        if (MyDataController.GetMyPoints() >= upgradesPrice) {
			GameController.SharedController ().soundManager.PlayUpgradeSound ();
            MyDataController.DecrementPoints(upgradesPrice);
            MyDataController.IncrementUpgradeValue(type);
            UpdateUI();
            if (OnPurchaseSuccessful != null) {
                OnPurchaseSuccessful();
            }
        } else {
			GameController.SharedController ().soundManager.PlayButtonTapSound ();
            GameController.SharedController().AddPopup("没有足够的能量点购买此物品", "好的", null);
        }
    }
}
