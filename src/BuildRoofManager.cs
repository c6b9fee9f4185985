/*
 * Holds the roof assets and the roof type, height and build mode the player has picked, and turns
 * a marked area into per-block roof tile layouts. RecalculateMeshInfosRoof fills the area's
 * RoofModeAreaInfo grid, lays out the tile type, height and rotation of each cell for the chosen
 * build mode, then converts each cell into a BuildConstructionInfoSingle. Layouts are built in a
 * fixed orientation and then turned by quarter or half rotations that copy through the shared
 * static rmSRotate buffer, so these static methods assume one call at a time.
 */
using UnityEngine;

public class BuildRoofManager : MonoBehaviour
{

    [SerializeField]
    public Vector3Int[] SIDETILETYPE_CONNECTORPOINTS;
    [SerializeField]
    public MeshPlanesInfoZoneTile MeshPlanesInfoRoofZoneTile;
    [SerializeField]
    public Material MaterialPreRoofs;
    [SerializeField]
    public Material MaterialPreChimneys;
    [SerializeField]
    public Material MaterialRoofZoneTiles;

    /// <summary>
    /// The layouts cast slope distances straight to this enum, so a distance of 6 or more falls
    /// outside its values and gets offset 0 from GetOffSetOfRoofHeightType.
    /// </summary>
    public enum ROOFHEIGHTTYPE
    {
        H0,
        H1,
        H2,
        H3,
        H4,
        H5
    }

    public enum ROOFTILETYPE
    {
        STRAIGHT00,
        CORNERIN00,
        CORNEROUT00,
        TOP00,
        TOP01,
        TOP02,
        TOP03,
        TOP04,
        TOP05,
        TOP06,
        BOTTOM00,
        BOTTOM01,
        BOTTOM02,
        BOTTOM03,
        BOTTOM04,
        BOTTOM05,
        BOTTOM06,
        FULL,
    }

    [SerializeField]
    public RoofTilesInfoTotal RoofTilesInfoTotalDeg22_5;
    [SerializeField]
    public ROOFTILETYPE CurrentRoofTileType;
    [SerializeField]
    public ROOFHEIGHTTYPE CurrentRoofHeightType;
    [SerializeField]
    public ROOFBUILDMODE CurrentRoofBuildMode;
    public enum ROOFBUILDMODE
    {
        CUSTOM,
        STRAIGHT,
        STRAIGHT_END1,
        STRAIGHT_END2,
        STRAIGHT_END3,
        STRAIGHT_END4,
    }

    public enum ROOFDIRECTIONTYPE
    {
        F,
        R,
        B,
        L
    }


    public void Init()
    {
        MeshPlanesInfoRoofZoneTile.Init();
        RoofTilesInfoTotalDeg22_5.Init();
    }

    public void SetCurrentRoofHeightType(ROOFHEIGHTTYPE RoofHeightType)
    {
        CurrentRoofHeightType = RoofHeightType;
    }

    public void SetCurrentRoofTileType(ROOFTILETYPE roofTileType)
    {
        CurrentRoofTileType = roofTileType;
    }

    public static Vector3 ROOFZONETILE_OFFSET = new Vector3(0f, 0.68f, 0f);

    /// <summary>
    /// Offsets rise by 0.5 per height step, from 0.17 at H0 to 2.67 at H5, and a value outside the
    /// enum gives 0. H0 matches the BaseOffSet height used for every roof entry.
    /// </summary>
    public static float GetOffSetOfRoofHeightType(ROOFHEIGHTTYPE roofHeightType)
    {
        switch (roofHeightType)
        {
            case ROOFHEIGHTTYPE.H0:
                return 0.17000002f;
            case ROOFHEIGHTTYPE.H1:
                return 0.67f;
            case ROOFHEIGHTTYPE.H2:
                return 1.1700001f;
            case ROOFHEIGHTTYPE.H3:
                return 1.6700001f;
            case ROOFHEIGHTTYPE.H4:
                return 2.17f;
            case ROOFHEIGHTTYPE.H5:
                return 2.67f;
        }
        return 0;
    }

