/*
 * Holds the arena match state in one shared instance: the chosen summoner, both ranks, the
 * opponent's ID, summoner and minions, the result, and a day and date.
 */
using UnityEngine;

public class ArenaDatabase : MonoBehaviour
{
    public enum ArenaState
    {
        None,
        Win,
        Lose
    }

    public static ArenaDatabase instance;

    [SerializeField]
    public string arenaSummonerChosen;

    [SerializeField]
    public int selfCurrentRank;

    [SerializeField]
    public int enemyRank;

    [SerializeField]
    public string enemyPlayerID;

    [SerializeField]
    public SummonerN arenaEnemySummoner;

    [SerializeField]
    public MinionN[] arenaEnemyMinion;

    public ArenaState arenaState;

    public int day;
    public System.DateTime todayDate = new System.DateTime();

    void Awake()
    {
        // Only the first instance registers, and later copies leave it unchanged.
        // DontDestroyOnLoad is applied only to a root object, as Unity requires.
        if (instance == null)
        {
            instance = this;

            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
