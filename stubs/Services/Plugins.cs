// Stand-ins for the phone services the game calls: KTInApp (billing, never pays: only a test's
// own call may report a purchase), KTGameCenter (sign-in, never signed in), ShareBunch and
// ShareController (print what is shared) and the Facebook SDK (initialises and records activation).
using System;
using UnityEngine;

public delegate void KTInAppDelegate(string message);

public class KTInApp : MonoBehaviour
{
    static KTInApp shared;
    public event KTInAppDelegate KTPurchaseSuccessful, KTPurchaseFailed, KTRestorePurchaseSuccessful, KTRestorePurchaseFailed;

    public static KTInApp SharedController()
    {
        if (shared == null) shared = new GameObject("KTInApp").AddComponent<KTInApp>();
        return shared;
    }

    public void InitializeInApps(string[] productIds, string[] titles, bool isConsumable, bool isDebug) { Debug.Log("KTInApp: " + productIds.Length + " products, store unavailable"); }
    public void PurchaseItem(string productId) { if (KTPurchaseFailed != null) KTPurchaseFailed("store unavailable"); }
    public void RestorePurchases() { if (KTRestorePurchaseFailed != null) KTRestorePurchaseFailed("store unavailable"); }

    /// <summary>For a test's own call only: reports a purchase as the store would.</summary>
    public void ReportPurchaseForTest(string productId) { if (KTPurchaseSuccessful != null) KTPurchaseSuccessful(productId); }
}

public class KTGameCenter : MonoBehaviour
{
    static KTGameCenter shared;
    public bool IsAuthenticated { get { return false; } }
    public static KTGameCenter SharedCenter()
    {
        if (shared == null) shared = new GameObject("KTGameCenter").AddComponent<KTGameCenter>();
        return shared;
    }
    public void Authenticate() { Debug.Log("KTGameCenter: not signed in"); }
    public void ShowLeaderboard(string leaderboardId) { Debug.Log("KTGameCenter: not signed in"); }
}

public class ShareBunch : MonoBehaviour
{
    static ShareBunch shared;
    public static ShareBunch GetInstance()
    {
        if (shared == null) shared = new GameObject("ShareBunch").AddComponent<ShareBunch>();
        return shared;
    }
    public void ShareText(string text) { Debug.Log("Share: " + text); }
}

public class ShareController : MonoBehaviour
{
    static ShareController shared;
    public static ShareController SharedController()
    {
        if (shared == null) shared = new GameObject("ShareController").AddComponent<ShareController>();
        return shared;
    }
    public void ShowView(string text, Texture2D image) { Debug.Log("Share: " + text); }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static int Activations { get; private set; }
        /// <summary>
        /// Finishes at once: IsInitialized is set and onInitComplete runs before Init returns,
        /// while onHideUnity and authResponse are ignored. The real SDK initialises asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("FB.Init");
            if (onInitComplete != null) onInitComplete();
        }
        /// <summary>
        /// Only counts the call and logs, where the real SDK sends an app activation event;
        /// Activations and Reset exist only in this stub.
        /// </summary>
        public static void ActivateApp() { Activations++; Debug.Log("FB.ActivateApp"); }
        internal static void Reset() { IsInitialized = false; Activations = 0; }
    }
}
