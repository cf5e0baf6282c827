/*
 * Drives a trait picker for three minion slots. OpenTraitsPanel works as a toggle: a first call
 * opens the panel for a slot, a call for another slot switches to it, and a repeat call for the
 * same slot closes it. SelectTrait writes the chosen id into that slot's label and closes the
 * panel. selectedMinionTrait is the shared state, and while the panel is open the play button
 * stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestTraitSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject traitsPanelGo;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private Text[] traitsButtonTexts;
    [SerializeField]
    private GameObject[] generalTraits;
    [SerializeField]
    private GameObject[] rangeOnlyTraits;
    [SerializeField]
    private GameObject[] meleeOnlyTraits;

    /// <summary>
    /// -1 means no slot is open; any other value indexes both the slot and its label in
    /// traitsButtonTexts. SelectTrait needs it to hold a valid index.
    /// </summary>
    private int selectedMinionTrait = -1;

    public void OpenTraitsPanel(int _minion)
    {
        // If nothing is selected in the window before
        if (selectedMinionTrait == -1)
        {
            selectedMinionTrait = _minion;
            ShowCorrectTrait();
            traitsButtonTexts[selectedMinionTrait].text = "Selecting";
            traitsPanelGo.SetActive(true);
            playButton.SetActive(false);
        }
        // Cancel last selection because something is being selected before and that selection is not the same
        else if(selectedMinionTrait != _minion)
        {
            // Example: open on slot 0, then call with 2; slot 0's label returns to "Select Minion
            // 1 Trait" before slot 2 shows "Selecting".
            traitsButtonTexts[selectedMinionTrait].text = "Select Minion " + (selectedMinionTrait + 1) + " Trait";
            selectedMinionTrait = _minion;
            ShowCorrectTrait();
            traitsButtonTexts[selectedMinionTrait].text = "Selecting";
        }
        // Close the window
        else
        {
            traitsButtonTexts[selectedMinionTrait].text = "Select Minion " + (selectedMinionTrait + 1) + " Trait";
            selectedMinionTrait = -1;
            traitsPanelGo.SetActive(false);
            playButton.SetActive(true);
        }
    }

    public void SelectTrait(string _traitId)
    {
        // Example: slot 1 with id "Haste" gives "Minion 2" and "Haste" on two lines.
        traitsButtonTexts[selectedMinionTrait].text = "Minion " + (selectedMinionTrait+1) + "\n" + _traitId;
        selectedMinionTrait = -1;
        traitsPanelGo.SetActive(false);
        playButton.SetActive(true);
    }

    private void ShowCorrectTrait()
    {
        // Slots 0 and 2 show range-only traits and hide melee-only ones, slot 1 does the reverse;
        // any other value changes nothing, and general traits are never touched here.
        if(selectedMinionTrait == 0)
        {
            for (int i = 0; i < rangeOnlyTraits.Length; i++)
            {
                rangeOnlyTraits[i].SetActive(true);
            }
            for (int i = 0; i < meleeOnlyTraits.Length; i++)
            {
                meleeOnlyTraits[i].SetActive(false);
            }
        }
        else if(selectedMinionTrait == 1)
        {
            for (int i = 0; i < rangeOnlyTraits.Length; i++)
            {
                rangeOnlyTraits[i].SetActive(false);
            }
            for (int i = 0; i < meleeOnlyTraits.Length; i++)
            {
                meleeOnlyTraits[i].SetActive(true);
            }
        }
        else if (selectedMinionTrait == 2)
        {
            for (int i = 0; i < rangeOnlyTraits.Length; i++)
            {
                rangeOnlyTraits[i].SetActive(true);
            }
            for (int i = 0; i < meleeOnlyTraits.Length; i++)
            {
                meleeOnlyTraits[i].SetActive(false);
            }
        }
    }
}
