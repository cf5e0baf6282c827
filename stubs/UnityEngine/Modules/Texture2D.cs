// Stand-in for UnityEngine.Texture2D: a blank 2D image asset (a Facebook profile picture, a cover); nothing is drawn.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D() { }
    }
}
