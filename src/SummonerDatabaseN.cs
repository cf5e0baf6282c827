/*
 * Loads every summoner definition from a JSON text asset into one persistent singleton array,
 * attaches sprites and projectile prefabs from Resources, and answers id lookups.
 * InitializeAsyncRoutine fills summoners, so the lookup methods need it to have run first. The
 * previous and next methods walk the array in order, wrapping around, to find summoners whose
 * level is above zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummonerDatabaseN : SceneCoreObject {

    #region CLASS
    
    public bool summonerLevel10;
    public SummonerN[] summoners;

    #endregion
    #region PROPERTIES

    public static SummonerDatabaseN instance { get; private set; }    
    
    #endregion

    #region CORE


    /// <summary>
    /// Keeps the first instance and destroys later copies. DontDestroyOnLoad is applied only when
    /// the object is at the scene root, since Unity accepts only root objects there.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            if (transform.parent == null)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }


    protected override IEnumerator InitializeAsyncRoutine()
    {
        // JsonUtility cannot parse a top-level array, so the file's array text is wrapped in an
        // object under the key array.
        string _jsonPath = "{\"array\":" + Resources.Load<TextAsset>("JsonData/Summoner Json").text + "}";
        GenericClassArray<SummonerN> _summonersFromJson = JsonUtility.FromJson<GenericClassArray<SummonerN>>(_jsonPath);
        summoners = _summonersFromJson.array;
        
        Sprite _portraitTemp = null;
        Sprite _thumbTemp = null;
        GameObject _prefabTemp = null;
        
        ResourceRequest _req = null;

        SummonerN _summTemp = null;
        for (int i = 0, count = summoners.Length; i < count; i++)
        {
            _summTemp = summoners[i];
            
            _portraitTemp = Resources.Load<Sprite>("Sprites/SummonerPortrait/" + _summTemp.portraitName);
            if (_portraitTemp == null)
            {
                Debug.LogError(_summTemp.portraitName + " portrait sprite not found.");
            }
            else
            {
                _summTemp.portrait = _portraitTemp;
            }
            
            _thumbTemp = Resources.Load<Sprite>("Sprites/SummonerThumb/" + _summTemp.thumbName);
            if (_thumbTemp == null)
            {
                Debug.LogError(_summTemp.thumbName + " thumb sprite not found.");
            }
            else
            {
                _summTemp.thumb = _thumbTemp;
            }
            
            // Each prefab loads asynchronously, and the routine waits for it before moving to the
            // next summoner, so loading is sequential.
            _req = Resources.LoadAsync<GameObject>("Prefabs/" + _summTemp.projectilePrefabName);
            
            yield return _req;

            _prefabTemp = _req.asset as GameObject;
            
            if (_prefabTemp == null)
            {
                Debug.LogError(_summTemp.projectilePrefabName + " ally minion prefab not found.");
            }
            else
            {
                _summTemp.projectilePrefab = _prefabTemp;
            }

            // When set, this forces every loaded summoner to level 10.
            if (summonerLevel10)
            {
                _summTemp.level = 10;
            }
        }

        // Called only after every summoner has been processed.
        InitEnd();
    }

    #endregion

    #region METHODS


    /// <summary>
    /// Linear search that returns the first match. A missing id logs an error and returns null.
    /// </summary>
    public SummonerN GetSummonerWithId(string _id)
    {
        for (int i = 0; i < summoners.Length; i++)
        {
            if (summoners[i].id == _id)
            {
                return summoners[i];
            }
        }
        
        Debug.LogError("No summoner with id : '" + _id + "' in database.");
        return null;
    }
    
    private int GetSummonerIndexWithId(string _id)
    {
        for (int i = 0; i < summoners.Length; i++)
        {
            if (summoners[i].id == _id)
            {
                return i;
            }
        }
        
        Debug.LogError("No summoner with id : '" + _id + "' in database.");
        return -1;
    }

    /// <summary>
    /// Searches backward from the entry before the current one, then wraps around from the end; the
    /// current summoner itself is never returned. With five entries where only 0 and 4 are
    /// unlocked, current 2 gives 0 and current 0 gives 4. An unknown id gives index -1, which skips
    /// the first loop and scans the whole array from the end.
    /// </summary>
    public SummonerN GetPreviousUnlockedSummoner(string _currentSummonerId)
    {
        int _summonerIndex = GetSummonerIndexWithId(_currentSummonerId);
        if (_summonerIndex != 0)
        {
            for (int i = _summonerIndex - 1; i >= 0; i--)
            {
                if (summoners[i].level > 0)
                {
                    return summoners[i];
                }
            }

            for (int i = summoners.Length - 1; i > _summonerIndex; i--)
            {
                if (summoners[i].level > 0)
                {
                    return summoners[i];
                }
            }
        }
        else
        {
            for (int i = summoners.Length - 1; i > _summonerIndex; i--)
            {
                if (summoners[i].level > 0)
                {
                    return summoners[i];
                }
            }
        }

        Debug.LogError("No unlocked summoner found.");
        return null;
    }

    /// <summary>
    /// Mirror of the previous search: it goes forward to the end, then wraps from the start up to
    /// the current index, which is skipped. For an unknown id the first loop scans the whole array
    /// from index 0.
    /// </summary>
    public SummonerN GetNextUnlockedSummoner(string _currentSummonerId)
    {
        int _summonerIndex = GetSummonerIndexWithId(_currentSummonerId);
        if (_summonerIndex != summoners.Length - 1)
        {
            for (int i = _summonerIndex + 1; i < summoners.Length; i++)
            {
                if (summoners[i].level > 0)
                {
                    return summoners[i];
                }
            }
        }
        
        if (_summonerIndex != 0)
        {
            for (int i = 0; i < _summonerIndex; i++)
            {
                if (summoners[i].level > 0)
                {
                    return summoners[i];
                }
            }   
        }
        
        Debug.LogError("No unlocked summoner found.");
        return null;
    }

    #endregion
}
