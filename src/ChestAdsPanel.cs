/*
 * Copies the timer Text given to SetTimerText into its own label every frame; until that call,
 * nothing updates.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChestAdsPanel : MonoBehaviour
{
    [SerializeField] private Text timerUIText;
    private Text timerText;
    void Start()
    {
        
    }

    void Update()
    {
        if (timerText != null)
        {
            timerUIText.text = timerText.text;
        }
    }
    public void SetTimerText(Text remainingTimeText)
    {
        timerText = remainingTimeText;
    }
}
