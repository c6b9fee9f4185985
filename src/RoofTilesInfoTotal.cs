/*
 * Serializable roof tile data that decides which mesh plane and rotation each part of a roof tile
 * uses. RoofTilesInfoTotal holds one RoofTileInfo per tile shape and returns one for a
 * BuildRoofManager.ROOFTILETYPE. Each RoofTileInfo bundles a MeshPlanesInfoRoofTile with base,
 * side and over descriptions. Static helpers then narrow the choice: GetRightRoofTileBase picks by
 * roof height, GetRightRoofTileBasePart picks by roof direction and rotation, and the three
 * GetRightMeshPlane methods turn a part's enum values into one field of a MeshPlanesInfo object.
 * Most lookups end in a fallback return for enum values they have no branch for.
 */
using UnityEngine;

/// <summary>
/// Holds fifteen tile descriptions, one per shape, and is the entry point that maps a tile type
/// enum to its data.
/// </summary>
[System.Serializable]
public class RoofTilesInfoTotal
{    
    /// <summary>
    /// Each field is a plain serializable class, so Unity stores its contents inline with the
    /// owning asset or component.
    /// </summary>
    [SerializeField]
    public RoofTileInfo RoofTileInfoStraight;
    [SerializeField]
    public RoofTileInfo RoofTileInfoCornerOut;
    [SerializeField]
    public RoofTileInfo RoofTileInfoCornerIn;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop00;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop01;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop02;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop03;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop05;
    [SerializeField]
    public RoofTileInfo RoofTileInfoTop06;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom00;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom01;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom02;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom03;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom05;
    [SerializeField]
    public RoofTileInfo RoofTileInfoBottom06;

    /// <summary>
    /// Calls Init on the MeshPlanesInfoRoofTile of all fifteen tiles, in declaration order. Any
    /// tile, or any tile's MeshPlanesInfoRoofTile, left null throws a NullReferenceException at
    /// that step, and the tiles after it stay uninitialized.
    /// </summary>
    public void Init()
    {
        RoofTileInfoStraight.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoCornerOut.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoCornerIn.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop00.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop01.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop02.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop03.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop05.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoTop06.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom00.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom01.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom02.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom03.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom05.MeshPlanesInfoRoofTile.Init();
        RoofTileInfoBottom06.MeshPlanesInfoRoofTile.Init();
    }

    /// <summary>
    /// Returns the stored RoofTileInfo itself, not a copy, so changes made by the caller affect
    /// this container.
    /// </summary>
    public RoofTileInfo GetRightRoofTileInfoFromRoofTileType(BuildRoofManager.ROOFTILETYPE roofTileType)
    {
        // Each case returns the field whose name matches the enum member, for example TOP03 gives
        // RoofTileInfoTop03.
        switch (roofTileType)
        {
            case BuildRoofManager.ROOFTILETYPE.STRAIGHT00:
                return RoofTileInfoStraight;
            case BuildRoofManager.ROOFTILETYPE.CORNERIN00:
                return RoofTileInfoCornerIn;
            case BuildRoofManager.ROOFTILETYPE.CORNEROUT00:
                return RoofTileInfoCornerOut;
            case BuildRoofManager.ROOFTILETYPE.TOP00:
                return RoofTileInfoTop00;
            case BuildRoofManager.ROOFTILETYPE.TOP01:
                return RoofTileInfoTop01;
            case BuildRoofManager.ROOFTILETYPE.TOP02:
                return RoofTileInfoTop02;
            case BuildRoofManager.ROOFTILETYPE.TOP03:
                return RoofTileInfoTop03;
            case BuildRoofManager.ROOFTILETYPE.TOP05:
                return RoofTileInfoTop05;
            case BuildRoofManager.ROOFTILETYPE.TOP06:
                return RoofTileInfoTop06;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM00:
                return RoofTileInfoBottom00;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM01:
                return RoofTileInfoBottom01;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM02:
                return RoofTileInfoBottom02;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM03:
                return RoofTileInfoBottom03;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM05:
                return RoofTileInfoBottom05;
            case BuildRoofManager.ROOFTILETYPE.BOTTOM06:
                return RoofTileInfoBottom06;
        }

        // Any value without a case falls through to here and gets the straight tile. Callers never
        // receive null from this method unless the field itself is null.
        return RoofTileInfoStraight;
    }

}


