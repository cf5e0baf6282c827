// Stand-in for UnityEngine.KeyCode: the keys the game asks about (Escape is Android's back button), with Unity's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }
}
