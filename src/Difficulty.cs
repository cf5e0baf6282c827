/// <summary>
/// Stage difficulty; its number indexes the per-difficulty arrays.
/// </summary>
public enum Difficulty
{
    easy,
    normal,
    hard
}
