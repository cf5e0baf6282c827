// Stand-in for UnityEngine.UI.Graphic: base of Text and Image, holding colour and raycast target; no rendering.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        // The object's RectTransform; a plain Transform is turned into one first, as UI objects always have one.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }
}
