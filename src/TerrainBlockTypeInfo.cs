/*
 * Plain data record for one terrain block type, with its mining, spawn and skill values and its
 * fire-burn settings.
 */
using UnityEngine;

public class TerrainBlockTypeInfo
{
	public int ID;
    public string Title;
    public string Description;

    public Texture2D Texture;

    public int[] TEXT_ARRAY_INDICES;

    public bool IsGrowBlock;
    public bool IsGrassBlock;

    public int SpawnItemID;
    public float Probability;

    public float MineValue = 100;
    public float SpawnItemCount = 2;
    public int SkillValue = 75;

    /// <summary>
    /// Each instance gets its own PSIFireBurnInfo object.
    /// </summary>
    public PSIFireBurnInfo PSIFireBurnInfo = new PSIFireBurnInfo();
}
