/*
 * One opponent row in the arena list; SetPVPDetail fills its fields, and Battle hands this
 * opponent's id, rank and team, picked by index, to ArenaDatabase before asking ArenaManager to
 * start the battle.
 */
using UnityEngine;

using UnityEngine.UI;

public class ArenaPlayerDetail : MonoBehaviour
{
    [SerializeField] public Text playerName;
    [SerializeField] public Text rank;
    [SerializeField] public Text battlePower;
    [SerializeField] public Text summonerName;
    [SerializeField] public Image summonerThumb;
    [SerializeField] public string id;
    [SerializeField] public int rankNo;

    public int index;
    
    void Start()
    {
        
    }
    public void Battle()
    {
        ArenaDatabase.instance.enemyPlayerID = id;
        ArenaDatabase.instance.enemyRank = rankNo;
        ArenaDatabase.instance.arenaEnemySummoner = ArenaManager.instance.enemySummoner[index];
        ArenaDatabase.instance.arenaEnemyMinion = ArenaManager.instance.enemyMinion[index];
        ArenaManager.instance.BattleStart(rankNo);
        // The state is reset to None whether or not BattleStart had enough stamina.
        ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.None;
    }
}