    public void TryRecreateRoofTopMesh(TerrainBlock terrainBlockBuildComponent)
    {
        // The block checked is two levels above the given block, at the same x and z.
        TerrainBlock terrainBlockTop = TF.GetTerrainBlockAtIndex(new Vector3Int(terrainBlockBuildComponent.TerrainBlockIndex.x, terrainBlockBuildComponent.TerrainBlockIndex.y + 2, terrainBlockBuildComponent.TerrainBlockIndex.z));

        BuildComponentBase buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlockTop);

        if (buildComponent == null)
        {
            return;
        }


        // This is an exact type comparison, so only these two classes match, not subclasses. The
        // matching tile rebuilds its mesh, queues its chunk, refreshes its neighbours and
        // recreates its roof visualiser.
        if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            ((BuildComponentRoof)buildComponent).RecaluclateMesh();
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponent);
            BMF.RecalculateNeighbourRoofsMeshes(buildComponent.TerrainBlock);

            MainManager.TerrainManager.TerrainBlockVisManager.TryCreateTerrainBlockVisualizerRoof(((BuildComponentRoof)buildComponent).BuildConstructionInfoSingle);
        }

        if (buildComponent.GetType() == typeof(BuildComponentPreRoof))
        {
            ((BuildComponentPreRoof)buildComponent).RecaluclateMesh();
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(buildComponent);
            BMF.RecalculateNeighbourRoofsMeshes(buildComponent.TerrainBlock);

            MainManager.TerrainManager.TerrainBlockVisManager.TryCreateTerrainBlockVisualizerRoof(((BuildComponentPreRoof)buildComponent).BuildConstructionInfoSingle);
        }
    }

    /// <summary>
    /// Grid of one marked area: only the first SizeX × SizeZ cells of the fixed 15 × 15 array are
    /// in use, so sizes above 15 cannot be stored.
    /// </summary>
    public class RoofModeAreaInfo
    {
        public TerrainBlock TerrainBlockStart;
        public TerrainBlock TerrainBlockEnd;
        public int SizeX;//x size
        public int SizeZ;//z size
        public RoofModeStruct[,] ROOFMODESTRUCT = new RoofModeStruct[15, 15];

        /// <summary>
        /// Only the sizes are reset, which makes IsNull true; the cell contents and the start and
        /// end blocks remain.
        /// </summary>
        public void Clear()
        {
            SizeX = 0;
            SizeZ = 0;
        }

        public bool IsNull()
        {
            return SizeX == 0 || SizeZ == 0;
        }
    }
    /// <summary>
    /// Per-cell layout: a height step, tile shape and rotation for one terrain block.
    /// </summary>
    public struct RoofModeStruct
    {
        public TerrainBlock TerrainBlock;
        public ROOFTILETYPE RoofTileType;
        public ROOFHEIGHTTYPE RoofHeightType;
        public BuildComponentBase.ROATATION_TYPE RotationType;
    }


    /// <summary>
    /// Clear runs before the start check, so without a start block the area is left empty and the
    /// method returns with BuildConstructionInfosSingle unchanged.
    /// </summary>
    public static void RecalculateMeshInfosFloors(BuildFloorInfoTotal b)
    {
        b.RoofModeAreaInfo.Clear();

        if (b.RoofModeAreaInfo.TerrainBlockStart == null)
        {
            return;
        }

        // TF refills the grid through the ref parameter, called with the arguments 10, 10 and
        // false.
        b.Area = TF.RecalculateTerrainBlocksZoneArea(10, 10, ref b.RoofModeAreaInfo, false);

        RecaluclateMeshInfosFloor(b);
    }


    /// <summary>
    /// Builds one floor entry per cell, each at DEG_0, with every foundation face visible and the
    /// same offset.
    /// </summary>
    private static void RecaluclateMeshInfosFloor(BuildFloorInfoTotal b)
    {
        b.BuildConstructionInfosSingle.Clear();

        Vector3 boxCollisionOffSet = new Vector3(0.5f, 0.01f, 0.5f);


        FoundationConnectorInfo foundationConnectorInfo = new FoundationConnectorInfo()
        {
            IsVisibleBack = true,
            IsVisibleBottom = true,
            IsVisibleLeft = true,
            IsVisibleFront = true,
            IsVisibleRight = true,
            IsVisibleTop = true

        };


        for (int i = 0; i < b.RoofModeAreaInfo.SizeX; i++)
        {
            for (int j = 0; j < b.RoofModeAreaInfo.SizeZ; j++)
            {
                BuildConstructionInfoSingle buildConstructionInfoSingle = new BuildConstructionInfoSingle()
                {
                    TerrainBlock = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].TerrainBlock,
                    IsBuildingValid = true,
                    IsFloor = true,
                    RotationType = BuildComponentBase.ROATATION_TYPE.DEG_0,
                    OffSet = boxCollisionOffSet,
                    FoundationConnectorInfo = foundationConnectorInfo
                };

                b.BuildConstructionInfosSingle.Add(buildConstructionInfoSingle);
            }
        }
    }


    /// <summary>
    /// CUSTOM reads the area with RecalculateTerrainBlocksZoneLine and 15, 15. The straight modes
    /// use RecalculateTerrainBlocksZoneArea with 10, 10, passing false for STRAIGHT and
    /// STRAIGHT_END1 and true for STRAIGHT_END2 to STRAIGHT_END4.
    /// </summary>
    public static void RecalculateMeshInfosRoof(BuildRoofInfoTotal b)
    {
        b.RoofModeAreaInfo.Clear();

        if (b.RoofModeAreaInfo.TerrainBlockStart == null)
        {
            return;
        }



        if (b.RoofBuildMode == ROOFBUILDMODE.CUSTOM)
        {
            b.Area = TF.RecalculateTerrainBlocksZoneLine(15, 15, ref b.RoofModeAreaInfo);

            RecaluclateMeshInfosCustom(b);
        }
        else
        {
            if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT || b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END1)
            {
                b.Area = TF.RecalculateTerrainBlocksZoneArea(10, 10, ref b.RoofModeAreaInfo, false);
            }
            else
            if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END2 || b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END3 || b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END4)
            {
                b.Area = TF.RecalculateTerrainBlocksZoneArea(10, 10, ref b.RoofModeAreaInfo, true);
            }

            RecalculateMeshInfoStraight(b);
        }
    }

    private static void RecaluclateMeshInfosCustom(BuildRoofInfoTotal b)
    {
        b.BuildRoofInfosSingle.Clear();

        // CUSTOM uses b's RoofHeightType and RoofTileType for the mesh pick, the same values
        // written to the entry.
        Vector3 roofOffSet = new Vector3(0.5f, BuildRoofManager.GetOffSetOfRoofHeightType(b.RoofHeightType), 0.5f);
        Vector3 baseOffSet = new Vector3(0.5f, 0.17000002f, 0.5f);

        // Every cell gets the same rotation, tile and height from b, so the marked area is one
        // uniform tile repeated.
        for (int i = 0; i < b.RoofModeAreaInfo.SizeX; i++)
        {
            for (int j = 0; j < b.RoofModeAreaInfo.SizeZ; j++)
            {
                BuildConstructionInfoSingle buildConstructionInfoSingle = new BuildConstructionInfoSingle()
                {
                    TerrainBlock = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].TerrainBlock,
                    IsBuildingValid = true,
                    RotationType = b.RotationType,
                    RoofTileType = b.RoofTileType,
                    RoofHeightType = b.RoofHeightType,
                    RoofOffSet = roofOffSet,
                    BaseOffSet = baseOffSet,
                    IsBase = true,
                    RoofTileInfo = MainManager.BuildingManager.BuildRoofManager.RoofTilesInfoTotalDeg22_5.GetRightRoofTileInfoFromRoofTileType(b.RoofTileType),
                    RoofTileBaseVisibleInfo = new RoofTileBaseVisibleInfo()
                    {
                        IsVisibleB = true,
                        IsVisibleF = true,
                        IsVisibleL = true,
                        IsVisibleR = true
                    },
                    RoofTileSideVisibleInfo = new RoofTileSideVisibleInfo()
                    {
                        IsVisibleB = true,
                        IsVisibleF = true,
                        IsVisibleL = true,
                        IsVisibleR = true
                    }
                };

                b.BuildRoofInfosSingle.Add(buildConstructionInfoSingle);
            }
        }
    }


    /// <summary>
    /// The layout grid must be filled for the chosen mode before the loop below reads it.
    /// </summary>
    private static void RecalculateMeshInfoStraight(BuildRoofInfoTotal b)
    {

        //////////////////create struct
        if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT)
        {
            CreateRoofModeStructStraight(b.RoofModeAreaInfo, b.RotationType);
        }
        else
        if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END1)
        {
            CreateRoofModeStructStraightEnd1(b.RoofModeAreaInfo, b.RotationType);
        }
        else
        if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END2)
        {
            CreateRoofModeStructStraightEnd2(b.RoofModeAreaInfo, b.RotationType);
        }
        else
        if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END3)
        {
            CreateRoofModeStructStraightEnd3(b.RoofModeAreaInfo, b.RotationType);
        }
        else
        if (b.RoofBuildMode == ROOFBUILDMODE.STRAIGHT_END4)
        {
            CreateRoofModeStructStraightEnd4(b.RoofModeAreaInfo, b.RotationType);
        }

        // Here each entry takes its own cell's rotation, tile and height, and its roof offset
        // height follows that cell's height step.
        b.BuildRoofInfosSingle.Clear();
        for (int i = 0; i < b.RoofModeAreaInfo.SizeX; i++)
        {
            for (int j = 0; j < b.RoofModeAreaInfo.SizeZ; j++)
            {
                BuildConstructionInfoSingle buildConstructionInfoSingle = new BuildConstructionInfoSingle()
                {
                    TerrainBlock = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].TerrainBlock,
                    IsBuildingValid = true,
                    RotationType = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].RotationType,
                    RoofTileType = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].RoofTileType,
                    RoofHeightType = b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].RoofHeightType,
                    RoofOffSet = new Vector3(0.5f, BuildRoofManager.GetOffSetOfRoofHeightType(b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].RoofHeightType), 0.5f),
                    BaseOffSet = new Vector3(0.5f, 0.17000002f, 0.5f),
                    IsBase = true,
                    RoofTileInfo = MainManager.BuildingManager.BuildRoofManager.RoofTilesInfoTotalDeg22_5.GetRightRoofTileInfoFromRoofTileType(b.RoofModeAreaInfo.ROOFMODESTRUCT[i, j].RoofTileType),
                    RoofTileBaseVisibleInfo = new RoofTileBaseVisibleInfo()
                    {
                        IsVisibleB = true,
                        IsVisibleF = true,
                        IsVisibleL = true,
                        IsVisibleR = true
                    },
                    RoofTileSideVisibleInfo = new RoofTileSideVisibleInfo()
                    {
                        IsVisibleB = true,
                        IsVisibleF = true,
                        IsVisibleL = true,
                        IsVisibleR = true
                    }
                };

                b.BuildRoofInfosSingle.Add(buildConstructionInfoSingle);
            }
        }
    }


    /// <summary>
    /// Plain gable: the slope runs along x for DEG_90 and DEG_270, otherwise along z. The first
    /// half faces one way with heights rising from 0, and the second half faces the opposite way
    /// with heights falling back to 0. Example: 5 across gives heights 0, 1, 2, 1, 0 with the
    /// middle cell a TOP02 ridge; 4 across gives 0, 1, 1, 0, all STRAIGHT00.
    /// </summary>
    private static void CreateRoofModeStructStraight(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE globalRotationType)
    {
        Vector3Int size = new Vector3Int(r.SizeX, 0, r.SizeZ);

        int heightIndex;
        BuildComponentBase.ROATATION_TYPE roatationType;

        if (globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_90 || globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {

            for (int x = 0; x < size.x; x++)
            {
                // Integer division puts the middle cell of an odd width into the second half, so
                // it takes the opposite rotation.
                if (x < size.x / 2)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                    heightIndex = x;
                }
                else
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_270;
                    heightIndex = size.x - x - 1;
                }

                for (int z = 0; z < size.z; z++)
                {
                    if (size.x % 2 == 0)
                    {
                        // Only the tile data is replaced; the TerrainBlock is copied over from the
                        // cell, so the block assignment from the area scan is kept.
                        r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                        {
                            TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                            RotationType = roatationType,
                            RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                            RoofTileType = ROOFTILETYPE.STRAIGHT00
                        };
                    }
                    else
                    {
                        r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                        {
                            TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                            RotationType = roatationType,
                            RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                            RoofTileType = x == size.x / 2 ? ROOFTILETYPE.TOP02 : ROOFTILETYPE.STRAIGHT00
                        };
                    }
                }
            }
        }
        else
        {
            for (int z = 0; z < size.z; z++)
            {
                if (z < size.z / 2)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;
                }
                else
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                    heightIndex = size.z - z - 1;
                }

                for (int x = 0; x < size.x; x++)
                {
                    if (size.z % 2 == 0)
                    {
                        r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                        {
                            TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                            RotationType = roatationType,
                            RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                            RoofTileType = ROOFTILETYPE.STRAIGHT00
                        };
                    }
                    else
                    {
                        r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                        {
                            TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                            RotationType = roatationType,
                            RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                            RoofTileType = z == size.z / 2 ? ROOFTILETYPE.TOP02 : ROOFTILETYPE.STRAIGHT00
                        };
                    }
                }
            }
        }



    }

    /// <summary>
    /// One hipped end: the cells along the main axis face each other from both sides. Near the
    /// low-x end (low-z in the other orientation), cells whose index is below their row's height
    /// drop onto the end slope, with CORNEROUT00 where the two slopes meet.
    /// </summary>
    private static void CreateRoofModeStructStraightEnd1(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE globalRotationType)
    {
        Vector3Int size = new Vector3Int(r.SizeX, 0, r.SizeZ);


        int heightIndex;
        ROOFTILETYPE roofTileType;
        BuildComponentBase.ROATATION_TYPE roatationType;

        if (globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_90 || globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            bool e_top = size.z % 2 == 0 ? false : true;
            for (int z = 0; z < size.z; z++)
            {
                bool isUpper = z < size.z / 2 ? true : false;

                for (int x = 0; x < size.x; x++)
                {
                    heightIndex = isUpper ? z : size.z - z - 1;
                    roofTileType = ROOFTILETYPE.STRAIGHT00;
                    roatationType = isUpper ? BuildComponentBase.ROATATION_TYPE.DEG_0 : BuildComponentBase.ROATATION_TYPE.DEG_180;

                    // Where the end slope meets the side slope the cell becomes an outer corner,
                    // rotated according to which half of the roof it is in.
                    if (x == heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.CORNEROUT00;
                        if (isUpper)
                        {
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                        }
                        else
                        {
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                        }
                    }

                    // With an odd count, the middle row is ridge from its corner onwards, and the
                    // cell where ridge and end slope meet becomes TOP01. Example, 5 × 5: row z = 2
                    // has height 2; x = 0 and 1 become end slope at heights 0 and 1, x = 2 is
                    // TOP01 at DEG_180, and x = 3 and 4 are TOP02.
                    if (e_top && z == size.z / 2 && x >= heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.TOP02;

                        if (x == size.z / 2)
                        {
                            roofTileType = ROOFTILETYPE.TOP01;
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                        }
                    }



                    // Cells before the diagonal lie on the end slope; this check runs last, so it
                    // overrides the corner and ridge choices above.
                    if (x < heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.STRAIGHT00;
                        roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                        heightIndex = x;
                    }

                    r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                    {
                        TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                        RotationType = roatationType,
                        RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                        RoofTileType = roofTileType
                    };
                }
            }

            // The layout is built with the hipped end at low x; DEG_270 turns it around with a
            // half rotation.
            if (globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            {
                RotateRoofMode180(r);
            }
        }
        else
        {
            bool e_top = size.x % 2 == 0 ? false : true;
            for (int x = 0; x < size.x; x++)
            {
                bool isUpper = x < size.x / 2 ? true : false;

                for (int z = 0; z < size.z; z++)
                {
                    heightIndex = isUpper ? x : size.x - x - 1;
                    roofTileType = ROOFTILETYPE.STRAIGHT00;
                    roatationType = isUpper ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_270;

                    if (z == heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.CORNEROUT00;
                        if (isUpper)
                        {
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                        }
                        else
                        {
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                        }
                    }

                    if (e_top && x == size.x / 2 && z >= heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.TOP02;

                        if (z == size.x / 2)
                        {
                            roofTileType = ROOFTILETYPE.TOP01;
                            roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                        }
                    }



                    if (z < heightIndex)
                    {
                        roofTileType = ROOFTILETYPE.STRAIGHT00;
                        roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                        heightIndex = z;
                    }

                    r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                    {
                        TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                        RotationType = roatationType,
                        RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                        RoofTileType = roofTileType
                    };
                }
            }


            // In this orientation DEG_180 gets the half rotation.
            if (globalRotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            {
                RotateRoofMode180(r);
            }
        }





    }


    /// <summary>
    /// A hip at one end and an inner corner where the roof turns, built in one orientation and then
    /// turned by globalRotationType. The checks below run in order, and a later match overwrites
    /// the tile, rotation or height set before it, so reordering them changes the layout.
    /// </summary>
    private static void CreateRoofModeStructStraightEnd2(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE globalRotationType)
    {
        Vector3Int size = new Vector3Int(r.SizeX, 0, r.SizeZ);

        int heightIndex;
        ROOFTILETYPE roofTileType;
        BuildComponentBase.ROATATION_TYPE roatationType;

        bool top = size.z % 2 == 0 ? false:true;

        for (int x = 0; x < size.x; x++)
        {
            bool isUpperX = x < size.x / 2 ? true : false;

            for (int z = 0; z < size.z; z++)
            {
                bool isUpperZ = z < size.z / 2 ? true : false;

                heightIndex = isUpperX ? x : size.x - x - 1;
                roofTileType = ROOFTILETYPE.STRAIGHT00;
                roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_270;



                // Upper-x half: an outer corner where z equals the cell's height.
                if (z == heightIndex && isUpperX)
                {
                    roofTileType = ROOFTILETYPE.CORNEROUT00;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                }

                // Lower-x half: an inner corner on the mirrored diagonal, where z == size.z - 1 -
                // heightIndex.
                if (z == size.z - 1-heightIndex && !isUpperX)
                {
                    roofTileType = ROOFTILETYPE.CORNERIN00;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_270;
                }



                // With an odd z size, the centre column of the lower-z half becomes ridge and
                // keeps its rotation.
                if (top && x == size.x/2 && !isUpperZ)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                }

                // The centre row of the lower-x half is ridge facing DEG_0 at height z, and its
                // crossing with the centre column is TOP03.
                if (top && z == size.z / 2 && !isUpperX)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;

                    if (x ==size.x / 2)
                    {
                        roofTileType = ROOFTILETYPE.TOP03;
                        roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                    }
                }




                // In the lower-x, lower-z quarter, cells before the inner corner slope the other
                // way, at height size.z - 1 - z.
                if (!isUpperX && !isUpperZ &&z< size.z - 1 -heightIndex)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                    heightIndex = size.z - 1 - z;
                }

                // Last step: cells below the diagonal, and the whole upper-z part of the lower-x
                // half, become plain slope at DEG_0 with height z.
                if (z < heightIndex || (isUpperZ && !isUpperX))
                {
                    roofTileType = ROOFTILETYPE.STRAIGHT00;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;
                }

                r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                {
                    TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                    RotationType = roatationType,
                    RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                    RoofTileType = roofTileType
                };
            }
        }




        // DEG_0 leaves the layout as built; the other rotations turn it by one to three quarter
        // turns.
        RotateRoofModeAreaInfo(r, globalRotationType);
    }


    /// <summary>
    /// Same pattern as END2, except that the final isCorner step always makes the upper-z half
    /// plain slope at DEG_0 with height z. The lower half carries inner corners in both x halves,
    /// and TOP05 marks where the centre row and column meet.
    /// </summary>
    private static void CreateRoofModeStructStraightEnd3(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE globalRotationType)
    {
        Vector3Int size = new Vector3Int(r.SizeX, 0, r.SizeZ);


        int heightIndex;
        ROOFTILETYPE roofTileType;
        BuildComponentBase.ROATATION_TYPE roatationType;

        bool top = size.z % 2 == 0 ? false : true;


        for (int x = 0; x < size.x; x++)
        {
            bool isUpperX = x < size.x / 2 ? true : false;

            for (int z = 0; z < size.z; z++)
            {
                bool isCorner = z < size.z / 2 ? true : false;

                heightIndex = isUpperX ? x : size.x - x - 1;
                roofTileType = ROOFTILETYPE.STRAIGHT00;
                roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_270;



                // Inner corners sit on the mirrored diagonal, facing DEG_180 in the upper-x half
                // and DEG_270 in the lower.
                if (z == size.z - 1 - heightIndex)
                {
                    roofTileType = ROOFTILETYPE.CORNERIN00;
                    roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_180 : BuildComponentBase.ROATATION_TYPE.DEG_270;
                }

                if (top && x == size.x / 2 && !isCorner)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                }
                if (top && z == size.z / 2)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;

                    if (x == size.x / 2)
                    {
                        roofTileType = ROOFTILETYPE.TOP05;
                        roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                    }
                }




                // Lower-half cells before the inner corner face DEG_180 at height size.z - 1 - z;
                // the tile type chosen above stays.
                if (!isCorner && z < size.z - 1 - heightIndex)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                    heightIndex = size.z - 1 - z;
                }

                if (isCorner)
                {
                    roofTileType = ROOFTILETYPE.STRAIGHT00;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;
                }

                r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                {
                    TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                    RotationType = roatationType,
                    RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                    RoofTileType = roofTileType
                };
            }
        }

        RotateRoofModeAreaInfo(r, globalRotationType);

    }


    /// <summary>
    /// Hips at both ends: inner corners lie on both diagonals. When the z size is odd, the centre
    /// column and row become ridge, and TOP06 marks their crossing.
    /// </summary>
    private static void CreateRoofModeStructStraightEnd4(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE globalRotationType)
    {
        Vector3Int size = new Vector3Int(r.SizeX, 0, r.SizeZ);


        int heightIndex;
        ROOFTILETYPE roofTileType;
        BuildComponentBase.ROATATION_TYPE roatationType;

        bool top = size.z % 2 == 0 ? false : true;



        for (int x = 0; x < size.x; x++)
        {
            bool isUpperX = x < size.x / 2 ? true : false;

            for (int z = 0; z < size.z; z++)
            {
                bool isUpperZ = z < size.z / 2 ? true : false;

                heightIndex = isUpperX ? x : size.x - x - 1;
                roofTileType = ROOFTILETYPE.STRAIGHT00;
                roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_270;



                if (z == size.z - 1 - heightIndex)
                {
                    roofTileType = ROOFTILETYPE.CORNERIN00;
                    roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_180 : BuildComponentBase.ROATATION_TYPE.DEG_270;
                }

                // This check follows the mirrored-diagonal one, so where both hold (z ==
                // heightIndex == size.z - 1 - heightIndex) this rotation wins.
                if (z == heightIndex)
                {
                    roofTileType = ROOFTILETYPE.CORNERIN00;
                    roatationType = isUpperX ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_0;
                }

                if (top && x == size.x / 2)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                }
                if (top && z == size.z / 2)
                {
                    roofTileType = ROOFTILETYPE.TOP02;
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;

                    if (x == size.x / 2)
                    {
                        roofTileType = ROOFTILETYPE.TOP06;
                        roatationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
                    }
                }




                // Lower-z cells before the mirrored diagonal face DEG_180 at height size.z - 1 -
                // z, and upper-z cells past the diagonal face DEG_0 at height z. Only the rotation
                // and height change here, not the tile.
                if (!isUpperZ && z < size.z - 1 - heightIndex)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
                    heightIndex = size.z - 1 - z;
                }

                if (isUpperZ && z > heightIndex)
                {
                    roatationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    heightIndex = z;
                }

                r.ROOFMODESTRUCT[x, z] = new RoofModeStruct()
                {
                    TerrainBlock = r.ROOFMODESTRUCT[x, z].TerrainBlock,
                    RotationType = roatationType,
                    RoofHeightType = (ROOFHEIGHTTYPE)heightIndex,
                    RoofTileType = roofTileType
                };
            }
        }

        RotateRoofModeAreaInfo(r, globalRotationType);
    }



    /// <summary>
    /// Maps DEG_90, DEG_180 and DEG_270 to one, two and three quarter turns; DEG_0 or any other
    /// value leaves the grid as it is.
    /// </summary>
    private static void RotateRoofModeAreaInfo(RoofModeAreaInfo r, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
        {
            RotateRoofModeAreaInfo(r, 1);
        }

        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
        {
            RotateRoofModeAreaInfo(r, 2);
        }

        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
        {
            RotateRoofModeAreaInfo(r, 3);
        }
    }


    private static void RotateRoofModeAreaInfo(RoofModeAreaInfo r, int rounds)
    {
        for (int i = 0; i < rounds; i++)
        {
            RotateRoofModeAreaInfo(r);
        }
    }

    /// <summary>
    /// Scratch copy shared by both rotation methods. The snapshot is needed because the grid is
    /// rewritten in place and would otherwise read cells that were already rotated.
    /// </summary>
    static RoofModeStruct[,] rmSRotate = new RoofModeStruct[15, 15];
    /// <summary>
    /// One quarter turn: cell (x, z) takes the tile, height and rotation of (SizeX - 1 - z, x),
    /// with the rotation advanced by 90 degrees. Example, 3 × 3: (0, 0) takes (2, 0), and (0, 2)
    /// takes (0, 0). TerrainBlock is not copied, so the blocks stay put and only the roof data
    /// moves.
    /// </summary>
    private static void RotateRoofModeAreaInfo(RoofModeAreaInfo r)
    {
        for (int x = 0; x < r.SizeX; x++)
        {
            for (int z = 0; z < r.SizeZ; z++)
            {
                rmSRotate[x, z] = r.ROOFMODESTRUCT[x, z];
            }
        }

        for (int x = 0; x < r.SizeX; x++)
        {
            for (int z = 0; z < r.SizeZ; z++)
            {
                r.ROOFMODESTRUCT[x, z].RoofTileType = rmSRotate[r.SizeX - z - 1, x].RoofTileType;
                r.ROOFMODESTRUCT[x, z].RoofHeightType = rmSRotate[r.SizeX - z - 1, x].RoofHeightType;
                r.ROOFMODESTRUCT[x, z].RotationType = BuildingManager.GetRotatedRotationType(rmSRotate[r.SizeX - z - 1, x].RotationType, BuildComponentBase.ROATATION_TYPE.DEG_90);
            }
        }
    }


    /// <summary>
    /// Half turn: cell (x, z) takes the data of (SizeX - 1 - x, SizeZ - 1 - z) with its rotation
    /// advanced by 180 degrees; as in the quarter turn, TerrainBlock stays in place.
    /// </summary>
    private static void RotateRoofMode180 (RoofModeAreaInfo r)
    {
        for (int x = 0; x < r.SizeX; x++)
        {
            for (int z = 0; z < r.SizeZ; z++)
            {
                rmSRotate[x, z] = r.ROOFMODESTRUCT[x, z];
            }
        }

        for (int x = 0; x < r.SizeX; x++)
        {
            for (int z = 0; z < r.SizeZ; z++)
            {
                r.ROOFMODESTRUCT[x, z].RoofTileType = rmSRotate[r.SizeX - x - 1, r.SizeZ - z - 1].RoofTileType;
                r.ROOFMODESTRUCT[x, z].RoofHeightType = rmSRotate[r.SizeX - x - 1, r.SizeZ - z - 1].RoofHeightType;
                r.ROOFMODESTRUCT[x, z].RotationType = BuildingManager.GetRotatedRotationType(rmSRotate[r.SizeX -x - 1, r.SizeZ - z - 1].RotationType, BuildComponentBase.ROATATION_TYPE.DEG_180);
            }
        }
    }
}
