// Stand-in for Unity's renderers: plain components that keep their materials and settings; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        /// <summary>
        /// True unless set; in Unity this is read-only and true only while some camera renders the
        /// object.
        /// </summary>
        public bool isVisible { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material material
        {
            get { if (mats.Length > 0 && mats[0] != null && !mats[0].instanced) mats[0] = new Material(mats[0]) { instanced = true }; return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) if (mats[i] != null && !mats[i].instanced) mats[i] = new Material(mats[i]) { instanced = true }; return sharedMaterials; }
            set => sharedMaterials = value;
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds { get { var f = GetComponent<MeshFilter>(); return f?.sharedMesh == null ? base.bounds : Physics.BoxBounds(transform.TransformPoint(f.sharedMesh.bounds.center), Vector3.Scale(f.sharedMesh.bounds.extents, Collider.Abs(transform.lossyScale)), transform.rotation); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] float[] weights = new float[0];
        public Mesh sharedMesh { get; set; }
        [field: SerializeField] public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public float GetBlendShapeWeight(int index) => index >= 0 && index < weights.Length ? weights[index] : 0f;
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) return;
            if (index >= weights.Length) System.Array.Resize(ref weights, index + 1);
            weights[index] = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The box is centred on the transform and ignores the sprite's pivot, which in Unity
        /// shifts the bounds.
        /// </summary>
        public override Bounds bounds => sprite == null ? base.bounds : Physics.BoxBounds(transform.position, Vector3.Scale(sprite.rect.size / sprite.pixelsPerUnit * 0.5f, Collider.Abs(transform.lossyScale)), transform.rotation);
    }
}
