/*
 * Shows one daily quest in the menu and lets the player claim its points. Initialise must run
 * first: it stores the quest and its save slot index, then picks one of three states from the
 * count and the claimed flag. The states are in progress with a count/total label, complete with a
 * claim button, or claimed with a completed marker. UpdateCount applies the same choice again
 * later. ClaimPoints writes the reward and the claimed flag into the shared save data and
 * refreshes the menu's point total before switching to the claimed state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestButton : MonoBehaviour
{
    [SerializeField]
    private Text questName = default;
    [SerializeField]
    private Text questDescription = default;
    [SerializeField]
    private Text questCount = default;
    [SerializeField]
    private GameObject claimPointsButton = default;
    [SerializeField]
    private GameObject questCompleted = default;

    private MenuUiManager homeUI;
    private DailyQuest questAssigned;
    private int indexOfQuestSaveData;

    private void PointsClaimed()
    {
        questName.gameObject.SetActive(false);
        questDescription.gameObject.SetActive(false);
        claimPointsButton.SetActive(false);
        questCompleted.SetActive(true);
    }

    public void QuestCompleted()
    {
        questCount.gameObject.SetActive(false);
        claimPointsButton.SetActive(true);
    }

    public void Initialise(DailyQuest _quest, int _count, bool _pointsClaimed, int _indexOfQuestSaveData)
    {
        questAssigned = _quest;
        questName.text = questAssigned.GetName() + " (" + questAssigned.GetPoints() + "pts)";
        questDescription.text = questAssigned.GetDescription();
        indexOfQuestSaveData = _indexOfQuestSaveData;

        if (!_pointsClaimed)
        {
            // Example: count 3 of total 5 shows "3/5"; a count of 5 or more skips the label and
            // goes to the claim state.
            if (_count < questAssigned.GetTotalCount()) questCount.text = _count + "/" + questAssigned.GetTotalCount();
            else QuestCompleted();
        }
        else
        {
            PointsClaimed();
        }
    }

    public void UpdateCount(int _count, bool _pointsClaimed)
    {
        if (!_pointsClaimed)
        {
            if (_count < questAssigned.GetTotalCount()) questCount.text = _count + "/" + questAssigned.GetTotalCount();
            else QuestCompleted();
        }
        else
        {
            PointsClaimed();
        }
    }

    public void ClaimPoints()
    {
        SaveDataManager.singleton.saveData.pointsAccumulated += questAssigned.GetPoints();
        // indexOfQuestSaveData must be this quest's position in the saved list, otherwise another
        // entry is marked claimed or the index is out of range.
        SaveDataManager.singleton.saveData.activeQuestSaveDatas[indexOfQuestSaveData].pointsClaimed = true;
        MenuUiManager.singleton.SetupQuestPointAccumulated();
        // The save is written right away so the claim persists.
        SaveDataManager.singleton.SaveFile();

        PointsClaimed();
    }
}
