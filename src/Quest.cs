/*
 * Counts completions of the MiniQuest children hooked up in Init and raises OnCompleteQuest with
 * its index. It does so when the count reaches the total or, if completeOnAllMiniQuests is false,
 * on each mini quest completion.
 */
using System;
using UnityEngine;

public class Quest : MonoBehaviour
{
    public bool completeOnAllMiniQuests;
    public Action<Quest, int> OnCompleteQuest;

    private int myIndex;
    private int totalMiniQuests;
    private int completedMiniQuests;

    private void OnDestroy()
    {
        OnCompleteQuest = null;
    }

    private void OnCompleteMiniQuest(MiniQuest miniQuest)
    {
        // Unsubscribing lets each mini quest count once, so repeated calls on one cannot reach the
        // total.
        miniQuest.OnCompleteMiniQuest -= OnCompleteMiniQuest;

        completedMiniQuests++;

        if ((completedMiniQuests == totalMiniQuests) || (completeOnAllMiniQuests == false))
        {
            if (OnCompleteQuest != null)
                OnCompleteQuest(this, myIndex);
        }
    }

    //called by quest manager
    public void Init(int index, GameObject particleEffectPrefab)
    {
        myIndex = index;

        MiniQuest[] miniQuests = GetComponentsInChildren<MiniQuest>();

        totalMiniQuests = miniQuests.Length;

        for (int i = 0; i < miniQuests.Length; i++)
        {
            miniQuests[i].OnCompleteMiniQuest += OnCompleteMiniQuest;

            // One effect instance per mini quest, centred on it.
            GameObject effect = Instantiate(particleEffectPrefab) as GameObject;
            effect.transform.SetParent(miniQuests[i].transform);
            effect.transform.localPosition = Vector3.zero;
        }
    }
}
