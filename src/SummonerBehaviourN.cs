/*
 * Runs the player summoner in battle: Start reads its stats from the chosen SummonerN plus
 * unlocked skill passives, Update regenerates health and mana, and public methods apply damage,
 * healing, mana costs, support charge and status effects. Every change to currentHealth or
 * currentMana is written straight to a text label and a fill bar, and hits also start a coroutine
 * that drains a second, trailing bar down to the new fill. Init must run before anything that
 * touches myRenderer or myAnim. Reaching zero health calls Dead once, which kills every minion
 * found in the scene and ends the match through GameOver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SummonerBehaviourN : MonoBehaviour, IBattleObject
{
    #region HP&MP_CODE

    #region HEALTHPOINTS 

    [SerializeField] private CameraShake cameraShake;
    /// <summary>
    /// Maximum health. The serialized value is replaced in Start by SetupSummonerAttributes, and
    /// every health fill amount is currentHealth divided by it.
    /// </summary>
    [SerializeField] private float  health;
    [SerializeField] private Text healthUiText;
    /// <summary>
    /// Trailing bar image that lags behind healthBarFiling after a hit and is drained by
    /// HealthBarDelayFiling.
    /// </summary>
    [SerializeField] private Image healthBarDelayFiling;
    [SerializeField] private Image healthBarFiling;
    /// <summary>
    /// Health regained per second by Update while alive. Start overwrites it along with health.
    /// </summary>
    [SerializeField] private float healthReg;
    private float currentHealth;

    #endregion

    #region MANAPOINTS
    
    /// <summary>
    /// Maximum mana, replaced at Start like health. Every mana fill amount is currentMana divided
    /// by it.
    /// </summary>
    [SerializeField] private float  mana;
    [SerializeField] private Text manaUiText;

    /// <summary>
    /// Raised with the new value on every SetMana call, so subscribers also see the intermediate
    /// values within one RestoreMana.
    /// </summary>
    public event Action<float> ManaValueChanged;

    [SerializeField] private Image manaBarDelayFiling;
    [SerializeField] private Image manaBarFiling;
    [SerializeField] private float manaReg;
    private float currentMana;

    #endregion

    #endregion

    [SerializeField] private Animator myAnim;
    [SerializeField] private Renderer myRenderer;
    [SerializeField] private Transform bodyMid;
    /// <summary>
    /// Tint captured in Init and put back after the red hit flash and after a slow ends.
    /// </summary>
    private Color initialMaterialColor;
    public GameObject loseGO;
    public LoadScene loadScene;
    
    /// <summary>
    /// All mana changes go through here so ManaValueChanged subscribers never miss one. It does not
    /// clamp, so callers cap the value themselves.
    /// </summary>
    void SetMana(float value)
    {
        currentMana = value;
        if (ManaValueChanged != null) {
            ManaValueChanged(currentMana);
        }
    }

    /// <summary>
    /// Caches the SkinnedMeshRenderer and Animator of the spawned model. Reading material.color
    /// gives the renderer its own material instance, so later tints affect only this summoner.
    /// </summary>
    public void Init(GameObject summonerInstance)
    {
        myRenderer = summonerInstance.GetComponentInChildren<SkinnedMeshRenderer>();
        myAnim = summonerInstance.GetComponent<Animator>();
        
        initialMaterialColor = myRenderer.material.color;
    }
    private void Start()
    {
        // Stats must be loaded before the maxima are copied into the current values below, so that
        // both bars start full.
        SetupSummonerAttributes();
        currentHealth = health;
        healthUiText.text = (int)currentHealth + "/" + (int)health;
        healthBarFiling.fillAmount = 1;

        SetMana(mana);
        manaUiText.text = (int)currentMana + "/" + (int)mana;
        manaBarFiling.fillAmount = 1;
    }

    void Update()
    {
        if (!isDead)
        {
            if (currentHealth < health)
            {
                // Clamped to the integer-truncated maximum, so with a maximum of 150.7
                // regeneration stops at 150.
                currentHealth = Mathf.Clamp(currentHealth + healthReg * Time.deltaTime, 0, (int)health);
                healthUiText.text = string.Format("{0} / {1}", (int)currentHealth, (int)health);
                healthBarFiling.fillAmount = currentHealth / health;
            }

            if (currentMana < mana)
            {
                // Goes through SetMana so listeners see each frame's regenerated mana.
                SetMana(Mathf.Clamp(currentMana + manaReg * Time.deltaTime, 0, (int)mana));
                manaUiText.text = string.Format("{0} / {1}", (int)currentMana, (int)mana);
                manaBarFiling.fillAmount = currentMana / mana;
            }
        }
    }
    
    /// <summary>
    /// Handles of the running trailing-bar drains, kept so the next hit or cost can stop them
    /// before starting a new one.
    /// </summary>
    Coroutine hpBarDelay;
    Coroutine mpBarDelay;
    /// <summary>
    /// Support charge has no maximum here. It changes only through RestoreSupportCharge and
    /// UseSupportChargeSoul.
    /// </summary>
    float currentSupportCharge = 0;
    /// <summary>
    /// Arena fights use the arena pick from the save data and other fights use the normal pick;
    /// base stats come from the summoner's level formulas. From level 3 the passives of skillIds[1]
    /// are added, and from level 7 also those of skillIds[3], each only where that skill's passive
    /// field is positive. For example, a level 7 summoner with 1000 health and two skills adding
    /// 100 max HP each ends with 1200.
    /// </summary>
    void SetupSummonerAttributes()
    {
        SummonerN _summoner;
        if (ArenaEnemyBehaviour.instance != null)
        {
            _summoner = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.arenaSummonerChosen);
        }
        else
        {
            _summoner = SummonerDatabaseN.instance.GetSummonerWithId(SaveDataManagerN.instance.saveData.summonerChosen);
        }
        
        health = _summoner.GetCurrentHealth();
        mana = _summoner.GetCurrentMana();
        healthReg = _summoner.GetCurrentHealthRegen();
        manaReg = _summoner.GetCurrentManaRegen();
        if (_summoner.level >= 3)
        {
            SkillN _skill = SkillDatabase.instance.GetSkill(_summoner.skillIds[1]);
            if (_skill.passiveMaxHp > 0)
            {
                health += _skill.GetCurrentPassiveMaxHp();
            }
            if (_skill.passiveMaxMana > 0)
            {
                mana += _skill.GetCurrentPassiveMaxMana();
            }
            if (_skill.passiveHpRegen > 0)
            {
                healthReg += _skill.GetCurrentPassiveHpRegen();
            }
            if (_skill.passiveManaRegen > 0)
            {
                manaReg += _skill.GetCurrentPassiveManaRegen();
            }
            if (_summoner.level >= 7)
            {
                _skill = SkillDatabase.instance.GetSkill(_summoner.skillIds[3]);
                if (_skill.passiveMaxHp > 0)
                {
                    health += _skill.GetCurrentPassiveMaxHp();
                }
                if (_skill.passiveMaxMana > 0)
                {
                    mana += _skill.GetCurrentPassiveMaxMana();
                }
                if (_skill.passiveHpRegen > 0)
                {
                    healthReg += _skill.GetCurrentPassiveHpRegen();
                }
                if (_skill.passiveManaRegen > 0)
                {
                    manaReg += _skill.GetCurrentPassiveManaRegen();
                }
            }
        }
    }

    public Vector3 GetBodyMidPos()
    {
        return bodyMid.position;
    }

    public float GetCurrentMana()
    {
        return currentMana;
    }

    /// <summary>
    /// Ratio of current to maximum health, from 0 to 1.
    /// </summary>
    public float GetCurrentHealthPercentage()
    {
        return currentHealth / health;
    }

    /// <summary>
    /// Adds a fixed 0.1 mana per call, capped at the maximum, and snaps the trailing bar to the
    /// main bar so no drain animation plays.
    /// </summary>
    public void TapRegenMana()
    {
        SetMana(currentMana + 0.1f);
        if (currentMana > mana)
        {
            SetMana(mana);
        }

        manaUiText.text = (int)currentMana + "/" + (int)mana;
        manaBarFiling.fillAmount = currentMana / mana;
        manaBarDelayFiling.fillAmount = manaBarFiling.fillAmount;
    }

    #region RESTORE

    /// <summary>
    /// Adds a flat amount plus a share of max mana: with mana 200, value 20 and percentage 0.1 it
    /// adds 40. The floating text shows that requested amount even when the cap absorbs part of it,
    /// and it appears below the summoner.
    /// </summary>
    public void RestoreMana(float _value, float _percentage)
    {
        float _fieldValue = _value + (mana * _percentage);

        SetMana(currentMana + _value);
        SetMana(currentMana + (mana * _percentage));
        if (currentMana > mana)
        {
            SetMana(mana);
        }
        DamageTextPoolN.instance.SpawnDamageText(transform.position - new Vector3(0,3,0), Color.blue, 50, "+"+(int)_fieldValue);
        manaUiText.text = (int)currentMana + "/" + (int)mana;
        manaBarFiling.fillAmount = currentMana / mana;
        manaBarDelayFiling.fillAmount = manaBarFiling.fillAmount;
    }

    /// <summary>
    /// Same steps as RestoreMana but for health, with green text shown above the summoner instead
    /// of below.
    /// </summary>
    public void RestoreHealth(float _value, float _percentage)
    {
        float _fieldValue = _value + (health * _percentage);
        
        currentHealth += _value;
        currentHealth += health * _percentage;
        if (currentHealth > health)
        {
            currentHealth = health;
        }
        DamageTextPoolN.instance.SpawnDamageText(transform.position + new Vector3(0,3,0), Color.green, 50, "+"+(int)_fieldValue);
        healthUiText.text = (int)currentHealth + "/" + (int)health;
        healthBarFiling.fillAmount = currentHealth / health;
        healthBarDelayFiling.fillAmount = healthBarFiling.fillAmount;
    }

    /// <summary>
    /// Adds to the support charge without a cap and shows the new truncated total both in the
    /// support UI and as yellow floating text.
    /// </summary>
    public void RestoreSupportCharge(float _supportChargeValue)
    {
        currentSupportCharge += _supportChargeValue;
        TouchHandlerN.instance.UpdateSupportUi((int)currentSupportCharge, 30, 30);
        DamageTextPoolN.instance.SpawnDamageText(transform.position + new Vector3(0,3,0), Color.yellow, 50, (int)currentSupportCharge + "!");
    }

    #endregion

    #region MANA

    /// <summary>
    /// If an earlier drain is still running, the trailing bar is first snapped to the pre-cost
    /// fill. With mana 100, current 60 and cost 25, the main bar drops to 0.35 and the trailing bar
    /// falls from 0.6 at one unit per second, which takes about a quarter second.
    /// </summary>
    public void UseMana(float _cost)
    {
        if (mpBarDelay != null)
        {
            manaBarDelayFiling.fillAmount = currentMana / mana;
            StopCoroutine(mpBarDelay);
        }
        SetMana(currentMana - _cost);
        // Mana is floored at 0, so a cost larger than the pool empties it without going negative.
        if (currentMana < 0)
        {
            SetMana(0);
        }
        manaUiText.text = (int)currentMana + "/" + (int)mana;
        manaBarFiling.fillAmount = currentMana / mana;

        mpBarDelay = StartCoroutine(ManaBarDelayFiling(manaBarFiling.fillAmount));
    }

    #endregion

    #region HEALTHPOINTS
    
    /// <summary>
    /// Scales every incoming hit in the Damaged overloads. AmplifyDamageReceived sets it and
    /// EndAmplifyDamage resets it to 1.
    /// </summary>
    private float amplifyDmgMultiplier = 1;

    /// <summary>
    /// Hit with amplification only. The shake strength below tests the raw damage, not the
    /// amplified value, so 80 damage at 1.5 removes 120 health but still gives the light shake.
    /// </summary>
    public void Damaged(float _damage)
    {
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        currentHealth -= _damage * amplifyDmgMultiplier;
        
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        if (_damage > 100)
        {
            cameraShake.shakeAmount = 0.5f;
            cameraShake.shakeDuration = 0.15f;
        }
        else
        {
            cameraShake.shakeAmount = 0.25f;
            cameraShake.shakeDuration = 0.1f;
        }
        
        // Health that lands exactly on 0 also triggers Dead in this overload.
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            // On death both bars are zeroed at once and no trailing drain is started.
            Dead();
            
            healthUiText.text = 0 + "/" + (int)health;
            healthBarFiling.fillAmount = 0;
            healthBarDelayFiling.fillAmount = 0;
        }
        else
        {
            healthUiText.text = (int)currentHealth + "/" + (int)health;
            healthBarFiling.fillAmount = currentHealth / health;
            hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
        }
    }
    
    /// <summary>
    /// Same as the single-argument hit, except that the label, bars and trailing drain are updated
    /// even after death, showing 0 health.
    /// </summary>
    public void Damaged(float _damage, bool _isCrit)
    {
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        currentHealth -= _damage * amplifyDmgMultiplier;
        
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        if (_damage > 100)
        {
            cameraShake.shakeAmount = 0.5f;
            cameraShake.shakeDuration = 0.15f;
        }
        else
        {
            cameraShake.shakeAmount = 0.25f;
            cameraShake.shakeDuration = 0.1f;
        }
        
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            Dead();
        }
        
        healthUiText.text = (int)currentHealth + "/" + (int)health;
        healthBarFiling.fillAmount = currentHealth / health;
        hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
    }
    
    /// <summary>
    /// Adds the damage times the hero-killer multiplier on top of the base, then amplifies the
    /// sum. With damage 100, amplify 1 and mult 0.5, the hit is 150. The tower-killer multiplier is
    /// not used. The shake threshold checks the final value, and a hit of exactly 0 health counts
    /// as death.
    /// </summary>
    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        if (hpBarDelay != null)
        {
            healthBarDelayFiling.fillAmount = currentHealth / health;
            StopCoroutine(hpBarDelay);
        }

        _damage = (_damage + _damage * _heroKillerDmgMult) * amplifyDmgMultiplier;
        currentHealth -= _damage;
        
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)_damage).ToString());

        StopCoroutine(BodyFlashRedCorou());
        StartCoroutine(BodyFlashRedCorou());

        if (_damage > 100)
        {
            cameraShake.shakeAmount = 0.5f;
            cameraShake.shakeDuration = 0.15f;
        }
        else
        {
            cameraShake.shakeAmount = 0.25f;
            cameraShake.shakeDuration = 0.1f;
        }
        
        if (currentHealth <= 0)
        {
            Debug.Log("Dead");
            currentHealth = 0;
            Dead();
        }
        
        healthUiText.text = (int)currentHealth + "/" + (int)health;
        healthBarFiling.fillAmount = currentHealth / health;
        hpBarDelay = StartCoroutine(HealthBarDelayFiling(healthBarFiling.fillAmount));
    }

    /// <summary>
    /// Coroutine that slowly lowers the fillAmount of the delay bar image
    /// until it reaches the main bar's fill amount.
    /// </summary>
    private IEnumerator HealthBarDelayFiling(float _targetFillAmount)
    {
        // Drains 0.05 of the bar per second, so a drop from 1.0 to 0.5 takes about ten seconds.
        // The last frame may step slightly below the target.
        while (healthBarDelayFiling.fillAmount > _targetFillAmount)
        {
            healthBarDelayFiling.fillAmount -= 0.05f * Time.deltaTime;
            yield return null;
        }
    }
    
    
    /// <summary>
    /// Same logic as health bar, but with X value rearranged.
    /// </summary>
    private IEnumerator ManaBarDelayFiling(float _targetFillAmount)
    {
        while (manaBarDelayFiling.fillAmount > _targetFillAmount)
        {
            // A drop of a full bar drains in about one second.
            manaBarDelayFiling.fillAmount -= 1f * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Set by Dead and by both GameOver overloads. It stops regeneration in Update and healing in
    /// Heal, and it lets Dead run only once.
    /// </summary>
    private bool isDead;

    /// <summary>
    /// The isDead guard keeps repeated lethal hits, such as damage-over-time ticks after death,
    /// from replaying the animation or ending the match twice. Arena matches return to the named
    /// scene. Other matches use loadScene's preset target and also report the loss to the tutorial
    /// when it is active.
    /// </summary>
    void Dead()
    {
        if (isDead) return;
        isDead = true;
        myAnim.Play("dead");

        // FindObjectsOfType returns only active minions, and each one is removed through
        // InstaDead.
        MinionBehaviourN[] _minions = FindObjectsOfType<MinionBehaviourN>();
        for (int i = 0; i < _minions.Length; i++)
        {
            _minions[i].InstaDead();
        }

        if (ArenaEnemyBehaviour.instance != null)
        {
            GameOver("throneRoomN");
        }
        else
        {
            GameOver();
            if (TutorialManager.instance.tutorial)
            {
                TutorialManager.instance.LoseGame();
            }
        }
    }

    /// <summary>
    /// Public so that a loss can also be triggered from outside. It neither kills minions nor plays
    /// the death animation; only Dead does that.
    /// </summary>
    public void GameOver()
    {
        isDead = true;
        loseGO.SetActive(true);
        if (ArenaEnemyBehaviour.instance != null)
        {
            ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.Lose;
        }

        loadScene.StartLoadSceneSequence();
    }
    
    /// <summary>
    /// Same as GameOver, but it sets the scene to load first so the sequence starts with that
    /// target.
    /// </summary>
    public void GameOver(string sceneName)
    {
        isDead = true;
        loseGO.SetActive(true);
        if (ArenaEnemyBehaviour.instance != null)
        {
            ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.Lose;
        }

        loadScene.SetSceneToLoadName(sceneName);
        loadScene.StartLoadSceneSequence();
    }

    public bool IsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Ignored once dead. The text shows the requested amount even when the cap adds less, and the
    /// trailing bar is synced at once.
    /// </summary>
    public void Heal(float _amount)
    {
        if (!isDead)
        {
            currentHealth += _amount;
            DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.green, "+" + (int)_amount);
            if (currentHealth > health)
            {
                currentHealth = health;
            }
            healthUiText.text = (int)currentHealth + "/" + (int)health;
            healthBarFiling.fillAmount = currentHealth / health;
            healthBarDelayFiling.fillAmount = healthBarFiling.fillAmount;
        }
    }

    #endregion

    #region DAMAGE_OVER_TIME

    Coroutine dpsCorou;

    /// <summary>
    /// Only one damage-over-time effect runs at a time: a new one replaces the old one instead of
    /// stacking.
    /// </summary>
    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        if (dpsCorou != null)
        {
            StopCoroutine(dpsCorou);
        }
        dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
    }

    /// <summary>
    /// Waits one second before each tick and counts ticks, so a duration of 3 gives three hits, and
    /// 2.5 also gives three (timer 0, 1, 2). Ticks go through Damaged, so amplification and death
    /// both apply.
    /// </summary>
    private IEnumerator DPS_Corou(float _dps, float _duration)
    {
        float timer = 0f;
        while (timer < _duration)
        {
            yield return new WaitForSeconds(1f);
            Damaged(_dps);
            timer++;
        }
    }

    bool isSlowed;
    float slowAmount;
    Coroutine endSlowCorou;

    /// <summary>
    /// A new slow replaces the previous amount and restarts the timer with the new duration. The
    /// blue tint stays because BodyFlashRedCorou skips flashing while isSlowed is set.
    /// </summary>
    public void Slowed(float _slowAmount, float _slowDuration)
    {
        if (endSlowCorou != null)
        {
            StopCoroutine(endSlowCorou);
        }
        
        isSlowed = true;
        slowAmount = _slowAmount;
        myRenderer.material.color = Color.blue;
        StopCoroutine(BodyFlashRedCorou());
        endSlowCorou = StartCoroutine(EndSlow(_slowDuration));
    }

    /// <summary>
    /// Clears the slow and restores the tint captured in Init.
    /// </summary>
    private IEnumerator EndSlow(float _slowDuration)
    {
        yield return new WaitForSeconds(_slowDuration);

        slowAmount = 0f;
        isSlowed = false;
        myRenderer.material.color = initialMaterialColor;
    }

    bool isStunned;

    /// <summary>
    /// Invoke finds EndStun by its name string, so renaming that method stops the stun from ending.
    /// </summary>
    public void Stunned(float _stunDuration)
    {
        isStunned = true;
        Invoke("EndStun", _stunDuration);
    }

    void EndStun()
    {
        isStunned = false;
    }

    #endregion

    /// <summary>
    /// Replaces the current amplification rather than multiplying it, and cancelling the pending
    /// reset makes the latest duration win: 1.5 for 5 s followed by 2 for 1 s gives 2 for 1 s, then
    /// 1.
    /// </summary>
    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        amplifyDmgMultiplier = _multiplier;
        CancelInvoke("EndAmplifyDamage");
        Invoke("EndAmplifyDamage", _duration);
    }

    void EndAmplifyDamage()
    {
        amplifyDmgMultiplier = 1;
    }

    /// <summary>
    /// Tints red for 0.1 s and then restores the Init color. It does nothing while slowed.
    /// </summary>
    IEnumerator BodyFlashRedCorou()
    {
        if (isSlowed)
            yield break;
        myRenderer.material.color = Color.red;
        yield return new WaitForSeconds(0.1f);
        myRenderer.material.color = initialMaterialColor;
    }


    public float GetCurrentSupportChargeSoul()
    {
        return currentSupportCharge;
    }

    /// <summary>
    /// Subtracts the spent charge and updates the support UI with the truncated remainder.
    /// </summary>
    public void UseSupportChargeSoul(float _supportChargeValue)
    {
        currentSupportCharge -= _supportChargeValue;
        TouchHandlerN.instance.UpdateSupportUi((int)currentSupportCharge, 30, 30);
    }
}
