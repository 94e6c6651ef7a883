// Stand-in for the Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): effect settings with override parameters, effect renderers, render context and property sheets; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Settings, profiles and volumes keep and copy their values much as in the package, while the
    /// drawing side (sheet keywords, blits, command buffers) records nothing, so renderers run but
    /// produce no image.
    /// </summary>
    public abstract class ParameterOverride
    {
        public bool overrideState;
        internal abstract void Interp(ParameterOverride from, ParameterOverride to, float t);
        public abstract int GetHash();
        public T GetValue<T>() => ((ParameterOverride<T>)this).value;
    }

    [Serializable]
    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public ParameterOverride() : this(default, false) { }
        public ParameterOverride(T value) : this(value, false) { }
        public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
        internal override void Interp(ParameterOverride from, ParameterOverride to, float t) => Interp(((ParameterOverride<T>)from).value, ((ParameterOverride<T>)to).value, t);
        public virtual void Interp(T from, T to, float t) => value = t > 0f ? to : from;
        public void Override(T x) { overrideState = true; value = x; }
        public override int GetHash() => (overrideState ? 1 : 0) * 397 ^ (value?.GetHashCode() ?? 0);
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { public override void Interp(float from, float to, float t) => value = from + (to - from) * t; }
    [Serializable] public sealed class IntParameter : ParameterOverride<int> { public override void Interp(int from, int to, float t) => value = (int)(from + (to - from) * t); }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
    [Serializable] public sealed class ColorParameter : ParameterOverride<Color> { public override void Interp(Color from, Color to, float t) => value = Color.Lerp(from, to, t); }
    [Serializable] public sealed class Vector2Parameter : ParameterOverride<Vector2> { public override void Interp(Vector2 from, Vector2 to, float t) => value = Vector2.Lerp(from, to, t); }
    [Serializable] public sealed class Vector3Parameter : ParameterOverride<Vector3> { public override void Interp(Vector3 from, Vector3 to, float t) => value = Vector3.Lerp(from, to, t); }
    [Serializable] public sealed class Vector4Parameter : ParameterOverride<Vector4> { }
    [Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }
    [Serializable] public sealed class SplineParameter : ParameterOverride<AnimationCurve> { }

    public enum PostProcessEvent { BeforeTransparent, BeforeStack, AfterStack }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public readonly Type renderer;
        public readonly PostProcessEvent eventType;
        public readonly string menuItem;
        public readonly bool allowInSceneView;
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
        { this.renderer = renderer; this.eventType = eventType; this.menuItem = menuItem; this.allowInSceneView = allowInSceneView; }
    }

    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = false, overrideState = true };
        internal IEnumerable<ParameterOverride> Parameters() => GetType().GetFields().Where(f => typeof(ParameterOverride).IsAssignableFrom(f.FieldType)).Select(f => (ParameterOverride)f.GetValue(this)).Where(p => p != null);
        public void SetAllOverridesTo(bool state, bool excludeEnabled = true) { foreach (var p in Parameters()) if (!(excludeEnabled && p == enabled)) p.overrideState = state; }
        public virtual bool IsEnabledAndSupported(PostProcessRenderContext context) => enabled.value;
        public int GetHash() => Parameters().Aggregate(17, (h, p) => h * 23 + p.GetHash());
    }

    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public abstract class PostProcessEffectRenderer
    {
        protected bool m_ResetHistory = true;
        public virtual void Init() { }
        public virtual DepthTextureMode GetCameraFlags() => DepthTextureMode.None;
        public virtual void ResetHistory() => m_ResetHistory = true;
        public virtual void Release() => ResetHistory();
        public abstract void Render(PostProcessRenderContext context);
        public abstract void SetSettings(PostProcessEffectSettings settings);
    }

    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
        public override void SetSettings(PostProcessEffectSettings settings) => this.settings = (T)settings;
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; }
        public Material material { get; }
        internal PropertySheet(Material material) { this.material = material; properties = new MaterialPropertyBlock(); }
        /// <summary>
        /// Keyword calls are empty here; the package enables or disables the keyword on the sheet's
        /// material.
        /// </summary>
        public void ClearKeywords() { }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        /// <summary>
        /// Empty here; the package destroys the sheet's material.
        /// </summary>
        public void Release() { }
    }

    public sealed class PropertySheetFactory
    {
        readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();
        public PropertySheet Get(string shaderName) => Get(Shader.Find(shaderName));
        public PropertySheet Get(Shader shader)
        {
            if (shader == null) throw new ArgumentException("Invalid shader (null)");
            if (!sheets.TryGetValue(shader, out var sheet)) sheets[shader] = sheet = new PropertySheet(new Material(shader));
            return sheet;
        }
        /// <summary>
        /// Only forgets the cached sheets; the package also releases each sheet before clearing.
        /// </summary>
        public void Release() => sheets.Clear();
    }

    public sealed class PostProcessRenderContext
    {
        public Camera camera { get; set; }
        public CommandBuffer command { get; set; } = new CommandBuffer();
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public PropertySheetFactory propertySheets { get; set; } = new PropertySheetFactory();
        public int width { get; set; }
        public int height { get; set; }
        public bool isSceneView { get; set; }
        public PostProcessResources resources { get; set; }
    }

    public sealed class PostProcessResources : ScriptableObject { }

    public static class RuntimeUtilities
    {
        /// <summary>
        /// Both overloads are empty here; the package records a full-screen triangle draw into the
        /// command buffer.
        /// </summary>
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false, Rect? viewport = null) { }
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, bool clear = false, Rect? viewport = null) { }
        public static void DestroyVolume(PostProcessVolume volume, bool destroyProfile, bool destroyGameObject = false)
        {
            if (destroyProfile) Object.Destroy(volume.profile);
            Object.Destroy(destroyGameObject ? (Object)volume.gameObject : volume);
        }
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public T AddSettings<T>() where T : PostProcessEffectSettings { var s = CreateInstance<T>(); settings.Add(s); return s; }
        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect) { settings.Add(effect); return effect; }
        public void RemoveSettings<T>() where T : PostProcessEffectSettings => settings.RemoveAll(s => s is T);
        public bool HasSettings<T>() where T : PostProcessEffectSettings => settings.Any(s => s is T);
        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings { outSetting = GetSetting<T>(); return outSetting != null; }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance;
        public float weight = 1f;
        public float priority;
        PostProcessProfile m_Profile;
        public PostProcessProfile profile
        {
            get { if (m_Profile == null && sharedProfile != null) { m_Profile = Instantiate(sharedProfile); m_Profile.settings = sharedProfile.settings.Select(Instantiate).ToList(); } return m_Profile; }
            set => m_Profile = value;
        }
        public bool HasInstantiatedProfile() => m_Profile != null;
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Transform volumeTrigger;
        public LayerMask volumeLayer;
        public bool stopNaNPropagation = true;
        public Antialiasing antialiasingMode;
    }
}
