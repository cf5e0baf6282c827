using System;
using UnityEngine;

/// <summary>
/// The N battle's guided tutorial. Each battle event is a step: it shows that step's panel in tutorialPanels
/// and raises TutorialIndexChanged. The battle scenes always hold one (callers use instance unchecked); with
/// tutorial off it shows nothing.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance { get; private set; }

    public event Action<int> TutorialIndexChanged;

    public bool tutorial;

    // Callers set these after the first call, so each of those steps runs once.
    public bool summonMinion;
    public bool minionSummoned;
    public bool eMinionSummoned;

    [SerializeField] private GameObject[] tutorialPanels;

    private int tutorialIndex;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (tutorial)
        {
            SetTutorialIndex(0);
        }
    }

    /// <summary>A charge is ready: the player is asked to summon.</summary>
    public void SummonMinion() { SetTutorialIndex(1); }

    public void MinionSummoned() { SetTutorialIndex(2); }

    public void EnemyMinionSummoned() { SetTutorialIndex(3); }

    public void WinGame() { SetTutorialIndex(4); }

    /// <summary>Step 5: a lost tutorial battle can only be retried (Tutorial_4_Plugin locks the quit button).</summary>
    public void LoseGame() { SetTutorialIndex(5); }

    public void Retry() { SetTutorialIndex(6); }

    public void BackMenu() { SetTutorialIndex(7); }

    private void SetTutorialIndex(int _index)
    {
        if (!tutorial)
        {
            return;
        }

        tutorialIndex = _index;
        for (int i = 0; i < tutorialPanels.Length; i++)
        {
            tutorialPanels[i].SetActive(i == tutorialIndex);
        }

        if (TutorialIndexChanged != null)
        {
            TutorialIndexChanged(tutorialIndex);
        }
    }
}