/// <summary>
/// Groups everything one tile shape needs: its mesh planes plus the base, side and over layouts
/// that select planes from them.
/// </summary>
[System.Serializable]
public class RoofTileInfo
{
    /// <summary>
    /// This is the object Init on RoofTilesInfoTotal reaches into.
    /// </summary>
    [SerializeField]
    public MeshPlanesInfoRoofTile MeshPlanesInfoRoofTile;

    [SerializeField]
    public RoofTileBaseInfo RoofTileBaseInfo;
    [SerializeField]
    public RoofTileSideInfo RoofTileSideInfo;
    [SerializeField]
    public RoofTileOverInfo RoofTileOverInfo;
}


/// <summary>
/// Describes the side pieces of a tile, one part per direction, and maps a part's side type to a
/// mesh plane.
/// </summary>
[System.Serializable]
public class RoofTileSideInfo
{
    /// <summary>
    /// The single RoofTileSide set for this tile, holding the front, back, right and left parts.
    /// </summary>
    public RoofTileSideInfo.RoofTileSide RoofTileSideS;

    /// <summary>
    /// Chooses the field of meshPlaneInfoRoofSide named after the part's SideTileType, for example
    /// ST gives MeshPlaneSide_ST. Only the tile type is read; the part's RotationType is left for
    /// the caller to apply.
    /// </summary>
    public static MeshPlane GetRightMeshPlane(MeshPlanesInfoRoofSide meshPlaneInfoRoofSide, RoofTileSideInfo.RoofTileSidePart roofTileSidePart)
    {
        // A null roofTileSidePart throws here, before any comparison.
        if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.SB)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_SB;
        }
        else if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.ST)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_ST;
        }
        else if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.SD)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_SD;
        }
        else if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.SU)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_SU;
        }
        else if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.T)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_T;
        }
        else if (roofTileSidePart.SideTileType == RoofTileSideInfo.SIDETILETYPE.B)
        {
            return meshPlaneInfoRoofSide.MeshPlaneSide_B;
        }
        // Reached for NULL, which is also the default value of a new part, so an unset side part
        // yields no plane and the caller must check for null.
        return null;
    }

    /// <summary>
    /// Four side parts, one per direction, each created with its own default rotation.
    /// </summary>
    [System.Serializable]
    public class RoofTileSide
    {
        /// <summary>
        /// The defaults go F 180, B 0, R 270, L 90. This is the same pattern RoofTileBase uses, so
        /// a part's default rotation follows its direction.
        /// </summary>
        public RoofTileSidePart RoofTileSidePartF = new RoofTileSidePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_180 };
        public RoofTileSidePart RoofTileSidePartB = new RoofTileSidePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0 };
        public RoofTileSidePart RoofTileSidePartR = new RoofTileSidePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_270 };
        public RoofTileSidePart RoofTileSidePartL = new RoofTileSidePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_90 };
    }

    /// <summary>
    /// One side piece: which mesh shape to use and how far to turn it.
    /// </summary>
    [System.Serializable]
    public class RoofTileSidePart
    {
        /// <summary>
        /// Starts as NULL, the first enum member, until set in data.
        /// </summary>
        public SIDETILETYPE SideTileType;
        public BuildComponentBase.ROATATION_TYPE RotationType;
    }
    /// <summary>
    /// Tile kinds for side pieces. Each non-NULL member has exactly one matching plane in
    /// GetRightMeshPlane.
    /// </summary>
    public enum SIDETILETYPE
    {
        /// <summary>
        /// Placeholder with no plane; GetRightMeshPlane returns null for it.
        /// </summary>
        NULL,       
        SB,
        ST,//단측
        SU,//연속 상측
        SD,//연속 하측
        T,
        B,
    }
}

