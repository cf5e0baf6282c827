/*
 * Sends the selected summoner's data to a remote server and reads some of it back, as Unity
 * coroutines that each build a GET query string and wait on a WWW request. Each request is signed
 * with an MD5 hex digest of the secret key followed by the sent values. The add coroutine stores
 * the server's numeric reply in saveData.playerId. The update and rename coroutines later read
 * that id back with int.Parse, which throws if it is not a number. The static instance is set in
 * Awake, so callers must reach it after that and run the coroutines from a MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class SQLManager : MonoBehaviour
{

    /// <summary>
    /// Prepended to every string passed to Md5Sum in this class, so each hash depends on it as well
    /// as on the values sent.
    /// </summary>
    private const string secretKey = "SECRET_KEY";

    private const string addDataUrl = "http://game-data.example/AddNewData.php?";
    private const string updateDataUrl = "http://game-data.example/UpdateData.php?";
    private const string updateNameUrl = "http://game-data.example/UpdateName.php?";
    private const string getDataUrl = "http://game-data.example/GetData.php?";

    public static SQLManager instance;
    /// <summary>
    /// Holds the id from the most recent add that got a numeric reply; it is never reset here.
    /// </summary>
    public static int lastAddId;

    private void Awake()
    {
        // Each Awake overwrites instance, so the last copy to wake wins, and DontDestroyOnLoad
        // keeps this object across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Uploads the selected summoner as a new record and, if the whole reply parses as an integer,
    /// adopts it as the player's id.
    /// </summary>
    public IEnumerator IEnAddDataToDataBase()
    {
        string _playerName = SaveDataManager.singleton.saveData.playerName;
        int _selectedSummoner = SaveDataManager.singleton.saveData.selectedSummonerIndex;

        // The arena summoner is set before any network work, so it changes even when the request
        // later fails.
        SaveDataManager.singleton.saveData.selectedArenaSummonerIndex = _selectedSummoner;

        Summoner _currentSummoner = SummonerManager.singleton.summonerList[_selectedSummoner];

        int _summonerLevel = _currentSummoner.GetCurrentLevel();
        // Minion indexes 0 to 2 and skill indexes 0 to 3 must exist for the selected summoner.
        int _minionLevel1 = _currentSummoner.minion[0].level;
        int _minionLevel2 = _currentSummoner.minion[1].level;
        int _minionLevel3 = _currentSummoner.minion[2].level;

        

        int _skillLevel1 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 0).level;
        int _skillLevel2 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 1).level;
        int _skillLevel3 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 2).level;
        int _skillLevel4 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 3).level;

        // Both encasing slots are sent as empty, with id -1 and level 0, and still go into the
        // hash.
        int _encasingId1  = -1;
        int _encasingLevel1  = 0;

        int _encasingId2  = -1;
        int _encasingLevel2  = 0;

        // Values are joined with no separators, so name Ann, summoner 2 and level 15 make the key
        // followed by "Ann215". The hash uses the raw name, while the query carries the
        // URL-escaped one.
        string _hash = Md5Sum(secretKey + _playerName + _selectedSummoner.ToString() + _summonerLevel.ToString() + _minionLevel1.ToString()
                        + _minionLevel2.ToString() + _minionLevel3.ToString() + _skillLevel1.ToString() + _skillLevel2.ToString() + _skillLevel3.ToString()
                        + _skillLevel4.ToString() + _encasingId1.ToString() + _encasingLevel1.ToString() + _encasingId2.ToString() + _encasingLevel2.ToString());

        string post_url = addDataUrl + "playerName=" + WWW.EscapeURL(_playerName) + "&summonerId=" + _selectedSummoner + "&summonerLevel=" + _summonerLevel +
            "&minion1Level=" + _minionLevel1 + "&minion2Level=" + _minionLevel2 + "&minion3Level=" + _minionLevel3 + "&skill1Level=" + _skillLevel1 + 
            "&skill2Level=" + _skillLevel2 + "&skill3Level=" + _skillLevel3 + "&skill4Level=" + _skillLevel4 +
            "&enc1Id=" + _encasingId1 + "&enc1Level=" + _encasingLevel1 + "&enc2Id=" + _encasingId2 + "&enc2Level=" + _encasingLevel2 + "&hash=" + _hash;

        WWW hs_post = new WWW(post_url);
        // Yielding the WWW suspends the coroutine until the request completes.
        yield return hs_post;

        if (hs_post.error != null)
        {
            Debug.LogError("[SQLManager] There was an error adding new data: " + hs_post.error);
        } else
        {
            // A reply of "42" sets lastAddId and playerId to 42. A reply such as "OK" fails the
            // parse, is logged, and leaves both unchanged.
            bool _parseResult = Int32.TryParse(hs_post.text, out int _id);

            if (_parseResult)
            {
                lastAddId = _id;
                SaveDataManager.singleton.saveData.playerId = _id.ToString();
            } else
            {
                Debug.LogError("[SQLManager] Invalid ID Get from add new data.");
            }
        }
    }

    /// <summary>
    /// Sends the same fields in the same order and with the same hash as the add coroutine, but to
    /// the update endpoint. Only a failed request is reported.
    /// </summary>
    public IEnumerator IEnUpdateToDataBase()
    {
        int _playerId = int.Parse(SaveDataManager.singleton.saveData.playerId);

        string _playerName =SaveDataManager.singleton.saveData.playerName;
        int _selectedSummoner = SaveDataManager.singleton.saveData.selectedSummonerIndex;

        SaveDataManager.singleton.saveData.selectedArenaSummonerIndex = _selectedSummoner;

        Summoner _currentSummoner = SummonerManager.singleton.summonerList[_selectedSummoner];

        int _summonerLevel = _currentSummoner.GetCurrentLevel();
        int _minionLevel1 = _currentSummoner.minion[0].level;
        int _minionLevel2 = _currentSummoner.minion[1].level;
        int _minionLevel3 = _currentSummoner.minion[2].level;

        

        int _skillLevel1 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 0).level;
        int _skillLevel2 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 1).level;
        int _skillLevel3 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 2).level;
        int _skillLevel4 = AllSummonerSkillHolder.instance.GetSkillFromSummoner(_selectedSummoner, 3).level;

        int _encasingId1  = -1;
        int _encasingLevel1  = 0;

        int _encasingId2  = -1;
        int _encasingLevel2  = 0;

        string _hash = Md5Sum(secretKey + _playerName + _selectedSummoner.ToString() + _summonerLevel.ToString() + _minionLevel1.ToString()
                        + _minionLevel2.ToString() + _minionLevel3.ToString() + _skillLevel1.ToString() + _skillLevel2.ToString() + _skillLevel3.ToString()
                        + _skillLevel4.ToString() + _encasingId1.ToString() + _encasingLevel1.ToString() + _encasingId2.ToString() + _encasingLevel2.ToString());


        string post_url = updateDataUrl + "playerName=" + WWW.EscapeURL(_playerName) + "&summonerId=" + _selectedSummoner + "&summonerLevel=" + _summonerLevel +
            "&minion1Level=" + _minionLevel1 + "&minion2Level=" + _minionLevel2 + "&minion3Level=" + _minionLevel3 + "&skill1Level=" + _skillLevel1 +
            "&skill2Level=" + _skillLevel2 + "&skill3Level=" + _skillLevel3 + "&skill4Level=" + _skillLevel4 +
            "&enc1Id=" + _encasingId1 + "&enc1Level=" + _encasingLevel1 + "&enc2Id=" + _encasingId2 + "&enc2Level=" + _encasingLevel2 + "&hash=" + _hash;


        WWW hs_post = new WWW(post_url);
        yield return hs_post;

        if (hs_post.error != null)
        {
            Debug.LogError("[SQLManager] There was an error updating data: " + hs_post.error);
        }
    }

    /// <summary>
    /// Sets the name in memory before sending it. The save file is written only when the request
    /// succeeds, so after a failed request the new name stays in memory but is not saved.
    /// </summary>
    public IEnumerator IEnUpdateName(string _name)
    {
        int _playerId = int.Parse(SaveDataManager.singleton.saveData.playerId);
        string _playerName = _name;
        SaveDataManager.singleton.saveData.playerName = _name;

        // The hash order is key, then id, then name, the same order as the query parameters.
        string _hash = Md5Sum(secretKey + _playerId.ToString() + _playerName);

        string post_url = updateNameUrl + "playerId=" + _playerId + "&playerName=" + WWW.EscapeURL(_playerName) + "&hash=" + _hash;

        WWW hs_post = new WWW(post_url);
        yield return hs_post;

        if (hs_post.error != null)
        {
            Debug.LogError("[SQLManager] There was an error updating player name: " + hs_post.error);
        } else
        {
            SaveDataManager.singleton.SaveFile();
        }
    }

    /// <summary>
    /// Fetches a record by id and copies only the name and the arena summoner index into the save
    /// data. Nothing is written to the save file here.
    /// </summary>
    public IEnumerator IEnGetDataFromDataBase(string _id)
    {
        
        // int.Parse throws if _id is not a whole number, so the coroutine stops before any request
        // is made.
        int _playerID = int.Parse(_id);
        string _secretKey = secretKey;

        string _hash = Md5Sum(_secretKey + _playerID.ToString());
        SaveDataManager _saveDataMaanger = SaveDataManager.singleton;

        string post_url = getDataUrl + "playerId=" + _playerID + "&hash=" + _hash;

        Debug.Log(post_url);

        // Post the URL to the site and create a download object to get the result.
        WWW hs_post = new WWW(post_url);
        string dataText = "";
        yield return hs_post; // Wait until the download is done

        if (hs_post.error != null)
        {
            Debug.LogError("There was an error posting the high score: " + hs_post.error);
            // yield break ends the coroutine, so a failed request leaves the save data untouched.
            yield break;
        } else
        {
            dataText = hs_post.text; 
        }

        Debug.Log(dataText);

        // ToCharArray gives two '|' separators, so Split breaks at every single '|' and keeps the
        // empty pieces between them. For example, "Ann||3" yields "Ann", "", "3". Index 6
        // therefore counts those empty pieces, and a reply with fewer than seven pieces throws
        // IndexOutOfRangeException.
        string[] dataArray = dataText.Split("||".ToCharArray());

        _saveDataMaanger.saveData.playerName = dataArray[0];
        _saveDataMaanger.saveData.selectedArenaSummonerIndex = int.Parse(dataArray[6]);

    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes of the input, written as lowercase hexadecimal.
    /// </summary>
    public string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = string.Empty;

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Convert.ToString in base 16 drops leading zeros, so PadLeft keeps each byte at two
            // digits; for example, byte 10 becomes "0a" rather than "a".
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
}
