/*
 * Inspector context-menu tool that resets saved progress to a chosen quest. It deletes every
 * PlayerPrefs key, stores questNumberToUnlock - 1 as currentQuestIndex, then grants each unlock
 * whose threshold that index reaches.
 */
using UnityEngine;

public class QuestUnlocker : MonoBehaviour
{
    public int questNumberToUnlock;

    [ContextMenu("Remove PlayerPrefs and Unlock Quest")]
    void UnlockQuest()
    {
        // Deletes every key, not only quest keys, and the Save writes the deletion out.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // Quest numbers start at 1 and the stored index at 0, so quest 1 stores 0.
        int index = questNumberToUnlock - 1;
        string currentQuestIndexString = "currentQuestIndex";
        PlayerPrefs.SetInt(currentQuestIndexString, index);
        PlayerPrefs.Save();

        // The checks are separate ifs, so a higher index also grants every earlier unlock; for
        // example, quest 11 gives index 10, which unlocks the weapon, the mate, shelter 1, tamed
        // animal 1 with riding, and shelter 2.
        if (index >= 2)
        {
            MyDataController.UnlockWeapon();
        }

        if (index >= 4)
        {
            MyDataController.FoundMate();
        }

        if (index >= 5)
        {
            MyDataController.UnlockShelter(1);
        }

        if (index >= 8)
        {
            MyDataController.UnlockTamedAnimal(1);
        }

        if (index >= 9)
        {
            MyDataController.UnlockTamedAnimalRiding(1);
        }

        if (index >= 10)
        {
            MyDataController.UnlockShelter(2);
        }

        if (index >= 12)
        {
            MyDataController.UnlockTamedAnimal(2);
        }

        if (index >= 13)
        {
            MyDataController.UnlockTamedAnimalRiding(2);
        }

        // From 14 on, each threshold unlocks one element's book, potion and ingredient together
        // with its magic: fire at 14, electricity at 17, invincibility at 18 and ice at 19.
        if (index >= 14)
        {
            MyDataController.UnlockCraftItem(CraftItemType.kFireBook);
            MyDataController.UnlockCraftItem(CraftItemType.kFirePotion);
            MyDataController.UnlockCraftItem(CraftItemType.kFireMushroom);
            MyDataController.UnlockMagicItem(MagicType.kFireball);
        }

        if (index >= 15)
        {
            MyDataController.UnlockTamedAnimal(3);
        }

        if (index >= 16)
        {
            MyDataController.UnlockTamedAnimalRiding(3);
        }

        if (index >= 17)
        {
            MyDataController.UnlockCraftItem(CraftItemType.kElectricityBook);
            MyDataController.UnlockCraftItem(CraftItemType.kElectricityPotion);
            MyDataController.UnlockCraftItem(CraftItemType.kElectricityStone);
            MyDataController.UnlockMagicItem(MagicType.kElectricity);
        }

        if (index >= 18)
        {
            MyDataController.UnlockCraftItem(CraftItemType.kInvincibilityBook);
            MyDataController.UnlockCraftItem(CraftItemType.kInvincibilityPotion);
            MyDataController.UnlockCraftItem(CraftItemType.kInvincibilityGrass);
            MyDataController.UnlockMagicItem(MagicType.kInvincibility);
        }

        if (index >= 19)
        {
            MyDataController.UnlockCraftItem(CraftItemType.kIceBook);
            MyDataController.UnlockCraftItem(CraftItemType.kIcePotion);
            MyDataController.UnlockCraftItem(CraftItemType.kIceMagicSnow);
            MyDataController.UnlockMagicItem(MagicType.kIceBall);
        }
    }
}
