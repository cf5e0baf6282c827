/*
 * Keeps a summon button in step with a summoner's mana. Init subscribes to the summoner's
 * ManaValueChanged event. Each new mana value enables the button with the sufficient color when
 * mana is at least the cost, and otherwise disables it with the insufficient color.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinionSummonButton : MonoBehaviour
{
  [Header("Read-only"), Space(10)]
  [SerializeField]
  private float manaCost;
  
  [Header("References"), Space(10)]
  [SerializeField]
  private Button btnSummon;
  [SerializeField]
  private Text txtSummonManaCost;

  private GameplaySceneConstants gameplayScene;
  private SummonerBehaviourN summoner;

  public void Init(float manaCost, SummonerBehaviourN summoner)
  {
    this.summoner = summoner;
    this.summoner.ManaValueChanged += UpdateButtonState;
    this.manaCost = manaCost;

    // Init needs GameplaySceneConstants.Instance to be set already, because every state update
    // reads its colors.
    gameplayScene = GameplaySceneConstants.Instance;
    txtSummonManaCost.text = ((int)manaCost).ToString();

    // The first state uses the fixed value 422 rather than the summoner's mana: a cost of 500
    // starts disabled, a cost of 300 starts enabled.
    UpdateButtonState(422);
  }

  private void OnDestroy()
  {
    // Unsubscribes so that the summoner's event stops calling into this destroyed button.
    summoner.ManaValueChanged -= UpdateButtonState;
  }

  private void UpdateButtonState(float currentMana)
  {
    if (currentMana < manaCost)
    {
      btnSummon.interactable = false;
      txtSummonManaCost.color = gameplayScene.insufficientColor1;
    }
    else
    {
      btnSummon.interactable = true;
      txtSummonManaCost.color = gameplayScene.sufficientColor1;
    }
  }
}
