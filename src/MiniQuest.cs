/*
 * Raises OnCompleteMiniQuest with itself when CompleteMiniQuest is called; Quest.Init subscribes,
 * and destruction drops all listeners.
 */
using System;
using UnityEngine;

public class MiniQuest : MonoBehaviour
{
    public Action<MiniQuest> OnCompleteMiniQuest;

    private void OnDestroy()
    {
        OnCompleteMiniQuest = null;
    }

    public void CompleteMiniQuest()
    {
        if (OnCompleteMiniQuest != null)
            OnCompleteMiniQuest(this);
    }
}
