/*
 * Holds the tiles of one terrain chunk together with the single mesh object that draws them. Init
 * must run before anything reads the renderer or filter, because it creates the GameObject and its
 * components under the given parent. It also reads the initial visibility from the manager's flag.
 * Afterwards, visibility only changes through SetVisible.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WindTurbineZoneChunk {

    public class WindTurbineZoneMesh
    {
        public MeshFilter MeshFilter;
        public MeshRenderer MeshRenderer;

        public WindTurbineZoneMesh()
        {

        }

        public void Init(Transform parent, Material material, string name)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.name = name;
            MeshFilter = go.AddComponent<MeshFilter>();
            MeshRenderer = go.AddComponent<MeshRenderer>();
            MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            MeshRenderer.receiveShadows = false;
            // Reads the manager's flag once at creation, so a chunk created while the flag is
            // false stays hidden until SetVisible(true) is called.
            MeshRenderer.enabled = MainManager.BuildingManager.BuildWindTurbineManager.IsWindTurbineZoneMeshVisisble;
            // Starts with an empty mesh, which the manager's RebuildMeshes fills through
            // TerrainMeshCreator.
            MeshFilter.mesh = new Mesh();
            MeshRenderer.sharedMaterial = material;
        }

        public void SetVisible(bool isVisible)
        {
            MeshRenderer.enabled = isVisible;
        }
    }

    public WindTurbineZoneMesh RoofZoneMeshT = new WindTurbineZoneMesh();

    public Dictionary<TerrainBlock, WindTurbineZoneTile> ZoneTilesDict = new Dictionary<TerrainBlock, WindTurbineZoneTile>();

    public WindTurbineZoneChunk ()
	{

    }

    public void Init(Transform parent, Material material, string name)
    {
        RoofZoneMeshT.Init(parent, material, name);
    }

    public void SetVisible(bool isVisible)
    {
        RoofZoneMeshT.SetVisible(isVisible);
    }

    /// <summary>
    /// Removes the tile only from this chunk; the manager's flat WindTurbineZoneTilesDict still
    /// keeps its entry.
    /// </summary>
    public void RemoveAt(TerrainBlock terrainBlock)
    {
        ZoneTilesDict.Remove(terrainBlock);
    }
}
