/*
 * Lets the player browse, buy and equip characters and tattoos using one shared row of option
 * toggles, with ownership and selection stored through MyDataController. OnCharacterSelectPressed
 * and OnTatooSelectPressed switch the tab, rebind the toggles to HandleOptionTogglePressed and
 * show the current item. A toggle press records its index and shows that item. Showing an item
 * sets unlockPrice and shows the unlock button only when the item is not owned; OnUnlockPressed
 * then spends points on the recorded index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterEditor : MonoBehaviour
{
    public Text totalPointsText;
    public Text unlockBtnText;
    public Text windowTitleText;
    public Toggle characterToggle;
    public OptionToggle[] optionToggles;
    public Material tatooMat;
    public TatooDetail[] tatoos;
    public ShowCaseCharacter[] characters;

    private SelectionType selectionType;
    /// <summary>
    /// This is the price of the item shown most recently: ShowCharacter and ShowTatoo overwrite it,
    /// and OnUnlockPressed charges it.
    /// </summary>
    private int unlockPrice;
    /// <summary>
    /// Only a toggle press sets this index, not opening a tab, and OnUnlockPressed buys whatever it
    /// holds.
    /// </summary>
    private int currentlySelectIndex;

    enum SelectionType
    {
        kCharacters,
        kTattoos
    }

    void OnEnable()
    {
        UpdateUI();
        // Every time the editor is enabled, it resets to the character tab.
        characterToggle.isOn = true;
        OnCharacterSelectPressed();
    }

    void OnDisable()
    {
        // Unsubscribing here and at the start of each tab switch leaves at most one
        // HandleOptionTogglePressed subscription on each toggle.
        RemoveToggleClickHandlers();
    }

    void RemoveToggleClickHandlers()
    {
        for (int i = 0; i < optionToggles.Length; i++)
        {
            optionToggles[i].OnPressed -= HandleOptionTogglePressed;
        }
    }

    void HandleOptionTogglePressed(bool isOn, int index)
    {
        // isOn is not checked, so a toggle turning off also updates the index and the preview.
        currentlySelectIndex = index;

        if (selectionType == SelectionType.kCharacters)
        {
            ShowCharacter(index);
        }
        else if (selectionType == SelectionType.kTattoos)
        {
            // In the tattoo tab, the preview uses the stored current character.
            var currentCharacter = MyDataController.GetMyCurrentCharacter();
            ShowTatoo(currentCharacter, index);
        }
    }

    void UpdateUI()
    {
        // The "n0" format adds group separators and drops decimals; for example, 12500 shows as
        // 12,500 under an English culture.
        totalPointsText.text = "POINTS: " + MyDataController.GetMyPoints().ToString("n0");
    }

    void ShowCharacter(int index)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (i == index)
            {
                characters[i].gameObject.SetActive(true);
                unlockPrice = characters[i].unlockPrice;
                unlockBtnText.text = "解锁 " + unlockPrice;

                // A previewed character becomes the stored current character, and gets its saved
                // tattoo applied, only if it is owned. A locked character is shown with its unlock
                // button and the selection is left unchanged.
                var isPurchased = MyDataController.IsCharacterPurchased(index);
                unlockBtnText.transform.parent.gameObject.SetActive(!isPurchased);
                if (isPurchased)
                {
                    MyDataController.SetMyCurrentCharacter(index);
                    var tatooIndex = MyDataController.GetMyCurrentTatoo(index);
                    ShowTatoo(index, tatooIndex);
                }
            }
            else
            {
                characters[i].gameObject.SetActive(false);
            }
        }
    }

    void ShowTatoo(int characterIndex, int tatooIndex)
    {
        //assign char for tatoo
        ShowCaseCharacter character = null;

        // Only the requested character is activated. An out-of-range index hides every character
        // and leaves character null, so no tattoo is applied.
        for (int i = 0; i < characters.Length; i++)
        {
            if (i == characterIndex)
            {
                characters[i].gameObject.SetActive(true);
                character = characters[i];
            }
            else
            {
                characters[i].gameObject.SetActive(false);
            }
        }

        //assign tatoo texture
        if (character != null)
        {
            Texture2D assignedTatoo = null;

            // If tatooIndex matches no entry, the texture stays null, and the previous price and
            // button state remain.
            for (int i = 0; i < tatoos.Length; i++)
            {
                if (i == tatooIndex)
                {
                    assignedTatoo = tatoos[i].tatooTexture;
                    unlockPrice = tatoos[i].unlockPrice;
                    unlockBtnText.text = "解锁 " + unlockPrice;

                    // Tattoo ownership is tracked per character, so the same tattoo index can be
                    // owned on one character and locked on another.
                    var isPurchased = MyDataController.IsTatooPurchased(tatooIndex, characterIndex);
                    unlockBtnText.transform.parent.gameObject.SetActive(!isPurchased);
                    if (isPurchased)
                    {
                        MyDataController.SetMyCurrentTatoo(tatooIndex, characterIndex);
                    }
                    break;
                }
            }

            if (assignedTatoo != null)
            {
                character.ApplyTatoo(tatooMat, assignedTatoo);
            }
        }
    }

    //ui methods

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        GameController.SharedController().soundManager.PlayButtonTapSound();
    }

    public void OnCharacterSelectPressed()
    {
        GameController.SharedController().soundManager.PlayButtonTapSound();
        RemoveToggleClickHandlers();
        selectionType = SelectionType.kCharacters;
        var myCurrentCharacter = MyDataController.GetMyCurrentCharacter();
        //display character icons/toggles

        for (int i = 0; i < optionToggles.Length; i++)
        {
            if (i >= characters.Length)
            {
                optionToggles[i].Hide();
            }
            else
            {
                var isSelected = false;
                if (i == myCurrentCharacter)
                {
                    isSelected = true;
                }

                var character = characters[i];
                var isUnlocked = MyDataController.IsCharacterPurchased(i);
                optionToggles[i].Show(character.showcaseSprite, isUnlocked, i, isSelected);
                optionToggles[i].OnPressed += HandleOptionTogglePressed;
            }
        }

        ShowCharacter(myCurrentCharacter);
    }

    public void OnTatooSelectPressed()
    {
        GameController.SharedController().soundManager.PlayButtonTapSound();
        RemoveToggleClickHandlers();
        selectionType = SelectionType.kTattoos;
        var myCurrentCharacter = MyDataController.GetMyCurrentCharacter();
        var tatooIndex = MyDataController.GetMyCurrentTatoo(myCurrentCharacter);

        for (int i = 0; i < optionToggles.Length; i++)
        {
            if (i >= tatoos.Length)
            {
                optionToggles[i].Hide();
            }
            else
            {
                var isSelected = false;
                if (i == tatooIndex)
                {
                    isSelected = true;
                }

                var tatoo = tatoos[i];
                var isUnlocked = MyDataController.IsTatooPurchased(i, myCurrentCharacter);
                optionToggles[i].Show(tatoo.tatooIcon, isUnlocked, i, isSelected);
                optionToggles[i].OnPressed += HandleOptionTogglePressed;
            }
        }

        ShowTatoo(myCurrentCharacter, tatooIndex);
    }

    public void OnUnlockPressed()
    {
        // Points equal to the price are enough. Characters are bought at currentlySelectIndex, and
        // tattoos for the stored current character. Reopening the tab afterwards refreshes both
        // the toggles and the preview.
        if (MyDataController.GetMyPoints() >= unlockPrice)
        {
            MyDataController.DecrementPoints(unlockPrice);
            unlockBtnText.transform.parent.gameObject.SetActive(false);
            UpdateUI();

            if (selectionType == SelectionType.kCharacters)
            {
                MyDataController.PurchaseCharacter(currentlySelectIndex);
                MyDataController.SetMyCurrentCharacter(currentlySelectIndex);
                OnCharacterSelectPressed();
            }
            else if (selectionType == SelectionType.kTattoos)
            {
                var characterIndex = MyDataController.GetMyCurrentCharacter();
                MyDataController.PurchaseTatoo(currentlySelectIndex, characterIndex);
                MyDataController.SetMyCurrentTatoo(currentlySelectIndex, characterIndex);
                OnTatooSelectPressed();
            }
        }
        else
        {
            GameController.SharedController().soundManager.PlayButtonTapSound();
            GameController.SharedController().AddPopup("没有足够的能量点购买此物品", "好的", null);
        }
    }
}

/// <summary>
/// This is serializable so that arrays of it can be edited in the Inspector; each tattoo costs 1000
/// points unless set otherwise.
/// </summary>
[Serializable]
public class TatooDetail
{
    public Texture2D tatooTexture;
    public Sprite tatooIcon;
    public int unlockPrice = 1000;
}
