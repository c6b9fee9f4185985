/*
 * Builds the child game object that draws and collides a cable chunk's mesh, and toggles it. Init
 * and InitPre run the same steps.
 */
using UnityEngine;

public class BuildComponentPowerCableMesh
{
    public MeshCollider MeshCollider;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;

    public void Init(Transform parent, Material material, string name)
    {
        // The new child sits at the parent's origin and gets a fresh empty mesh, a shared material
        // and no shadow casting.
        GameObject go = new GameObject();
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.name = name;
        MeshFilter = go.AddComponent<MeshFilter>();
        MeshRenderer = go.AddComponent<MeshRenderer>();
        MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshCollider = go.AddComponent<MeshCollider>();
        // A new Mesh per object, so editing one chunk's cables never touches another chunk.
        MeshFilter.mesh = new Mesh();
        MeshRenderer.sharedMaterial = material;
    }

    public void InitPre(Transform parent, Material material, string name)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.name = name;
        MeshFilter = go.AddComponent<MeshFilter>();
        MeshRenderer = go.AddComponent<MeshRenderer>();
        MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshCollider = go.AddComponent<MeshCollider>();
        MeshFilter.mesh = new Mesh();
        MeshRenderer.sharedMaterial = material;
    }

    public void SetVisible(bool isVisible)
    {
        // Renderer and collider switch together, so a hidden cable mesh takes no part in physics
        // queries either.
        MeshRenderer.enabled = isVisible;
        MeshCollider.enabled = isVisible;
    }
}
