/*
 * Bakes this object's mesh children into one combined mesh on a sibling object, with one submesh
 * per material name. CombineAll groups filters whose renderer has a single material, destroys
 * those renderers so the originals stop drawing, and merges each group into one mesh. It then
 * joins those meshes as submeshes. The combined object is created on the first run that finds a
 * material and reused later; each later run rebuilds its mesh from the renderers still present.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineChildren : MonoBehaviour
{
    GameObject combinedObject;
    readonly string layerName = "MapBackground";
    readonly string nameFormat = "{0} Combined mesh";
    Matrix4x4 worldToLocal;

    Dictionary<string, List<CombineInstance>> instancesByMaterial;
    Dictionary<string, Material> materials;
    MeshRenderer[] meshRenderers;
    MeshFilter[] meshFilters;
    MeshFilter combinedFilter;
    MeshRenderer combinedRenderer;
    public void CombineAll()
    {
        worldToLocal = transform.worldToLocalMatrix;
        instancesByMaterial = new Dictionary<string, List<CombineInstance>>();
        materials = new Dictionary<string, Material>();
        meshRenderers = GetComponentsInChildren<MeshRenderer>();

        if (combinedObject != null)
        {
            // A run that finds no renderers hides the combined object, and one that finds some
            // shows it again. A run with no materials leaves the old mesh untouched, because
            // subMeshes stays empty.
            if (meshRenderers.Length == 0 && combinedObject.activeSelf)
            {
                combinedObject.SetActive(false);
            }
            else if (meshRenderers.Length > 0 && !combinedObject.activeSelf)
            {
                combinedObject.SetActive(true);
            }

        }
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            foreach (Material m in meshRenderer.sharedMaterials)
            {
                // Materials are keyed by name, so distinct materials that share a name fall into
                // one group, drawn with whichever was seen first.
                if (m != null && !instancesByMaterial.ContainsKey(m.name))
                {
                    instancesByMaterial.Add(m.name, new List<CombineInstance>());
                    materials.Add(m.name, m);
                }
            }
        }
        meshFilters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters)
        {
            if (meshFilter.sharedMesh == null)
            {
                continue;
            }
            Renderer ar = meshFilter.GetComponent<Renderer>();
            // A filter whose renderer an earlier run destroyed has nothing left to combine.
            if (ar == null || ar.sharedMaterial == null)
            {
                continue;
            }
            // Renderers with several materials are skipped and not destroyed, so they keep drawing
            // on their own.
            if (ar.sharedMaterials.Length > 1)
            {
                continue;
            }
            // The matrix maps each child's vertices into this object's local space, so the
            // combined mesh keeps the children's layout relative to one another.
            CombineInstance ci = new CombineInstance()
            {
                mesh = meshFilter.sharedMesh,
                transform = worldToLocal * meshFilter.transform.localToWorldMatrix
            };
            instancesByMaterial[ar.sharedMaterial.name].Add(ci);
            // Removing the renderer keeps the child from being drawn a second time next to the
            // combined mesh.
            Destroy(ar);
        }

        // Each material's group becomes one submesh of the combined mesh, drawn with that material.
        List<CombineInstance> subMeshes = new List<CombineInstance>();
        // A material seen only on multi-material renderers still has an entry, with an empty
        // group, and so yields an empty submesh.
        foreach (Material material in materials.Values)
        {
            if (combinedObject == null)
            {
                combinedObject = new GameObject(string.Format(nameFormat, gameObject.name));
                combinedObject.transform.parent = transform.parent;
                // The combined object sits at this fixed offset under this object's parent, not at
                // this object's own position.
                combinedObject.transform.localPosition = new Vector3(-0.5f, 0.05f, -0.5f);
                combinedObject.transform.localRotation = Quaternion.identity;
                combinedObject.transform.localScale = Vector3.one;
                combinedObject.layer = LayerMask.NameToLayer(layerName);

                combinedFilter = combinedObject.AddComponent<MeshFilter>();
                combinedRenderer = combinedObject.AddComponent<MeshRenderer>();

                combinedRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                combinedRenderer.receiveShadows = false;
                combinedRenderer.motionVectors = false;
                combinedRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                combinedRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
            // mergeSubMeshes and useMatrices are both true, giving the group one mesh.
            Mesh groupMesh = new Mesh();
            groupMesh.CombineMeshes(instancesByMaterial[material.name].ToArray(), true, true);
            subMeshes.Add(new CombineInstance() { mesh = groupMesh });
        }
        if (subMeshes.Count > 0)
        {
            // On a new filter, reading mesh creates an empty mesh; on later runs Clear drops the
            // previous result before it is rebuilt.
            combinedFilter.mesh.Clear();
            // mergeSubMeshes false keeps one submesh per group, in the order of the materials.
            combinedFilter.mesh.CombineMeshes(subMeshes.ToArray(), false, false);
            // The materials dictionary is enumerated in the same unchanged order that built
            // subMeshes, so submesh i is drawn with material i.
            combinedRenderer.sharedMaterials = new List<Material>(materials.Values).ToArray();
        }
        // Only combinedObject, combinedFilter and combinedRenderer carry over between runs.
        instancesByMaterial.Clear();
        materials.Clear();
        meshRenderers = null;
        meshFilters = null;
    }
}
