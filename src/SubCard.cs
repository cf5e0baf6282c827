using UnityEngine;

/// <summary>
/// A sub card from ItemManager's database (ids start at 1). A passive card adds its add* values to
/// the summoner that equips it; a recover card is cast in battle for manaCost and restores
/// recoverHp and recoverMp.
/// </summary>
[System.Serializable]
public class SubCard
{
    public enum CardType { passive, recover }

    public CardType cardType;
    public string name;
    public Sprite icon;
    public float manaCost;
    public int recoverHp;
    public int recoverMp;
    public int addHP;
    public int addHPRecover;
    public float addHPRegen;
    public int addMP;
    public int addMPRecover;
    public float addMPRegen;
}
