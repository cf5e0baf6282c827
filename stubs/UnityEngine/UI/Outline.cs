// Stand-in for UnityEngine.UI.Outline: holds the outline colour of a Text; no rendering.
namespace UnityEngine.UI
{
    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}
