/*
 * Keeps one set of summoner skill holders that survives scene loads, and returns a holder, or one
 * of its skills, by summoner index. A second copy of this object destroys itself in Awake.
 */
using UnityEngine;

public class AllSummonerSkillHolder : MonoBehaviour
{
    public static AllSummonerSkillHolder instance { get; private set; }
    [SerializeField]
    SummonerSkillHolder[] allSummonerSkillHolders;

    private void Awake()
    {
        InitialiseSingleton();
    }

    private void InitialiseSingleton()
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

    public SummonerSkillHolder GetSummonerSkillHolder(int _summonerIndex)
    {
        return allSummonerSkillHolders[_summonerIndex];
    }
    /// <summary>
    /// An index outside the array throws, while a null slot returns null instead of a skill.
    /// </summary>
    public SkillNEW GetSkillFromSummoner(int _summonerIndex, int _skillIndex)
    {
        // If null ( not exist)
        if (allSummonerSkillHolders[_summonerIndex] == null)
        {
            return null;
        }
        return allSummonerSkillHolders[_summonerIndex].GetSummonerSkillProperties(_skillIndex);
    }
}
