/*
 * Counts kills and shows them on a label, using the singular only when the count is exactly one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasKill : MonoBehaviour
{
    [SerializeField] private Text killText;
    public int kill;
    void Start()
    {
        
    }

    public void AddKill()
    {
        kill++;
        if (kill != 1)
        {
            killText.text = kill + " Kills";
        }
        else
        {
            killText.text = kill + " Kill";
        }
    }
}
