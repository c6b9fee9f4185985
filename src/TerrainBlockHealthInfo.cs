/*
 * Pairs one terrain block with a float value, its health record.
 */
using UnityEngine;

public class TerrainBlockHealthInfo 
{

    public TerrainBlock TerrainBlock;
    public float Value;    
    
}
