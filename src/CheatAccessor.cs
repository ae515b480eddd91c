using UnityEngine;

public class CheatAccessor : MonoBehaviour
{
    private CheatUnlocker unlocker;

    private void Awake()
    {
        AssignUnlocker();
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Subscribes on enable and unsubscribes on disable, so the suite opens and failures are
    /// reported only while this object is active.
    /// </summary>
    private void OnEnable()
    {
        AssignUnlocker();
        unlocker.OnCheatSuccess += OnCheatSuccess;
        unlocker.OnCheatFailed += OnCheatFailed;
    }

    private void OnDisable()
    {
        unlocker.OnCheatSuccess -= OnCheatSuccess;
        unlocker.OnCheatFailed -= OnCheatFailed;
    }

    void AssignUnlocker()
    {
        if (unlocker == null)
            unlocker = GetComponent<CheatUnlocker>();
    }

    /// <summary>
    /// A successful sequence opens the Heyzap mediation test suite.
    /// </summary>
    void OnCheatSuccess()
    {
        print("Show Heyzap Test suite");
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }

    void OnCheatFailed(string reason)
    {
        print("Cheat Seq Failed: " + reason);
    }
}
