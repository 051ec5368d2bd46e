// Stand-in for Unity's renderers, materials, sprites, fonts and TextMesh (UnityEngine); not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => block.CopyTo(dest);
        public void SetPropertyBlock(MaterialPropertyBlock src) { var b = new MaterialPropertyBlock(); src.CopyTo(b); block = b; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default(Color);
        public void Clear() { floats.Clear(); colors.Clear(); }
        internal void CopyTo(MaterialPropertyBlock dest)
        {
            if (dest == this) return;
            dest.Clear();
            foreach (var kv in floats) dest.floats[kv.Key] = kv.Value;
            foreach (var kv in colors) dest.colors[kv.Key] = kv.Value;
        }
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class Font : Object { public Material material { get; set; } }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
