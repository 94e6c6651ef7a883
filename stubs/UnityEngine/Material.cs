// Stand-in for Unity's Material, MaterialPropertyBlock and Shader: named property values kept in a table; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public int renderQueue { get; set; } = 2000;
        /// <summary>
        /// Any name gives a Shader here, made and cached on first request; Unity's Shader.Find
        /// returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name }; return s; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal bool instanced;
        int queue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; queue = source.queue;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get => queue >= 0 ? queue : shader?.renderQueue ?? 2000; set => queue = value; }
        public Color color { get => props.TryGetValue("_Color", out var v) && v is Color c ? c : default; set => props["_Color"] = value; }
        /// <summary>
        /// True only for names already set on this material; Unity's HasProperty instead asks
        /// whether the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetFloat(string n, float value) => props[n] = value;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int value) => props[n] = (float)value;
        public void SetColor(string n, Color value) => props[n] = value;
        public void SetVector(string n, Vector4 value) => props[n] = value;
        public void SetTexture(string n, Texture value) => props[n] = value;
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
    }
}
