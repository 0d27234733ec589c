// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer (Unity engine): settings kept, nothing drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool ownMaterial;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool motionVectors { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; ownMaterial = false; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set { mats = (Material[])value.Clone(); ownMaterial = false; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared one (a new one if none).
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    Material m = sharedMaterial;
                    sharedMaterial = m == null ? new Material() : new Material(m);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        /// <summary>
        /// The block is dropped here; Unity applies its values when drawing this renderer.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
