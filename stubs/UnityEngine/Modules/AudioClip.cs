// Stand-in for UnityEngine.AudioClip: a blank sound asset; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
    }
}
