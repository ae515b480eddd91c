/*
 * Covers spending and earning points from the menu. Each test seeds a folder through Game.Saved,
 * launches on it, taps shop buttons, and checks both the widgets and MyDataController's stored
 * values. A failed purchase must show a popup and leave the points unchanged.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
	[Fact]
	public void CharactersAndTattoosAreUnlockedWithPoints()
	{
		Game.Launch(Game.Saved(() => MyDataController.IncrementPoints(2500)));
		Game.Tap("Canvas/MainUI/CreatureButton");
		Assert.True(Game.Shown("Canvas/CharacterEditor/Options/Option1/ico_locked"));

		Game.Tap("Canvas/CharacterEditor/Options/Option1");
		// Option 1 costs 2000. Unlocking it with 2500 leaves 500, selects character 1, sets the
		// label's price to 0 and hides the lock icon.
		Assert.Equal("解锁 2000", Game.Text("Canvas/CharacterEditor/UnlockButton/Text"));
		Assert.Equal(0, MyDataController.GetMyCurrentCharacter());
		Game.Tap("Canvas/CharacterEditor/UnlockButton");
		Assert.Equal(500, MyDataController.GetMyPoints());
		Assert.True(MyDataController.IsCharacterPurchased(1));
		Assert.Equal(1, MyDataController.GetMyCurrentCharacter());
		Assert.Equal("解锁 0", Game.Text("Canvas/CharacterEditor/UnlockButton/Text"));
		Assert.False(Game.Shown("Canvas/CharacterEditor/Options/Option1/ico_locked"));

		Game.Tap("Canvas/CharacterEditor/TattoosButton");
		Game.Tap("Canvas/CharacterEditor/Options/Option1");
		Assert.Equal("解锁 1000", Game.Text("Canvas/CharacterEditor/UnlockButton/Text"));
		// The 1000-point tattoo costs more than the 500 left, so a popup appears and neither the
		// points nor the tattoo's ownership change.
		Game.Tap("Canvas/CharacterEditor/UnlockButton");
		Assert.Equal("没有足够的能量点购买此物品", Game.Popup());
		Assert.Equal(500, MyDataController.GetMyPoints());
		Assert.False(MyDataController.IsTatooPurchased(1, 1));
	}

	[Fact]
	public void UpgradesDoubleInPriceUntilTheCap()
	{
		Game.Launch(Game.Saved(() =>
		{
			MyDataController.IncrementPoints(100000);
			// Eight stamina steps reach 0.8, so two taps in the shop hit the cap: 0.9, then 0.99.
			for (int i = 0; i < 8; i++) MyDataController.IncrementUpgradeValue(UpgradeType.kStamina);
		}));
		Game.Tap("Canvas/MainUI/Tabs/UpgradesTab");
		// Strength costs 100 AP and doubles to 200 after one purchase. The points label uses a
		// thousands separator.
		Assert.Equal("100 AP", Game.Text("Canvas/MainUI/Upgrades/kStrength/Price"));
		Game.Tap("Canvas/MainUI/Upgrades/kStrength/UpgradeButton");
		Assert.Equal(99900, MyDataController.GetMyPoints());
		Assert.Equal("200 AP", Game.Text("Canvas/MainUI/Upgrades/kStrength/Price"));
		Assert.Equal("99,900", Game.Text("Canvas/MainUI/Upgrades/Points"));

		Game.Tap("Canvas/MainUI/Upgrades/kStamina/UpgradeButton");
		Assert.True(Game.Shown("Canvas/MainUI/Upgrades/kStamina/UpgradeButton"));
		// The second tap reaches the 0.99 cap and hides the upgrade button.
		Game.Tap("Canvas/MainUI/Upgrades/kStamina/UpgradeButton");
		Assert.Equal(0.99f, MyDataController.GetUpgradeValue(UpgradeType.kStamina));
		Assert.False(Game.Shown("Canvas/MainUI/Upgrades/kStamina/UpgradeButton"));
	}

	[Fact]
	public void MagicIsBoughtOnlyOnceUnlockedAndPaidFor()
	{
		Game.Launch(Game.Saved(() => { MyDataController.IncrementPoints(400); MyDataController.UnlockMagicItem(MagicType.kIceBall); }));
		Game.Tap("Canvas/MainUI/Tabs/UpgradesTab");
		Assert.Equal("Locked", Game.Text("Canvas/MainUI/Upgrades/kFireball/Price"));
		// The buy button of a locked magic item does nothing, which Program reports as "nothing to
		// do".
		Assert.Contains("nothing to do", Game.Do("tap Canvas/MainUI/Upgrades/kFireball/BuyButton"));

		Game.Tap("Canvas/MainUI/Upgrades/kIceBall/BuyButton");
		// One ice ball purchase gives 3 charges and takes 300, leaving 100 of 400. That is too
		// little for a second purchase.
		Assert.Equal(3, MyDataController.GetMyMagicItem(MagicType.kIceBall));
		Assert.Equal("3", Game.Text("Canvas/MainUI/Upgrades/kIceBall/Count"));
		Game.Tap("Canvas/MainUI/Upgrades/kIceBall/BuyButton");
		Assert.Equal("没有足够的能量点购买此物品", Game.Popup());
		Assert.Equal(100, MyDataController.GetMyPoints());
	}

	[Fact]
	public void GetPointsRewardsAWatchedVideoOnly()
	{
		Game.Launch();
		string said = Game.Output(() =>
		{
			Game.Tap("Canvas/MainUI/GetPointsButton");
			Game.Tap("Canvas/MainUI/GetPoints/Free/WatchVideoButton");
			// Right after launch the video is unavailable and a popup says so. Once 4 s have
			// passed, the same tap plays a video, and its 500-point reward arrives within 6 s.
			Assert.Equal("暂时不可用，请稍后再试！", Game.Popup());

			Game.Wait(4f);
			Game.Tap("Canvas/MainUI/GetPoints/Free/WatchVideoButton");
			Game.Wait(6f);
			Assert.Equal(500, MyDataController.GetMyPoints());
			Assert.Equal("成功获取 500 能量点", Game.Popup());

			Game.Tap("Canvas/MainUI/GetPoints/PaidButton");
			Game.Tap("Canvas/MainUI/GetPoints/Paid/Pack2Button");
			Game.Tap("Canvas/MainUI/GetPoints/Paid/RemoveAdsButton");
			// The paid pack and remove-ads taps change neither the points nor the ads flag.
			Assert.Equal(500, MyDataController.GetMyPoints());
			Assert.False(MyDataController.HasRemovedAds());

			Game.Tap("Canvas/MainUI/GetPoints/Free/ShareButton");
			Game.Tap("Canvas/MainUI/GetPoints/Free/LikeButton");
			Game.Tap("Canvas/MainUI/RateButton");
		});
		// The share, like and rate taps only print lines, which Game.Output captures from the
		// console.
		Assert.Contains("Share: Come check out", said);
		Assert.Contains("OpenURL: https://www.facebook.com/examplegamestudio/", said);
		Assert.Contains("OpenURL: market://details?id=com.quatalin.tamed.jurassic", said);
	}

	[Fact]
	public void CraftingUnlocksAMagicOnceItsItemsAreCollected()
	{
		Game.Launch(Game.Saved(() =>
		{
			MyDataController.UnlockCraftItem(CraftItemType.kFireBook);
			MyDataController.UnlockCraftItem(CraftItemType.kFirePotion);
			MyDataController.UnlockCraftItem(CraftItemType.kFireMushroom);
			MyDataController.UnlockCraftItem(CraftItemType.kIceBook);
		}));
		Game.Tap("Canvas/MainUI/Tabs/UpgradesTab");
		Game.Wait(0.3f);
		// Three fire craft items make the fireball craft button active. A single ice item leaves
		// the ice ball craft button non-interactable.
		Assert.True(Game.Shown("Canvas/MainUI/Upgrades/CraftkFireball/CraftButton/active"));
		Assert.False(Game.Get<Button>("Canvas/MainUI/Upgrades/CraftkIceBall/CraftButton").interactable);

		Game.Tap("Canvas/MainUI/Upgrades/CraftkFireball/CraftButton");
		Assert.True(MyDataController.IsMagicItemUnlocked(MagicType.kFireball));
		Assert.False(MyDataController.IsMagicItemUnlocked(MagicType.kIceBall));
		// Crafting unlocks only the fireball and clears its active marker.
		Assert.False(Game.Shown("Canvas/MainUI/Upgrades/CraftkFireball/CraftButton/active"));
	}

	[Fact]
	public void ResettingBossesAfterAWinRestartsThemFromQuest19()
	{
		Game.Launch(Game.Saved(() => { MyDataController.ActivateResetBosses(); MyDataController.DefeatBoss(BossType.kRaptor, true); }));
		Game.Tap("Canvas/MainUI/ResetBossesButton");
		// With reset enabled and a saved raptor win, the reset clears the win, sets the quest
		// index to 19 and disables the button.
		Assert.False(MyDataController.IsBossDefeated(BossType.kRaptor, true));
		Assert.Equal(19, PlayerPrefs.GetInt(QuestController.currentQuestIndexKey));
		Assert.False(Game.Get<Button>("Canvas/MainUI/ResetBossesButton").interactable);
	}

	[Fact]
	public void APopupReplacesTheLastAndItsButtonRunsTheAction()
	{
		Game.Launch();
		bool ran = false;
		// Two popups added back to back leave a single Popup after one frame, showing the second
		// message. Tapping its button runs the action and removes the popup.
		GameController.SharedController().AddPopup("first", "OK", () => ran = true);
		GameController.SharedController().AddPopup("second", "OK", () => ran = true);
		Host.Frame();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Popup>());
		Assert.Equal("second", Game.Popup());
		Game.Tap("Canvas/Popup(Clone)/Button");
		Assert.True(ran);
		Assert.Null(Game.Popup());

		// A popup added without button text or an action shows no button.
		GameController.SharedController().AddPopup("no button");
		Assert.False(Game.Shown("Canvas/Popup(Clone)/Button"));
	}
}
