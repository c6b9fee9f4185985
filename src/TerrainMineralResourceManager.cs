/*
 * Finds mineral resource deposits on the terrain map, tracks the scanner zones drawn over them,
 * and saves and loads the deposits. Init flood-fills connected map pixels of one resource ID into
 * a source with one tile per ground-level block. Scanners add or remove a radius of zone tiles,
 * created on demand and grouped per chunk; scanning marks sources as discovered by the scanner's
 * owner, and each change recolours tiles and rebuilds only the touched chunk meshes. Deep
 * drillings link to the source under them, and a source whose amount reaches zero is destroyed
 * with its tiles.
 */
using static BMF;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainMineralResourceManager : MonoBehaviour
{
    /// <summary>
    /// Material handed to every zone chunk's renderer when the chunk is created.
    /// </summary>
    [SerializeField]
    public Material MaterialTerrainMineralResourceZone;

    // sources
    public List<TerrainMineralResourceSource> TerrainMineralResourceSources = new List<TerrainMineralResourceSource>();
    /// <summary>
    /// Keyed by ground-level blocks (y index 0), which is why callers pass blocks through
    /// TF.TerrainBlockYZero before a lookup; each block maps to at most one source tile, and Add
    /// throws on a repeated block.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainMineralResourceSourceTile> TerrainMineralResourceSourceTilesDict = new Dictionary<TerrainBlock, TerrainMineralResourceSourceTile>();
    // zone
    public Dictionary<TerrainChunk3Y, TerrainMineralResourceZoneChunk> TerrainMineralResourceZoneChunks = new Dictionary<TerrainChunk3Y, TerrainMineralResourceZoneChunk>();
    /// <summary>
    /// Global index of zone tiles; each entry is also held in the dictionary of the chunk it
    /// belongs to, and both are added to and removed from together.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainMineralResourceZoneTile> TerrainMineralResourceZoneTiles = new Dictionary<TerrainBlock, TerrainMineralResourceZoneTile>();

    public enum TYPE
    {
        FLUID,
        SOLID
    }
    public static TYPE GetMineralResourceTypeOfKey(string key)
    {
        try
        {
            // The key is upper-cased before parsing, so "fluid" and "Fluid" both give FLUID.
            return ((TYPE)Enum.Parse(typeof(TYPE), key.ToUpperInvariant()));
        }
        catch
        {
            // Any key that is not an enum name, and a null key (ToUpperInvariant throws), falls
            // back to SOLID.
            return TYPE.SOLID;
        }
    }
    public void Init(TerrainMap terrainMap)
    {
        // get List of TerrainMapPixels with IMR
        List<TerrainMap.TerrainMapPixel> terrainMapPixels = new List<TerrainMap.TerrainMapPixel>();
        // Grows while it is being walked below, so it works as a breadth-first queue for the
        // current source.
        List<TerrainMap.TerrainMapPixel> terrainMapPixelsToBeDestroyed = new List<TerrainMap.TerrainMapPixel>();
        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x++)
        {
            // The map's second axis runs along the terrain's z size; pixel (x, y) becomes block
            // index (x, 0, y) further down.
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.z; y++)
            {
                // 255 is the value this method treats as having no resource, both here and when it
                // marks pixels as consumed.
                if (terrainMap.TerrainMapPixels[x, y].MineralResource != 255)
                {
                    terrainMapPixels.Add(terrainMap.TerrainMapPixels[x, y]);
                }
            }
        }
        // Each pass takes the first pixel still waiting as the seed of a new source and removes
        // every pixel connected to it, so the loop ends once all resource pixels belong to some
        // source.
        while (terrainMapPixels.Count != 0)
        {
            // start terrainMapPixels[0]
            TerrainMap.TerrainMapPixel tmp_start = terrainMapPixels[0];
            // create IMR
            ItemMineralResource itemMineralResource = ItemDataBase.GetItemMineralResourceByID(tmp_start.MineralResource);
            TerrainMineralResourceSource terrainMineralResourceSource = new TerrainMineralResourceSource() { ItemMineralResource = itemMineralResource };
            // Registers the new source with a network identity so save data and network messages
            // can find it by ID.
            terrainMineralResourceSource.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainMineralResourceSource);
            terrainMineralResourceSource.InitUIInfoPanel();
            TerrainMineralResourceSources.Add(terrainMineralResourceSource);
            // check neighbours
            terrainMapPixelsToBeDestroyed.Clear();
            // Marking the seed with 255 keeps the neighbour scan from matching it and adding it a
            // second time.
            tmp_start.MineralResource = 255;
            terrainMapPixelsToBeDestroyed.Add(tmp_start);
            terrainMapPixels.Remove(tmp_start);
            TerrainMineralResourceSourceTile tmp_startTile = new TerrainMineralResourceSourceTile()
            {
                TerrainBlock = TF.GetTerrainBlockAtIndex(new Vector3Int(tmp_start.Index.x, 0, tmp_start.Index.y)),
                TerrainMineralResourceSource = terrainMineralResourceSource
            };
            TerrainMineralResourceSourceTilesDict.Add(tmp_startTile.TerrainBlock, tmp_startTile);
            terrainMineralResourceSource.TerrainMineralResourceSourceTiles.Add(tmp_startTile);
            // The bound is re-read on each pass, so neighbours appended inside the loop are
            // visited too, which spreads the source across the whole connected patch.
            for (int i = 0; i < terrainMapPixelsToBeDestroyed.Count; i++)
            {
                TerrainMap.TerrainMapPixel tmp_tmpd = terrainMapPixelsToBeDestroyed[i];
                terrainMapPixels.Remove(tmp_tmpd);

                foreach (TerrainMap.TerrainMapPixel tmp_neighbour in tmp_tmpd.TSS)
                {
                    // Only neighbours with the same resource ID join; a different resource next to
                    // it is left for its own seed later.
                    if (tmp_neighbour.MineralResource == terrainMineralResourceSource.ItemMineralResource.ID)
                    {
                        // Set to 255 before the neighbour is queued so another pixel of the patch
                        // cannot add it again.
                        tmp_neighbour.MineralResource = 255;
                        terrainMapPixelsToBeDestroyed.Add(tmp_neighbour);
                        // add to TMRSource
                        TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = new TerrainMineralResourceSourceTile()
                        {
                            TerrainBlock = TF.GetTerrainBlockAtIndex(new Vector3Int(tmp_neighbour.Index.x, 0, tmp_neighbour.Index.y)),
                            TerrainMineralResourceSource = terrainMineralResourceSource
                        };
                        // Each neighbour found in the scan gets a tile; the seed pixel itself is
                        // added before the loop. Add throws if the block is already a key.
                        TerrainMineralResourceSourceTilesDict.Add(terrainMineralResourceSourceTile.TerrainBlock, terrainMineralResourceSourceTile);
                        terrainMineralResourceSource.TerrainMineralResourceSourceTiles.Add(terrainMineralResourceSourceTile);
                        terrainMapPixels.Remove(tmp_tmpd);
                    }
                }
            }
            // One random per-tile amount is drawn for each source, not per tile; for example 6
            // tiles and a draw of 40.8 give (int)40.8 = 40 and a total of 240.
            int tmp_amount = (int)TRandom.Range(itemMineralResource.DespositModifier);
            terrainMineralResourceSource.TotalAmount = terrainMineralResourceSource.TerrainMineralResourceSourceTiles.Count * tmp_amount;
        }
        foreach (TerrainMineralResourceSource tmp_s in TerrainMineralResourceSources)
        {
            Log.Writeln("IMR: " + tmp_s.ItemMineralResource.Title + " | ID: " + tmp_s.NTIdentity.ID + " Fields:" + tmp_s.TerrainMineralResourceSourceTiles.Count + " Amount: " + tmp_s.TotalAmount);
        }
    }
    /// <summary>
    /// Rebuilds sources, their tiles and first-discovery lists from save data, keeping the saved
    /// identities and amounts instead of drawing new ones; zone tiles are not restored here.
    /// </summary>
    public void Load(SaveTerrainMineralResourceManager save)
    {
        // resource sources
        foreach (var tmp_s in save.SaveTerrainMineralResourceSources)
        {
            TerrainMineralResourceSource terrainMineralResourceSource = new TerrainMineralResourceSource() { ItemMineralResource = ItemDataBase.GetItemMineralResourceByID(tmp_s.MineralResourceID) };
            terrainMineralResourceSource.NTIdentity = NTIdentityManager.LoadNTIdentiy(tmp_s.SaveNTIdentity, terrainMineralResourceSource);
            terrainMineralResourceSource.TotalAmount = tmp_s.TotalAmount;
            terrainMineralResourceSource.InitUIInfoPanel();
            TerrainMineralResourceSources.Add(terrainMineralResourceSource);
            for (int i = 0; i < tmp_s.TerrainBlocks.Count; i++)
            {
                // Saved tile blocks are stored as identity IDs and resolved back to the live
                // blocks, which must already be registered with NTIdentityManager.
                TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(tmp_s.TerrainBlocks[i]);
                TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = new TerrainMineralResourceSourceTile()
                {
                    TerrainBlock = terrainBlock,
                    TerrainMineralResourceSource = terrainMineralResourceSource
                };
                TerrainMineralResourceSourceTilesDict.Add(terrainMineralResourceSourceTile.TerrainBlock, terrainMineralResourceSourceTile);
                terrainMineralResourceSource.TerrainMineralResourceSourceTiles.Add(terrainMineralResourceSourceTile);
            }
            // Restores which player IDs have already seen the discovery of this source, so the
            // discovery message is not shown again after loading.
            foreach (int tmp_i in tmp_s.FirstDiscoveredByAIPlayers)
            {
                terrainMineralResourceSource.IsFirstDiscoveredByAIPlayer.Add(tmp_i);
            }
        }
    }
    public SaveTerrainMineralResourceManager Save()
    {
        List<SaveTerrainMineralResourceSource> saveTerrainMineralResourceSourceList = new List<SaveTerrainMineralResourceSource>();

        SaveTerrainMineralResourceManager saveTerrainMineralResourceManager = new SaveTerrainMineralResourceManager();
        // Both flags are set unconditionally on every save.
        saveTerrainMineralResourceManager.IsNotToRegenerate = true;
        saveTerrainMineralResourceManager.IsNotRegenerateAmount = true;
        foreach (TerrainMineralResourceSource tmp_s in TerrainMineralResourceSources)
        {
            SaveTerrainMineralResourceSource saveTerrainMineralResourceSource = new SaveTerrainMineralResourceSource();
            saveTerrainMineralResourceSource.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(tmp_s.NTIdentity);
            saveTerrainMineralResourceSource.MineralResourceID = tmp_s.ItemMineralResource.ID;
            saveTerrainMineralResourceSource.TotalAmount = tmp_s.TotalAmount;
            for (int i = 0; i < tmp_s.TerrainMineralResourceSourceTiles.Count; i++)
            {
                // Blocks are written as identity IDs, the form Load resolves with GetObjectAs.
                saveTerrainMineralResourceSource.TerrainBlocks.Add(NTIdentityManager.GetTerrainBlockNTID(tmp_s.TerrainMineralResourceSourceTiles[i].TerrainBlock));
            }
            foreach (int tmp_i in tmp_s.IsFirstDiscoveredByAIPlayer)
            {
                saveTerrainMineralResourceSource.FirstDiscoveredByAIPlayers.Add(tmp_i);
            }
            saveTerrainMineralResourceSourceList.Add(saveTerrainMineralResourceSource);
        }
        saveTerrainMineralResourceManager.SaveTerrainMineralResourceSources = saveTerrainMineralResourceSourceList.ToArray();
        return saveTerrainMineralResourceManager;
    }
    /// <summary>
    /// Succeeds as soon as any DEEP_DRILLING connector sits over a source tile the given player has
    /// discovered; it never sets isBuildValid to true, it only clears it on failure, so the
    /// caller's earlier verdict stands on success.
    /// </summary>
    public bool CheckBuildComponentDeepDrillingBuildValid(List<TerrainBlockConnector> connectors, int aiPlayerID, ref bool isBuildValid)
    {
        foreach (TerrainBlockConnector con in connectors)
        {
            // check if position of TMR Source can be used
            if (con.ConnectorType == BuildComponentBase.CONNECTOR_TYPE.DEEP_DRILLING)
            {
                // Connector blocks may be above ground, so they are brought down to y 0 to match
                // the dictionary keys.
                TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfAnyMineralResourceOfTypeIsAtTerrainBlock(TF.TerrainBlockYZero(con.TerrainBlock));
                if (terrainMineralResourceSourceTile != null)
                {
                    if (terrainMineralResourceSourceTile.IsDiscoveredByPlayer(aiPlayerID) == true)
                    {
                        return true;
                    }
                }
            }
        }
        isBuildValid = false;
        return false;
    }
    /// <summary>
    /// Same test as the method above, with the extra rule that the found source's resource must be
    /// of the requested FLUID or SOLID type.
    /// </summary>
    public bool CheckBuildComponentDeepDrillingTypeBuildValid(List<TerrainBlockConnector> connectors, TYPE type, int aiPlayerID, ref bool isBuildValid)
    {
        foreach (TerrainBlockConnector con in connectors)
        {
            // check if position of TMR Source can be used
            if (con.ConnectorType == BuildComponentBase.CONNECTOR_TYPE.DEEP_DRILLING)
            {
                TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfAnyMineralResourceOfTypeIsAtTerrainBlock(TF.TerrainBlockYZero(con.TerrainBlock));
                if (terrainMineralResourceSourceTile != null)
                {
                    if (terrainMineralResourceSourceTile.IsDiscoveredByPlayer(aiPlayerID) == true && terrainMineralResourceSourceTile.TerrainMineralResourceSource.ItemMineralResource.Type == type)
                    {
                        return true;
                    }
                }
            }
        }
        isBuildValid = false;
        return false;
    }
    /// <summary>
    /// Returns null for blocks that hold no source tile; callers must pass the ground-level block.
    /// </summary>
    public TerrainMineralResourceSourceTile CheckIfMineralResourceIsAtTerrainBlock(TerrainBlock terrainBlock)
    {
        if (TerrainMineralResourceSourceTilesDict.ContainsKey(terrainBlock))
        {
            return TerrainMineralResourceSourceTilesDict[terrainBlock];
        }
        return null;
    }
    public TerrainMineralResourceZoneTile CheckIfTerrainMineralResourceZoneTileAtTerrainBlock(TerrainBlock terrainBlock)
    {
        if (TerrainMineralResourceZoneTiles.ContainsKey(terrainBlock))
        {
            return TerrainMineralResourceZoneTiles[terrainBlock];
        }
        return null;
    }
    /// <summary>
    /// Gives the same result as CheckIfMineralResourceIsAtTerrainBlock.
    /// </summary>
    public TerrainMineralResourceSourceTile CheckIfAnyMineralResourceOfTypeIsAtTerrainBlock(TerrainBlock terrainBlock)
    {
        if (TerrainMineralResourceSourceTilesDict.ContainsKey(terrainBlock))
        {
            TerrainMineralResourceSource terrainMineralResourceSource = TerrainMineralResourceSourceTilesDict[terrainBlock].TerrainMineralResourceSource;
            return TerrainMineralResourceSourceTilesDict[terrainBlock];
        }
        return null;
    }
    public void SetHeight(float height)
    {
        // Moves the manager vertically; zone chunk meshes are parented to this transform with zero
        // local position, so they move with it.
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
    }
    /// <summary>
    /// Marks every ground-level block within the scanner's maximum radius as affected by it,
    /// creating zone tiles as needed, recolours them and rebuilds each touched chunk once.
    /// </summary>
    public void AddBuildComponentRadius(BuildComponentResourceScanner buildComponent)
    {
        terrainChunksToUpdate.Clear();
        terrainMineralResourceSourcesToUpdate.Clear();
        TerrainBlock tmp_s_tb = TF.GetTerrainBlockAtIndex(new Vector3Int(buildComponent.TerrainBlock.TerrainBlockIndex.x, 0, buildComponent.TerrainBlock.TerrainBlockIndex.z));
        // The query radius is one less than MaxRadius, so a MaxRadius of 5 covers blocks within 4
        // of the scanner.
        List<TerrainBlock> tmp_c_ltb = TF.GetTerrainBlocksInYRadius(tmp_s_tb, buildComponent.ResourceScanController.MaxRadius - 1);
        foreach (TerrainBlock tmp_ztb in tmp_c_ltb)
        {
            // Blocks outside the map border are skipped and never get zone tiles.
            if (TF.IsOutSideBorder(tmp_ztb.TerrainBlockIndex))
            {
                continue;
            }
            TerrainBlock terrainBlock = tmp_ztb;
            terrainBlock = TF.TerrainBlockYZero(terrainBlock);
            if (terrainBlock == null)
            {
                continue;
            }
            TerrainMineralResourceZoneTile tmp_ztr_t = TryGetGetTerrainMineralResourceZoneTile(terrainBlock);
            tmp_ztr_t.SetAffectedByBuildComponent(buildComponent, true);
            // Collecting chunks first means a chunk with many changed tiles has its mesh rebuilt
            // once, not once per tile.
            if (terrainChunksToUpdate.Contains(tmp_ztr_t.TerrainBlock.TerrainChunk3Y) == false)
            {
                terrainChunksToUpdate.Add(tmp_ztr_t.TerrainBlock.TerrainChunk3Y);
            }
            ColorTerrainMineralResourceZoneTile(tmp_ztr_t);
        }
        foreach (TerrainChunk3Y tmp_ztr_c in terrainChunksToUpdate)
        {
            TerrainMineralResourceZoneChunks[tmp_ztr_c].RecreateMesh();
        }
        // update sources
        foreach (TerrainMineralResourceSource tmp_src in terrainMineralResourceSourcesToUpdate)
        {
            tmp_src.Update(NTSettings.MAIN_OWNER_ID);
            if (IsVisibleAll == true)
            {
                tmp_src.SetUIIconPanelVisible(IsVisibleAll);
            }
        }
    }
    /// <summary>
    /// Applies the scanner's current radius: tiles not yet scanned by this component become
    /// scanned, any source tile on them becomes discovered by the scanner's owner, and the first
    /// discovery per owner is recorded and, for the main owner, logged.
    /// </summary>
    public void AddTerrainScannedTerrainBlocks(BuildComponentResourceScanner buildComponent)
    {
        terrainChunksToUpdate.Clear();
        terrainMineralResourceSourcesToUpdate.Clear();
        // With a radius of 0 nothing has been scanned yet, and returning here also avoids a radius
        // query of -1.
        if (buildComponent.ResourceScanController.CurrentRadius == 0)
        {
            return;
        }
        TerrainBlock s1 = TF.GetTerrainBlockAtIndex(new Vector3Int(buildComponent.TerrainBlock.TerrainBlockIndex.x, 0, buildComponent.TerrainBlock.TerrainBlockIndex.z));
        List<TerrainBlock> terrainBlocks = TF.GetTerrainBlocksInYRadius(s1, buildComponent.ResourceScanController.CurrentRadius - 1);
        foreach (TerrainBlock terrainBlockLoop in terrainBlocks)
        {
            if (TF.IsOutSideBorder(terrainBlockLoop.TerrainBlockIndex))
            {
                continue;
            }
            TerrainBlock terrainBlock = terrainBlockLoop;
            terrainBlock = TF.TerrainBlockYZero(terrainBlock);
            if (terrainBlock == null)
            {
                continue;
            }

            TerrainMineralResourceZoneTile zoneTile = TryGetGetTerrainMineralResourceZoneTile(terrainBlock);
            // Tiles this component already scanned are skipped, so calling again as the radius
            // grows only handles the new ring.
            bool isScanned = zoneTile.IsScannedByBuildComponent(buildComponent);
            if (isScanned == true)
            {
                continue;
            }
            zoneTile.SetScannedbyBuildComponent(buildComponent, true);
            if (terrainChunksToUpdate.Contains(zoneTile.TerrainBlock.TerrainChunk3Y) == false)
            {
                terrainChunksToUpdate.Add(zoneTile.TerrainBlock.TerrainChunk3Y);
            }
            TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfMineralResourceIsAtTerrainBlock(terrainBlock);
            if (terrainMineralResourceSourceTile != null)
            {
                terrainMineralResourceSourceTile.SetDiscoveredByPlayer(buildComponent.NTIdentity.OwnerID, true);
                if (terrainMineralResourceSourcesToUpdate.Contains(terrainMineralResourceSourceTile.TerrainMineralResourceSource) == false)
                {
                    terrainMineralResourceSourcesToUpdate.Add(terrainMineralResourceSourceTile.TerrainMineralResourceSource);
                }
                // IsFirstDiscoveredByAIPlayer keeps one entry per owner ID, so the discovery
                // message appears only on that owner's first sighting, even across other scanners
                // and after loading.
                if (terrainMineralResourceSourceTile.TerrainMineralResourceSource.IsFirstDiscoveredByAIPlayer.Contains(buildComponent.NTIdentity.OwnerID) == false)
                {
                    terrainMineralResourceSourceTile.TerrainMineralResourceSource.IsFirstDiscoveredByAIPlayer.Add(buildComponent.NTIdentity.OwnerID);
                    if (buildComponent.NTIdentity.IsMainOwner() == true)
                    {
                        string msg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_item_mineralresource_discovered", terrainMineralResourceSourceTile.TerrainMineralResourceSource.ItemMineralResource.Title);
                        msg = LanguageManager.ReplaceColors(msg, true, MainManager.Constants.COLOR_LM_GREEN);
                        LogInfo.AddMsgLinkedPosition(msg, buildComponent);
                    }
                }
            }
            // Recoloured after the scan flag and discovery are set, so the colour reflects the new
            // state.
            ColorTerrainMineralResourceZoneTile(zoneTile);
        }
        foreach (TerrainChunk3Y tmp_ztr_c in terrainChunksToUpdate)
        {
            TerrainMineralResourceZoneChunks[tmp_ztr_c].RecreateMesh();
        }
        // update sources
        foreach (TerrainMineralResourceSource tmp_src in terrainMineralResourceSourcesToUpdate)
        {
            tmp_src.Update(NTSettings.MAIN_OWNER_ID);
            if (IsVisibleAll == true)
            {
                tmp_src.SetUIIconPanelVisible(IsVisibleAll);
            }
        }
    }
    /// <summary>
    /// Colours are always computed from the main owner's point of view: not affected gives fully
    /// transparent, scanned with a source under it gives the found colour, scanned without one
    /// gives the scanned colour, otherwise the not-scanned colour.
    /// </summary>
    private void ColorTerrainMineralResourceZoneTile(TerrainMineralResourceZoneTile terrainMineralResourceZoneTile)
    {
        bool isAffected = terrainMineralResourceZoneTile.IsAffectedByPlayer(NTSettings.MAIN_OWNER_ID);
        bool isScanned = terrainMineralResourceZoneTile.IsScannedByPlayer(NTSettings.MAIN_OWNER_ID);
        if (isAffected == false)
        {
            terrainMineralResourceZoneTile.Color = new Color(0, 0, 0, 0);
            return;
        }
        // The source check runs only for scanned tiles, so an unscanned source stays in the
        // not-scanned colour.
        if (isScanned == true && CheckIfMineralResourceIsAtTerrainBlock(terrainMineralResourceZoneTile.TerrainBlock) != null)
        {
            terrainMineralResourceZoneTile.Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_FOUND;
        }
        else if (isScanned == true)
        {
            terrainMineralResourceZoneTile.Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_SCANNED;
        }
        else
        {
            terrainMineralResourceZoneTile.Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_NOT_SCANNED;
        }
    }
    /// <summary>
    /// Undoes AddBuildComponentRadius over the same MaxRadius area: clears this scanner's effect,
    /// hides sources the owner no longer has scanned, and drops zone tiles no player affects any
    /// longer.
    /// </summary>
    public void RemoveBuildComponentRadius(BuildComponentResourceScanner buildComponent)
    {
        terrainChunksToUpdate.Clear();
        terrainMineralResourceSourcesToUpdate.Clear();
        TerrainBlock tmp_s_tb = TF.GetTerrainBlockAtIndex(new Vector3Int(buildComponent.TerrainBlock.TerrainBlockIndex.x, 0, buildComponent.TerrainBlock.TerrainBlockIndex.z));
        List<TerrainBlock> tmp_c_ltb = TF.GetTerrainBlocksInYRadius(tmp_s_tb, buildComponent.ResourceScanController.MaxRadius - 1);
        foreach (TerrainBlock tmp_ztb in tmp_c_ltb)
        {
            if (TF.IsOutSideBorder(tmp_ztb.TerrainBlockIndex))
            {
                continue;
            }
            TerrainBlock terrainBlock = tmp_ztb;
            terrainBlock = TF.TerrainBlockYZero(terrainBlock);
            if (terrainBlock == null)
            {
                continue;
            }
            TerrainMineralResourceZoneTile tmp_ztr_t = TryGetGetTerrainMineralResourceZoneTile(terrainBlock);
            tmp_ztr_t.SetAffectedByBuildComponent(buildComponent, false);
            if (terrainChunksToUpdate.Contains(tmp_ztr_t.TerrainBlock.TerrainChunk3Y) == false)
            {
                terrainChunksToUpdate.Add(tmp_ztr_t.TerrainBlock.TerrainChunk3Y);
            }
            TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfMineralResourceIsAtTerrainBlock(terrainBlock);
            if (terrainMineralResourceSourceTile != null)
            {
                // Discovery is cleared only when no scan by this owner still covers the tile, so
                // another scanner of the same owner keeps the source visible.
                bool isScanned = tmp_ztr_t.IsScannedByPlayer(buildComponent.NTIdentity.OwnerID);
                if (isScanned == false)
                {
                    terrainMineralResourceSourceTile.SetDiscoveredByPlayer(buildComponent.NTIdentity.OwnerID, false);
                    if (terrainMineralResourceSourcesToUpdate.Contains(terrainMineralResourceSourceTile.TerrainMineralResourceSource) == false)
                    {
                        terrainMineralResourceSourcesToUpdate.Add(terrainMineralResourceSourceTile.TerrainMineralResourceSource);
                    }
                }
            }
            bool isAffected = tmp_ztr_t.IsAffectedbyAnyPlayer();
            // A tile affected by no player is removed from its chunk's dictionary and from the
            // global index, keeping the two in step.
            if (isAffected == false)
            {
                TerrainMineralResourceZoneChunks[tmp_ztr_t.TerrainBlock.TerrainChunk3Y].TerrainMineralResourceZoneTiles.Remove(tmp_ztr_t.TerrainBlock);
                TerrainMineralResourceZoneTiles.Remove(tmp_ztr_t.TerrainBlock);
            }
            ColorTerrainMineralResourceZoneTile(tmp_ztr_t);
        }
        foreach (TerrainChunk3Y tmp_ztr_c in terrainChunksToUpdate)
        {
            TerrainMineralResourceZoneChunks[tmp_ztr_c].RecreateMesh();
        }
        // update sources
        foreach (TerrainMineralResourceSource tmp_src in terrainMineralResourceSourcesToUpdate)
        {
            tmp_src.Update(NTSettings.MAIN_OWNER_ID);
            if (IsVisibleAll == true)
            {
                tmp_src.SetUIIconPanelVisible(IsVisibleAll);
            }
        }
    }
    public void RemoveTerrainScannedTerrainBlocks(BuildComponentResourceScanner buildComponent)
    {
    }
    /// <summary>
    /// Get-or-create: a new tile starts yellow until it is recoloured, and is registered in its
    /// chunk, created on demand, and in the global index.
    /// </summary>
    private TerrainMineralResourceZoneTile TryGetGetTerrainMineralResourceZoneTile(TerrainBlock terrainBlock)
    {
        if (TerrainMineralResourceZoneTiles.ContainsKey(terrainBlock))
        {
            return TerrainMineralResourceZoneTiles[terrainBlock];
        }
        // register new
        TerrainMineralResourceZoneTile tmp_zt = new TerrainMineralResourceZoneTile() { TerrainBlock = terrainBlock, Color = Color.yellow };
        TerrainMineralResourceZoneChunk tmp_zc = TryGetGetTerrainMineralResourceZoneChunk(tmp_zt);
        tmp_zc.TerrainMineralResourceZoneTiles.Add(tmp_zt.TerrainBlock, tmp_zt);
        TerrainMineralResourceZoneTiles.Add(tmp_zt.TerrainBlock, tmp_zt);
        return tmp_zt;
    }
    private TerrainMineralResourceZoneChunk TryGetGetTerrainMineralResourceZoneChunk(TerrainMineralResourceZoneTile terrainMineralResourceZoneTile)
    {
        if (TerrainMineralResourceZoneChunks.ContainsKey(terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y))
        {
            return TerrainMineralResourceZoneChunks[terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y];
        }
        // create new one
        TerrainMineralResourceZoneChunk tmp_tmrzc = new TerrainMineralResourceZoneChunk();
        // New chunks take the current IsVisibleAll so they match chunks that already exist.
        tmp_tmrzc.Init(terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y, transform, MaterialTerrainMineralResourceZone, IsVisibleAll);
        TerrainMineralResourceZoneChunks.Add(terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y, tmp_tmrzc);
        return tmp_tmrzc;
    }
    /// <summary>
    /// Used when a drilling is placed: with no source under its drilling block the drilling is set
    /// to empty at the given time; otherwise drilling and source are linked both ways.
    /// </summary>
    public void LinkBuildComponentDeepDrillingWithTerrainMineralResourceSourceInit(BuildComponentDeepDrilling buildComponent, long timeStamp)
    {
        TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfMineralResourceIsAtTerrainBlock(TF.TerrainBlockYZero(buildComponent.TerrainBlockDeepDrilling));
        if (terrainMineralResourceSourceTile == null)
        {
            // invalidate build component since this is wrong!
            buildComponent.SetTerrainMineralResourceEmpty(timeStamp);
            return;
        }
        else
        {
            buildComponent.TerrainMineralResourceSource = terrainMineralResourceSourceTile.TerrainMineralResourceSource;
            terrainMineralResourceSourceTile.TerrainMineralResourceSource.LinkedBuildComponentDeepDrilling.Add(buildComponent);
        }
    }
    /// <summary>
    /// Load-time variant: a drilling with no source under it is left unchanged instead of being set
    /// to empty.
    /// </summary>
    public void LinkBuildComponentDeepDrillingWithTerrainMineralResourceSourceLoad(BuildComponentDeepDrilling buildComponent)
    {
        TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfMineralResourceIsAtTerrainBlock(TF.TerrainBlockYZero(buildComponent.TerrainBlockDeepDrilling));
        if (terrainMineralResourceSourceTile == null)
        {
            return;
        }
        else
        {
            buildComponent.TerrainMineralResourceSource = terrainMineralResourceSourceTile.TerrainMineralResourceSource;
            terrainMineralResourceSourceTile.TerrainMineralResourceSource.LinkedBuildComponentDeepDrilling.Add(buildComponent);
        }
    }
    /// <summary>
    /// Removes the drilling from its source's list; nothing happens when no source lies under the
    /// drilling block.
    /// </summary>
    public void UnLinkBuildComponentDeepDrillingWithTerrainMineralResourceSource(BuildComponentDeepDrilling buildComponent)
    {
        TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = CheckIfMineralResourceIsAtTerrainBlock(TF.TerrainBlockYZero(buildComponent.TerrainBlockDeepDrilling));
        if (terrainMineralResourceSourceTile == null)
        {
            return;
        }
        else
        {
            terrainMineralResourceSourceTile.TerrainMineralResourceSource.LinkedBuildComponentDeepDrilling.Remove(buildComponent);
        }
    }
    /// <summary>
    /// Takes one unit from the source, applies the new count locally and sends the same message to
    /// the network; for example 3 becomes 2, and a count of 1 becomes 0, which destroys the source.
    /// </summary>
    public void RemoveCountFromTerrainMineralResourceSourceServer(TerrainMineralResourceSource terrainMineralResourceSource)
    {
        terrainMineralResourceSource.TotalAmount--;
        NTS_TerrainMineralResourceChangeCount nts_tmrcc = new NTS_TerrainMineralResourceChangeCount()
        {
            NTIdentityIDTerrainMineralResourceSource = terrainMineralResourceSource.NTIdentity.ID,
            Count = terrainMineralResourceSource.TotalAmount,
            TimeStamp = NTTimeManager.NTTimeGame
        };
        // Applied here through the shared handler first, so the server follows the same path as
        // clients.
        NTChangeTerrainMineralResourceSourceCount(nts_tmrcc);
        MainManager.NetworkMainManager.NetworkTerrainMineralResourceManager.SendTerrainMineralResourceChangeCount(nts_tmrcc);
    }
    public void NTChangeTerrainMineralResourceSourceCountClient(NTS_TerrainMineralResourceChangeCount nts)
    {
        NTChangeTerrainMineralResourceSourceCount(nts);
    }
    /// <summary>
    /// Sets the count from the message rather than subtracting, so applying the same message again
    /// gives the same amount.
    /// </summary>
    public void NTChangeTerrainMineralResourceSourceCount(NTS_TerrainMineralResourceChangeCount nts)
    {
        // get field
        TerrainMineralResourceSource terrainMineralResourceSource = NTIdentityManager.GetObjectAs<TerrainMineralResourceSource>(nts.NTIdentityIDTerrainMineralResourceSource);
        terrainMineralResourceSource.TotalAmount = nts.Count;
        // Only an exact zero destroys the source; any other count just refreshes its display for
        // the main owner.
        if (terrainMineralResourceSource.TotalAmount != 0)
        {
            // update field
            terrainMineralResourceSource.Update(NTSettings.MAIN_OWNER_ID);
        }
        else
        {
            // destroy field
            NTDestroyTerrainMineralResourceSource(terrainMineralResourceSource, nts.TimeStamp);
        }
    }
    /// <summary>
    /// Empties and notifies linked drillings, removes the source's tiles, recolours their zone
    /// tiles, rebuilds affected chunks, then releases the identity and the source itself.
    /// </summary>
    private void NTDestroyTerrainMineralResourceSource(TerrainMineralResourceSource terrainMineralResourceSource, long timeStamp)
    {
        terrainChunksToUpdate.Clear();
        // deal with linked Deep Drillings
        BuildComponent allreadyInformedBuildComponent = null;
        foreach (BuildComponentDeepDrilling buildComponentDeepDrilling in terrainMineralResourceSource.LinkedBuildComponentDeepDrilling)
        {
            buildComponentDeepDrilling.SetTerrainMineralResourceEmpty(timeStamp);
            if (buildComponentDeepDrilling.NTIdentity.IsMainOwner())
            {
                // If several linked drillings belong to the main owner, the message is attached to
                // the last one found.
                allreadyInformedBuildComponent = buildComponentDeepDrilling;
            }
        }
        // send log msg
        if (allreadyInformedBuildComponent != null)
        {
            string msg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_item_mineralresource_exhausted", terrainMineralResourceSource.ItemMineralResource.Title);
            msg = LanguageManager.ReplaceColors(msg, true, MainManager.Constants.COLOR_LM_RED);
            LogInfo.AddMsgLinkedPosition(msg, allreadyInformedBuildComponent);
        }

        // get ZoneTile of MineralResourceSourceTile
        foreach (TerrainMineralResourceSourceTile terrainMineralResourceSourceTile in terrainMineralResourceSource.TerrainMineralResourceSourceTiles)
        {
            // Removed before recolouring so the zone tile no longer finds a source and switches
            // from the found colour to the scanned one.
            TerrainMineralResourceSourceTilesDict.Remove(terrainMineralResourceSourceTile.TerrainBlock);
            //get zone
            TerrainMineralResourceZoneTile terrainMineralResourceZoneTile = TryGetGetTerrainMineralResourceZoneTile(terrainMineralResourceSourceTile.TerrainBlock);
            ColorTerrainMineralResourceZoneTile(terrainMineralResourceZoneTile);
            if (terrainChunksToUpdate.Contains(terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y) == false)
            {
                terrainChunksToUpdate.Add(terrainMineralResourceZoneTile.TerrainBlock.TerrainChunk3Y);
            }
        }
        // rebuild meshes
        foreach (TerrainChunk3Y tmp_ztr_c in terrainChunksToUpdate)
        {
            TerrainMineralResourceZoneChunks[tmp_ztr_c].RecreateMesh();
        }
        // Identity is released before the object so later network messages cannot resolve to this
        // destroyed source.
        NTIdentityManager.DestroyNTIdentity(terrainMineralResourceSource.NTIdentity);
        terrainMineralResourceSource.Destroy();
        TerrainMineralResourceSources.Remove(terrainMineralResourceSource);
    }
    /// <summary>
    /// Rebuilds every zone chunk mesh, not only the ones changed by a scan.
    /// </summary>
    public void ReCreateAllMeshes()
    {
        foreach (KeyValuePair<TerrainChunk3Y, TerrainMineralResourceZoneChunk> pair in TerrainMineralResourceZoneChunks)
        {
            pair.Value.RecreateMesh();
        }
    }
    public bool IsVisibleAll { get; private set; }
    /// <summary>
    /// Does nothing when the state is unchanged; otherwise switches every chunk renderer and every
    /// source's UI icon panel to the new state.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        if (IsVisibleAll == isVisible)
        {
            return;
        }
        IsVisibleAll = isVisible;
        foreach (KeyValuePair<TerrainChunk3Y, TerrainMineralResourceZoneChunk> pair in TerrainMineralResourceZoneChunks)
        {
            pair.Value.SetVisible(IsVisibleAll);
        }
        foreach (TerrainMineralResourceSource tmp_tff in TerrainMineralResourceSources)
        {
            tmp_tff.SetUIIconPanelVisible(isVisible);
        }
    }
    /// <summary>
    /// Destroys the chunks' meshes and the sources, then empties all four collections so the
    /// manager can be filled again by Init or Load.
    /// </summary>
    public void DestroyAll()
    {
        foreach (KeyValuePair<TerrainChunk3Y, TerrainMineralResourceZoneChunk> pair in TerrainMineralResourceZoneChunks)
        {
            pair.Value.DestroyAll();
        }
        foreach (TerrainMineralResourceSource tmp_tff in TerrainMineralResourceSources)
        {
            tmp_tff.Destroy();
        }
        TerrainMineralResourceSources.Clear();
        TerrainMineralResourceSourceTilesDict.Clear();
        TerrainMineralResourceZoneChunks.Clear();
        TerrainMineralResourceZoneTiles.Clear();
    }
    /// <summary>
    /// Scratch list reused by each scan, removal and destroy call; it is cleared at their start and
    /// filled without duplicates via Contains.
    /// </summary>
    private List<TerrainChunk3Y> terrainChunksToUpdate = new List<TerrainChunk3Y>();
    /// <summary>
    /// Sources collected during one call so each is updated once after all its tiles are handled.
    /// </summary>
    private List<TerrainMineralResourceSource> terrainMineralResourceSourcesToUpdate = new List<TerrainMineralResourceSource>();
}
