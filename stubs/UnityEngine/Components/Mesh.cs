// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance (Unity engine): meshes without geometry.
namespace UnityEngine
{
    public class Mesh : Object
    {
        // There are no vertices here, so clearing and combining leave nothing to keep.
        public void Clear() { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        Mesh own;

        public Mesh sharedMesh { get; set; }

        // As in Unity, reading mesh gives this filter its own mesh (a new one if none was set).
        public Mesh mesh
        {
            get
            {
                if (own == null || own != sharedMesh)
                {
                    own = new Mesh { name = sharedMesh == null ? "" : sharedMesh.name + " Instance" };
                    sharedMesh = own;
                }
                return own;
            }
        }
    }
}
