/*
 * Runs the battle screen's end-of-game flow, the pause, retry and quit buttons, and the sliding
 * land map. A win or loss shows a panel, despawns pooled prefabs and schedules CallTransition by
 * Invoke, which shows the transition and then schedules LoadNextLevel to pick a scene from the
 * winGame and loseGame flags or the tutorial scene. Retry and quit share SceneChange, steered by
 * the isQuit flag set just before the delayed call. Other scripts reach it through the static
 * instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour {

	public int Score;
	public Text scoreBoard;
	
	public int StageCur;
	public int MaxStage;

	public Image BossPic;
	public Text StageBoard;
	public Text LevelShowText;
	public int Level;
	public GameObject Transition;

	public string winLoadLevel;
	public string loseLoadLevel;

	public RectTransform LandHolder;
	public RectTransform[] LandMovePosition;
	[HideInInspector]
	public bool moveLand;

	public GameObject pauseMenu;
	public LoadScene loadScene;

	private bool isQuit;

	public GameObject recoverStaminaPanel;

	public GameObject WinPanel;
	public GameObject LosePanel;

	public static UIController instance{ 
		get; 
		private set;
	}

	public InGameTime GameTime;
	public GameObject SpawnLand;
	private bool winGame;
	private bool loseGame;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if(moveLand)
        {
            MoveLand();
        }
	}

	public void CheckWin()
	{
		if (!MinionSpawner.singleton.isTutorial) {
			EndGameDetails.instance.CalculateHPRate();
			WinPanel.SetActive (true);

			PoolBoss.DespawnAllPrefabs ();
			winGame = true;

			// Stages in world 99 are never marked as won.
			if (SelectedStage.instance.selectedWorld != 99) {
				SelectedStage.instance.wonStage = true;
			}
			Invoke ("CallTransition", 3f);
		} else {
			DialogueManager.instance.StartDialogue ("Tutorial 15");

			TSAnalytic.ReportLevelComplete ("Tutorial_Battle", 0);

			Invoke ("TutorialWin", 0.1f);
		}
	}

	public void TutorialWin()
	{
		WinPanel.SetActive (true);
		Invoke ("CallTransition", 3f);
	}

	public void CheckLose()
	{
		EndGameDetails.instance.bossImage = BossPic.sprite;
		LosePanel.SetActive (true);
		PoolBoss.DespawnAllPrefabs ();
		SpawnLand.SetActive (false);
		loseGame = true;
		// The lose path waits 3.2 s for the transition and 3.2 s more to load; a win waits 3 s,
		// then 3.2 s.
		Invoke ("CallTransition", 3.2f);
	}

	private void CallTransition(){
		Transition.SetActive (true);
		Invoke ("LoadNextLevel", 3.2f);
	}

	private void LoadNextLevel(){
		if (!MinionSpawner.singleton.isTutorial) {
			if (winGame) {
				loadScene.SetSceneToLoadName (winLoadLevel);
			}
			// This check runs after the win check, so if both flags were set the lose scene is
			// used.
			if (loseGame) {
				loadScene.SetSceneToLoadName (loseLoadLevel);
			}

			loadScene.StartLoadSceneSequence ();
		} else {
			loadScene.SetSceneToLoadName ("Tutorial_Win");
			loadScene.StartLoadSceneSequence ();
		}
	}

    public void MoveLand()
    {
        // Each frame moves only part of the way toward the target, so it never arrives exactly;
        // the 1-unit distance test ends the movement. StageCur must be a valid index into
        // LandMovePosition.
        LandHolder.anchoredPosition = Vector3.Slerp(LandHolder.anchoredPosition, LandMovePosition[StageCur].anchoredPosition, Time.deltaTime * 2);
        if (Vector3.Distance(LandHolder.anchoredPosition, LandMovePosition[StageCur].anchoredPosition) <= 1f)
        {
            moveLand = false;
        }
    }
	
	public void pausebtn()
	{
		pauseMenu.SetActive (true);
		Time.timeScale = 0f;
	}

	public void resumeBtn()
	{
		pauseMenu.SetActive (false);
		// Invoke uses scaled time, so it stalls while paused; resume, retry and quit restore the
		// time scale, here 1.1 rather than 1.
		Time.timeScale = 1.1f;
	}

	public void retryBtn()
	{
		// A retry costs one stamina of the selected world; with none left the recovery panel opens
		// instead.
		if (PlayStamina.singleton.GetWorldCurrentStamina(SelectedStage.instance.selectedWorld) > 0)
		{
			PlayStamina.singleton.ConsumeWorldStamina(SelectedStage.instance.selectedWorld);

			Transition.SetActive(true);

			isQuit = false;
			Invoke("SceneChange", 2.5f);

			Time.timeScale = 1.1f;
		}
		else
		{
			recoverStaminaPanel.SetActive(true);
		}
	}

	public void RecoverWorldStaminaYes()
	{
		// Recovery costs one diamond and saves at once; with no diamonds the panel just closes.
		if(SaveDataManager.singleton.saveData.totalDiamond > 0)
		{
			SaveDataManager.singleton.saveData.totalDiamond--;

			PlayStamina.singleton.RecoverWorldStamina(SelectedStage.instance.selectedWorld);

			SaveDataManager.singleton.SaveFile();
		}

		recoverStaminaPanel.SetActive(false);
	}

	public void quitBtn()
	{
		Transition.SetActive (true);

		isQuit = true;
		Invoke ("SceneChange", 2.5f);

		Time.timeScale = 1.1f;
	}

	private void SceneChange()
	{
		if (isQuit)
			loadScene.SetSceneToLoadName ("Home");
		else
			loadScene.SetSceneToLoadName(SceneManager.GetActiveScene().name);
		
		loadScene.StartLoadSceneSequence();
	}
}
