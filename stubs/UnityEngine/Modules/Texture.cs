// Stand-in for UnityEngine.Texture: a blank image asset; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture() { }
    }
}
