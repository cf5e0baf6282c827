// Stand-in for I2.Loc.Localize (I2 Localization): keeps the term it is given; no text lookup.
namespace I2.Loc
{
    public class Localize : UnityEngine.MonoBehaviour
    {
        public string Term { get; private set; }

        public void SetTerm(string primary)
        {
            Term = primary;
        }
    }
}
