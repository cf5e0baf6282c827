using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The N generation's server client. Every call posts through DatabaseConnectionManager; the server keeps
/// each piece of the player's data under its own key. In offline mode nothing is sent.
/// </summary>
public class SQLManagerN : MonoBehaviour
{
    public static SQLManagerN instance { get; private set; }

    public bool offlineMode;
    public int myPlayerID;
    public int codePlayerID;
    public string codePlayerName;
    public DailyRewardServerData dRServerData = new DailyRewardServerData();
    public ArenaServerData[] aServerData = new ArenaServerData[0];
    private bool updating;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (!offlineMode)
        {
            StartCoroutine(IEnLogin());
        }
    }

    /// <summary>
    /// Creates the player on the first start, then reads back what the server keeps for it: currency, stage progress,
    /// arena rank, skill levels, daily rewards, stamina and Christmas.
    /// </summary>
    private IEnumerator IEnLogin()
    {
        if (PlayerPrefs.HasKey("PlayerID"))
        {
            myPlayerID = int.Parse(PlayerPrefs.GetString("PlayerID"));
        }
        else
        {
            string _name = SaveDataManager.singleton != null ? SaveDataManager.singleton.saveData.playerName : "";
            string _result = null;
            yield return Post("CreatePlayer", new Dictionary<string, string> { { "name", _name ?? "" } }, (_text) => _result = _text);
            if (_result == null)
            {
                yield break;
            }
            myPlayerID = JsonUtility.FromJson<ReturnResult<PlayerServerData>>(_result).data.player_id;
            PlayerPrefs.SetString("PlayerID", myPlayerID.ToString());
            PlayerPrefs.Save();
        }

        string _data = null;
        yield return Post("GetPlayerData", null, (_text) => _data = _text);
        if (_data == null)
        {
            yield break;
        }
        PlayerServerData _player = JsonUtility.FromJson<ReturnResult<PlayerServerData>>(_data).data;
        if (!string.IsNullOrEmpty(_player.currency))
        {
            JsonUtility.FromJsonOverwrite(_player.currency, SaveDataManagerN.instance.saveData);
        }
        if (!string.IsNullOrEmpty(_player.stage))
        {
            JsonUtility.FromJsonOverwrite(_player.stage, SaveDataManagerN.instance.saveData);
        }
        if (!string.IsNullOrEmpty(_player.arena))
        {
            SaveDataManagerN.instance.saveData.arenaRank = JsonUtility.FromJson<ArenaServerData>(_player.arena).rank;
        }
        foreach (string _skills in _player.skills)
        {
            SkillServerData _levels = JsonUtility.FromJson<SkillServerData>(_skills);
            for (int i = 0; i < _levels.ids.Count; i++)
            {
                SkillDatabase.instance.GetSkill(_levels.ids[i]).level = _levels.levels[i];
            }
        }
        if (!string.IsNullOrEmpty(_player.dailyReward))
        {
            // JsonUtility keeps no DateTime, so the times travel as ticks in field order.
            string[] _ticks = _player.dailyReward.Split(',');
            var _fields = typeof(DailyRewardServerData).GetFields();
            for (int i = 0; i < _fields.Length; i++)
            {
                _fields[i].SetValue(dRServerData, new DateTime(long.Parse(_ticks[i])));
            }
        }
        if (!string.IsNullOrEmpty(_player.stamina) && StaminaDatabase.instance != null)
        {
            JsonUtility.FromJsonOverwrite(_player.stamina, StaminaDatabase.instance);
        }
        if (!string.IsNullOrEmpty(_player.christmas) && ChristmasEventData.instance != null)
        {
            ChristmasEventDataN _christmas = JsonUtility.FromJson<ChristmasEventDataN>(_player.christmas);
            ChristmasEventData.instance.SetAllDataFromServer(_christmas.accumulatedPoint, _christmas.pointRequired, _christmas.redeemGift);
        }
    }

    /// <summary>
    /// Posts the player's id and the fields; the callback gets the body, or null when the call failed.
    /// </summary>
    private IEnumerator Post(string _url, Dictionary<string, string> _fields, Action<string> _callback)
    {
        var _postData = new Dictionary<string, string> { { "player_id", myPlayerID.ToString() } };
        if (_fields != null)
        {
            foreach (var _field in _fields)
            {
                _postData[_field.Key] = _field.Value;
            }
        }
        yield return DatabaseConnectionManager.Instance.IEnPost(_url, _postData, (_text) =>
        {
            if (DatabaseConnectionManager.IsError)
            {
                Debug.LogWarning("SQLManagerN " + _url + " failed: " + _text);
                _text = null;
            }
            if (_callback != null)
            {
                _callback(_text);
            }
        });
    }

    private void UpdatePlayerData(string _key, string _value)
    {
        if (offlineMode)
        {
            return;
        }
        StartCoroutine(IEnUpdatePlayerData(_key, _value));
    }

    /// <summary>
    /// Updates go one after another, so a later value of a key never arrives before an earlier one.
    /// </summary>
    private IEnumerator IEnUpdatePlayerData(string _key, string _value)
    {
        while (updating)
        {
            yield return null;
        }
        updating = true;
        yield return Post("UpdatePlayerData", new Dictionary<string, string> { { "key", _key }, { "value", _value } }, null);
        updating = false;
    }

    public void UpdatePlayerCurrencyCorou()
    {
        SaveDataN _save = SaveDataManagerN.instance.saveData;
        UpdatePlayerData("currency", JsonUtility.ToJson(new CurrencyServerData { gold = _save.gold, soul = _save.soul, diamond = _save.diamond }));
    }

    public void UpdateStaminaCorou()
    {
        UpdatePlayerData("stamina", JsonUtility.ToJson(StaminaDatabase.instance));
    }

    /// <summary>
    /// Sends the save's stage progress: the fields of StageServerData, taken from the save by name.
    /// </summary>
    public void UpdateStageCorou()
    {
        UpdatePlayerData("stage", JsonUtility.ToJson(JsonUtility.FromJson<StageServerData>(JsonUtility.ToJson(SaveDataManagerN.instance.saveData))));
    }

    public void UpdateDailyRewardCorou()
    {
        var _ticks = new List<string>();
        foreach (var _field in typeof(DailyRewardServerData).GetFields())
        {
            _ticks.Add(((DateTime)_field.GetValue(dRServerData)).Ticks.ToString());
        }
        UpdatePlayerData("dailyReward", string.Join(",", _ticks));
    }

    public void SetChristmasEventCorou()
    {
        ChristmasEventData _christmas = ChristmasEventData.instance;
        UpdatePlayerData("christmas", JsonUtility.ToJson(new ChristmasEventDataN
        {
            accumulatedPoint = _christmas.GetAccumulatedPoint(),
            pointRequired = _christmas.GetPointRequired(),
            redeemGift = _christmas.CheckRedeemable()
        }));
    }

    public void UpdateSkillCorou(string _summonerId)
    {
        SummonerN _summoner = SummonerDatabaseN.instance.GetSummonerWithId(_summonerId);
        var _levels = new SkillServerData();
        foreach (string _skillId in _summoner.skillIds)
        {
            _levels.ids.Add(_skillId);
            _levels.levels.Add(SkillDatabase.instance.GetSkill(_skillId).level);
        }
        UpdatePlayerData("skill_" + _summonerId, JsonUtility.ToJson(_levels));
    }

    public void UpdateTransferCodeCorou(string _code)
    {
        UpdatePlayerData("transferCode", _code);
    }

    public void ClaimArenaNewsReward(bool _claimed, string _id, int _rank, DateTime _date)
    {
        UpdatePlayerData("arenaNews_" + _id, _claimed + "|" + _rank + "|" + _date.ToString("yyyy/MM/dd"));
    }

    public void CreateFeedbackCorou(string _feedback, GameObject _successPanel)
    {
        if (offlineMode)
        {
            return;
        }
        StartCoroutine(Post("CreateFeedback", new Dictionary<string, string> { { "feedback", _feedback } }, (_text) =>
        {
            if (_text != null)
            {
                _successPanel.SetActive(true);
            }
        }));
    }

    /// <summary>
    /// Links this player to the signed-in Facebook account.
    /// </summary>
    public void CheckPlayerFBCorou()
    {
        UpdatePlayerData("fbId", Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
    }

    public void CheckTransferCodeCorou(string _code)
    {
        StartCoroutine(IEnFindPlayer("transferCode", _code, DataTransferManager.TransferType.Code));
    }

    public void CheckPlayerFBTransferCorou()
    {
        StartCoroutine(IEnFindPlayer("fbId", Facebook.Unity.AccessToken.CurrentAccessToken.UserId, DataTransferManager.TransferType.FB));
    }

    /// <summary>
    /// Looks up the other player holding this code or Facebook id; a found player becomes this device's player.
    /// </summary>
    private IEnumerator IEnFindPlayer(string _key, string _value, DataTransferManager.TransferType _transferType)
    {
        string _result = null;
        if (!offlineMode)
        {
            yield return Post("FindPlayer", new Dictionary<string, string> { { "key", _key }, { "value", _value } }, (_text) => _result = _text);
        }
        ReturnResult<PlayerServerData> _found = _result == null ? null : JsonUtility.FromJson<ReturnResult<PlayerServerData>>(_result);
        bool _success = _found != null && _found.resultCode == 0 && _found.data.player_id != myPlayerID;
        if (_success)
        {
            codePlayerID = _found.data.player_id;
            codePlayerName = _found.data.name;
            myPlayerID = codePlayerID;
            PlayerPrefs.SetString("PlayerID", myPlayerID.ToString());
            PlayerPrefs.Save();
        }
        DataTransferManager.instance.CheckTransferSuccess(_success, _transferType);
    }

    /// <summary>
    /// Sends this player's arena team and rank, then reads the other players of the ladder into aServerData and the
    /// rank the ladder gives this player (a new player's first place) into the save.
    /// </summary>
    public void GetArenaDataCorou()
    {
        if (offlineMode)
        {
            return;
        }
        StartCoroutine(IEnGetArenaData());
    }

    private IEnumerator IEnGetArenaData()
    {
        SaveDataN _save = SaveDataManagerN.instance.saveData;
        SummonerN _summoner = SummonerDatabaseN.instance.GetSummonerWithId(_save.arenaSummonerChosen);
        var _mine = new ArenaServerData
        {
            playerName = SaveDataManager.singleton != null ? SaveDataManager.singleton.saveData.playerName : "",
            player_id = myPlayerID.ToString(),
            summonerName = _save.arenaSummonerChosen,
            rank = _save.arenaRank,
            summonerLvl = _summoner.level,
            minion1Lvl = MinionDatabaseN.instance.GetMinionWithId(_summoner.minionIds[0]).level,
            minion2Lvl = MinionDatabaseN.instance.GetMinionWithId(_summoner.minionIds[1]).level,
            minion3Lvl = MinionDatabaseN.instance.GetMinionWithId(_summoner.minionIds[2]).level
        };
        string _result = null;
        yield return Post("GetArenaData", new Dictionary<string, string> { { "arena", JsonUtility.ToJson(_mine) } }, (_text) => _result = _text);
        if (_result == null)
        {
            yield break;
        }
        ArenaServerDataList _ladder = JsonUtility.FromJson<ReturnResult<ArenaServerDataList>>(_result).data;
        aServerData = _ladder.players.ToArray();
        _save.arenaRank = _ladder.rank;
        if (ArenaManager.instance != null)
        {
            ArenaManager.instance.SetPVPDetail();
            ArenaManager.instance.SetRanking();
        }
    }
}

