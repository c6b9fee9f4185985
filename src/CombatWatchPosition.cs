/*
 * Holds a single terrain block reference for a watch position, nothing more.
 */
using UnityEngine;

public class CombatWatchPosition
{
    public TerrainBlock TerrainBlock;

    public CombatWatchPosition()
    {

    }
}