[System.Serializable]
public class RoofTileOverInfo
{   
    /// <summary>
    /// The eight-part over layout for this tile, covering edges and corners.
    /// </summary>
    public RoofTileOverInfo.RoofTileOver RoofTileOverS;

    //Caution : form center to outside (under 45')
    public static MeshPlane GetRightMeshPlane(MeshPlanesInfoRoofOver meshPlaneInfoRoofOver, RoofTileOverInfo.RoofTileOverPart roofTileOverPart)
    {
        // Compares the part's OverTileType against each of the fourteen non-NULL members in turn.
        // The first match returns the MeshPlanesInfoRoofOver field with the same suffix, for
        // example S_BR gives MeshPlaneOver_S_BR. The part's RotationType is not read here.
        if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_F)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_F;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_FR)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_FR;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_R)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_R;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_BR)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_BR;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_B)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_B;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_BL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_BL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_L)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_L;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.S_FL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_S_FL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.SD_FL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_SD_FL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.SU_FL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_SU_FL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.SD_BL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_SD_BL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.SU_BL)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_SU_BL;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.T_R)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_T_R;
        }
        else if (roofTileOverPart.OverTileType == RoofTileOverInfo.OVERTILETYPE.B_R)
        {
            return meshPlaneInfoRoofOver.MeshPlaneOver_B_R;
        }

        // NULL, the default of a new part, ends here, so callers receive null for an unset over
        // part.
        return null;
    }

    /// <summary>
    /// Over pieces for the four edges and four corners of a tile.
    /// </summary>
    [System.Serializable]
    public class RoofTileOver
    {
        /// <summary>
        /// The front edge defaults to 180 degrees, matching the front part in the side and base
        /// layouts.
        /// </summary>
        public RoofTileOverPart RoofTileOverPartF = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_180 };
        /// <summary>
        /// The corner defaults follow the nearer front or back edge: FR and FL take 180 like F, and
        /// BR and BL take 0 like B. Only the right and left edges use 270 and 90.
        /// </summary>
        public RoofTileOverPart RoofTileOverPartFR = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_180 };
        public RoofTileOverPart RoofTileOverPartR = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_270 };
        public RoofTileOverPart RoofTileOverPartBR = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0 };
        public RoofTileOverPart RoofTileOverPartB = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0 };
        public RoofTileOverPart RoofTileOverPartBL = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0 };
        public RoofTileOverPart RoofTileOverPartL = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_90 };
        public RoofTileOverPart RoofTileOverPartFL = new RoofTileOverPart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_180 };
    }

    /// <summary>
    /// One over piece: its mesh shape and its rotation.
    /// </summary>
    [System.Serializable]
    public class RoofTileOverPart
    {
        /// <summary>
        /// Defaults to NULL, which makes GetRightMeshPlane return null.
        /// </summary>
        public OVERTILETYPE OverTileType;
        public BuildComponentBase.ROATATION_TYPE RotationType;
    }
    /// <summary>
    /// S has all eight direction variants. SD and SU have only FL and BL, and T and B have only R,
    /// so any other combination needs a rotation to reuse one of these.
    /// </summary>
    public enum OVERTILETYPE
    {
        /// <summary>
        /// Placeholder with no plane.
        /// </summary>
        NULL,
        S_F,
        S_FR,
        S_R,
        S_BR,
        S_B,
        S_BL,
        S_L,
        S_FL,
        SD_FL,//단일방향의 경우 다른 타입은 불필요, 양측에 놓일 수 있는 경우이므로, 경우의 수 줄이기.
        SU_FL,
        SD_BL,
        SU_BL,
        /// <summary>
        /// T_R and B_R are the only T and B variants; a part that needs T or B on another side uses
        /// T_R or B_R with a different RotationType.
        /// </summary>
        T_R,
        B_R,
    }
}