/// <summary>
/// The server's time of each daily free chest, one per summoner, plus the throne-room chest.
/// </summary>
[Serializable]
public class DailyRewardServerData
{
    public DateTime chest, bomoh, taoist, vampy, sakura, overlord, firelord, worldeater, majinn, lilith, satan, fullbuster, scientist, kungfu, spacecadet, petmaster;
}

/// <summary>
/// One player of the arena ladder as the server lists it.
/// </summary>
[Serializable]
public class ArenaServerData
{
    public string playerName;
    public string player_id;
    public string summonerName;
    public int rank;
    public int summonerLvl;
    public int minion1Lvl;
    public int minion2Lvl;
    public int minion3Lvl;
}

[Serializable]
public class ArenaServerDataList
{
    public List<ArenaServerData> players = new List<ArenaServerData>();
    /// <summary>This player's rank on the ladder, as the server placed it.</summary>
    public int rank;
}

/// <summary>
/// What the server keeps for a player: its id and name, and each piece of data as the JSON last sent; skills holds
/// what each summoner's UpdateSkillCorou sent.
/// </summary>
[Serializable]
public class PlayerServerData
{
    public int player_id;
    public string name;
    public string currency;
    public string stamina;
    public string dailyReward;
    public string christmas;
    public string stage;
    public string arena;
    public List<string> skills = new List<string>();
}

