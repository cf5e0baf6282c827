// Stand-in for UnityEngine.AnimationClip: an animation asset that only knows its length in seconds (0 for a blank placeholder).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; }
    }
}
