/*
 * Drives the arena screen: on enable it copies the saved arena rank into ArenaDatabase, shows days
 * left, battle point and rank, then acts on ArenaDatabase.arenaState. When the state is None it
 * requests arena data; on Win or Lose it shows the rank panel. SetPVPDetail turns
 * SQLManagerN.aServerData into opponent rows and fills enemySummoner and enemyMinion in the same
 * order, so a row's index picks its enemy team. ArenaPlayerDetail.Battle reads those lists and
 * calls BattleStart, which spends one arena stamina before loading the battle scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class ArenaManager : MonoBehaviour
{
    public static ArenaManager instance;

    [SerializeField] public float battlePoint;

    public GameObject enemyPVPDetailGO;
    public Transform parent;

    /// <summary>
    /// Parallel to the rows built by SetPVPDetail: entry j is row j's summoner, and enemyMinion[j]
    /// holds that row's three minions.
    /// </summary>
    public List<SummonerN> enemySummoner = new List<SummonerN>();
    public List<MinionN[]> enemyMinion = new List<MinionN[]>();
    /// <summary>
    /// Rows instantiated by SetPVPDetail, kept so the next rebuild can destroy them.
    /// </summary>
    List<GameObject> enemyPVPDetailList = new List<GameObject>();
    SummonerN summoner;

    [SerializeField] private LoadScene loadLevel;
    [SerializeField] private GameObject rankUpPanel;
    [SerializeField] private Text yourRankText;
    [SerializeField] private Text rankUpText;
    [SerializeField] private Image arrowImage;
    [SerializeField] private GameObject[] winLose;
    /// <summary>
    /// Only the first instance claims the static reference; a later one is neither registered nor
    /// destroyed.
    /// </summary>
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }
    private void OnEnable()
    {
        // Copied before the Win and Lose branches read selfCurrentRank.
        ArenaDatabase.instance.selfCurrentRank = SaveDataManagerN.instance.saveData.arenaRank;
        HomeUiManager.instance.dayLeft.text = ArenaDatabase.instance.day + " Day Left";
        Debug.Log(ServerTimeGetter.singleton.GetCurrentDateTime().ToLongDateString());
        SetBattlePoint();
        SetRanking();
        if(ArenaDatabase.instance.arenaState == ArenaDatabase.ArenaState.None)
        {
            SQLManagerN.instance.GetArenaDataCorou();
        }
        else if (ArenaDatabase.instance.arenaState == ArenaDatabase.ArenaState.Win)
        {
            int sr = ArenaDatabase.instance.selfCurrentRank;
            int er = ArenaDatabase.instance.enemyRank;

            // With sr 10 and er 7 the diff is 3, shown as (+3), and RankUp counts the player's
            // rank down to 7.
            int rankDiff = sr - er;

            winLose[0].SetActive(true);
            winLose[1].SetActive(false);
            rankUpText.text = "(+" + rankDiff.ToString() + ")";
            arrowImage.gameObject.transform.rotation = new Quaternion(0, 0, -180, 1);
            rankUpPanel.SetActive(true);
            StartCoroutine(RankUp(rankDiff,sr));
        }
        else if (ArenaDatabase.instance.arenaState == ArenaDatabase.ArenaState.Lose)
        {
            int sr = ArenaDatabase.instance.selfCurrentRank;
            // A loss passes a zero diff, so RankUp saves the unchanged rank and refreshes data at
            // once.
            int rankDiff = 0;

            winLose[0].SetActive(false);
            winLose[1].SetActive(true);
            rankUpText.text = string.Empty;
            yourRankText.text = ArenaDatabase.instance.selfCurrentRank.ToString();
            arrowImage.gameObject.SetActive(false);
            rankUpPanel.SetActive(true);
            StartCoroutine(RankUp(rankDiff, sr));
        }
    }
    /// <summary>
    /// Animates the rank change one step per 0.1 s, moving the diff one step toward zero and
    /// updating both texts each step. When a call sees a zero diff it saves selfRank as arenaRank,
    /// requests arena data and refreshes the rank label. Example: diff 3 and rank 10 show (+2) 9,
    /// (+1) 8, (+0) 7, then 7 is saved. A negative diff counts the rank up instead.
    /// </summary>
    private IEnumerator RankUp(int rankDiff, int selfRank)
    {
        if (rankDiff == 0)
        {
            SaveDataManagerN.instance.saveData.arenaRank = selfRank;
            SQLManagerN.instance.GetArenaDataCorou();
            SetRanking();
            yield break;
        }
        yield return new WaitForSeconds(0.1f);

        if (rankDiff > 0)
        {
            rankDiff -= 1;
            rankUpText.text = "(+" + rankDiff.ToString() + ")";
            selfRank -= 1;
        }
        else
        {
            rankDiff += 1;
            rankUpText.text = "(" + rankDiff.ToString() + ")";
            selfRank += 1;
        }
        yourRankText.text = selfRank.ToString();

        // Each step starts a new coroutine instead of looping, so the chain ends only at a zero
        // diff.
        StartCoroutine(RankUp(rankDiff, selfRank));
    }
    public void SetRanking()
    {
        HomeUiManager.instance.rankLevel.text = "<color=#FFB311FF>Rank : </color>" + SaveDataManagerN.instance.saveData.arenaRank.ToString();
    }
    /// <summary>
    /// Sums the battle ratings of the chosen arena summoner and of each of its minion ids found in
    /// MinionDatabaseN, stopping at the first summoner whose id matches. If none matches, the total
    /// stays 0 and the summoner name text is left as it was; minion ids missing from the database
    /// add nothing. The total is shown rounded to a whole number.
    /// </summary>
    public void SetBattlePoint()
    {
        battlePoint = 0;
        string a = SaveDataManagerN.instance.saveData.arenaSummonerChosen;
        for (int i = 0; i < SummonerDatabaseN.instance.summoners.Length; i++)
        {
            
            if (a == SummonerDatabaseN.instance.summoners[i].id)
            {
                string[] minions = SummonerDatabaseN.instance.summoners[i].minionIds;
                battlePoint += SummonerDatabaseN.instance.summoners[i].GetBattleRating();
                HomeUiManager.instance.summonerName.text = SummonerDatabaseN.instance.summoners[i].name;
                for (int j = 0; j < minions.Length; j++)
                {
                    for (int k = 0; k < MinionDatabaseN.instance.minions.Length; k++)
                    {
                        if (minions[j] == MinionDatabaseN.instance.minions[k].id)
                        {
                            battlePoint += MinionDatabaseN.instance.minions[k].GetBattleRating();
                            break;
                        }
                    }
                }

                break;
            }
        }
        HomeUiManager.instance.battlePointText.text = battlePoint.ToString("0");
    }
    public float GetBattlePoint()
    {
        return battlePoint;
    }
    /// <summary>
    /// Rebuilds the opponent list from SQLManagerN.aServerData, destroying the previous rows and
    /// clearing both enemy lists first so indices restart at 0. Each record's summoner needs at
    /// least three minion ids, since ids 0 to 2 are read directly.
    /// </summary>
    public void SetPVPDetail()
    {
        if(enemyPVPDetailList.Count>0)
        {
            foreach(GameObject go in enemyPVPDetailList)
            {
                Destroy(go);
            }
        }
        enemyPVPDetailList = new List<GameObject>();
        enemySummoner.Clear();
        enemyMinion.Clear();
        for (int j = 0; j < SQLManagerN.instance.aServerData.Length; j++)
        {
           

            var p = Instantiate(enemyPVPDetailGO, parent, false);
            var detail = p.GetComponentInChildren<ArenaPlayerDetail>();

            detail.playerName.text = SQLManagerN.instance.aServerData[j].playerName;
            detail.rankNo = SQLManagerN.instance.aServerData[j].rank;
            detail.rank.text = "Rank " +SQLManagerN.instance.aServerData[j].rank.ToString();

            // New SummonerN and MinionN objects are built from the database entries, then the
            // server's levels are written onto them.
            SummonerN enemyS = new SummonerN(SummonerDatabaseN.instance.GetSummonerWithId(SQLManagerN.instance.aServerData[j].summonerName));
            MinionN enemyM = new MinionN(MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[0]));
            MinionN enemyM2 = new MinionN(MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[1]));
            MinionN enemyM3 = new MinionN(MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[2]));
            
            enemyS.level = SQLManagerN.instance.aServerData[j].summonerLvl;
            enemyM.level = SQLManagerN.instance.aServerData[j].minion1Lvl;
            // The enemy variant is the database prefab's name with an E prefix, loaded from
            // Resources/Prefabs/EnemyMinion; if none exists, prefab stays null.
            enemyM.prefabName = "E" + MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[0]).prefab.name;
            enemyM.prefab= Resources.Load<GameObject>("Prefabs/EnemyMinion/" + enemyM.prefabName);

            enemyM2.level = SQLManagerN.instance.aServerData[j].minion2Lvl;
            enemyM2.prefabName = "E" + MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[1]).prefab.name;
            enemyM2.prefab = Resources.Load<GameObject>("Prefabs/EnemyMinion/" + enemyM2.prefabName);

            enemyM3.level = SQLManagerN.instance.aServerData[j].minion3Lvl;
            enemyM3.prefabName = "E" + MinionDatabaseN.instance.GetMinionWithId(enemyS.minionIds[2]).prefab.name;
            enemyM3.prefab = Resources.Load<GameObject>("Prefabs/EnemyMinion/" + enemyM3.prefabName);
            // Shown power is the sum of the four ratings after levels are set, rounded to a whole
            // number.
            detail.battlePower.text = (enemyS.GetBattleRating() + enemyM.GetBattleRating() + enemyM2.GetBattleRating() + enemyM3.GetBattleRating()).ToString("0");
            detail.summonerName.text = enemyS.name;
            detail.summonerThumb.sprite = enemyS.thumb;
            detail.id = SQLManagerN.instance.aServerData[j].player_id;
            enemySummoner.Add(enemyS);
            MinionN[] minions = new MinionN[] { enemyM , enemyM2 , enemyM3};
            enemyMinion.Add(minions);
            // index ties the row back to enemySummoner and enemyMinion for
            // ArenaPlayerDetail.Battle.
            detail.index = j;
            enemyPVPDetailList.Add(p);
        }
    }
    public void CloseRankUpPanel()
    {
        rankUpPanel.SetActive(false);
        
        // Resetting to None keeps the next OnEnable from showing the result panel again.
        ArenaDatabase.instance.arenaState = ArenaDatabase.ArenaState.None;
        SQLManagerN.instance.GetArenaDataCorou();
    }
    /// <summary>
    /// Needs at least one arena stamina: it spends one, syncs stamina to the server, then loads the
    /// battle scene; otherwise it opens the out-of-stamina panel and loads nothing.
    /// </summary>
    public void BattleStart(int rank)
    {
        if (HomeUiManager.instance.arenaStamina.GetCurrentStamina() >= 1)
        {
            HomeUiManager.instance.arenaStamina.UseStamina(1);
            SQLManagerN.instance.UpdateStaminaCorou();
            loadLevel.StartLoadSceneSequence();
        }
        else
        {
            HomeUiManager.instance.ShowOutOfStaminaPanel("ARENA_STAMINA");
            return;
        }
    }
}
