namespace Relics
{
    /// <summary>
    /// An equippable relic item (item type 1).
    /// </summary>
    public class Relic
    {
    }
}
