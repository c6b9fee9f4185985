/*
 * Drives a see-through view of the trees around the player. Init fills a pool of transparent mesh
 * objects. SetUp then sends the player position and range to the tree material, collects nearby
 * standing trees with TryCaluclateNearestForest, and puts copies of their trunk and leaf meshes on
 * pooled objects while hiding the rest. SetModeOnOff switches the mode between ON and OFF, and
 * DestroyAll forces it OFF; both clear the material position when OFF, hide every pooled mesh and
 * refresh the top actions UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class TerrainTreeTransparentManager : MonoBehaviour
{
    /// <summary>
    /// Static field holding the player position from the latest SetUp call.
    /// </summary>
    public static Vector3 TRANSPARENTPOSITION = new Vector3();
    /// <summary>
    /// Radius on the XZ plane; a tree is kept when its squared distance is below 15.5 * 15.5 =
    /// 240.25.
    /// </summary>
    public static float TRANSPARENT_RANGE = 15.5f;
    #region General
    [SerializeField]
    private int MaxTreeMeshes = 125;
    #endregion

    #region FIELDS SERIALIZED
    [SerializeField]                                                                                public Material MaterialTree;
    [SerializeField]                                                                                public Material MaterialTreeTrunks;
    [SerializeField]                                                                                public Material MaterialTreeLeafs;
    [SerializeField]                                                                                private GameObject prefabTerrainTreeTransparentMesh;
    [SerializeField]                                                                                private Transform parentTerrainTreeTransparentMesh;
    /// <summary>
    /// Pool filled by Init; SetUp assigns trees to these entries in order, so at most this many
    /// trees are shown at once.
    /// </summary>
    [SerializeField]                                                                                List<TerrainTreeTransparentMesh> TerrainTreeTransparentMeshes = new List<TerrainTreeTransparentMesh>();
    #endregion

    #region STATIC
    /// <summary>
    /// Result list reused by every TryCaluclateNearestForest call; callers get this same list back,
    /// and the next call clears it.
    /// </summary>
    static List<TerrainTree> terrainTreesInNear = new List<TerrainTree>();
    #endregion

    #region INIT
    public void Init()
    {

        // Builds the pool of 125 transparent mesh objects under the parent transform.
        for (int i = 0; i < 125; i++)
        {
            GameObject go = Instantiate(prefabTerrainTreeTransparentMesh, parentTerrainTreeTransparentMesh);
            TerrainTreeTransparentMesh script = go.GetComponent<TerrainTreeTransparentMesh>();
            TerrainTreeTransparentMeshes.Add(script);
        }

        // After the prefab is hidden, DestroyAll turns the mode OFF and hides the new pool
        // entries.
        prefabTerrainTreeTransparentMesh.gameObject.SetActive(false);
        DestroyAll();
    }

    public void SetUp(Player player)
    {
        // With the mode OFF, the material and the pool are left untouched.
        if(Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.OFF)
        {
            return;
        }

        TRANSPARENTPOSITION = player.transform.position;
        // The shader vector packs player X, player Z, the range, and a flag that is 1 only when
        // the mode is ON; for example, a player at (40, 7, 20) gives (40, 20, 15.5, 1).
        MaterialTree.SetVector("_TransparentPosition", new Vector4(TRANSPARENTPOSITION.x, TRANSPARENTPOSITION.z, TRANSPARENT_RANGE, Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.ON ? 1 : 0));
        List<TerrainTree> terrainTrees = TryCaluclateNearestForest(TRANSPARENTPOSITION, TRANSPARENT_RANGE);

        // Disable All
        foreach (TerrainTreeTransparentMesh item in TerrainTreeTransparentMeshes)
        {
            // Every pooled mesh is hidden first, so trees that were near on the previous call
            // disappear.
            item.SetVisisble(false);
        }

        // Trees beyond the pool size are left out: with 130 trees in range and 125 pool entries,
        // the last 5 found get no transparent mesh.
        for (int i = 0; i < terrainTrees.Count && i < TerrainTreeTransparentMeshes.Count; i++)
        {
            TerrainTreeTransparentMesh transparentMesh = TerrainTreeTransparentMeshes[i];
            TerrainTree terrainTree = terrainTrees[i];

            // The collider uses the trunk-cut mesh, the same as the trunk filter, while the leaves
            // use the UV2 mesh; both come from the tree's current mesh index.
            transparentMesh.MeshFilterTrunks.sharedMesh = terrainTree.ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[terrainTree.CurrentMeshIndex].MeshTrunkCut;
            transparentMesh.MeshFilterLeafs.sharedMesh = terrainTree.ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[terrainTree.CurrentMeshIndex].MeshUV2s;
            transparentMesh.MeshCollider.sharedMesh = terrainTree.ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[terrainTree.CurrentMeshIndex].MeshTrunkCut;


            transparentMesh.TerrainTree = terrainTree;
            // Copying position, rotation and scale places the transparent copy exactly over the
            // tree.
            transparentMesh.transform.position = terrainTree.transform.position;
            transparentMesh.transform.rotation = terrainTree.transform.rotation;
            transparentMesh.transform.localScale = terrainTree.transform.localScale;

            transparentMesh.SetVisisble(true);
        }
    }

    public void CreateColorMaps(Texture2D texture)
    {
        MaterialTreeTrunks.SetTexture("_TerrainTex", texture);
        MaterialTreeLeafs.SetTexture("_TerrainTex", texture);
    }

    public void UpdateMaterials()
    {
        if (Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.OFF) { return; }

        // Wind values are copied on each call, but only while the mode is not OFF.
        MaterialTreeTrunks.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
        MaterialTreeTrunks.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);

        MaterialTreeLeafs.SetFloat("_BendTimeFactor", MainManager.WeatherManager.WindManager.CurrentBendTimeFactor);
        MaterialTreeLeafs.SetFloat("_BendValue", MainManager.WeatherManager.WindManager.CurrentBendFactor);
    }

    public void ResetWorldSizes()
    {
        // The three-argument Vector4 constructor leaves w at 0.
        MaterialTreeTrunks.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z));
        MaterialTreeLeafs.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z));
    }
    #endregion

    #region SPAWN
    /*From the player*/
    public static List<TerrainTree> TryCaluclateNearestForest(Vector3 position, float range)
    {
        // Clears the shared result list first. The chunk index below casts each coordinate to int
        // before dividing, so a position of (40.7, 7, 20) gives chunk (2, 2, 1).
        terrainTreesInNear.Clear();
        // Determine the chunk of the position
        Vector3Int chunkIndex = new Vector3Int(
              (int)position.x / 16,
              (int)position.y / 3,
              (int)position.z / 16
              );

        // Calculate range
        float rangeException = range * range;

        // We only need the XZ plane
        position.y = 0;

        // Look in the section
        for (int x = -1; x <= 1; x++)
        {
            // Searches the 3 by 3 chunk columns around the position, across Y indices 0 to 15 in
            // each column, which is 144 chunk lookups per call.
            for (int y = 0; y <= 15; y++)
            {
                for (int z = -1; z <= 1; z++)
                {
                    TerrainChunk3Y checkedChunk = TF.GetTerrainChunkAtIndex(new Vector3Int(chunkIndex.x + x, y, chunkIndex.z + z));

                    // Missing chunks and chunks with no trees are skipped.
                    if(checkedChunk == null) { continue; }
                    if(checkedChunk.TerrainChunkTreesDict.Count == 0) { continue; }

                    foreach (var dictItem in checkedChunk.TerrainChunkTreesDict)
                    {
                        // Can be normal / burned / fallen
                        if (dictItem.Value.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) { continue; }
                        // Burned, fallen and fallen-burned tree types are excluded, along with
                        // entries whose transparent layer index is above the cave layer.
                        if (dictItem.Value.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN) { continue; }
                        if (dictItem.Value.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED) { continue; }
                        if (dictItem.Value.TransparentIndex > TransparentLayerManager.CAVE_TRANSPARENT_LAYER) { continue; }

                        foreach (var dictItemItem in dictItem.Value.TerrainTrees)
                        {
                            // Trees already flagged IsBurnInVisible, which is set when their fire
                            // update starts, are left out.
                            if (dictItemItem.Value.IsBurnInVisible == true) { continue; }
                            // Calculate Distance per block
                            Vector3 middlePosition = new Vector3(dictItemItem.Value.TerrainBlock.TerrainBlockIndex.x, 0, dictItemItem.Value.TerrainBlock.TerrainBlockIndex.z);
                            middlePosition.y = 0;
                            // Distance is measured on the XZ plane between the position and the
                            // block's index. With the position at (10, 0, 10) and a block index of
                            // (20, 0, 15), the squared distance is 100 + 25 = 125; that is under
                            // 240.25 for the default range, so the tree is included.
                            float magSqr = Vector3.SqrMagnitude(position - middlePosition);

                            // Is in Range
                            if (magSqr < rangeException)
                            {
                                terrainTreesInNear.Add(dictItemItem.Value);
                            }
                        }
                    }
                }
            }
        }
        return terrainTreesInNear;
    }
    #endregion

    #region SET_ON_OFF
    public void SetModeOnOff()
    {
        // Only OFF switches to ON; any other value switches to OFF.
        Settings.TREE_TRANSPARENTMODE = Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.OFF ? Settings.TREE_TRANSPARENT_MODE.ON : Settings.TREE_TRANSPARENT_MODE.OFF;

        if(Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.ON)
        {
            // Switching ON only refreshes the wind values; the player position and the meshes are
            // set on the next SetUp call.
            UpdateMaterials();
        }
        else
        {
            // Zeroing the vector clears the position, the range and the ON flag in the tree
            // material.
            MaterialTree.SetVector("_TransparentPosition", new Vector4(0f, 0f, 0f, 0f));
            foreach (TerrainTreeTransparentMesh item in TerrainTreeTransparentMeshes)
            {
                item.SetVisisble(false);
            }
        }

        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }

    public void DestroyAll()
    {
        // Forces OFF whatever the current mode is.
        Settings.TREE_TRANSPARENTMODE = Settings.TREE_TRANSPARENT_MODE.OFF;
        MaterialTree.SetVector("_TransparentPosition", new Vector4(0f, 0f, 0f, 0f));
        foreach (TerrainTreeTransparentMesh item in TerrainTreeTransparentMeshes)
        {
            item.SetVisisble(false);
        }

        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }
    #endregion


}
