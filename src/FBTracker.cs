/*
 * Activates the Facebook SDK app session on first load and on every resume, initializing the SDK
 * first if needed.
 */
using UnityEngine;
using Facebook.Unity;

public class FBTracker : MonoBehaviour
{
    /// <summary>
    /// Static, so only the first instance across scene loads calls CheckCondition from Awake.
    /// </summary>
    private static bool hasInit = false;

    private void Awake()
    {
        if(!hasInit)
        {
            hasInit = true;

            CheckCondition();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            CheckCondition();
        }
    }

    void CheckCondition()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            FB.Init(
                 delegate
                 {
                     FB.ActivateApp();
                 });
        }
    }
}
