/*
 * The same component serves as a row in the arena news list and as the description panel, which
 * carries its own instance. Clicking a row opens the panel and copies the row's rank, date and ID
 * into it, keeping a link back to the row. Claiming on the panel marks both the panel and the row
 * as claimed and sends the claim to SQLManagerN.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaDetails : MonoBehaviour
{
    [Header("General")]
    public bool claimed;
    [SerializeField] public Text dateText;

    [Header("For Short")]
    [SerializeField] public GameObject rewardAvailable;

    [Header("For Description")]
    [SerializeField] public Text rankText;
    [SerializeField] public GameObject[] rankReward;
    [SerializeField] public Button claimButton;

    public int rank;   
    public string id;
    public System.DateTime date;
    /// <summary>
    /// This is set only on the panel's instance, to the row it was filled from, and is never set on
    /// a row by this code.
    /// </summary>
    private ArenaDetails sourceRow;

    public void ShowDetail()
    {
        // The panel is opened before it is filled. SetupDescription writes into the panel's
        // component, not into this row.
        HomeUiManager.instance.OpenNewsArenaDescriptionPanel();
        SetupDescription();
    }

    public void SetupDescription()
    {
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rank = rank;
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankText.text = "<Color=Yellow>Congratulations! </Color>You are on <Color=Yellow>Rank " + rank.ToString() + "</Color> !";
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().dateText.text = dateText.text;
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().id = id;
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().date = date;
        HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().sourceRow = this;

        // Every tier icon is hidden first so that one left over from an earlier row does not stay
        // visible. Ranks 1 to 3 map to indices 0 to 2, ranks 4 to 10 to index 3, and ranks 11 and
        // up to index 4. For example, rank 7 shows only rankReward[3], and a rank below 1 shows
        // none.
        foreach (GameObject reward in HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward)
        {
            reward.SetActive(false);
        }
        if(rank == 1)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward[0].SetActive(true);
        }
        else if (rank == 2)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward[1].SetActive(true);
        }
        else if (rank == 3)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward[2].SetActive(true);
        }
        else if (rank >= 4 && rank <= 10)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward[3].SetActive(true);
        }
        else if (rank >= 11)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().rankReward[4].SetActive(true);
        }

        // The button follows this row's claimed flag, so a claimed row cannot be claimed again
        // from the panel.
        if(claimed)
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().claimButton.interactable = false;
        }
        else
        {
            HomeUiManager.instance.arenaDescriptionPanel.GetComponent<ArenaDetails>().claimButton.interactable = true;
        }
    }

    public void ClaimedReward()
    {
        if (rank == 1)
        {

        }
        else if (rank == 2)
        {

        }
        else if (rank == 3)
        {

        }
        else if (rank >= 4 && rank <= 10)
        {

        }
        else if (rank >= 11)
        {

        }

        // This runs on the panel's instance. sourceRow carries the claim back to the list row, so
        // reopening that row keeps the button disabled.
        claimed = true;
        if (sourceRow != null)
        {
            sourceRow.claimed = true;
        }
        claimButton.interactable = false;

        SQLManagerN.instance.ClaimArenaNewsReward(claimed, id, rank, date);
    }
}
