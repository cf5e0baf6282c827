/*
 * Button handler that sets the minion-detail back state, opens the panel, fills it for minionIndex
 * and hides the tutorial indicator during the tutorial.
 */
using UnityEngine;

public class ViewMinionDetailButton : MonoBehaviour
{
    public int minionIndex;
    public GameObject minionDetailPanel;

    public void ViewMinionDetail()
    {
        BackButtonManager.instance.ChangeMenuState(MenuState.minionDetail);
        minionDetailPanel.SetActive(true);
        SummonerUIManager.singleton.BtnViewSummonerMinionDetail(minionIndex);

		if (SummonerUIManager.singleton.isTutorial) {
			Home2TutorialManager.singleton.BtnDisableMinionIndicator ();
		}
    }
}
