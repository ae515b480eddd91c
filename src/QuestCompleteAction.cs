/*
 * Flashes its inspector-set message once when the Quest on the same object completes.
 * RequireComponent keeps that Quest present, and the handler removes itself on its first call.
 */
using UnityEngine;

[RequireComponent(typeof(Quest))]
public class QuestCompleteAction : MonoBehaviour
{
    public string messageToShow;

    private void Start()
    {
        if (GetComponent<Quest>())
        {
            GetComponent<Quest>().OnCompleteQuest += OnCompleteQuest;
        }
    }

    private void OnDestroy()
    {
        GetComponent<Quest>().OnCompleteQuest -= OnCompleteQuest;
    }

    private void OnCompleteQuest(Quest quest, int index)
    {
        quest.OnCompleteQuest -= OnCompleteQuest;

        GameController.SharedController().gameUI.ShowFlashingMessage(messageToShow, 0.25f, 4);
    }
}
