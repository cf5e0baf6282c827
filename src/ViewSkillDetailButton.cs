/*
 * Button handler that opens the skill panel, fills it for skillIndex through the manager cached in
 * Start, and sets the back state.
 */
using UnityEngine;

public class ViewSkillDetailButton : MonoBehaviour
{
    public int skillIndex;
    public GameObject skillDetailPanel;
    private SkillUiManager skillUiManager;

    private void Start()
    {
        skillUiManager = SkillUiManager.instance;
    }

    public void ViewSkillDetail()
    {
        skillDetailPanel.SetActive(true);
        skillUiManager.DisplaySkillPanelDetails(skillIndex);
        BackButtonManager.instance.ChangeMenuState(MenuState.skillDetail);
    }
}
