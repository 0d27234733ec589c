// Stand-in for UnityEngine.LayerMask (Unity engine): layer names of a new project (unknown name: -1).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string name) => name == null ? -1 : System.Array.IndexOf(names, name);
    }
}
