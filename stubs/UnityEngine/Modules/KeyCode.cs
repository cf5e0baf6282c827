// Stand-in for UnityEngine.KeyCode: the keys the game asks about (Escape is Android's back button), with Unity's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
