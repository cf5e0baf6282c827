// Stand-in for UnityEngine.Material: keeps its colour and texture offsets; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Material() { }

        // Copy, as Renderer.material makes of the shared material.
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.textureOffsets) textureOffsets[pair.Key] = pair.Value;
        }

        public Color color { get; set; } = Color.white;

        public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
    }
}
