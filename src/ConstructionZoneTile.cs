/*
 * Holds the per-block state of a construction zone: depth values in finished and pre-construction
 * pairs, flags, and links to a floor component and to the wall tiles above and below. The Is*
 * queries read those links to say what stands on or under the tile. CheckOwner uses the same links
 * to test whether every attached component belongs to one owner. The Get*WallPart accessors follow
 * the bottom wall link to the zone tile beneath it.
 */
using UnityEngine;

public class ConstructionZoneTile
{
    public TerrainBlock TerrainBlock;
    /// <summary>
    /// All depths start at -1, which is lower than any depth counted from 0.
    /// </summary>
    public int ConstructionZoneDepth = -1;
    public int ConstructionZoneDepthPre = -1;
    public int ConstructionBCDepthPre = -1;
    public int ConstructionBCDepth = -1;
    public int ConstructionBASEDepth = -1;
    public int ConstructionBASEDepthPre = -1;
    public int ConstructionBCWallDepth = -1;
    public int ConstructionBCWallDepthPre = -1;
    public int BuildSearchDepth = -1;

    public bool IsFoundation;
    public bool IsMarkedSearch;
    public Vector3 OffSet;

    [System.NonSerialized]
    public ConstructionWallTile ConstructionWallTileTop;
    [System.NonSerialized]
    public ConstructionWallTile ConstructionWallTileBottom;
    public BuildComponentConstructionFloor BuildComponentConstructionFloor;
    public BuildComponentPreConstructionFloor BuildComponentPreConstructionFloor;
    public bool IsBuildSearch;
    public bool IsHelper;
    public bool IsHelperFoundation;


    /// <summary>
    /// Returns the larger of the finished and pre base depths. For example, 2 and -1 give 2, and a
    /// tile with neither set gives -1.
    /// </summary>
    public int GetMaxConstructionBaseDepth()
    {
        return Mathf.Max(ConstructionBASEDepth, ConstructionBASEDepthPre);
    }


    /// <summary>
    /// Helper tiles always pass. Otherwise the check fails if the floor, the pre floor, or a built
    /// or pre wall above or below has a different OwnerID. A tile with nothing attached passes.
    /// </summary>
    public bool CheckOwner(int ownerID)
    {
        if (IsHelper)
        {
            return true;
        }
        if (BuildComponentConstructionFloor != null && BuildComponentConstructionFloor.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        if (BuildComponentPreConstructionFloor != null && BuildComponentPreConstructionFloor.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        if (ConstructionWallTileTop != null && ConstructionWallTileTop.BuildComponentConstructionWall != null && ConstructionWallTileTop.BuildComponentConstructionWall.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        if (ConstructionWallTileTop != null && ConstructionWallTileTop.BuildComponentPreConstructionWall != null && ConstructionWallTileTop.BuildComponentPreConstructionWall.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        if (ConstructionWallTileBottom != null && ConstructionWallTileBottom.BuildComponentConstructionWall != null && ConstructionWallTileBottom.BuildComponentConstructionWall.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        if (ConstructionWallTileBottom != null && ConstructionWallTileBottom.BuildComponentPreConstructionWall != null && ConstructionWallTileBottom.BuildComponentPreConstructionWall.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Needs a finished floor and the foundation flag. A floor without the foundation flag does not
    /// count.
    /// </summary>
    public bool IsBase()
    {
        return this.BuildComponentConstructionFloor != null && this.IsFoundation;
    }
    public bool IsBasePre()
    {
        return this.BuildComponentPreConstructionFloor != null && this.IsFoundation;
    }
    public bool IsBaseWallPart()
    {
        return ConstructionWallTileBottom != null && ConstructionWallTileBottom.BuildComponentConstructionWall != null;
    }
    /// <summary>
    /// Does no null checks, so call it only after IsBaseWallPart is true. The bottom wall tile must
    /// also have its bottom zone tile linked.
    /// </summary>
    public int GetBaseWallPart()
    {
        return ConstructionWallTileBottom.ConstructionZoneTileBottom.ConstructionBCWallDepth;
    }
    public bool IsBasePreWallPart()
    {
        return ConstructionWallTileBottom != null && ConstructionWallTileBottom.BuildComponentPreConstructionWall != null;
    }
    /// <summary>
    /// Has the same precondition as GetBaseWallPart, but against IsBasePreWallPart.
    /// </summary>
    public int GetBasePreWallPart()
    {
        return ConstructionWallTileBottom.ConstructionZoneTileBottom.ConstructionBCWallDepthPre;
    }


    public bool IsBaseWall()
    {
        return this.BuildComponentConstructionFloor != null;
    }
    /// <summary>
    /// Like IsBaseWall, but it also needs a finished wall in the wall tile above.
    /// </summary>
    public bool IsBaseWall2()
    {
        return this.BuildComponentConstructionFloor != null && this.ConstructionWallTileTop != null && this.ConstructionWallTileTop.BuildComponentConstructionWall != null;
    }
    public bool IsBasePreWall()
    {
        return this.BuildComponentPreConstructionFloor != null;
    }
    public bool IsSomeThingOn()
    {
        return this.BuildComponentConstructionFloor != null || this.BuildComponentPreConstructionFloor != null;
    }
}
