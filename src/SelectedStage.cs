/*
 * Scene-surviving singleton that carries the chosen event, world, stage, difficulty and boss into
 * the battle scene and carries the win result and star rank back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectedStage : MonoBehaviour
{
    public static SelectedStage instance
    {
        get;
        private set;
    }

    public bool isEvent;
    public bool isBattle;

    public int selectedEvent = 0;
    public int selectedWorld = 0;
    public int selectedDifficulty = 0;

    public bool wonStage = false;
    public int wonStarRank = 0;

    public int selectedStage = 0;
    public string stageSceneName;

    public int selectedBossIndex;
    public int selectedBossSkillLevel = 0;
    public Sprite selectedBossPortrait = null;

    private void Awake()
    {
        InitialiseSingleton();
    }

    private void InitialiseSingleton()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clears the selection between runs. selectedBossIndex goes to -1 as a no-boss marker.
    /// isBattle and selectedWorld are left unchanged.
    /// </summary>
    public void Reset()
	{
        isEvent = false;
        selectedEvent = 0;
        selectedStage = 0;
        selectedDifficulty = 0;
        wonStage = false;
        wonStarRank = 0;
        stageSceneName = string.Empty;
        selectedBossIndex = -1;
        selectedBossSkillLevel = 0;
        selectedBossPortrait = null;
    }
}
