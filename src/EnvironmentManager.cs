/*
 * Keeps a per-block burn state for the terrain surface, one grid per vertical chunk layer, and
 * turns it into small per-chunk textures that feed cloned copies of the terrain, rock and building
 * materials. Load or ReInitNewGame first builds the layer grids from the environment color map.
 * Fire code then links fire blocks to grid pixels and reports updated blocks, which rewrites pixel
 * colors and queues every chunk whose texture window covers those blocks, creating chunks on
 * demand. The late-update methods drain that queue a few chunks per call, re-upload each texture
 * and swap a chunk's materials to its clones or back when its fire state changes. All state is
 * static and shared, and fire calls index the layer dictionary directly, so layers must exist
 * before any fire block is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, but every member shown is static, so all state lives on the type
/// rather than on a scene instance.
/// </summary>
public class EnvironmentManager : MonoBehaviour
{
    #region Values

    // Performance
    public static int MAX_UPDATES_PER_FRAME = 1;

    // Layers and Chunks
    public static Dictionary<int, EnvironmentLayer> EnvironmentLayers = new Dictionary<int, EnvironmentLayer>();
    /// <summary>
    /// Keyed by the terrain chunk index. Entries are only added through EF.AddEnvironmentChunk, so
    /// a chunk exists here only once fire has touched it or one of its border blocks.
    /// </summary>
    public static Dictionary<Vector3Int, EnvironmentChunk> EnvironmentChunks = new Dictionary<Vector3Int, EnvironmentChunk>();

    // Items
    public static Dictionary<ItemResource, EnvironmentItemContainerMaterialInfo> EICMIs = new Dictionary<ItemResource, EnvironmentItemContainerMaterialInfo>();

    // Chunks update
    private static List<EnvironmentChunk> environmentChunksToUpdate = new List<EnvironmentChunk>();
    /// <summary>
    /// Scratch list that TryGetEnvironmentChunks clears, fills and returns. The returned list is
    /// this same object, so a caller must finish iterating it before the next call overwrites it.
    /// </summary>
    private static List<Vector3Int> environmentChunkIndices = new List<Vector3Int>();
    #endregion Values

    /// <summary>
    /// Inits the EnvironmentManager.
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Coroutine that creates one EnvironmentLayer per vertical chunk layer, keyed 0 to
    /// TerrainChunks3YSize.y - 1, yielding after each so the loading screen can redraw.
    /// Dictionary.Add throws on an existing key, so EnvironmentLayers must be empty first, for
    /// example after DestroyAll.
    /// </summary>
    public static IEnumerator Load()
    {
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create Environment Layers...", 0.98f);

        Texture2D terrainMapGrass = MainManager.TerrainManager.TerrainVegetationManager.TerrainTexColorMapEnvironment.Texture;
        // The pixels are read once and handed to every layer. EnvironmentLayer.Init indexes them
        // as i + j * TerrainBlocksSize.x, so the texture is read as one pixel per block column,
        // with rows running along z.
        Color[] terrainGrassColors = terrainMapGrass.GetPixels();

        for (int i = 0; i < MainManager.TerrainManager.TerrainChunks3YSize.y; i++)
        {
            EnvironmentLayer environmentLayer = new EnvironmentLayer();
            environmentLayer.Init(terrainGrassColors);

            EnvironmentLayers.Add(i, environmentLayer);

            // The counter shows i before it is incremented, so with 4 layers the text runs from
            // [0/4] to [3/4].
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create Environment Layers [" + i + "/" + MainManager.TerrainManager.TerrainChunks3YSize.y + "]", 0.98f);
            yield return null;
        }
    }

    /// <summary>
    /// Same layer construction as Load, only with a different progress value. It also uses
    /// Dictionary.Add, so the previous layers must already be cleared, as DestroyAll does.
    /// </summary>
    public static IEnumerator ReInitNewGame()
    {
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create Environment Layers...", 0.85f);

        Texture2D terrainMapGrass = MainManager.TerrainManager.TerrainVegetationManager.TerrainTexColorMapEnvironment.Texture;
        Color[] terrainGrassColors = terrainMapGrass.GetPixels();

        for (int i = 0; i < MainManager.TerrainManager.TerrainChunks3YSize.y; i++)
        {
            EnvironmentLayer environmentLayer = new EnvironmentLayer();
            environmentLayer.Init(terrainGrassColors);

            EnvironmentLayers.Add(i, environmentLayer);

            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create Environment Layers [" + i + "/" + MainManager.TerrainManager.TerrainChunks3YSize.y + "]", 0.85f);
            yield return null;
        }
    }

    /// <summary>
    /// Destroys all.
    /// </summary>
    public static void DestroyAll()
    {
        // Each chunk releases its own textures and materials before the dictionaries are emptied.
        // Clearing the update queue as well keeps the next late update from touching chunks that
        // were just destroyed.
        foreach (var v in EnvironmentChunks)
        {
            v.Value.DestroyAll();
        }
        EnvironmentChunks.Clear();
        EnvironmentLayers.Clear();
        environmentChunksToUpdate.Clear();
        Log.Writeln("DESTROY ALL");
    }

    /// <summary>
    /// Gets the environment chunks all.
    /// </summary>
    /// <returns></returns>
    public static int GetEnvironmentChunksAll()
    {
        return EnvironmentChunks.Count;
    }

    /// <summary>
    /// Gets the environment chunks active all.
    /// </summary>
    /// <returns></returns>
    public static int GetEnvironmentChunksActiveAll()
    {
        // Counts chunks whose IsActive flag is set. Only the late-update pass changes that flag,
        // so the number reflects the last processed state, not the queued one.
        int ecca = 0;

        foreach (var v in EnvironmentChunks)
        {
            if (v.Value.IsActive)
            {
                ecca++;
            }
        }
        return ecca;
    }

    /// <summary>
    /// Lates the update environment manager server.
    /// </summary>
    public static void LateUpdateEnvironmentManagerServer()
    {
        // Server and client run the identical queue-draining logic.
        LateUpdateEnvironmentManagerBoth();
    }

    /// <summary>
    /// Lates the update environment manager client.
    /// </summary>
    public static void LateUpdateEnvironmentManagerClient()
    {
        LateUpdateEnvironmentManagerBoth();
    }

    /// <summary>
    /// Lates the update environment manager both.
    /// </summary>
    private static void LateUpdateEnvironmentManagerBoth()
    {
        // Counts the chunks processed in this call, for the MAX_UPDATES_PER_FRAME limit.
        int ups = 0;

        // Because each pass removes entry i and then steps i back, i is 0 at the top of every
        // pass, so the queue is consumed from the front. Example: queue [A, B, C] with a limit of
        // 1 processes A, removes it and stops, leaving [B, C] for the next call.
        for (int i = 0; i < environmentChunksToUpdate.Count; i++)
        {
            ups++;

            EnvironmentChunk environmentChunk = environmentChunksToUpdate[i];

            // always update the texture..
            EF.ApplyEnvironmentChunkTexture(environmentChunk);

            // True when any pixel in this chunk's 18x18 window, or in the window of the chunk
            // directly below, still has a linked fire block.
            bool isStillActive = EF.CheckIfEnvironmentChunkIsStillActive(environmentChunk);

            // Materials are only swapped on a state change. A chunk that stays active or stays
            // inactive keeps its current materials and only gets the texture refresh above.
            if (!environmentChunk.IsActive && isStillActive)
            {
                // need to activate
                EF.ApplyEnvironmentChunkMaterial(environmentChunk);
                environmentChunk.IsActive = true;
            }
            else if (environmentChunk.IsActive && !isStillActive)
            {
                // need to deactivate
                EF.UnApplyEnvironmentChunkMaterial(environmentChunk);
                environmentChunk.IsActive = false;
            }
            // Removing the entry and decrementing i lets the loop's i++ land on the element that
            // shifted into the freed slot.
            environmentChunksToUpdate.RemoveAt(i--);

            if (ups >= MAX_UPDATES_PER_FRAME)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Links a fire block to the pixel of its block column in its own layer. The layer is chosen by
    /// the chunk index y, and the pixel by TerrainBlockIndex x and z. Pixel colors are not
    /// recomputed and no chunk is queued here; that only happens in
    /// TryAddUpdateChunksFromUpdatedFireBlocks.
    /// </summary>
    public static void AddFireBlock(FireBlock fireBlock)
    {
        TerrainBlock terrainBlock = fireBlock.TerrainBlock;
        Vector3Int index = terrainBlock.TerrainChunk3Y.TerrainChunkIndex;

        // The Dictionary indexer throws KeyNotFoundException if the layers have not been created
        // by Load or ReInitNewGame.
        EnvironmentLayer environmentLayer = EnvironmentLayers[index.y];
        EnvironmentPixel environmentPixel = environmentLayer.EnvironmentPixels[terrainBlock.TerrainBlockIndex.x, terrainBlock.TerrainBlockIndex.z];

        // Keeps each fire block at most once per pixel, so repeated adds do not inflate
        // LinkedFireBlocks.
        if (!environmentPixel.LinkedFireBlocks.Contains(fireBlock))
        {
            environmentPixel.LinkedFireBlocks.Add(fireBlock);
        }
    }

    /// <summary>
    /// Unlinks the fire block from its pixel. List.Remove does nothing if the block was never
    /// linked. As with adding, colors and the update queue are left untouched.
    /// </summary>
    public static void RemoveFireBlock(FireBlock fireBlock)
    {
        TerrainBlock terrainBlock = fireBlock.TerrainBlock;
        Vector3Int index = terrainBlock.TerrainChunk3Y.TerrainChunkIndex;

        EnvironmentLayer environmentLayer = EnvironmentLayers[index.y];
        EnvironmentPixel environmentPixel = environmentLayer.EnvironmentPixels[terrainBlock.TerrainBlockIndex.x, terrainBlock.TerrainBlockIndex.z];

        environmentPixel.LinkedFireBlocks.Remove(fireBlock);
    }

    /// <summary>
    /// For each updated block, this sets the pixel's red channel in its own layer to the strongest
    /// burned factor among its linked fires. It writes the same value into the green channel of
    /// that column one layer up, if a terrain chunk exists there. It then queues every chunk whose
    /// texture window covers the block, in both layers.
    /// </summary>
    public static void TryAddUpdateChunksFromUpdatedFireBlocks(List<TerrainBlock> fireBlocksUpdated)
    {
        if (fireBlocksUpdated.Count == 0)
        {
            return;
        }

        foreach (var v in fireBlocksUpdated)
        {
            // A null entry ends the whole method, so entries after it in the list are not
            // processed in this call.
            if (v == null)
            {
                return;
            }

            Vector3Int index = v.TerrainChunk3Y.TerrainChunkIndex;
            EnvironmentLayer environmentLayer = EnvironmentLayers[index.y];

            EnvironmentPixel environmentPixel = environmentLayer.EnvironmentPixels[v.TerrainBlockIndex.x, v.TerrainBlockIndex.z];
            // For example, linked fires with factors 0.3 and 0.7 give 0.7; a pixel with no linked
            // fires gets 0.
            float intensity = CalculateFinalEnvironmentPixelColor(environmentPixel);

            // Always split up into for channels (red)
            environmentPixel.ColorFinal.r = intensity;

            // Also check if there is a fire chunk above.
            TerrainChunk3Y topTerrainChunk = TF.GetTerrainChunkAtIndex(v.TerrainChunk3Y.TerrainChunkIndex + new Vector3Int(0, 1, 0));
            // The upper-layer write and queueing happen only when TF returns a terrain chunk one
            // index above.
            if (topTerrainChunk != null)
            {
                Vector3Int indexTop = topTerrainChunk.TerrainChunkIndex;
                EnvironmentLayer environmentLayerTop = EnvironmentLayers[indexTop.y];

                EnvironmentPixel environmentPixelTop = environmentLayerTop.EnvironmentPixels[v.TerrainBlockIndex.x, v.TerrainBlockIndex.z];

                // Per the ColorFinal field notes, green drives vegetation opacity, so burning at
                // this column hides vegetation drawn in the layer above.
                environmentPixelTop.ColorFinal.g = intensity;


                // Add a chunk above..
                EnvironmentChunk environmentChunkTop = EF.TryGetEnvironmentChunkElseCreate(indexTop);

                // add the chunk(s) !
                List<Vector3Int> indices = TryGetEnvironmentChunks(indexTop, v.TerrainBlockIndex);

                foreach (var iii in indices)
                {
                    // A newly created chunk is registered and gets its texture uploaded
                    // immediately inside AddEnvironmentChunk.
                    EnvironmentChunk environmentChunk = EF.TryGetEnvironmentChunkElseCreate(iii);

                    // always add the chunk to cache..
                    if (!environmentChunksToUpdate.Contains(environmentChunk))
                    {
                        environmentChunksToUpdate.Add(environmentChunk);
                    }
                }
            }

            // add the chunk(s) !
            List<Vector3Int> ownChunkIndices = TryGetEnvironmentChunks(v.TerrainChunk3Y.TerrainChunkIndex, v.TerrainBlockIndex);

            foreach (var iii in ownChunkIndices)
            {
                EnvironmentChunk environmentChunk = EF.TryGetEnvironmentChunkElseCreate(iii);

                // always add the chunk to cache..
                if (!environmentChunksToUpdate.Contains(environmentChunk))
                {
                    environmentChunksToUpdate.Add(environmentChunk);
                }
            }
        }
    }

    /// <summary>
    /// Returns the maximum GetCurrentBurnedFactor over the linked fire blocks. The starting value
    /// of 0 means an empty list gives 0 and negative factors never win.
    /// </summary>
    private static float CalculateFinalEnvironmentPixelColor(EnvironmentPixel environmentPixel)
    {
        float burnedFactor = 0f;

        foreach (FireBlock fireBlock in environmentPixel.LinkedFireBlocks)
        {
            if (fireBlock.GetCurrentBurnedFactor() > burnedFactor)
            {
                burnedFactor = fireBlock.GetCurrentBurnedFactor();
            }
        }

        return burnedFactor;
    }

    /// <summary>
    /// Returns the chunk itself plus every neighbour whose texture window also covers this block.
    /// Each chunk texture samples one block past each side of its 16-block area, so a block on a
    /// chunk border also appears in the adjacent chunk's texture. The neighbour indices are added
    /// without any bounds check.
    /// </summary>
    private static List<Vector3Int> TryGetEnvironmentChunks(Vector3Int terrainChunkIndex, Vector3Int terrainBlockIndex)
    {
        environmentChunkIndices.Clear();

        environmentChunkIndices.Add(terrainChunkIndex);

        // Border Fixing
        // Edge
        bool edgeLeft = false;
        bool edgeRight = false;
        bool edgeDown = false;
        bool edgeUp = false;

        // calc edges
        if (terrainBlockIndex.x != 0 && terrainBlockIndex.x % 16 == 0)
        {
            edgeLeft = true;
        }

        // Block x = 47 (47 % 16 == 15) lies in chunk 2, whose right neighbour, chunk 3, starts its
        // window at block 47.
        if (terrainBlockIndex.x != MainManager.TerrainManager.TerrainChunks3YSize.x && terrainBlockIndex.x % 16 == (16 - 1))
        {
            edgeRight = true;
        }

        if (terrainBlockIndex.z != 0 && terrainBlockIndex.z % 16 == 0)
        {
            edgeDown = true;
        }

        if (terrainBlockIndex.z != MainManager.TerrainManager.TerrainChunks3YSize.z && terrainBlockIndex.z % 16 == (16 - 1))
        {
            edgeUp = true;
        }

        // edges
        if (edgeLeft)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(-1, 0, 0));
        }
        if (edgeRight)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(1, 0, 0));
        }
        if (edgeDown)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(0, 0, -1));
        }
        if (edgeUp)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(0, 0, 1));
        }

        // "corners"
        if (edgeLeft && edgeDown)
        {
            // A block on both an x and a z boundary is also a corner texel of the diagonal chunk.
            // For example, block (32, 32) lies in chunk (2, 2) and also in the window of chunk (1,
            // 1), which spans blocks 15 to 32 on both axes.
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(-1, 0, -1));
        }

        if (edgeLeft && edgeUp)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(-1, 0, 1));
        }

        if (edgeRight && edgeDown)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(1, 0, -1));
        }

        if (edgeRight && edgeUp)
        {
            environmentChunkIndices.Add(terrainChunkIndex + new Vector3Int(1, 0, 1));
        }

        // The caller receives the shared list itself, between one and four entries, valid only
        // until the next call.
        return environmentChunkIndices;
    }
    /// <summary>
    /// Registers burn materials for a resource item whose prefab has an ItemHitListener with both
    /// MaterialN and MaterialB set. MaterialN2 and MaterialB2 are copied even when null.
    /// Dictionary.Add throws on a repeated item, so each item may be loaded only once until EICMIs
    /// is cleared.
    /// </summary>
    public static void TryLoadEICMIs(ItemResource item)
    {
        if (item == null || item.PSIResource.PrefabItem == null)
        {
            return;
        }

        ItemHitListener itemHitListener = item.PSIResource.PrefabItem.GetComponent<ItemHitListener>();

        if (itemHitListener == null)
        {
            return;
        }

        // No burn
        if (itemHitListener.MaterialN == null || itemHitListener.MaterialB == null)
        {
            return;
        }

        EnvironmentItemContainerMaterialInfo eicmi = new EnvironmentItemContainerMaterialInfo()
        {
            Item = item,
            MaterialN = itemHitListener.MaterialN,
            MaterialB = itemHitListener.MaterialB,
            MaterialN2 = itemHitListener.MaterialN2,
            MaterialB2 = itemHitListener.MaterialB2
        };

        EICMIs.Add(item, eicmi);
    }

    public static EnvironmentItemContainerMaterialInfo GetEICMI(ItemResource item)
    {
        // Returns null for a null item or one that TryLoadEICMIs skipped or never saw.
        if (item != null && EICMIs.ContainsKey(item))
        {
            return EICMIs[item];
        }

        return null;
    }

    /// <summary>
    /// Tries to get the environment build component material info.
    /// </summary>
    /// <returns>The get environment build component material info.</returns>
    /// <param name="terrainChunk">Terrain chunk.</param>
    /// <param name="item">Item.</param>
    public static EnvironmentBuildComponentMaterialInfo TryGetEnvironmentBuildComponentMaterialInfo(TerrainChunk3Y terrainChunk, ItemBuildComponent item)
    {
        // Returns null when either argument is null, when no environment chunk exists for the
        // terrain chunk yet, or when the component has no entry. Otherwise it returns that chunk's
        // own cloned materials for the component.
        if (terrainChunk == null || item == null)
        {
            return null;
        }

        if (!EnvironmentChunks.ContainsKey(terrainChunk.TerrainChunkIndex))
        {
            return null;
        }

        EnvironmentChunk environmentChunk = EnvironmentChunks[terrainChunk.TerrainChunkIndex];

        if (!environmentChunk.EBCMs.ContainsKey(item))
        {
            return null;
        }

        return environmentChunk.EBCMs[item];
    }

    /// <summary>
    /// Tries to get the environment terrain rock material info.
    /// </summary>
    /// <returns>The get environment terrain rock material info.</returns>
    /// <param name="terrainChunk">Terrain chunk.</param>
    /// <param name="item">Item.</param>
    public static EnvironmentTerrainRockMaterialInfo TryGetEnvironmentTerrainRockMaterialInfo(TerrainChunk3Y terrainChunk, ItemTerrainRock item)
    {
        // Same lookup chain as the build-component variant, but for the per-chunk rock material
        // clones in ETRMs.
        if (terrainChunk == null || item == null)
        {
            return null;
        }

        if (!EnvironmentChunks.ContainsKey(terrainChunk.TerrainChunkIndex))
        {
            return null;
        }

        EnvironmentChunk environmentChunk = EnvironmentChunks[terrainChunk.TerrainChunkIndex];

        if (!environmentChunk.ETRMs.ContainsKey(item))
        {
            return null;
        }

        return environmentChunk.ETRMs[item];
    }

    /// <summary>
    /// One per vertical chunk layer. It holds a pixel for every block column of the whole world,
    /// sized TerrainBlocksSize.x by TerrainBlocksSize.z.
    /// </summary>
    public class EnvironmentLayer
    {
        public EnvironmentPixel[,] EnvironmentPixels;

        /// <summary>
        /// The colors array must hold at least TerrainBlocksSize.x * TerrainBlocksSize.z entries.
        /// With x = 256, pixel (3, 2) reads colors[3 + 2 * 256] = colors[515]. Every layer gets the
        /// same base colors.
        /// </summary>
        public void Init(Color[] colors)
        {
            EnvironmentPixels = new EnvironmentPixel[MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.z];

            for (int j = 0; j < EnvironmentPixels.GetLength(1); j++)
            {
                for (int i = 0; i < EnvironmentPixels.GetLength(0); i++)
                {
                    EnvironmentPixel environmentPixel = new EnvironmentPixel();

                    // Set Colors.
                    environmentPixel.ColorBase = colors[i + j * MainManager.TerrainManager.TerrainBlocksSize.x];
                    // Color is a struct, so ColorFinal is an independent copy. Later writes to its
                    // r or g channel leave ColorBase unchanged.
                    environmentPixel.ColorFinal = environmentPixel.ColorBase;

                    EnvironmentPixels[i, j] = environmentPixel;
                }
            }
        }
    }

    /// <summary>
    /// Helpers that move pixel data into chunk textures, decide a chunk's fire state, swap its
    /// materials, look up or create chunks, and push grass cutout parameters.
    /// </summary>
    public static class EF
    {
        /// <summary>
        /// A single 18 * 18 = 324 color buffer reused by every texture upload. Texture2D.SetPixels
        /// needs an array of width * height, so this size must match CreateTexture.
        /// </summary>
        private static Color[] colorsToApply = new Color[18 * 18];

        /// <summary>
        /// Copies an 18x18 window of final pixel colors, starting one block before the chunk origin
        /// on x and z, into the chunk texture. Coordinates outside the world clamp to the nearest
        /// edge pixel. For chunk (0, y, 0), xx = -1 is read as column 0, so the texture's first
        /// column repeats block column 0.
        /// </summary>
        public static void ApplyEnvironmentChunkTexture(EnvironmentChunk environmentChunk)
        {
            int layerIndex = environmentChunk.TerrainChunkIndex.y;
            int xx = environmentChunk.TerrainBlockOffset.x - 1;
            int yy = environmentChunk.TerrainBlockOffset.z - 1;

            int xxPlusChunk = xx + 16 + 2;
            int yyPlusChunk = yy + 16 + 2;

            EnvironmentLayer environmentLayer = EnvironmentLayers[layerIndex];

            // ii advances with x fastest and z slowest, matching the row-by-row order
            // Texture2D.SetPixels expects, so texture row n corresponds to block z = yy + n.
            int ii = 0;
            for (int j = yy; j < yyPlusChunk; j++)
            {
                for (int i = xx; i < xxPlusChunk; i++)
                {
                    int iCheck = i;
                    int jCheck = j;

                    if (i < 0)
                    {
                        iCheck = 0;
                    }

                    if (i >= MainManager.TerrainManager.TerrainBlocksSize.x)
                    {
                        iCheck = MainManager.TerrainManager.TerrainBlocksSize.x - 1;
                    }

                    if (j < 0)
                    {
                        jCheck = 0;
                    }

                    if (j >= MainManager.TerrainManager.TerrainBlocksSize.z)
                    {
                        jCheck = MainManager.TerrainManager.TerrainBlocksSize.z - 1;
                    }

                    EnvironmentPixel environmentPixel = environmentLayer.EnvironmentPixels[iCheck, jCheck];

                    colorsToApply[ii] = environmentPixel.ColorFinal;
                    ii++;
                }
            }

            // apply texture
            environmentChunk.Texture2DUpdate.SetPixels(colorsToApply);
            // Apply uploads to the GPU. Every cloned material references this texture object, so
            // all of them see the new data without being reassigned.
            environmentChunk.Texture2DUpdate.Apply();
        }

        /// <summary>
        /// A chunk stays active if fire is linked anywhere in its own window or in the window of
        /// the chunk one layer down. This mirrors TryAddUpdateChunksFromUpdatedFireBlocks, which
        /// writes vegetation opacity into the layer above a fire.
        /// </summary>
        public static bool CheckIfEnvironmentChunkIsStillActive(EnvironmentChunk environmentChunk)
        {
            bool stillActive = CheckIfEnvironmentChunkSingleIsStillActive(environmentChunk);

            if (stillActive)
            {
                return true;
            }

            // also check chunk below the fire.
            EnvironmentChunk environmentChunkBelow = TryGetEnvironmentChunk(environmentChunk.TerrainChunkIndex + new Vector3Int(0, -1, 0));

            if (environmentChunkBelow != null)
            {
                bool stillActiveBelow = CheckIfEnvironmentChunkSingleIsStillActive(environmentChunkBelow);

                if (stillActiveBelow)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the same clamped 18x18 window as the texture upload and returns at the first pixel
        /// with any linked fire block. Burned-out pixels with no remaining links do not count.
        /// </summary>
        private static bool CheckIfEnvironmentChunkSingleIsStillActive(EnvironmentChunk environmentChunk)
        {
            int layerIndex = environmentChunk.TerrainChunkIndex.y;
            int xx = environmentChunk.TerrainBlockOffset.x - 1;
            int yy = environmentChunk.TerrainBlockOffset.z - 1;

            int xxPlusChunk = xx + 16 + 2;
            int yyPlusChunk = yy + 16 + 2;

            EnvironmentLayer environmentLayer = EnvironmentLayers[layerIndex];

            for (int j = yy; j < yyPlusChunk; j++)
            {
                for (int i = xx; i < xxPlusChunk; i++)
                {
                    int iCheck = i;
                    int jCheck = j;

                    if (i < 0)
                    {
                        iCheck = 0;
                    }

                    if (i >= MainManager.TerrainManager.TerrainBlocksSize.x)
                    {
                        iCheck = MainManager.TerrainManager.TerrainBlocksSize.x - 1;
                    }

                    if (j < 0)
                    {
                        jCheck = 0;
                    }

                    if (j >= MainManager.TerrainManager.TerrainBlocksSize.z)
                    {
                        jCheck = MainManager.TerrainManager.TerrainBlocksSize.z - 1;
                    }

                    // At least something is burning..
                    EnvironmentPixel environmentPixel = environmentLayer.EnvironmentPixels[iCheck, jCheck];

                    if (environmentPixel.LinkedFireBlocks.Count != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Points the terrain chunk's grass, blocks, prepared plants, rocks and build components at
        /// this environment chunk's clones, which sample its texture. If no terrain chunk exists it
        /// returns early, although the caller still marks the chunk active.
        /// </summary>
        public static void ApplyEnvironmentChunkMaterial(EnvironmentChunk environmentChunk)
        {
            TerrainChunk3Y terrainChunk = TF.GetTerrainChunkAtIndex(environmentChunk.TerrainChunkIndex);

            if (terrainChunk == null)
            {
                return;
            }

            terrainChunk.TerrainChunkItemTerrainGrass.SetSharedMaterial(environmentChunk.MaterialGrass);
            terrainChunk.SetSharedBlocksMaterial(environmentChunk.MaterialBlocks);
            terrainChunk.TerrainChunkPlantsPrepared.SetSharedMaterial(environmentChunk.MaterialPrepared);

            // iterate over rocks
            foreach (var v in environmentChunk.ETRMs)
            {
                EnvironmentTerrainRockMaterialInfo etrmi = v.Value;

                terrainChunk.SetSharedRocksMaterial(etrmi.ItemTerrainRock, etrmi.MaterialN);
            }

            // iterate over buildbomponents
            foreach (var v in environmentChunk.EBCMs)
            {
                EnvironmentBuildComponentMaterialInfo ebcmi = v.Value;

                MainManager.BuildingManager.BuildMeshManager.TrySetSharedMaterials(ebcmi.ItemBuildComponent, terrainChunk, ebcmi.MaterialN, ebcmi.MaterialT);
            }
        }

        /// <summary>
        /// Restores the shared default materials. Grass gets TerrainGrassMaterials[0], blocks and
        /// plants get their managers' materials, each rock gets its own MatRock, and build
        /// components are reset by BuildMeshManager. The per-chunk clones stay alive for later
        /// reactivation.
        /// </summary>
        public static void UnApplyEnvironmentChunkMaterial(EnvironmentChunk environmentChunk)
        {
            TerrainChunk3Y terrainChunk = TF.GetTerrainChunkAtIndex(environmentChunk.TerrainChunkIndex);

            if (terrainChunk == null)
            {
                return;
            }

            terrainChunk.TerrainChunkItemTerrainGrass.SetSharedMaterial(TerrainVegetationManager.TerrainGrassMaterials[0]);
            terrainChunk.SetSharedBlocksMaterial(MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocks);
            terrainChunk.TerrainChunkPlantsPrepared.SetSharedMaterial(MainManager.TerrainManager.TerrainPlantManager.MaterialTerrainZonePlantPrepared);

            // iterate over rocks
            foreach (var v in environmentChunk.ETRMs)
            {
                EnvironmentTerrainRockMaterialInfo etrmi = v.Value;

                terrainChunk.SetSharedRocksMaterial(etrmi.ItemTerrainRock, etrmi.ItemTerrainRock.PSITerrainRock.MatRock);
            }

            // iterate over buildbomponents
            foreach (var v in environmentChunk.EBCMs)
            {
                EnvironmentBuildComponentMaterialInfo ebcmi = v.Value;

                MainManager.BuildingManager.BuildMeshManager.TryResetMaterial(ebcmi.ItemBuildComponent, terrainChunk);
            }
        }

        /// <summary>
        /// Returns the existing chunk, or creates, uploads and registers a new one. Either way the
        /// index is in EnvironmentChunks afterwards.
        /// </summary>
        public static EnvironmentChunk TryGetEnvironmentChunkElseCreate(Vector3Int terrainChunkIndex)
        {
            if (EnvironmentChunks.ContainsKey(terrainChunkIndex))
            {
                return EnvironmentChunks[terrainChunkIndex];
            }
            EnvironmentChunk environmentChunk = AddEnvironmentChunk(terrainChunkIndex);
            return environmentChunk;
        }

        public static EnvironmentChunk TryGetEnvironmentChunk(Vector3Int terrainChunkIndex)
        {
            if (EnvironmentChunks.ContainsKey(terrainChunkIndex))
            {
                return EnvironmentChunks[terrainChunkIndex];
            }

            return null;
        }

        /// <summary>
        /// The order matters: Init sets TerrainBlockOffset, CreateTexture makes Texture2DUpdate,
        /// and CreateMaterials reads both. The result is not yet registered in EnvironmentChunks.
        /// </summary>
        public static EnvironmentChunk CreateEnvironmentChunk(Vector3Int terrainChunkIndex)
        {
            EnvironmentChunk environmentChunk = new EnvironmentChunk();

            environmentChunk.Init(terrainChunkIndex);
            environmentChunk.CreateTexture();
            environmentChunk.CreateMaterials(TerrainVegetationManager.TerrainGrassMaterials[0], MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocks, MainManager.TerrainManager.TerrainPlantManager.MaterialTerrainZonePlantPrepared);

            return environmentChunk;
        }

        public static EnvironmentChunk AddEnvironmentChunk(Vector3Int terrainChunkIndex)
        {
            // The texture is filled before registration, so the first material swap on this chunk
            // already shows current colors. Dictionary.Add throws on an existing index, which the
            // caller's ContainsKey check prevents.
            EnvironmentChunk environmentChunk = CreateEnvironmentChunk(terrainChunkIndex);
            ApplyEnvironmentChunkTexture(environmentChunk);
            EnvironmentChunks.Add(terrainChunkIndex, environmentChunk);

            return environmentChunk;
        }

        /// <summary>
        /// Returns null for indices without an environment chunk, meaning areas no fire has
        /// reached.
        /// </summary>
        public static Material TryGetGrassMaterial(Vector3Int terrainChunkIndex)
        {
            if (EnvironmentChunks.ContainsKey(terrainChunkIndex))
            {
                return EnvironmentChunks[terrainChunkIndex].MaterialGrass;
            }

            return null;
        }

        /// <summary>
        /// Sets cutout parameters on the grass clone of every existing chunk. Chunks created
        /// afterwards are cloned from TerrainGrassMaterials[0] and are not touched by this call.
        /// </summary>
        public static void SetGrassCutCoords(Vector4 coord, int height)
        {
            foreach (var v in EnvironmentChunks)
            {
                v.Value.MaterialGrass.SetVector("_CutoutCoords", coord);
                v.Value.MaterialGrass.SetFloat("_CutoutCoordsHeight", height);
            }
        }

        /// <summary>
        /// Only the coordinates are zeroed; _CutoutCoordsHeight keeps the last value set.
        /// </summary>
        public static void SetGrassCutCoordsNull()
        {
            foreach (var v in EnvironmentChunks)
            {
                v.Value.MaterialGrass.SetVector("_CutoutCoords", Vector4.zero);
            }
        }
    }

    /// <summary>
    /// Per-terrain-chunk state: an 18x18 burn texture and a set of material clones that sample it,
    /// one for each terrain, rock and build-component material.
    /// </summary>
    public class EnvironmentChunk
    {
        public Vector3Int TerrainChunkIndex;
        /// <summary>
        /// Block coordinates of the chunk origin, computed as 16 blocks per chunk on x and z and 3
        /// on y. Index (2, 1, 3) gives (32, 3, 48).
        /// </summary>
        public Vector3Int TerrainBlockOffset;

        public Material MaterialGrass;
        public Material MaterialBlocks;
        public Material MaterialPrepared;

        public Texture2D Texture2DUpdate;

        /// <summary>
        /// Set only by the late-update pass, and true while this chunk's clones are applied to the
        /// terrain chunk.
        /// </summary>
        public bool IsActive = false;

        /// <summary>
        /// Rock clones keyed by rock item and component clones keyed by build component, filled
        /// once in CreateMaterials.
        /// </summary>
        public Dictionary<ItemTerrainRock, EnvironmentTerrainRockMaterialInfo> ETRMs = new Dictionary<ItemTerrainRock, EnvironmentManager.EnvironmentTerrainRockMaterialInfo>();
        public Dictionary<ItemBuildComponent, EnvironmentBuildComponentMaterialInfo> EBCMs = new Dictionary<ItemBuildComponent, EnvironmentBuildComponentMaterialInfo>();

        public void Init(Vector3Int terrainChunkIndex)
        {
            this.TerrainChunkIndex = terrainChunkIndex;
            this.TerrainBlockOffset = new Vector3Int(TerrainChunkIndex.x * 16, TerrainChunkIndex.y * 3, TerrainChunkIndex.z * 16);
        }

        /// <summary>
        /// 18 texels is 16 blocks plus one border block on each side. Clamp mode keeps sampling
        /// past the edge from wrapping to the opposite side, and there are no mipmaps.
        /// </summary>
        public void CreateTexture()
        {
            // create texture!
            Texture2DUpdate = new Texture2D(18, 18, TextureFormat.RGBA32, false);
            Texture2DUpdate.wrapMode = TextureWrapMode.Clamp;
        }

        /// <summary>
        /// Creates the material.
        /// </summary>
        public void CreateMaterials(Material materialGrass, Material materialBlocks, Material materialPrepared)
        {
            // Each base material is cloned so setting this chunk's texture and offset does not
            // alter the shared material. Unlike SetUpMaterial, these three clones get no
            // _WorldSize.
            MaterialGrass = new Material(materialGrass);
            MaterialGrass.SetTexture("_TerrainTex", Texture2DUpdate);
            MaterialGrass.SetVector("_WorldOffset", new Vector4(TerrainBlockOffset.x, TerrainBlockOffset.y, TerrainBlockOffset.z, 0f));

            MaterialBlocks = new Material(materialBlocks);
            MaterialBlocks.SetTexture("_TerrainTex", Texture2DUpdate);
            MaterialBlocks.SetVector("_WorldOffset", new Vector4(TerrainBlockOffset.x, TerrainBlockOffset.y, TerrainBlockOffset.z, 0f));

            MaterialPrepared = new Material(materialPrepared);
            MaterialPrepared.SetTexture("_TerrainTex", Texture2DUpdate);
            MaterialPrepared.SetVector("_WorldOffset", new Vector4(TerrainBlockOffset.x, TerrainBlockOffset.y, TerrainBlockOffset.z, 0f));

            // add all terrain rock materials
            foreach (var v in TerrainRockManager.ItemsTerrainRock)
            {
                Material material = SetUpMaterial(v.PSITerrainRock.MatRock);
                ETRMs.Add(v, new EnvironmentTerrainRockMaterialInfo()
                {
                    MaterialN = material,
                    ItemTerrainRock = v
                });
            }

            // add all build component materials
            // floor
            foreach (var v in BuildWallManager.ItemBuildComponents)
            {
                // Dictionary.Add throws if a component key is already present, so a component
                // listed in more than one of these source collections would stop material
                // creation.
                ItemBuildComponent itemBuildComponent = v.Value;
                Material material = SetUpMaterial(BuildWallManager.GetFloorMaterialBurned(itemBuildComponent));

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // wall01
            foreach (var v in BuildWallManager.ItemBuildComponentsWall01)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                // Wall, stair and roof sets provide two materials, stored as MaterialN and
                // MaterialT. Floors, fences, battlements, chimneys and doors fill only MaterialN.
                BuildWallManager.MaterialTSet materialTSet = BuildWallManager.GetWallMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialTSet.MatN);
                Material materialT = SetUpMaterial(materialTSet.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // wall00
            foreach (var v in BuildWallManager.ItemBuildComponentsWall00)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTS = BuildWallManager.GetWallMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialTS.MatN);
                Material materialT = SetUpMaterial(materialTS.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // wall00 doors full
            foreach (var v in BuildWallManager.ItemBuildComponentsWall00DF)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTS = BuildWallManager.GetWallMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialTS.MatN);
                Material materialT = SetUpMaterial(materialTS.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // wall00 wall full
            foreach (var v in BuildWallManager.ItemBuildComponentsWall00WF)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTS = BuildWallManager.GetWallMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialTS.MatN);
                Material materialT = SetUpMaterial(materialTS.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // roof
            foreach (var v in BuildWallManager.ItemBuildComponentsRoof)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                // For roofs, MatBase is stored as MaterialN and MatRoof as MaterialT.
                BuildWallManager.MaterialRoofSet materialR = BuildWallManager.GetRoofMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialR.MatBase);
                Material materialT = SetUpMaterial(materialR.MatRoof);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // stairs straight00 has full
            foreach (var v in BuildWallManager.ItemBuildComponentsStairStraight00Full)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTSet = BuildWallManager.GetStairMaterialBurned(itemBuildComponent as ItemBuildComponentStair);

                Material material = SetUpMaterial(materialTSet.MatN);
                Material materialT = SetUpMaterial(materialTSet.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // stairs right00 has full
            foreach (var v in BuildWallManager.ItemBuildComponentsStairRight00Full)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTSet = BuildWallManager.GetStairMaterialBurned(itemBuildComponent as ItemBuildComponentStair);

                Material material = SetUpMaterial(materialTSet.MatN);
                Material materialT = SetUpMaterial(materialTSet.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // stairs left00 has full
            foreach (var v in BuildWallManager.ItemBuildComponentsStairLeft00Full)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialTSet materialTSet = BuildWallManager.GetStairMaterialBurned(itemBuildComponent as ItemBuildComponentStair);

                Material material = SetUpMaterial(materialTSet.MatN);
                Material materialT = SetUpMaterial(materialTSet.MatT);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // fences
            foreach (var v in BuildWallManager.ItemBuildComponentsFence)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                Material material = SetUpMaterial(BuildWallManager.GetFenceMaterialBurned(itemBuildComponent));

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // fence doors
            foreach (var v in BuildWallManager.ItemBuildComponentsFenceDoor)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                Material material = SetUpMaterial(BuildWallManager.GetFenceDoorMaterialBurned(itemBuildComponent));

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // battlement
            foreach (var v in BuildWallManager.ItemBuildComponentsBattlement)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                Material material = SetUpMaterial(BuildWallManager.GetBattlementMaterialBurned(itemBuildComponent));

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // chimneys
            foreach (var v in BuildWallManager.ItemBuildComponentsChimneys)
            {
                ItemBuildComponent itemBuildComponent = v.Value;
                BuildWallManager.MaterialNormalSet materialN = BuildWallManager.GetChimneyMaterialBurned(itemBuildComponent);

                Material material = SetUpMaterial(materialN.MatN);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // doors
            foreach (var v in BuildWallManager.MaterialSetsDoorBurned)
            {
                // Doors and windows are taken from the burned-material dictionaries, whose keys
                // are the components themselves, rather than from component collections.
                ItemBuildComponent itemBuildComponent = v.Key;
                Material material = SetUpMaterial(v.Value.MaterialBurned);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    ItemBuildComponent = itemBuildComponent
                });
            }

            // windows
            foreach (var v in BuildWallManager.MaterialSetsWindowBurned)
            {
                ItemBuildComponent itemBuildComponent = v.Key;
                Material material = SetUpMaterial(v.Value.MaterialBurned);
                // For windows, MaterialBurned2 is stored as MaterialT.
                Material materialT = SetUpMaterial(v.Value.MaterialBurned2);

                EBCMs.Add(itemBuildComponent, new EnvironmentBuildComponentMaterialInfo()
                {
                    MaterialN = material,
                    MaterialT = materialT,
                    ItemBuildComponent = itemBuildComponent
                });
            }
        }

        /// <summary>
        /// A null source stays null, so an info entry may hold a null MaterialN or MaterialT.
        /// Otherwise the copy is bound to this chunk's texture, its block offset and the world
        /// block size.
        /// </summary>
        private Material SetUpMaterial(Material material)
        {
            if (material == null)
            {
                return null;
            }

            Material materialCopy = new Material(material);
            materialCopy.SetTexture("_TerrainTex", Texture2DUpdate);
            materialCopy.SetVector("_WorldOffset", new Vector4(TerrainBlockOffset.x, TerrainBlockOffset.y, TerrainBlockOffset.z, 0f));
            materialCopy.SetVector("_WorldSize", new Vector4(MainManager.TerrainManager.TerrainBlocksSize.x, MainManager.TerrainManager.TerrainBlocksSize.y, MainManager.TerrainManager.TerrainBlocksSize.z, 0f));

            return materialCopy;
        }

        /// <summary>
        /// Destroys every material and the texture this chunk created and empties both
        /// dictionaries. The chunk must not be used or reactivated afterwards.
        /// </summary>
        public void DestroyAll()
        {
            UnityEngine.Object.DestroyImmediate(MaterialGrass);
            UnityEngine.Object.DestroyImmediate(MaterialBlocks);
            UnityEngine.Object.DestroyImmediate(MaterialPrepared);

            foreach (var v in EBCMs)
            {
                v.Value.Destroy();
            }
            EBCMs.Clear();

            // iterate over rocks
            foreach (var v in ETRMs)
            {
                v.Value.Destroy();
            }
            ETRMs.Clear();

            UnityEngine.Object.DestroyImmediate(Texture2DUpdate);
        }
    }

    /// <summary>
    /// Per-chunk material clones for one build component. MaterialT is only set for the kinds that
    /// have a second material in CreateMaterials.
    /// </summary>
    public class EnvironmentBuildComponentMaterialInfo
    {
        public ItemBuildComponent ItemBuildComponent;

        public Material MaterialN;  // normal
        public Material MaterialT;  // transparent

        /// <summary>
        /// Destroys both clones; these are owned by the chunk, not shared.
        /// </summary>
        public void Destroy()
        {
            UnityEngine.Object.DestroyImmediate(MaterialN);
            UnityEngine.Object.DestroyImmediate(MaterialT);
        }
    }

    /// <summary>
    /// Per-chunk clone of one rock item's material; the restore path reads the original from the
    /// item itself.
    /// </summary>
    public class EnvironmentTerrainRockMaterialInfo
    {
        public ItemTerrainRock ItemTerrainRock;

        public Material MaterialN;  // normal

        public void Destroy()
        {
            UnityEngine.Object.DestroyImmediate(MaterialN);
        }
    }

    /// <summary>
    /// Burn state of one block column in one layer.
    /// </summary>
    public class EnvironmentPixel
    {
        public Color ColorBase;     // pixel color of the environment (from biome map). No fire.

        /// <summary>
        /// Filled by AddFireBlock without duplicates. A non-empty list anywhere in a chunk's window
        /// keeps that chunk active.
        /// </summary>
        public List<FireBlock> LinkedFireBlocks = new List<FireBlock>();

        /// <summary>
        /// The black start value is replaced by ColorBase in EnvironmentLayer.Init.
        /// </summary>
        public Color ColorFinal = Color.black;  // Red: Burned (this will change the texture of the ground!)
                                                // Green: Opacity of the vegetation materials (0f is visible, 1f is burned)
    }

    /// <summary>
    /// Built only by TryLoadEICMIs, which guarantees MaterialN and MaterialB are non-null;
    /// MaterialN2 and MaterialB2 may be null.
    /// </summary>
    public class EnvironmentItemContainerMaterialInfo
    {
        public ItemResource Item;

        public Material MaterialN;  // normal
        public Material MaterialB;  // burned

        public Material MaterialN2;
        public Material MaterialB2;
    }
}
