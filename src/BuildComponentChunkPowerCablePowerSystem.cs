/*
 * Holds two cable materials and one cable chunk per terrain chunk.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkPowerCablePowerSystem : BuildComponentChunkTotal
{
    public Material MaterialN;
    public Material MaterialH;
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable> BuildComponentChunksPowerCable = new Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable>();
}
