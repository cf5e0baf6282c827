using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arena opponent (tagged "Boss"): the summoner ArenaDatabase picked. The player's minions are its enemies;
/// its death wins the arena match and returns to the throne room, as the player's death loses it.
/// </summary>
public class ArenaEnemyBehaviour : MonoBehaviour, IBattleObject
{
    public static ArenaEnemyBehaviour instance { get; private set; }

    [SerializeField] private List<Transform> enemies = new List<Transform>();
    [SerializeField] private GameObject winGO;
    [SerializeField] private LoadScene loadScene;

    private float health;
    private float currentHealth;
    private bool isDead;
    private float amplifyDmgMultiplier = 1;
    private Coroutine dpsCorou;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        health = ArenaDatabase.instance.arenaEnemySummoner.GetCurrentHealth();
        currentHealth = health;
    }

    public void AddNewEnemy(Transform _newEnemy)
    {
        enemies.Add(_newEnemy);
    }

    public void RemoveDeadEnemy(Transform _deadEnemy)
    {
        enemies.Remove(_deadEnemy);
    }

    public bool IsDead()
    {
        return isDead;
    }

    public void Damaged(float _damage)
    {
        if (isDead)
        {
            return;
        }

        currentHealth -= _damage * amplifyDmgMultiplier;
        DamageTextPoolN.instance.SpawnDamageText(transform.position, Color.red, ((int)(_damage * amplifyDmgMultiplier)).ToString());

        if (currentHealth <= 0)
        {
            currentHealth = 0;
            Dead();
        }
    }

    public void Damaged(float _damage, bool _isCrit)
    {
        Damaged(_damage);
    }

    public void Damaged(float _damage, float _heroKillerDmgMult, float _towerKillerDmgMult)
    {
        Damaged(_damage + _damage * _heroKillerDmgMult);
    }

    public void Heal(float _amount)
    {
        if (!isDead)
        {
            currentHealth = Mathf.Min(currentHealth + _amount, health);
        }
    }

    /// <summary>The opponent acts on no timers, so there is nothing to slow.</summary>
    public void Slowed(float _slowAmount, float _slowDuration)
    {
    }

    public void Activate_DPS_Instance(float _dps, float _duration)
    {
        if (dpsCorou != null)
        {
            StopCoroutine(dpsCorou);
        }

        dpsCorou = StartCoroutine(DPS_Corou(_dps, _duration));
    }

    private IEnumerator DPS_Corou(float _dps, float _duration)
    {
        for (float timer = 0; timer < _duration; timer += 1)
        {
            yield return new WaitForSeconds(1);

            Damaged(_dps);
        }
    }

    public void AmplifyDamageReceived(float _multiplier, float _duration)
    {
        amplifyDmgMultiplier = _multiplier;

        CancelInvoke("EndAmplifyDamage");
        Invoke("EndAmplifyDamage", _duration);
    }

    private void EndAmplifyDamage()
    {
        amplifyDmgMultiplier = 1;
    }

    private void Dead()
    {
        isDead = true;

        MinionBehaviourN[] _minions = FindObjectsOfType<MinionBehaviourN>();
        for (int i = 0; i < _minions.Length; i++)
        {
            _minions[i].InstaDead();
        }

        winGO.SetActive(true);
        ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.Win;

        loadScene.SetSceneToLoadName("throneRoomN");
        loadScene.StartLoadSceneSequence();
    }
}
