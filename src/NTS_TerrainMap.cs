/*
 * Serializable map generation settings: a name, a main seed and map size, a hill border flag,
 * separate seeds for hills, cliffs, caves and one resource layer, and byte standard types for
 * hills, cliffs, resources and animals. The remaining ints and floats tune hills (density, range,
 * thickness, height, fragmenting and smoothing passes), cliffs, chunk, ground and mineral
 * resources, the number of animal groups, and AI difficulty and peace days.
 */
using System;

[Serializable]
public struct NTS_TerrainMap
{
	public string Name;

	public int Seed;

	public TerrainMapManager.MAPSIZE MapSize;

	public bool IsHillBorder;

	public int SeedHills;

	public int SeedCliffs;

	public int SeedCaves;

	public int SeedRes0;

	public byte STANDARD_HILL_TYPE;

	public byte STANDARD_CLIFF_TYPE;

	public byte STANDARD_RESOURCE_TYPE;

	public byte STANDARD_ANIMALS_TYPE;

	public int HillDensity;

	public int HillRange;

	public int HillThicknessIterations;

	public float HillThicknessFactor;

	public int HillHeight;

	public float HillHeightFactor;

	public int HillFragmentIterations;

	public float HillFragmentFactor;

	public int HillEdgeSmoothIterations;

	public int HillSmoothIterations;

	public int CliffDensity;

	public int CliffRange;

	public int CliffSmoothIterations;

	public int ResChunkDensity;

	public int ResChunkRange;

	public int ResChunkThickness;

	public int ResGroundDensity;

	public int ResGroundRange;

	public int ResGroundThickness;

	public int ResMineralDensity;

	public int ResMineralRange;

	public int ResMineralThickness;

	public int AnimalGroups;

	public int AIDifficulty;

	public int AIPeaceDays;
}
