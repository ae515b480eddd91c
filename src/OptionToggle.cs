/*
 * Wraps a UI Toggle that shows an icon and an optional lock badge, and reports presses with its
 * index. AssignMembers runs once, from Awake or the first Show, whichever comes first. It finds
 * the "Foreground" image and an optional "ico_locked" child and hooks the Toggle's value change.
 * Show then sets the sprite, lock state, index and selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionToggle : MonoBehaviour
{
    public Action<bool, int> OnPressed;
    private Image mainImage;
    private Image lockImage;
    private bool hasInit;
    /// <summary>
    /// The index stays -1 until Show assigns one.
    /// </summary>
    private int myIndex = -1;

    private void Awake()
    {
        AssignMembers();
    }

    private void AssignMembers()
    {
        if (!hasInit)
        {
            hasInit = true;
            mainImage = transform.Find("Foreground").GetComponent<Image>();

            if (transform.Find("ico_locked"))
            {
                lockImage = transform.Find("ico_locked").GetComponent<Image>();
            }

            GetComponent<Toggle>().onValueChanged.AddListener(OnSelfPressed);
        }
    }

    private void OnSelfPressed(bool isOn)
    {
        if (OnPressed != null)
        {
            OnPressed(isOn, myIndex);
        }

        GameController.SharedController().soundManager.PlayButtonTapSound();
    }

    public void Show(Sprite sprite, bool isUnlocked, int index, bool isSelected)
    {
        AssignMembers();
        mainImage.sprite = sprite;

        if (lockImage)
        {
            lockImage.gameObject.SetActive(!isUnlocked);
        }

        gameObject.SetActive(true);
        myIndex = index;
        // When this changes the value, onValueChanged fires, which reports the index through
        // OnPressed and plays the tap sound.
        GetComponent<Toggle>().isOn = isSelected;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
