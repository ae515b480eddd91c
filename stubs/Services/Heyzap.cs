// Stand-in for the Heyzap ad network SDK: a pretend network. Fetch makes an ad available after
// its load time; Show plays the available ad (show, then hide, and a complete result for a
// rewarded video) and uses it up. The listener hears each event on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        /// <summary>
        /// Only logs, and `options` is ignored. The real SDK starts its ad network here, but in
        /// this stub the pretend ads fetch and show whether or not Start was called.
        /// </summary>
        public static void Start(string publisherId, int options) { Debug.Log("Heyzap started for " + publisherId); }
        /// <summary>
        /// Only logs; the real SDK opens its test suite screen here.
        /// </summary>
        public static void ShowMediationTestSuite() { Debug.Log("Heyzap mediation test suite shown"); }
    }

    internal sealed class PretendAd
    {
        internal const float loadTime = 3f, playTime = 5f;
        readonly List<KeyValuePair<float, string>> pending = new List<KeyValuePair<float, string>>();
        readonly bool isRewarded;
        float clock;
        bool isFetching, isAvailable;
        internal Action<string, string> listener;

        static readonly List<PretendAd> all = new List<PretendAd>();

        internal PretendAd(bool isRewarded) { this.isRewarded = isRewarded; Host.OnFrame += Tick; all.Add(this); }

        internal static void ResetAll()
        {
            foreach (PretendAd ad in all) { ad.pending.Clear(); ad.isFetching = ad.isAvailable = false; ad.listener = null; }
        }

        void Later(float delay, string state) { pending.Add(new KeyValuePair<float, string>(clock + delay, state)); }

        internal bool IsAvailable() { return isAvailable; }
        internal void Fetch()
        {
            if (isFetching || isAvailable) return;
            isFetching = true;
            Later(loadTime, "loaded");
        }
        internal void Show()
        {
            if (!isAvailable) { Later(0f, "failed"); return; }
            isAvailable = false;
            Later(0f, "show");
            if (isRewarded) Later(playTime, "incentivized_result_complete");
            Later(playTime, "hide");
        }

        void Tick(float dt)
        {
            clock += dt;
            var due = pending.FindAll(p => p.Key < clock);
            pending.RemoveAll(p => p.Key < clock);
            foreach (var p in due)
            {
                string state = p.Value;
                if (state == "loaded") { isFetching = false; isAvailable = true; state = "available"; }
                if (listener != null) listener(state, "");
            }
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly PretendAd ad = new PretendAd(false);
        public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = (s, t) => listener(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.IsAvailable(); }
        public static void Show() { ad.Show(); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static readonly PretendAd ad = new PretendAd(true);
        public static void SetDisplayListener(AdDisplayListener listener) { ad.listener = (s, t) => listener(s, t); }
        public static void Fetch() { ad.Fetch(); }
        public static bool IsAvailable() { return ad.IsAvailable(); }
        public static void Show() { ad.Show(); }
    }
}
