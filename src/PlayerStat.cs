/*
 * Holds the player's health and mana for a stage, regenerates both each frame and keeps the labels
 * and fill bars in step. Initialize activates the selected summoner's mesh from save data. Outside
 * the tutorial the stat values arrive later through SetPassiveValues, while the tutorial sets
 * fixed ones. Damage shakes the camera and can return a fraction to the attacker, and at zero
 * health CheckLose ends the stage. Other code reaches it through the static instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStat : MonoBehaviour
{
    /// <summary>
    /// On an event stage, losing all health reports a win instead of a loss.
    /// </summary>
    public bool isEvent;
	public bool istutorial;
    public GameObject[] CharacterMesh;
    public float cameraShakeDuration = 0.5f;
    public float cameraShakeAmount = 0.5f;
    public float mana;
    public float health;

    public Text manaLabel;
    public Text healthLabel;
    public Image manaBar;
    public Image healthBar;
    public Image summonerImage;
    public Text healthRecoverText;
    public Text manaRecoverText;
    public Animator recoverUIHolder;

    public Button[] castSkillButton;

    public RectTransform mpBar;

    public ManaStarBehaviour manaStarPrefab;

    public AudioClip restoreManaSound;

    public UIController uiCanvas;

    AudioSource audioSource;
    Summoner selectedSummoner;

    public Animator playerAnimator { get; set; }
    public Vector3 playerPosition { get; set; }

    float maxMana;
    [HideInInspector]
    public float maxHealth;
    float mpRate;
    float hpRate;
    float hpRecover;
    float mpRecover;
    /// <summary>
    /// Health granted on each StarRestoreMana; it stays 0 until BuffedUnitDeadHeal sets it.
    /// </summary>
    int unitDeadHealAmount;
    public bool gameEnded { get; set; }
    Coroutine cameraShakeroutine;

    public static PlayerStat instance;

    public float damageAmplificationPercentage { get; private set; }

    /// <summary>
    /// Fractions of damage taken that ReduceHP(bool, int) returns for attacks and for skills.
    /// </summary>
    float atkReturnPercentage;
    float skillReturnPercentage;


    float extraSkillDmg;

    void Awake()
    {
        // Only the first instance registers; a later one still runs but is not reachable through
        // instance.
        if (instance == null)
            instance = this;

        audioSource = GetComponent<AudioSource>();

        // Initialize reads the SummonerManager and SaveDataManager singletons, so those must exist
        // before this Awake.
        Initialize();
    }

    void Update()
    {
        // Before SetPassiveValues runs outside the tutorial, both values and both maxima are 0, so
        // each regen step clamps and returns without touching the UI.
        ManaRegen(mpRate);
        HPRegen(hpRate);
    }

    void Initialize()
    {
		if(!istutorial){
        selectedSummoner = SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSummonerIndex];

        // The summoner's id indexes CharacterMesh, so the meshes must be ordered by id.
        CharacterMesh[selectedSummoner.GetId()].SetActive(true);

        playerAnimator = CharacterMesh[selectedSummoner.GetId()].GetComponent<Animator>();
        playerPosition = CharacterMesh[selectedSummoner.GetId()].transform.position;
		
        summonerImage.sprite = selectedSummoner.summonerImage;
		}
		else{			
			playerAnimator = CharacterMesh[0].GetComponent<Animator>();
			playerPosition = CharacterMesh[0].transform.position;
			maxHealth = 200;
			maxMana = 150;
			health = maxHealth;
			mana = maxMana;
			hpRate = 0;
			mpRate = 2;
			hpRecover = 0;
			mpRecover = 30;
			UpdateHpUi();
			UpdateManaUi();
		}
    }

    public void SetPassiveValues(int _passiveMaxHp, int _passiveHpRec, float _passiveHpReg, int _passiveMaxMp, int _passiveMpRec, float _passiveMpReg)
    {
        // Each stat is the summoner's base plus the passive bonus, and health and mana restart
        // full.
        maxHealth = selectedSummoner.GetCurrentBaseHP() + _passiveMaxHp;

        maxMana = selectedSummoner.GetCurrentBaseMP() + _passiveMaxMp;

        health = maxHealth;

        mana = maxMana;

        hpRate = selectedSummoner.GetCurrentBaseHPRegen() + _passiveHpReg;

        mpRate = selectedSummoner.GetCurrentBaseMPRegen() + _passiveMpReg;

        hpRecover = selectedSummoner.GetCurrentBaseHPRecover() + _passiveHpRec;

        mpRecover = selectedSummoner.GetCurrentBaseMPRecover() + _passiveMpRec;

        UpdateHpUi();
        UpdateManaUi();
    }

    private void ManaRegen(float Rate)
    {
        if (mana >= maxMana)
        {
            mana = maxMana;
            return;
        }

        // Example: mpRate 2 at 0.02 s per frame adds 0.04 mana a frame, so 2 mana a second.
        mana += Rate * Time.deltaTime;

        if (mana >= maxMana)
        {
            mana = maxMana;
        }

        // The UI is refreshed only while the value is below its maximum.
        UpdateManaUi();
    }

    void HPRegen(float Rate)
    {
        if (health >= maxHealth)
        {
            health = maxHealth;
            return;
        }

        health += Rate * Time.deltaTime;

        if (health >= maxHealth)
        {
            health = maxHealth;
        }

        UpdateHpUi();
    }

    public void SetAmplifyDamage(float _amplificationPercentage)
    {
        damageAmplificationPercentage = _amplificationPercentage;
    }

    public void IncreaseMpRegen(float _mpRegen)
    {
        mpRate += _mpRegen;
    }

    public void IncreaseManaRecover(int _manaRecover)
    {
        mpRecover += _manaRecover;
    }

    public void UpdateManaUi()
    {
        // Mana is shown truncated, e.g. 37.9 of 150 reads "37/150", while health prints its raw
        // float.
        manaLabel.text = ((int)mana).ToString() + "/" + maxMana.ToString();
        manaBar.fillAmount = mana / maxMana;
    }

    public void UpdateHpUi()
    {
        healthLabel.text = health.ToString() + "/" + maxHealth.ToString();
        healthBar.fillAmount = health / maxHealth;
    }

    public void CheckRecover()
    {
        // Unlike regen, these are flat amounts added at once and clamped to the maxima.
        health += hpRecover;

        if (health > maxHealth)
        {
            health = maxHealth;
        }

        mana += mpRecover;

        if (mana > maxMana)
        {
            mana = maxMana;
        }

        // The UI is refreshed here, since the regen step skips it once a value is full.
        UpdateHpUi();
        UpdateManaUi();
        healthRecoverText.text = "+ " + hpRecover;
        manaRecoverText.text = "+ " + mpRecover;
        // After the bars refresh, the "+ n" texts show the amounts and the "recoverHP" animation
        // plays.
        recoverUIHolder.Play("recoverHP");
    }

    public void CheckLose()
    {
        if (health <= 0)
        {
            // gameEnded is set before the UI is told, and from then on both ReduceHP overloads
            // return at once.
            InGameTime.instance.StopStageTimer();

            gameEnded = true;

            MinionSpawner.singleton.StopAllActionAndReset();

            health = 0;

            if (!isEvent)
            {
                uiCanvas.CheckLose();
            }
            else
            {
                uiCanvas.CheckWin();
            }
        }
    }

    public void ReduceHP(int _damage)
    {
        if (gameEnded)
            return;

        // Unlike the two-argument overload, zero damage is skipped entirely: no UI refresh, shake
        // or loss check.
        if (_damage == 0)
            return;

        health -= _damage;

        UpdateHpUi();

        StartCoroutine(IEnShakeCamera());

        CheckLose();
    }

    public float ReduceHP(bool _isSkill, int _damage)
    {
        if (gameEnded)
            return 0;

        health -= _damage;

        UpdateHpUi();

        StartCoroutine(IEnShakeCamera());

        CheckLose();

        // Example: 40 damage with atkReturnPercentage 0.25 returns 10; once the game has ended the
        // result is 0.
        if (_isSkill)
            return _damage * skillReturnPercentage;
        else
            return _damage * atkReturnPercentage;
    }

    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }

    public void SetExtraSkillDmg(float _extraSkillDmg)
    {
        extraSkillDmg = _extraSkillDmg;
    }

    public float GetExtraSkillDmg()
    {
        return extraSkillDmg;
    }

    public void ConsumeMana(float _manaConsumed)
    {
        // No floor here; EnoughMana is the separate test of whether a cost can be paid.
        mana -= _manaConsumed;
        UpdateManaUi();
    }

    public void RestoreHP(int _healAmount)
    {
        health += _healAmount;

        if (health > maxHealth)
        {
            health = maxHealth;
        }

        UpdateHpUi();
    }

    public void BuffedUnitDeadHeal(int _amount)
    {
        unitDeadHealAmount = _amount;
    }

    public void RestoreMana(int _healAmount)
    {
        mana += _healAmount;

        if (mana > maxMana)
        {
            mana = maxMana;
        }

        UpdateManaUi();
    }

    public void StarRestoreMana(int _healAmount)
    {
        // Called when a mana icon reaches the bar; besides mana it heals unitDeadHealAmount and
        // spawns a blue "+n" text at the bar.
        audioSource.PlayOneShot(restoreManaSound);
        RestoreMana(_healAmount);
        RestoreHP(unitDeadHealAmount);
        UIElementSpawner.singleton.SpawnText(mpBar.anchoredPosition, "+" + _healAmount, Color.blue);
    }

    public void ShakeCamera()
    {
        StartCoroutine(IEnShakeCamera());
    }

    public void ShakeCamera(float _shakeDuration, float _shakeAmount)
    {
        StartCoroutine(IEnShakeCamera(_shakeDuration, _shakeAmount));
    }

    public bool EnoughMana(float _mana)
    {
        return mana >= _mana;
    }

    IEnumerator IEnShakeCamera()
    {
        // Unscaled time keeps the shake running when the time scale is 0, and the camera returns
        // to the position recorded at the start.
        float timer = cameraShakeDuration;
        Vector3 cameraOriPos = Camera.main.transform.localPosition;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;

            Camera.main.transform.localPosition = cameraOriPos + Random.insideUnitSphere * cameraShakeAmount;

            yield return null;
        }

        Camera.main.transform.localPosition = cameraOriPos;
    }

    IEnumerator IEnShakeCamera(float _shakeDuration, float _shakeAmount)
    {
        // Same shake as above, with the duration and strength given by the caller instead of the
        // fields.
        float timer = _shakeDuration;
        Vector3 cameraOriPos = Camera.main.transform.localPosition;

        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;

            Camera.main.transform.localPosition = cameraOriPos + Random.insideUnitSphere * _shakeAmount;

            yield return null;
        }

        Camera.main.transform.localPosition = cameraOriPos;
    }
}
