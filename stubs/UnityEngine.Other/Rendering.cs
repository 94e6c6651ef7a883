// Stand-in for Unity's UnityEngine.Rendering types src/ and the renderers use: shadow modes, a CommandBuffer that records nothing, render target ids.
namespace UnityEngine.Rendering
{
    /// <summary>
    /// Render target ids keep just their source for ToString; Blit, SetRenderTarget and the other
    /// CommandBuffer calls do nothing, unlike Unity, where they queue commands.
    /// </summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum LightProbeUsage { Off, BlendProbes, UseProxyVolume, CustomProvided }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
    public enum BuiltinRenderTextureType { None, CameraTarget = -1 }

    public struct RenderTargetIdentifier
    {
        readonly BuiltinRenderTextureType type;
        readonly int nameId;
        readonly Texture texture;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; nameId = -1; texture = null; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.None; nameId = nameID; texture = null; }
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.None; nameId = -1; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
        public override string ToString() => texture != null ? texture.name : nameId >= 0 ? "id " + nameId : type.ToString();
    }

    public class CommandBuffer : System.IDisposable
    {
        public string name { get; set; }
        /// <summary>
        /// Always 0 here; Unity reports the recorded size.
        /// </summary>
        public int sizeInBytes => 0;
        public void Clear() { }
        public void Release() { }
        public void Dispose() { }
        public void BeginSample(string name) { }
        public void EndSample(string name) { }
        public void SetGlobalFloat(string name, float value) { }
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { }
        public void SetRenderTarget(RenderTargetIdentifier rt) { }
    }
}
