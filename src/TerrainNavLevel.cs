/*
 * A pooled node in a hierarchy over terrain blocks. Each level has a parent, children and links to
 * other levels, plus a MidPoint and per-search fields. Clear returns every instance field except
 * ID to its starting value.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TerrainNavLevel : TPoolMember
{
    /// <summary>
    /// Taken from the static counter at construction and left alone by Clear, so a pooled instance
    /// keeps its number when reused.
    /// </summary>
    public int ID;
    private static int SID = 0;

    /// <summary>
    /// All bits set is the starting value, and Clear restores it.
    /// </summary>
    public uint TPNL = 0xFFFFFFFF;
    public byte Level;
    public bool IsTPNL;
    public bool IsMarkedPathSearch;
    public Vector3Int TerrainNavIndex;
    /// <summary>
    /// Top middle of the block for level 0, the mean of the children's MidPoints above it.
    /// </summary>
    public Vector3 MidPoint;
    public TerrainBlock TerrainBlock;
    public TerrainNavLevel TerrainNavLevelParent;
    public List<TerrainNavLevel> TerrainNavLevelLinks = new List<TerrainNavLevel>();
    public List<TerrainNavLevel> TerrainNavLevelsChildren = new List<TerrainNavLevel>();
    /// <summary>
    /// int.MaxValue is the starting value, and Clear restores it.
    /// </summary>
    public int PathSearchLevel = int.MaxValue;

    public TerrainNavLevel()
    {
        ID = SID++;
    }

    public override void Clear()
    {
        IsTPNL = false;
        TPNL = (uint)0xFFFFFFFF;
        Level = 0;
        IsMarkedPathSearch = false;
        TerrainNavIndex = Vector3Int.zero;
        TerrainBlock = null;
        TerrainNavLevelParent = null;
        TerrainNavLevelLinks.Clear();
        TerrainNavLevelsChildren.Clear();
        MidPoint = Vector3.zero;
        PathSearchLevel = int.MaxValue;
    }
}
