/*
 * Runs a stage countdown timer. Start turns the inspector minutes and seconds into a total in
 * seconds. Update starts a per-frame coroutine once the game is ready and the stage is not a
 * tutorial, and bonuses can add seconds while it runs. When the total reaches zero, the labels
 * read 00:00 and the UI is told of a loss. For an event stage, minions are despawned and a win is
 * shown instead. The elapsed time is then recorded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InGameTime : MonoBehaviour {
    public static InGameTime instance { get; private set; }

    public bool isEvent;
    public Text SecondLabel, MinuteLabel;
    public int TimerMin, TimerSec;

    private int time;

    public Animation TimePlusAnim;
    public Text TimePlusText;
    public Animator TimeBonusAnim;

    public UIController UIControl;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Keeps Update from starting the countdown more than once, because the flag is set to true and
    /// never reset.
    /// </summary>
    private bool countDownStarted;
    private float totalTime, totalUseTime;
    private Coroutine countDownRoutine;

    void Start()
    {
        // Example: TimerMin 2 and TimerSec 30 give 150 seconds, shown as 02:30 before the
        // countdown starts.
        totalTime = (TimerMin * 60) + TimerSec;
        CheckTextDisplay();
        totalUseTime = 0;
    }

    void Update()
    {
        if (countDownStarted) return;
        if (!GameStarter.singleton.gameIsReady) return;
        if (MinionSpawner.singleton.isTutorial) return;

        countDownRoutine = StartCoroutine(countdown());
        countDownStarted = true;
    }

    public void StopStageTimer()
    {
        // Used time is reported only outside the tutorial. The coroutine handle stays null if the
        // countdown never began, hence the check.
        if (!MinionSpawner.singleton.isTutorial) EndGameDetails.instance.usedTime = totalUseTime;
        if (countDownRoutine != null) StopCoroutine(countDownRoutine);
    }

    public void CheckTimerDisplay(int bonusTime)
    {
        // A running countdown picks up the bonus at once, because the coroutine rereads totalTime
        // every frame.
        totalTime += bonusTime;

        TimePlusAnim.Play();
        TimeBonusAnim.Play("TimePlus");
        TimePlusText.text = "Bonus " + bonusTime + " Sec";

        CheckTextDisplay();
    }

    void CheckTextDisplay()
    {
        // Example: a totalTime of 125.7 gives min 2 and sec 5, shown as 02:05; the fractional
        // seconds are dropped.
        float min = Mathf.Floor(totalTime / 60); //Calculate min
        int sec = Mathf.FloorToInt(totalTime % 60); //Calculate sec

        //Setting Label Text
        MinuteLabel.text = min.ToString("00") + ":";
        SecondLabel.text = sec.ToString("00");
    }

    private IEnumerator countdown()
    {
        // Each frame subtracts that frame's delta, so the last step can push totalTime below zero;
        // the labels are forced to 00:00 afterwards for that reason.
        while (totalTime > 0)
        {
            CheckTextDisplay();

            totalUseTime += Time.deltaTime;
            totalTime -= Time.deltaTime;

            yield return null;
        }

        MinuteLabel.text = "00:";
        SecondLabel.text = "00";

        //display your UI
        if (!isEvent) UIControl.CheckLose();
        else
        {
            MinionSpawner.singleton.DespawnAllMinion();
            UIControl.CheckWin();
        }

        StopStageTimer();
    }
}
