// Stand-in for UnityEngine.Animation (legacy): remembers that it was told to play; nothing animates.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play() { isPlaying = true; return true; }
    }
}
