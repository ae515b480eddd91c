/*
 * Wraps the Heyzap SDK for interstitial and rewarded ads and turns its display callbacks into
 * static events the game can hook. Init records the ad-free flag and, on iOS, counts launches to
 * hold back the launch ad. On iOS and Android it then starts the SDK and registers two listeners,
 * and it prefetches both ad types. The listeners mute audio while an ad shows, raise start and end
 * events for interstitials, show one launch interstitial when the first one becomes available, and
 * fire the rewarded-completion event. Off-device, availability checks report true and show calls
 * display nothing.
 */
using UnityEngine;
using System;

public static class AdManager
{
    /// <summary>
    /// Cleared by the interstitial listener whenever an interstitial starts showing.
    /// </summary>
    public static bool duringGamePlay = false;

    public delegate void AdManagerDelegate();

    /// <summary>
    /// Invoked with true when either ad type shows and false when it hides; OnAdStart and OnAdEnd
    /// below fire only for interstitials.
    /// </summary>
    public static Action<bool> OnMuteAudioSources;
    public static Action OnAdStart;
    public static Action OnAdEnd;

    /// <summary>
    /// Raised when a rewarded video reports a complete result, or directly through GiveAward.
    /// </summary>
    public static event AdManagerDelegate OnRewardedVideoSeenComplete;

    /// <summary>
    /// Lets exactly one interstitial show automatically the first time one becomes available; Init
    /// clears it on the first three iOS launches.
    /// </summary>
    private static bool canPlayStartingAd = true;

    private static string heyzapPublisherId = "YOUR_HEYZAP_PUBLISHER_ID";

    /// <summary>
    /// Each state string is checked independently; only show, hide and available do more than log
    /// or nothing.
    /// </summary>
    static Heyzap.HZInterstitialAd.AdDisplayListener interstialListener = delegate(string adState, string adTag)
    {
        if (adState.Equals("show"))
        {
            if (duringGamePlay)
            {
                duringGamePlay = false;
            }

            if(OnMuteAudioSources != null)
            {
                OnMuteAudioSources(true);
            }

            if( OnAdStart != null)
            {
                OnAdStart();
            }
        }

        if (adState.Equals("hide"))
        {
            if (OnMuteAudioSources != null)
            {
                OnMuteAudioSources(false);
            }

            if (OnAdEnd != null)
            {
                OnAdEnd();
            }
        }

        if (adState.Equals("click"))
        {
        }

        if (adState.Equals("failed"))
        {
            Debug.Log("ad failed state= " + adState);
        }

        if (adState.Equals("available"))
        {
            Debug.Log("ad fetched= " + adState);

            if (canPlayStartingAd)
            {
                // Not forced, so an ad-free player sees nothing here, but the flag is still
                // cleared and no later availability event shows another launch ad.
                ShowInterstial(false);
                canPlayStartingAd = false;
            }
        }

        if (adState.Equals("fetched_failed"))
        {
            Debug.Log("ad fetch failed state= " + adState);
        }

        if (adState.Equals("audio_starting"))
        {

        }

        if (adState.Equals("audio_finished"))
        {

        }
    };

    /// <summary>
    /// Rewarded listener: mutes audio around the video and pays out only on a complete result; an
    /// incomplete result does nothing.
    /// </summary>
    static Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
    {
        if (adState.Equals("show") && OnMuteAudioSources != null)
        {
            OnMuteAudioSources(true);
        }

        if (adState.Equals("hide") && OnMuteAudioSources != null)
        {
            OnMuteAudioSources(false);
        }

        if (adState.Equals("click"))
        {
        }

        if (adState.Equals("failed"))
        {
            Debug.Log("heyzap failed to load");
        }

        if (adState.Equals("available"))
        {
        }

        if (adState.Equals("fetched_failed"))
        {
            Debug.Log("heyzap fetching failed");
        }

        if (adState.Equals("incentivized_result_complete"))
        {
            if (OnRewardedVideoSeenComplete != null)
            {
                OnRewardedVideoSeenComplete();
            }
        }

        if (adState.Equals("incentivized_result_incomplete"))
        {
        }
    };

    /// <summary>
    /// Blocks interstitial fetches and unforced shows, but never affects rewarded videos.
    /// </summary>
    private static bool isProVersion = false;

