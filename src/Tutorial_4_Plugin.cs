/*
 * Disables the button tagged with quitButtonTag when the TutorialManager on the same GameObject
 * reports tutorial index 5. Without a TutorialManager nothing is subscribed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_4_Plugin : MonoBehaviour
{
  [Header("Settings"), Space(10)]
  [SerializeField]
  private string quitButtonTag;

  private TutorialManager tutorialManager;
  void Start()
  {
    tutorialManager = GetComponent<TutorialManager>();

    if (tutorialManager != null)
    {
      tutorialManager.TutorialIndexChanged += currentTutorialIndex =>
      {
        if (currentTutorialIndex == 5)
        {
          DisableQuitButton();
        }
      };
    }
  }
  private void DisableQuitButton()
  {
    // Unity returns null here when no active GameObject carries the tag, so an inactive button is
    // not found.
    var targetGO = GameObject.FindGameObjectWithTag(quitButtonTag);
    if (targetGO != null)
    {
      var targetButton = targetGO.GetComponent<Button>();
      if (targetButton != null)
      {
        targetButton.interactable = false;
      }
      else
      {
        // A missing tagged object or a missing Button component only produces a warning; the
        // tutorial goes on.
        AppDebug.LogWarning("Game Object with tag \"" + quitButtonTag + "\" is not a button.");
      }
    }
    else
    {
      AppDebug.LogWarning("Game Object with tag \"" + quitButtonTag + "\" not found.");
    }
  }
}
