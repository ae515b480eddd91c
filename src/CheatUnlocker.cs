/*
 * Unlocks a hidden cheat after the player taps screen regions in a set order and then enters a
 * password. Update maps each mouse-down to one of nine screen regions and steps through unlockSeq,
 * counting the required taps per step. Any tap in the wrong region or in no region raises
 * OnCheatFailed and restarts. Finishing the sequence opens a password dialog from Resources and
 * stops tap counting until Cancel or a correct password resets it; a correct password raises
 * OnCheatSuccess.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CheatUnlocker : MonoBehaviour
{
    public Action OnCheatSuccess;
    public Action<string> OnCheatFailed;

    public TapControl[] unlockSeq;
    public string passwordToUnlock;

    /// <summary>
    /// Private and never changed here; with it false, OnEnable does not reset and Update ignores
    /// taps.
    /// </summary>
    private bool isTestMode = true;

    private bool isActive;
    private int currentIndex;
    private int currentTapCount;
    /// <summary>
    /// Set once the whole sequence is matched, which freezes tap counting while the password dialog
    /// is open.
    /// </summary>
    private bool isSeqMet;

    private void OnEnable()
    {
        isActive = true;
        if(isTestMode)
        {
            Reset(true);
        }
    }

    private void Update()
    {
        if(isTestMode && isActive && !isSeqMet && Input.GetMouseButtonDown(0))
        {
            ScreenSide side = GetTapSide(Input.mousePosition);

            if(side != ScreenSide.None && currentIndex < unlockSeq.Length)
            {
                TapControl tap = unlockSeq[currentIndex];
                if(tap.side == side)
                {
                    // Caps the count at the step's tapCount; a step with tapCount 0 is passed on
                    // its first correct tap.
                    if(currentTapCount < tap.tapCount)
                    {
                        currentTapCount++;
                    }

                    // Example: a step of TopLeft with tapCount 2 needs two TopLeft taps; the
                    // second clears the count and moves to the next step.
                    if(currentTapCount == tap.tapCount )
                    {
                        currentTapCount = 0;
                        currentIndex++;
                    }

                    if(currentIndex == unlockSeq.Length)
                    {
                        AskForPassword();
                    }
                }
                else
                {
                    if(OnCheatFailed != null)
                    {
                        OnCheatFailed("Wrong Sequence. Try again.");
                    }
                    Reset(true);
                }
            }
            else
            {
                // Taps outside all nine regions count as failures, as does any tap once the index
                // is past the end, including with an empty unlockSeq.
                if (OnCheatFailed != null)
                {
                    OnCheatFailed("Wrong Sequence. Try again.");
                }
                Reset(true);
            }
        }
    }

    private void OnDisable()
    {
        Reset(false);
    }

    private void OnDestroy()
    {
        Reset(false);
    }

    /// <summary>
    /// The parameter shadows the field. Passing false only deactivates and keeps progress; OnEnable
    /// in test mode then restarts from the first step.
    /// </summary>
    private void Reset(bool isActive)
    {
        this.isActive = isActive;
        if(isActive)
        {
            currentIndex = 0;
            currentTapCount = 0;
        }
        isSeqMet = false;
    }

    /// <summary>
    /// Input positions have their origin at the bottom-left, so small y is the bottom row. Edge
    /// regions are the outer 15% and centre bands lie between 42.5% and 57.5%, leaving gaps that
    /// map to None; e.g. on 1000x800, (80, 60) is BottomLeft, (500, 400) is MiddleCenter and (300,
    /// 400) is None.
    /// </summary>
    private ScreenSide GetTapSide(Vector2 pos)
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;

        ScreenSide side = ScreenSide.None;

        //1.bottom Left
        if (pos.x < screenWidth * 0.15f && pos.y < screenHeight * 0.15f)
        {
            side = ScreenSide.BottomLeft;
        }//2.bottom Center
        else if(pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f && pos.y < screenHeight * 0.15f)
        {
            side = ScreenSide.BottomCenter;
        }//3.bottom right
        else if (pos.x > screenWidth * 0.85f && pos.y < screenHeight * 0.15f)
        {
            side = ScreenSide.BottomRight;
        }//4.Middle left
        else if(pos.x < screenWidth * 0.15f && pos.y < screenHeight * 0.575f 
            && pos.y > screenHeight * 0.425f)
        {
            side = ScreenSide.MiddleLeft;
        }//5.Middle Center
        else if(pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f 
            && pos.y < screenHeight * 0.575f
            && pos.y > screenHeight * 0.425f)
        {
            side = ScreenSide.MiddleCenter;
        }//6.Middle Right
        else if(pos.x > screenWidth * 0.85f && pos.y < screenHeight * 0.575f
            && pos.y > screenHeight * 0.425f)
        {
            side = ScreenSide.MiddleRight;
        }//7.Top Left
        else if (pos.x < screenWidth * 0.15f && pos.y > screenHeight * 0.85f)
        {
            side = ScreenSide.TopLeft;
        }//8.Top Center
        else if (pos.x < screenWidth * 0.575f && pos.x > screenWidth * 0.425f 
            && pos.y > screenHeight * 0.85f)
        {
            side = ScreenSide.TopCenter;
        }//9.Top Right
        else if (pos.x > screenWidth * 0.85f && pos.y > screenHeight * 0.85f)
        {
            side = ScreenSide.TopRight;
        }

        return side;
    }

    private void AskForPassword()
    {
        isSeqMet = true;

        // The PasswordCanvas prefab must contain Background with CancelButton, OkButton and
        // PasswordInputField children, or the lookups below fail.
        GameObject canvasObj = (GameObject)Instantiate(Resources.Load("PasswordCanvas"));

        Transform bg = canvasObj.transform.Find("Background");

        Button cancelButton = bg.Find("CancelButton").GetComponent<Button>();
        Button okButton = bg.Find("OkButton").GetComponent<Button>();

        InputField passInputField = bg.Find("PasswordInputField").GetComponent<InputField>();

        cancelButton.onClick.AddListener(delegate
        {
            Destroy(canvasObj);
            Reset(true);
        });

        okButton.onClick.AddListener(delegate
            {
                // Exact, case-sensitive comparison; a wrong password leaves the dialog open for
                // another try.
                if(passInputField.text.Equals(passwordToUnlock))
                {
                    Destroy(canvasObj);
                    Reset(true);

                    if (OnCheatSuccess != null)
                    {
                        OnCheatSuccess();
                    }
                }
                else
                {
                    if (OnCheatFailed != null)
                    {
                        OnCheatFailed("Wrong Password.");
                    }
                }
            }
        );
    }
}

[Serializable]
public class TapControl
{
    public ScreenSide side;
    public int tapCount;
}