[Serializable]
public class CurrencyServerData
{
    public int gold;
    public int soul;
    public int diamond;
}

/// <summary>
/// A summoner's skills and their levels, in the same order.
/// </summary>
[Serializable]
public class SkillServerData
{
    public List<string> ids = new List<string>();
    public List<int> levels = new List<int>();
}

/// <summary>
/// The save's stage progress: the worlds unlocked and each world's stage arrays, named as in SaveDataN.
/// </summary>
[Serializable]
public class StageServerData
{
    public bool[] worldUnlocked;
    public bool[] underworldStageCompleted, underworldStageIsNext, underworldStageMediumUnlocked, underworldStageHardUnlocked;
    public int[] underworldStageStarEasy, underworldStageStarNormal, underworldStageStarHard;
    public bool[] hellfireStageCompleted, hellfireStageIsNext, hellfireStageMediumUnlocked, hellfireStageHardUnlocked;
    public int[] hellfireStageStarEasy, hellfireStageStarNormal, hellfireStageStarHard;
    public bool[] earthStageCompleted, earthStageIsNext, earthStageMediumUnlocked, earthStageHardUnlocked;
    public int[] earthStageStarEasy, earthStageStarNormal, earthStageStarHard;
    public bool[] freezeStageCompleted, freezeStageIsNext, freezeStageMediumUnlocked, freezeStageHardUnlocked;
    public int[] freezeStageStarEasy, freezeStageStarNormal, freezeStageStarHard;
    public bool[] celestialStageCompleted, celestialStageIsNext, celestialStageMediumUnlocked, celestialStageHardUnlocked;
    public int[] celestialStageStarEasy, celestialStageStarNormal, celestialStageStarHard;
}
