// Stand-in for UnityEngine.Material and MaterialPropertyBlock (Unity engine): color and texture kept and given back; nothing is drawn.

namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { }
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        // Nothing is drawn, so shader parameters have no reader.
        public void SetFloat(string name, float value) { }
    }

    // Nothing is drawn, so a block's values have no reader.
    public class MaterialPropertyBlock
    {
        public void SetTexture(string name, Texture value) { }
        public void Clear() { }
    }
}
