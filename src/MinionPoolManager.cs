/*
 * Central registry for minion pools and for the minions currently alive on each side. Awake sets
 * the singleton and creates the lists, so other components can add pools and minions from their
 * own Start. Start then finds the main boss, which is healed when a friendly minion leaves the
 * alive list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinionPoolManager : MonoBehaviour
{
    public MinionInfoIndicator minioninfo;
    public MinionInfoIndicator minioninfo_e;
    public RectTransform minioninfoCanvas;
    public float minioninfoYOffset = 10;
    public Vector2 refResolution = new Vector2(720, 1280);

    public static MinionPoolManager singleton;
    private List<MinionPool> poolList;

    public List<MinionBehaviour> aliveFriendlyMinion { get; set; }
    public List<MinionBehaviour> aliveUnFriendlyMinion { get; set; }

    private BossBehaviour mainBoss;

    private void Awake()
    {
        singleton = this;
        poolList = new List<MinionPool>();
        aliveFriendlyMinion = new List<MinionBehaviour>();
        aliveUnFriendlyMinion = new List<MinionBehaviour>();
    }

    private void Start()
    {
        BossBehaviour[] allBoss = FindObjectsOfType<BossBehaviour>();
        for (int i = 0; i < allBoss.Length; i++)
        {
            // The first boss reporting itself as main wins; later ones are ignored.
            if (allBoss[i].GetIsMainBoss())
            {
                mainBoss = allBoss[i];
                break;
            }
        }
        if (mainBoss == null)
        {
            Debug.Log("Warning : mainBoss in MinionPoolManager.cs is null.");
        }
    }

    public MinionPool AddPool(MinionBehaviour _prefab)
    {
        // Each pool starts with no instances and grows on its first spawn.
        MinionPool newPool = new MinionPool(_prefab);
        poolList.Add(newPool);
        return newPool;
    }

    public void AddAliveMinion(MinionBehaviour _minion, bool _friendly)
    {
        if (_friendly)
        {
            // No duplicate check: adding the same minion twice lists it twice.
            aliveFriendlyMinion.Add(_minion);
        }
        else
        {
            aliveUnFriendlyMinion.Add(_minion);
        }
    }

    public void RemoveAliveMinion(MinionBehaviour _minion, bool _friendly)
    {
        if (_friendly)
        {
            // The Contains check makes removing an untracked minion a no-op, so it cannot trigger
            // a heal. Remove drops only the first occurrence.
            if (aliveFriendlyMinion.Contains(_minion))
            {
                aliveFriendlyMinion.Remove(_minion);
                // Each friendly minion removed from the alive list heals the main boss once. The
                // heal is skipped when no main boss was found in Start.
                if (mainBoss != null)
                {
                    mainBoss.HealWhenEnemyMinionDead();
                }
            }
        }
        else
        {
            if (aliveUnFriendlyMinion.Contains(_minion))
            {
                aliveUnFriendlyMinion.Remove(_minion);
            }
        }
    }
}