/// <summary>
/// Describes the base pieces of a tile for six roof heights, each height with four directional
/// parts.
/// </summary>
[System.Serializable]
public class RoofTileBaseInfo
{
    /// <summary>
    /// One RoofTileBase per height, chosen by GetRightRoofTileBase from H0 to H5.
    /// </summary>
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH0;
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH1;
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH2;
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH3;
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH4;
    public RoofTileBaseInfo.RoofTileBase RoofTileBaseH5;

    /// <summary>
    /// First picks the RoofTileBase for roofHeightType, then the part for the direction. Walking
    /// the order F, L, B, R, each 90 degrees of rotation moves one step from the roof direction and
    /// wraps around. For example, direction B (index 2) with DEG_180 (two steps) gives index 4,
    /// which wraps to 0, so the result is F. If the height lookup returns null, reading the part
    /// throws a NullReferenceException.
    /// </summary>
    public static RoofTileBasePart GetRightRoofTileBasePart(RoofTileBaseInfo roofTileBaseInfo, BuildRoofManager.ROOFHEIGHTTYPE roofHeightType, BuildComponentBase.ROATATION_TYPE rotationType, BuildRoofManager.ROOFDIRECTIONTYPE roofDirectionType)
    {
        // Direction F is the reference case: rotation 0 keeps F, and each further 90 degrees moves
        // one step along F, L, B, R.
        if (roofDirectionType == BuildRoofManager.ROOFDIRECTIONTYPE.F)//basis
        {
            if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartF;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartL;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartB;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartR;
            }
        }
        else if (roofDirectionType == BuildRoofManager.ROOFDIRECTIONTYPE.L)//left to basis
        {
            // Left direction starts one step along, so rotation 0 gives L and DEG_270 wraps back
            // to F.
            if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartL;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartB;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartR;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartF;
            }
        }
        else if (roofDirectionType == BuildRoofManager.ROOFDIRECTIONTYPE.B)
        {
            // Back direction starts two steps along, so rotations of 0, 90, 180 and 270 give B, R,
            // F and L.
            if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartB;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartR;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartF;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartL;
            }
        }
        else if (roofDirectionType == BuildRoofManager.ROOFDIRECTIONTYPE.R)
        {
            // Right direction starts three steps along, so DEG_90 already wraps to F.
            if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartR;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartF;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartL;
            }
            else if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            {
                return GetRightRoofTileBase(roofTileBaseInfo, roofHeightType).RoofTileBasePartB;
            }
        }
        
        // Reached for a direction or rotation value not among the four handled ones; the caller
        // gets null instead of a part.
        return null;
    }

    /// <summary>
    /// Returns the stored RoofTileBase for a height from H0 to H5. Any other height value returns
    /// null, and a null roofTileBaseInfo throws.
    /// </summary>
    public static RoofTileBase GetRightRoofTileBase(RoofTileBaseInfo roofTileBaseInfo, BuildRoofManager.ROOFHEIGHTTYPE roofHeightType)
    {
        if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H0)
        {
            return roofTileBaseInfo.RoofTileBaseH0;
        }
        else if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H1)
        {
            return roofTileBaseInfo.RoofTileBaseH1;
        }
        else if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H2)
        {
            return roofTileBaseInfo.RoofTileBaseH2;
        }
        else if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H3)
        {
            return roofTileBaseInfo.RoofTileBaseH3;
        }
        else if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H4)
        {
            return roofTileBaseInfo.RoofTileBaseH4;
        }
        else if (roofHeightType == BuildRoofManager.ROOFHEIGHTTYPE.H5)
        {
            return roofTileBaseInfo.RoofTileBaseH5;
        }

        // Unhandled height values end here, which makes the chained member access in
        // GetRightRoofTileBasePart throw.
        return null;
    }

    /// <summary>
    /// The four directional base parts for one height.
    /// </summary>
    [System.Serializable]
    public class RoofTileBase
    {
        /// <summary>
        /// The defaults go F 180, B 0, R 270, L 90, the same as the side parts, so a part's default
        /// rotation follows its direction.
        /// </summary>
        public RoofTileBasePart RoofTileBasePartF = new RoofTileBasePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_180 };
        public RoofTileBasePart RoofTileBasePartB = new RoofTileBasePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0 };
        public RoofTileBasePart RoofTileBasePartR = new RoofTileBasePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_270 };
        public RoofTileBasePart RoofTileBasePartL = new RoofTileBasePart { RotationType = BuildComponentBase.ROATATION_TYPE.DEG_90 };
    }

    /// <summary>
    /// Two-level choice: the part's BaseHeightType picks the height block, then BaseTileType picks
    /// the field, so H2 with SU gives MeshPlaneBaseH2_SU. The height used here is the part's own
    /// BaseHeightType, not the roof height that chose the RoofTileBase, so the two can differ.
    /// </summary>
    public static MeshPlane GetRightMeshPlane(MeshPlanesInfoRoofBase meshPlaneInfoRoofBase, RoofTileBaseInfo.RoofTileBasePart roofTileBasePart)
    {
        // Only H0 through H4 have branches here. Any other height, including NULL and H5, skips
        // them all and reaches the final return.
        if (roofTileBasePart.BaseHeightType == RoofTileBaseInfo.BASEHEIGHTTYPE.H0)
        {
            if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.S)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH0_S;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SD)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH0_SD;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SU)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH0_SU;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.T)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH0_T;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.B)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH0_B;
            }

        }
        else if (roofTileBasePart.BaseHeightType == RoofTileBaseInfo.BASEHEIGHTTYPE.H1)
        {
            if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.S)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH1_S;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SD)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH1_SD;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SU)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH1_SU;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.T)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH1_T;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.B)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH1_B;
            }
        }
        else if (roofTileBasePart.BaseHeightType == RoofTileBaseInfo.BASEHEIGHTTYPE.H2)
        {
            if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.S)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH2_S;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SD)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH2_SD;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SU)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH2_SU;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.T)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH2_T;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.B)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH2_B;
            }
        }
        else if (roofTileBasePart.BaseHeightType == RoofTileBaseInfo.BASEHEIGHTTYPE.H3)
        {
            if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.S)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH3_S;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SD)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH3_SD;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SU)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH3_SU;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.T)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH3_T;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.B)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH3_B;
            }
        }
        else if (roofTileBasePart.BaseHeightType == RoofTileBaseInfo.BASEHEIGHTTYPE.H4)
        {
            if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.S)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH4_S;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SD)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH4_SD;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.SU)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH4_SU;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.T)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH4_T;
            }
            else if (roofTileBasePart.BaseTileType == RoofTileBaseInfo.BASETILETYPE.B)
            {
                return meshPlaneInfoRoofBase.MeshPlaneBaseH4_B;
            }
        }

        // Returns null when either enum is NULL, when the tile type has no branch in its height
        // block, or when the height has no block. A fresh part has both enums at NULL, so it
        // always lands here.
        return null;
    }

    /// <summary>
    /// One base piece: mesh shape, the height band of that shape, and rotation.
    /// </summary>
    [System.Serializable]
    public class RoofTileBasePart
    {
        /// <summary>
        /// Starts as NULL; GetRightMeshPlane gives null until this is set.
        /// </summary>
        public BASETILETYPE BaseTileType;
        /// <summary>
        /// Uses this file's own BASEHEIGHTTYPE, whose first member is NULL.
        /// BuildRoofManager.ROOFHEIGHTTYPE is a separate enum, so values are not interchangeable
        /// even where member names match.
        /// </summary>
        public BASEHEIGHTTYPE BaseHeightType;
        public BuildComponentBase.ROATATION_TYPE RotationType;
    }

    /// <summary>
    /// NULL comes first so that an unset serialized field reads as no height.
    /// </summary>
    public enum BASEHEIGHTTYPE
    {
        NULL,
        H0,
        H1,
        H2,
        H3,
        H4,
        H5,
    }

    /// <summary>
    /// Base tile kinds; each non-NULL member has one plane per handled height in GetRightMeshPlane.
    /// </summary>
    public enum BASETILETYPE
    {
        NULL,
        S,
        SD,
        SU,
        T,
        B,
    }
}