    public static void Init(bool hasRemovedAds)
    {
        isProVersion = hasRemovedAds;

        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Launch counter: stored values 0, 1 and 2 suppress the launch ad, so the fourth
                // launch reads 3 and keeps it; the count is incremented and saved on every iOS
                // launch.
                int count = PlayerPrefs.GetInt("KTGameStartKey", 0);
                if (count < 3)
                {
                    AdManager.canPlayStartingAd = false;
                }

                count++;

                PlayerPrefs.SetInt("KTGameStartKey", count);
                PlayerPrefs.Save();
            }

            // Listeners are attached after the SDK starts; the caching calls below run on every
            // platform, but each checks the platform itself.
            Heyzap.HeyzapAds.Start(heyzapPublisherId, 0);
            Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
            Heyzap.HZInterstitialAd.SetDisplayListener(interstialListener);
        }

        CacheInterstial();
        CacheRewardedVideo();
    }

    public static void RemoveAds()
    {
        isProVersion = true;
    }

    public static void RegisterCallbacks(string name)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }

    public static void UnRegisterCallbacks()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }

    public static void RegisterRewardVideoCompletion(AdManagerDelegate del)
    {
        // Clears first, so any earlier handler is dropped and only del is called on completion.
        UnRegisterRewardVideoCompletion();
        OnRewardedVideoSeenComplete = del;
    }

    public static void UnRegisterRewardVideoCompletion()
    {
        if (OnRewardedVideoSeenComplete != null)
        {
            OnRewardedVideoSeenComplete = null;
        }
    }

    public static void ShowMoreApps()
    {
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("Chartboost Show More Apps");
        }
    }

    /// <summary>
    /// Off-device it always reports true so editor flows can proceed; on device a missing video
    /// triggers a fetch so a later call may succeed.
    /// </summary>
    public static bool IsRewardedVideoAvailable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            )
        {
            bool isAvailable = Heyzap.HZIncentivizedAd.IsAvailable();
            if (!isAvailable)
            {
                CacheRewardedVideo();
            }
            return isAvailable; 
        }
        return true;
    }

    public static bool ShowRewardedVideo()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            )
        {
            if (IsRewardedVideoAvailable())
            {
                // Fetches the next video right after showing so one is ready for the following
                // request.
                Heyzap.HZIncentivizedAd.Show();
                CacheRewardedVideo();    

                return true;
            }
            return false; 
        }
        // Returns true off-device without showing anything or raising the completion event;
        // GiveAward can raise it.
        return true;
    }

    public static void CacheRewardedVideo()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            )
        {
            if (!Heyzap.HZIncentivizedAd.IsAvailable())
            {
                Heyzap.HZIncentivizedAd.Fetch();
            }
        }
    }

    static void CacheInterstial()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            )
        {
            if (!isProVersion)
            {
                Heyzap.HZInterstitialAd.Fetch();
            }
        }
    }

    public static void ShowInterstial(bool isForced = false)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android
            )
        {
            // isForced overrides the ad-free flag, but the refetch inside still skips ad-free
            // players.
            if (!isProVersion || isForced)
            {
                Heyzap.HZInterstitialAd.Show();
                CacheInterstial();
            }
        }
    }

    public static void GiveAward()
    {
        // Fires the same event as a completed rewarded video, without any ad being shown.
        if (AdManager.OnRewardedVideoSeenComplete != null)
        {
            AdManager.OnRewardedVideoSeenComplete();
        }
    }

    public static bool IsInterstitialAvailable()
    {
        bool isAvailable = true;

        if (Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.Android
                )
        {
            // On device, ad-free players get false even when an ad is cached; off-device the
            // result stays true.
            if (!isProVersion && Heyzap.HZInterstitialAd.IsAvailable())
            {
                isAvailable = true;
            }
            else
            {
                isAvailable = false;
            }
        }

        return isAvailable;
    }

    static void OnCachedVungle()
    {
        Debug.Log("Vungle Cached");
    }

    static void OnViewedVungle(double timeWatched, double totalDuration)
    {
        Debug.Log("On Viewed Vungle timeWatched= " + timeWatched + " duration= " + totalDuration);
    }
}
