/// <summary>
/// Rarity of a summoner, minion or skill; the JSON data stores it as its number, so the order is fixed.
/// </summary>
public enum Rarity
{
    Common,
    Rare,
    Epic,
    Unique,
    Legendary
}
