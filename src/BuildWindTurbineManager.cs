/*
 * Tracks which terrain blocks lie inside any wind turbine's zone and keeps one tile per covered
 * block, grouped by terrain chunk so each chunk owns one mesh object. AddWindTurbine and
 * RemoveWindTurbine update the per-block and per-chunk dictionaries together, then redraw every
 * chunk through RebuildMeshes. A tile's list of linked turbines acts as a reference count, so a
 * block shared by several turbines keeps its tile until the last one is removed. Init prepares the
 * plane info that RebuildMeshes passes to the mesh creator.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildWindTurbineManager : MonoBehaviour {

    [SerializeField] public MeshPlanesInfoZoneTile MeshPlanesInfoWindTurbineZoneTile;
    [SerializeField] public Material MaterialWindTurbineZone;

    public bool IsWindTurbineZoneMeshVisisble;

    /// <summary>
    /// Flat lookup from block to tile, kept in step with each chunk's ZoneTilesDict so that removal
    /// can find a tile without first finding its chunk.
    /// </summary>
    public Dictionary<TerrainBlock, WindTurbineZoneTile> WindTurbineZoneTilesDict = new Dictionary<TerrainBlock, WindTurbineZoneTile>();
    /// <summary>
    /// Chunks are added lazily but never removed here, so a chunk whose last tile is gone stays in
    /// the dictionary and is still rebuilt.
    /// </summary>
    public Dictionary<TerrainChunk3Y, WindTurbineZoneChunk> WindTurbineZoneChunksDict = new Dictionary<TerrainChunk3Y, WindTurbineZoneChunk>();

    public void Init () {
        MeshPlanesInfoWindTurbineZoneTile.Init();
    }

    //WindTurbine zones
    public void AddWindTurbine(List<TerrainBlock> terrainBlocks, BuildComponentPowerWindTurbine buildComponentPowerWindTurbine)
    {
        // A block already covered returns its existing tile, so a second turbine is appended to
        // the same list. Adding the same turbine twice appends it twice, because List allows
        // duplicates.
        foreach (TerrainBlock tb in terrainBlocks)
        {
            if (tb == null)
            {
                continue;
            }
            WindTurbineZoneTile lzt = TryAddWindTurbineZoneTile(tb, transform);

            lzt.LinkedBuildComponentsWindTurbine.Add(buildComponentPowerWindTurbine);
        }
        RebuildMeshes();
    }

    public void RemoveWindTurbine(List<TerrainBlock> terrainBlocks, BuildComponentPowerWindTurbine buildComponentPowerWindTurbine)
    {
        foreach (TerrainBlock tb in terrainBlocks)
        {
            if (tb == null)
            {
                continue;
            }
            // The indexer throws KeyNotFoundException for a block that was never added, so only
            // blocks previously passed to AddWindTurbine may be passed here.
            WindTurbineZoneTile windTurbineZoneTile = WindTurbineZoneTilesDict[tb];
            windTurbineZoneTile.LinkedBuildComponentsWindTurbine.Remove(buildComponentPowerWindTurbine);
            // With two turbines over one block, removing the first leaves Count 1 and the tile
            // stays. List.Remove drops only the first matching entry, so a turbine added twice
            // must be removed twice.
            if (windTurbineZoneTile.LinkedBuildComponentsWindTurbine.Count == 0)
            {
                RemovWindTurbineZoneTile(windTurbineZoneTile);
            }
        }
        RebuildMeshes();
    }

    //WindTurbine zones
    public void RebuildMeshes()
    {
        // Every chunk is rebuilt, not only those touched by the last add or remove.
        foreach (KeyValuePair<TerrainChunk3Y, WindTurbineZoneChunk> kvpW in WindTurbineZoneChunksDict)
        {
            TerrainMeshCreator.CreateWindTurbineZoneMesh(kvpW.Value, MeshPlanesInfoWindTurbineZoneTile);
        }
    }

    private WindTurbineZoneTile TryAddWindTurbineZoneTile(TerrainBlock terrainBlock, Transform parent)
    {
        WindTurbineZoneChunk windTurbineZoneMeshChunk = null;

        // The first tile in a chunk creates its mesh object, parented under this manager and named
        // after the chunk index.
        if (!WindTurbineZoneChunksDict.ContainsKey(terrainBlock.TerrainChunk3Y))
        {
            windTurbineZoneMeshChunk = new WindTurbineZoneChunk();
            windTurbineZoneMeshChunk.Init(parent, MaterialWindTurbineZone, "WindTurbineTileChunk " + terrainBlock.TerrainChunk3Y.TerrainChunkIndex);
            WindTurbineZoneChunksDict.Add(terrainBlock.TerrainChunk3Y, windTurbineZoneMeshChunk);
        }
        else
        {
            windTurbineZoneMeshChunk = WindTurbineZoneChunksDict[terrainBlock.TerrainChunk3Y];
        }

        if (windTurbineZoneMeshChunk.ZoneTilesDict.ContainsKey(terrainBlock))
        {
            return windTurbineZoneMeshChunk.ZoneTilesDict[terrainBlock];
        }

        WindTurbineZoneTile windTurbineZoneTile = new WindTurbineZoneTile
        {
            TerrainBlock = terrainBlock
        };

        windTurbineZoneMeshChunk.ZoneTilesDict.Add(terrainBlock, windTurbineZoneTile);
        WindTurbineZoneTilesDict.Add(terrainBlock, windTurbineZoneTile);
        return windTurbineZoneTile;
    }

    private void RemovWindTurbineZoneTile(WindTurbineZoneTile windTurbineZoneTile)
    {
        WindTurbineZoneChunksDict[windTurbineZoneTile.TerrainBlock.TerrainChunk3Y].ZoneTilesDict.Remove(windTurbineZoneTile.TerrainBlock);
        WindTurbineZoneTilesDict.Remove(windTurbineZoneTile.TerrainBlock);
    }
}
