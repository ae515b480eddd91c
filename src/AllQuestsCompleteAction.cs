/*
 * Listens to the Quest on the same object. When that quest completes, it unsubscribes, flashes a
 * fixed victory message, plays the game-finish sound and calls
 * MyDataController.ActivateResetBosses.
 */
using UnityEngine;

//post 3.9
public class AllQuestsCompleteAction : MonoBehaviour
{
    public const string messageToShow = "You won the Game!";

    private void Start()
    {
        if (GetComponent<Quest>())
        {
            GetComponent<Quest>().OnCompleteQuest += OnCompleteQuest;
        }
    }

    private void OnDestroy()
    {
        if (GetComponent<Quest>())
            GetComponent<Quest>().OnCompleteQuest -= OnCompleteQuest;
    }

    private void OnCompleteQuest(Quest quest, int index)
    {
        // Removing the handler first means this reaction runs at most once.
        quest.OnCompleteQuest -= OnCompleteQuest;

        GameController.SharedController().gameUI.ShowFlashingMessage("游戏胜利！", 0.25f, 4);
        GameController.SharedController().soundManager.PlayGameFinishSound();

        MyDataController.ActivateResetBosses();
    }
}
