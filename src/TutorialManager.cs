using System;
using UnityEngine;

/// <summary>
/// The N battle's guided tutorial. Each battle event is a step: it shows that step's panel in tutorialPanels
/// and raises TutorialIndexChanged. The battle scenes always hold one (callers use instance unchecked); with
/// tutorial off it shows nothing. The tutorial battle's own, with tutorial on, is kept with its state through
/// its win and lose screens and retries until its end.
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
        // While the tutorial runs, the managers of the scenes it passes through give way to it.
        if (instance != null && instance.tutorial)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        if (tutorial)
        {
            DontDestroyOnLoad(gameObject);
        }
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

    /// <summary>Step 7 ends the tutorial: the first run is over, so a later start goes to its home.</summary>
    public void BackMenu()
    {
        SetTutorialIndex(7);
        tutorial = false;
        SaveDataManager.singleton.saveData.firstTime = false;
        SaveDataManager.singleton.SaveFile();
    }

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
