/*
 * Drives one of two side summoners in a match. Whether it is the left or right one depends on
 * whether the object's name contains "Left". Start reads the save data to pick the model and one
 * of two modes. In projectile mode it tracks enemies entering its trigger and fires at the nearest
 * live one. In minion mode it spawns pooled minions and sends them at a boss. Update waits until
 * the game reports ready, and canAttack and canSpawn act as cooldown gates that coroutines reopen
 * after attackRate or summonRate seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class SubSummonerBehaviour : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Hold all subsummoner models.")]
    private Animator[] summonerModels = null;

    [SerializeField]
    private Transform spawnPos = null;

    [SerializeField]
    private float animationDelay = 0.5f;

    [SerializeField]
    private float attackRate = 0f;

    [SerializeField]
    private float summonRate = 0f;

    /// <summary>
    /// Weights passed with the indexes 0 to 2 to UsefulFunction.RandomInt when choosing which
    /// minion to spawn.
    /// </summary>
    [SerializeField]
    private List<int> minionSpawnWeight = null;

    private ProjectilePool myProjectilePool = null;
    private AudioSource myAudioSource = null;
    private MinionPool[] myMinionPool = null;
    private Animator selectedSubSummonerModel = null;
    private string[] minionName = null;
    private bool[] minionUnlocked = null;
    private bool leftSummoner = false;
    private List<GameObject> minionInRange = null;
    private MinionBehaviour projectileTarget = null;
    private bool canAttack = false;
    private bool canSpawn = false;
    private bool isAttackType;
    private List<int> indexes;

    private void Start()
    {
        myAudioSource = GetComponent<AudioSource>();

        leftSummoner = name.Contains("Left");

        Summoner _selectedSubSummoner = null;

        // Slot 0 of the save arrays belongs to the left summoner and slot 1 to the right. If the
        // lookup throws, the side summoner is switched off and Start ends before any pool or list
        // is set up.
        try
        {
            _selectedSubSummoner = (leftSummoner) ? SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSubSummonerIndex[0]]
                                                    : SummonerManager.singleton.summonerList[SaveDataManager.singleton.saveData.selectedSubSummonerIndex[1]];
        }
        catch (Exception)
        {
            if (_selectedSubSummoner == null)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        selectedSubSummonerModel = summonerModels[_selectedSubSummoner.GetId()];
        selectedSubSummonerModel.gameObject.SetActive(true);

        isAttackType = (leftSummoner) ? SaveDataManager.singleton.saveData.subSummonerInOffenseMode[0]
                                        : SaveDataManager.singleton.saveData.subSummonerInOffenseMode[1];

        // When the save flag is false the summoner fires projectiles; when true it spawns minions.
        // Only the pools for the chosen mode are created.
        if (!isAttackType)
        {
            //Projectile
            myProjectilePool = ProjectilePoolManager.singleton.AddPool(_selectedSubSummoner.projectilePrefab);
            canAttack = true;
        }
        else
        {
            //Minion
            canSpawn = true;
            Minion[] _minion = _selectedSubSummoner.minion;
            minionName = new string[_minion.Length];
            minionUnlocked = new bool[_minion.Length];
            myMinionPool = new MinionPool[_minion.Length];
            // Only the first three minions get a name, unlock flag and pool; the arrays are sized
            // to the full minion count.
            for (int i = 0; i < 3; i++)
            {
                minionName[i] = _minion[i].name;
                minionUnlocked[i] = _minion[i].unlocked;
                myMinionPool[i] = MinionPoolManager.singleton.AddPool(_minion[i].minionPrefab);
            }

            indexes = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                indexes.Add(i);
            }
        }
        minionInRange = new List<GameObject>();
    }

    private void Update()
    {
        if (!GameStarter.singleton.gameIsReady)
            return;

        if (!isAttackType)
        {
            //Attack
            if (minionInRange.Count > 0)
            {
                // Dead enemies are pruned first so the count check below reflects only live ones.
                CheckTargetsAlive();

                if (minionInRange.Count > 0 && canAttack)
                {
                    if (projectileTarget == null || (projectileTarget != null && !projectileTarget.alive))
                        FindNewTarget();

                    // Starting the attack closes the gate until IEnRefreshAttack reopens it
                    // attackRate seconds later; the projectile itself is launched through
                    // StartAttack.
                    if (projectileTarget != null && projectileTarget.alive)
                    {
                        canAttack = false;
                        selectedSubSummonerModel.Play("attack");
                        StartCoroutine(IEnRefreshAttack());
                    }
                }
            }
        }
        else
        {
            //Minion
            if (canSpawn)
            {
                // Clearing the flag before the coroutine keeps one spawn pending at a time;
                // SpawnMinion sets it again, so minions appear once every summonRate seconds.
                canSpawn = false;
                StartCoroutine(IEnSpawnMinion());
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // The Contains check keeps an enemy from being listed twice if its collider triggers
        // again.
        if (collider.CompareTag("Enemy") && !minionInRange.Contains(collider.gameObject))
            minionInRange.Add(collider.gameObject);
    }

    public void RemoveMinionInRange(GameObject _gameObject)
    {
        if (minionInRange.Contains(_gameObject))
            minionInRange.Remove(_gameObject);
    }

    /// <summary>
    /// Launches the projectile animationDelay seconds after being called, against whatever target
    /// is current at that moment.
    /// </summary>
    public void StartAttack()
    {
        StartCoroutine(IEnAttack());
    }

    private void CheckTargetsAlive()
    {
        // Iterates a copy because RemoveMinionInRange changes the list during the loop.
        List<GameObject> _minionInRange = new List<GameObject>(minionInRange);
        foreach (GameObject _target in _minionInRange)
        {
            MinionBehaviour _targetBehaviour = _target.GetComponent<MinionBehaviour>();
            if (!_targetBehaviour.alive)
                RemoveMinionInRange(_target);
        }
    }

    private void FindNewTarget()
    {
        List<GameObject> _minionInRange = new List<GameObject>(minionInRange);
        // 1000 is both the starting best distance and the marker for no target found. With live
        // enemies at distances 4 and 7, the one at 4 is kept. With none alive, the value stays
        // 1000 and the target is cleared.
        float _dist = 1000;
        int _minIndex = 0;
        if (_minionInRange.Count > 0)
        {
            for (int i = 0; i < _minionInRange.Count; i++)
            {
                MinionBehaviour _entityTarget = _minionInRange[i].GetComponent<MinionBehaviour>();
                if (_entityTarget.alive)
                {
                    float _distance = Vector3.Distance(transform.position, _minionInRange[i].transform.position);
                    if (_distance < _dist)
                    {
                        _minIndex = i;
                        _dist = _distance;
                    }
                }
                else
                {
                    RemoveMinionInRange(_minionInRange[i]);
                }
            }
        }

        if (_dist == 1000)
        {
            projectileTarget = null;
            return;
        }

        projectileTarget = _minionInRange[_minIndex].GetComponent<MinionBehaviour>();
    }

    /// <summary>
    /// Checks the target again because it may have died during animationDelay; if so, no projectile
    /// is spawned.
    /// </summary>
    private void Attack()
    {
        if (projectileTarget != null && projectileTarget.alive)
        {
            PlayerProjectileBehaviour _newProjectile = myProjectilePool.SpawnAndReturnObject(spawnPos.position, spawnPos.rotation, projectileTarget.transform.position, 999, 0) as PlayerProjectileBehaviour;
            _newProjectile.targetBehaviour = projectileTarget.GetComponent<MinionBehaviour>();
        }
    }

    private void SpawnMinion()
    {
        int randomIndex = UsefulFunction.RandomInt(indexes, minionSpawnWeight);
        // A locked pick steps down to the previous index, up to twice, so a locked third minion
        // falls back to the second or first.
        if (!minionUnlocked[randomIndex])
            randomIndex--;

        if (!minionUnlocked[randomIndex])
            randomIndex--;

        // Minions from the left summoner target the boss from GetNewBoss, the right one the boss
        // from GetNewBossRight.
        BossBehaviour _boss = (leftSummoner) ? MinionSpawner.singleton.GetNewBoss() : MinionSpawner.singleton.GetNewBossRight();
        MinionBehaviour _newMinion = myMinionPool[randomIndex].SpawnAndReturnMinion(spawnPos.position, spawnPos.rotation, _boss.transform.position);
        _newMinion.SetTarget(_boss);

        canSpawn = true;
    }

    private IEnumerator IEnAttack()
    {
        yield return new WaitForSeconds(animationDelay);

        Attack();
    }

    private IEnumerator IEnRefreshAttack()
    {
        yield return new WaitForSeconds(attackRate);

        canAttack = true;
    }

    private IEnumerator IEnSpawnMinion()
    {
        yield return new WaitForSeconds(summonRate);

        SpawnMinion();
    }
}
