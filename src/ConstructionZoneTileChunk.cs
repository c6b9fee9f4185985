/*
 * Groups construction zone tiles by terrain block with one mesh object that draws them and takes
 * physics hits. Init must run before SetVisible, because SetVisible uses the renderer and collider
 * that Init creates. DestroyAll clears the tile lookup and destroys the mesh object. RemoveAt only
 * drops a tile from the lookup and leaves the mesh as it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstructionZoneTileChunk
{
    public ConstructionZoneMesh ConstructionZoneMeshT = new ConstructionZoneMesh();
    public Dictionary<TerrainBlock, ConstructionZoneTile> RoofZoneTilesDict = new Dictionary<TerrainBlock, ConstructionZoneTile>();

    /// <summary>
    /// Creates the mesh object under the given parent. Call this before SetVisible or DestroyAll.
    /// </summary>
    public void Init(Transform parent, Material material, string name)
    {
        ConstructionZoneMeshT.Init(parent, material, name);
    }
    public void SetVisible(bool isVisible)
    {
        ConstructionZoneMeshT.SetVisible(isVisible);
    }
    public void RemoveAt(TerrainBlock terrainBlock)
    {
        RoofZoneTilesDict.Remove(terrainBlock);
    }
    public void DestroyAll()
    {
        RoofZoneTilesDict.Clear();
        ConstructionZoneMeshT.DestroyAll();
    }

    public class ConstructionZoneMesh
    {
        public MeshCollider MeshCollider;
        public MeshFilter MeshFilter;
        public MeshRenderer MeshRenderer;

        /// <summary>
        /// Builds one GameObject at the parent's local origin on the roof zone layer. It carries a
        /// filter, a renderer with shadows off, and a collider. The filter gets a new empty mesh.
        /// </summary>
        public void Init(Transform parent, Material material, string name)
        {
            GameObject g = new GameObject();
            g.transform.SetParent(parent);
            g.transform.localPosition = Vector3.zero;
            g.name = name;
            g.layer = Settings.LAYER_BUILD_ROOFZONE;

            MeshFilter = g.AddComponent<MeshFilter>();
            MeshRenderer = g.AddComponent<MeshRenderer>();
            MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            MeshRenderer.receiveShadows = false;
            MeshCollider = g.AddComponent<MeshCollider>();

            MeshFilter.mesh = new Mesh();
            MeshRenderer.sharedMaterial = material;
        }

        /// <summary>
        /// The filter and collider share one GameObject. Once the first block destroys it, Unity's
        /// null check on MeshCollider reports null and the second block is skipped.
        /// </summary>
        public void DestroyAll()
        {
            if (MeshFilter != null)
            {
                GameObject.DestroyImmediate(MeshFilter.sharedMesh);
                GameObject.DestroyImmediate(MeshFilter.mesh);
                GameObject.DestroyImmediate(MeshFilter.gameObject);
            }
            if (MeshCollider != null)
            {
                GameObject.DestroyImmediate(MeshCollider.sharedMesh);
                GameObject.DestroyImmediate(MeshCollider.gameObject);
            }
        }

        /// <summary>
        /// Turns the renderer and collider on or off together, so a hidden chunk also stops taking
        /// raycasts and collisions.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            MeshRenderer.enabled = isVisible;
            MeshCollider.enabled = isVisible;
        }
    }
}
