// Stand-in for UnityEngine.Renderer: keeps its materials; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        Material instance;

        // An instantiated copy shares the original's material until it asks for its own.
        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            if (instance != null) shared = instance;
            instance = null;
        }

        // The material shared with other renderers; a blank one is made on first use.
        public Material sharedMaterial
        {
            get { if (shared == null) shared = new Material(); return shared; }
            set { shared = value; instance = null; }
        }

        // This renderer's own copy of the shared material, made on first use, as Unity does.
        public Material material
        {
            get { if (instance == null) instance = new Material(sharedMaterial); return instance; }
            set { shared = value; instance = value; }
        }
    }
}
