// Stand-in for UnityEngine.AnimatorStateInfo: the name and normalized time of the state an Animator was last told to play.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float time;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            time = normalizedTime;
        }

        public float normalizedTime { get { return time; } }

        // Matches the state's name, alone or with the "Base Layer." path.
        public bool IsName(string name)
        {
            if (stateName == null || name == null) return false;
            return name == stateName || name == "Base Layer." + stateName;
        }
    }
}
