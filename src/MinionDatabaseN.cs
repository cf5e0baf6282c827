/*
 * Holds the minion catalogue as a scene-persistent singleton and fills it at startup from a JSON
 * text resource. InitializeAsyncRoutine loads and parses the JSON, splits the list with
 * ListOps.Split, and hands one LoadMinions coroutine per chunk to PromiseAll.Start along with a
 * callback to InitEnd. Each LoadMinions pass applies the debug level and card flags, attaches
 * portrait, thumb and prefab assets, and checks trait ids against TraitDatabase, yielding a frame
 * per minion. Lookups by id then scan the arrays linearly and return the shared records
 * themselves, so callers that change a returned minion change the catalogue entry.
 */
#pragma warning disable CS0618
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using WelviLio.Util;
 

public class MinionDatabaseN : SceneCoreObject
{
    /// <summary>
    /// Replaced wholesale by the parsed JSON during initialisation, so entries set in the inspector
    /// are discarded.
    /// </summary>
    public MinionN[] minions;
    /// <summary>
    /// Not filled by this class; only GetEventMinionWithId reads it.
    /// </summary>
    public MinionN[] eventMinions;

    [Header("Extra Properties")]
    [Tooltip("If true, minion level 10, else minion level 1.")]
    public bool minionLevel10;
    [Tooltip("If true, minion card 99999, else minion card 0.")]
    public bool minionMaxCard;

    /// <summary>
    /// Set by the first Awake to run; later copies remove themselves.
    /// </summary>
    public static MinionDatabaseN instance { get; private set; }
	
	/// <summary>
	/// Keeps the first instance. DontDestroyOnLoad only applies to root objects, so a parented
	/// instance stays tied to its scene. A later duplicate destroys its whole GameObject, not just
	/// this component.
	/// </summary>
	void Awake()
    {
        if (instance == null)
        {
            instance = this;
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    protected override IEnumerator InitializeAsyncRoutine()
    {
        yield return null;

        // Minion Json
        ResourceRequest req = Resources.LoadAsync<TextAsset>("JsonData/Minion Json");
        yield return req;
        // JsonUtility cannot parse a bare top-level array, so the text is wrapped as an object
        // whose "array" field matches GenericClassArray. If the resource is missing, req.asset is
        // null and reading .text throws.
        GenericClassArray<MinionN> minionsFromJson = JsonUtility.FromJson<GenericClassArray<MinionN>>("{\"array\":" + ((TextAsset)req.asset).text + "}");
        minions = minionsFromJson.array;

        // Initialize minions
        List<List<MinionN>> minionsSplitted = ListOps.Split<MinionN>(minions.ToList(), 4);

        // Collects one coroutine per chunk so the chunks can be loaded side by side.
        List<IEnumerator> loadFuncs = new List<IEnumerator>();

        for (int a = 0, b = minionsSplitted.Count; a < b; a++)
        {

            loadFuncs.Add(LoadMinions(minionsSplitted[a]));
        }

        PromiseAll.Start(this, loadFuncs, () =>
        {
            InitEnd();
        });
    }

    /// <summary>
    /// Mutates the MinionN objects in place, so flags and assets land directly in the minions
    /// array. Missing assets or traits are only logged; the minion keeps a null reference and the
    /// loop continues.
    /// </summary>
    IEnumerator LoadMinions(List<MinionN> minionList)
    {
        Sprite portraitTemp = null;
        Sprite thumbTemp    = null;
        GameObject prefabTemp = null;
        MinionN minionTemp  = null;

        for (int i = 0, indexMax = minionList.Count; i < indexMax; i++)
        {
            minionTemp = minionList[i];

            if(minionLevel10)
                minionTemp.level = 10;

            if(minionMaxCard)
                minionTemp.cardPieceAmount = 9999;

            portraitTemp = Resources.Load<Sprite>("Sprites/MinionPortrait/" + minionTemp.portraitSpriteName);
            thumbTemp = Resources.Load<Sprite>("Sprites/MinionThumb/" + minionTemp.thumbSpriteName);
            prefabTemp = Resources.Load<GameObject>("Prefabs/AllyMinion/" + minionTemp.prefabName);

            if (portraitTemp == null)
            {
                Debug.LogError(minionTemp.portraitSpriteName + " portrait sprite not found.");
            }
            if (thumbTemp == null)
            {
                Debug.LogError(minionTemp.thumbSpriteName + " thumb sprite not found.");
            }
            if (prefabTemp == null)
            {
                Debug.LogError(minionTemp.prefabName + " ally minion prefab not found.");
            }

            minionTemp.portrait = portraitTemp;
            minionTemp.thumb = thumbTemp;
            minionTemp.prefab = prefabTemp;

            // Requires traitsIdToSelect to hold at least three ids and TraitDatabase.instance to
            // exist already, otherwise this throws.
            for (int a = 0; a < 3; a++)
            {
                if (TraitDatabase.instance.GetTrait(minionTemp.traitsIdToSelect[a]) == null)
                {
                    Debug.LogError(minionTemp.traitsIdToSelect[a] + " minion trait not found.");
                }
            }

            // Yields after each minion to spread the Resources.Load calls over frames.
            yield return null;
        }
    }
	
	/// <summary>
	/// Logs an error and returns null when no id matches.
	/// </summary>
	public MinionN GetMinionWithId(string _id)
	{
        for (int a = 0; a < minions.Length; a++)
        {
            if (minions[a].id == _id)
                return minions[a];
        }
        Debug.LogError("No minion with id : '" + _id + "' in database.");
        return null;
	}

    /// <summary>
    /// Same linear scan over eventMinions, but a miss returns null without logging.
    /// </summary>
    public MinionN GetEventMinionWithId(string _id)
    {
        for (int a = 0; a < eventMinions.Length; a++)
        {
            if (eventMinions[a].id == _id)
                return eventMinions[a];
        }
        return null;
    }
}
