/*
 * Defines a spawn container that holds a list of default herd spawn entries, starting empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIHerdSpawnInfoContainerDefault : AIHerdSpawnInfoContainer
{
	public List<AIHerdSpawnInfoDefault> AIHerdSpawnInfoDefaults = new List<AIHerdSpawnInfoDefault> ();
}


/// <summary>
/// Adds a MaxUnits count and a SpawnRangeStart pair, defaulting to (4, 6), to each entry.
/// </summary>
public class AIHerdSpawnInfoDefault : AIHerdSpawnInfo
{
	public int MaxUnits;
	public Vector2Int SpawnRangeStart = new Vector2Int (4, 6);
}
