/*
 * Generates a procedural terrain height map and its resource layers from a seed and a set of
 * static tuning values, and moves those values between per-size presets, network snapshots and
 * saves. The map size selects which presets, value borders and texture set apply; changing the
 * size resizes the shared TerrainMap and reapplies the standard presets. ReCreateTerrainMap seeds
 * UnityEngine.Random from RANDOMSEED and runs a fixed chain: chunk-level hills, a copy to pixels,
 * hill fragmenting and edge smoothing, cliff labelling, height smoothing, block, ground and
 * mineral resources, and an optional raised rim. Scratch lists and the fields H and
 * currrentResource are shared between steps and the callbacks they pass, so the steps must run one
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class TerrainMapManager : MonoBehaviour
{
    /// <summary>
    /// Heights here sit on a grid of k*3-1: ground 11 = 4*3-1, the first hill level 17 = 6*3-1,
    /// each further level adds LEVEL_HEIGHT, and this rim height 47 = 16*3-1; AddBorderSide keeps
    /// ridge heights on the same grid by drawing k and using k*3-1.
    /// </summary>
    public const int MAX_HILL_HEIGHT = 47;
    /// <summary>
    /// Every chunk starts at this height. IsHillBorderPixel never treats a pixel at this height as
    /// a hill border, and GetEdgeSmoothHeight2 never returns less than it.
    /// </summary>
    public const int START_HEIGHT_GROUND = 11;
    /// <summary>
    /// First hill level; higher levels are 17 + n * LEVEL_HEIGHT, so with HILL_HEIGHT_DENSITY 2
    /// CreateChunks produces 17, 20 and 23.
    /// </summary>
    public const int START_HEIGHT_HILLS = 17;
    public const int LEVEL_HEIGHT = 3;
    /// <summary>
    /// Number of ground resource layers CreateGroundResources fills, one per value of H from 0 to
    /// 6; ApplyHillBorderMap also writes exactly seven layers.
    /// </summary>
    public const int HILL_LEVELS = 7;

    /// <summary>
    /// Side length in pixels of the block each chunk is copied onto: pixel index = chunk index * 8
    /// + offset, so chunk (2, 3) covers pixels x 16..23, y 24..31.
    /// </summary>
    public const int MAP_CHUNK_SIZE = 8;
    /// <summary>
    /// Margin in pixels from the map edge: CreateResources keeps seeds more than this plus their
    /// range from the edge, ApplyHillBorderMap clears resources and cliffs within this minus one,
    /// and CreateRandomWorldName uses it as the upper limit of its numeric name suffixes.
    /// </summary>
    public const int SPAWN_BLOCK_RADIUS = 10;

    public const float TREE_SPAWN_DENSITY = 0.0865f;
    public const float PLANT_SPAWN_DENSITY = 0.0465f;

    // resources
    public static bool IS_SHOW_CHUNK_RESOURCES = false;
    public static bool IS_SHOW_GROUND_RESOURCES = false;
    public static bool IS_SHOW_MINERAL_RESOURCES = false;

    /// <summary>
    /// When true, ReCreateTerrainMap raises a stepped rim around the map edge through
    /// ApplyHillBorderMap; the flag is stored in saves and network snapshots.
    /// </summary>
    public static bool IS_HILL_BORDER = false;

    /// <summary>
    /// The tuning values below are static, so presets, saves, network snapshots and the generation
    /// steps share one copy. SetMapSize overwrites them from the standard presets and
    /// ConvertFromNTS clamps them to the per-size borders. This one is the number of seed chunks
    /// CreateChunks raises to the first hill level.
    /// </summary>
    public static int HILL_DENSITY = 2;
    /// <summary>
    /// Number of random-walk steps ApplyHillRange takes from each hill seed chunk, and from each
    /// chunk raised to a higher level.
    /// </summary>
    public static int HILL_RANGE = 2;
    /// <summary>
    /// Growth passes ApplyChunkThickness runs at the first hill level; higher levels use
    /// HILL_THICKNESS / (level + 2), e.g. 9 / 2 = 4 and 9 / 3 = 3.
    /// </summary>
    public static int HILL_THICKNESS = 9;
    /// <summary>
    /// Chance per growth pass that a chunk at the current level hands its height to its TSS chunks;
    /// ClampToValueBorders forces it into 0..1.
    /// </summary>
    public static float HILL_THICKNESS_FACTOR = 0.45f;
    /// <summary>
    /// Scales how many chunks CreateChunks raises to each higher level; the count is worked through
    /// there.
    /// </summary>
    public static float HILL_HEIGHT_FACTOR = 0.2f;
    /// <summary>
    /// Number of levels above the first hill level; it also sets the loop counts of CreateHills and
    /// ApplyFillChunkHoles.
    /// </summary>
    public static int HILL_HEIGHT_DENSITY = 2;
    public static int HILL_FRAGMENT_ITERATIONS = 4;
    /// <summary>
    /// Chance that a hill border pixel spreads its level to lower neighbours in one CreateHills
    /// pass; ClampToValueBorders forces it into 0..1.
    /// </summary>
    public static float HILL_FRAGMENT_FACTOR = 0.5f;
    public static int HILL_EDGE_SMOOTH_ITERATIONS = 6;
    /// <summary>
    /// Averaging passes of ApplySmoothHills; zero also skips its single lifting pass.
    /// </summary>
    public static int HILL_SMOOTH_ITERATIONS = 5;

    /// <summary>
    /// Maximum number of separate cliffs CreateCliffs labels; fewer when border pixels run out
    /// first.
    /// </summary>
    public static int CLIFF_DENSITY = 10;
    /// <summary>
    /// Maximum number of breadth-first rings one cliff grows along hill border pixels.
    /// </summary>
    public static int CLIFF_RANGE = 8;
    /// <summary>
    /// Number of ApplySmoothHills passes during which pixels beside a cliff take on its id; from
    /// this pass on they keep their height instead.
    /// </summary>
    public static int CLIFF_SMOOTH_ITERATIONS = 2;

    /// <summary>
    /// Number of seed pixels CreateResources picks for ResourceBlock00.
    /// </summary>
    public static int RESOURCE_CHUNK_DENSITY = 10;
    /// <summary>
    /// Serves both as the walk length from each block resource seed and as the half-width of the
    /// flat square a seed pixel needs.
    /// </summary>
    public static int RESOURCE_CHUNK_RANGE = 3;
    public static int RESOURCE_THICKNESS_ITERATIONS = 1;

    /// <summary>
    /// Seeds per layer for the first ground resource pass; the second pass uses 20 % of it, so 78
    /// gives 15.
    /// </summary>
    public static int RESOURCE_GROUND_DENSITY = 78;
    /// <summary>
    /// Walk length per ground seed; the second pass uses 35 %, so 20 gives 7.
    /// </summary>
    public static int RESOURCE_GROUND_RANGE = 20;
    public static int RESOURCE_GROUND_THICKNESS_ITERATIONS = 2;
    /// <summary>
    /// Chance per growth pass that a pixel holding the current ground resource spreads it to its
    /// TSS pixels.
    /// </summary>
    public static float RESOURCE_GROUND_THICKNESS_FACTOR = 0.5f;

    /// <summary>
    /// Total seed budget shared among minerals in proportion to their probability, with at least 3
    /// seeds for each mineral.
    /// </summary>
    public static int RESOURCE_MINERAL_DENSITY = 10;
    public static int RESOURCE_MINERAL_RANGE = 5;
    public static int RESOURCE_MINERAL_THICKNESS_ITERATIONS = 2;
    public static float RESOURCE_MINERAL_THICKNESS_FACTOR = 0.5f;

    /// <summary>
    /// Master seed. ReCreateTerrainMap seeds UnityEngine.Random with it twice, so the same seed and
    /// settings give the same map as long as the sequence of random draws stays unchanged.
    /// </summary>
    public static int RANDOMSEED = 768076753;
    /// <summary>
    /// Sub-seeds carried in network snapshots; each ResetRandomSeed method replaces one with a
    /// value drawn from a generator seeded with its own previous value.
    /// </summary>
    public static int RANDOMSEED_HILLS = 0;
    public static int RANDOMSEED_CLIFFS = 0;
    public static int RANDOMSEED_CAVES = 0;
    public static int RANDOMSEED_RES0 = 0;


    /// <summary>
    /// The main player's start point as a fraction of the map size (0.5, 0.5 is the centre).
    /// </summary>
    public static Vector2 START_POSITION_MAINPLAYER = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// Default preset indices that SetMapSize applies into the per-size preset arrays; network
    /// snapshots carry them as bytes.
    /// </summary>
    public static int STANDARD_HILL_TYPE = 0;
    public static int STANDARD_CLIFF_TYPE = 1;
    public static int STANDARD_RESOURCE_TYPE = 1;
    public static int STANDARD_ANIMALS_TYPE = 2;

    /// <summary>
    /// Candidate master seeds; Init chooses one of them.
    /// </summary>
    public static List<int> START_SEEDS = new List<int> { 768076753, 710860619, -1802924747, 829478317, 1748139683, 1908402495, 1122675277, 1359565614 };

    [SerializeField]
    public Color ColorTerrain;
    [SerializeField]
    public Color ColorCaves;

    public int HillType = 4;

    /// <summary>
    /// The single shared map every generation step writes into; ReInit resizes it and Clear resets
    /// its contents.
    /// </summary>
    public static TerrainMap TerrainMap = new TerrainMap();

    public Texture2D TextureTerrain;

    /// <summary>
    /// Per-size colour maps and border texture; ReCreateTerrainMap and LoadTerrainMap choose one
    /// set by CURRENT_MAP_SIZE.
    /// </summary>
    [SerializeField]
    private TerrainMapGenerationInfo TerrainMapGenerationInfo128;
    [SerializeField]
    private TerrainMapGenerationInfo TerrainMapGenerationInfo192;
    [SerializeField]
    private TerrainMapGenerationInfo TerrainMapGenerationInfo256;
    [SerializeField]
    private TerrainMapGenerationInfo TerrainMapGenerationInfo384;

    /// <summary>
    /// Selects every per-size preset array, border set and texture set, so it must be assigned
    /// before TerrainMap.ReInit and the Reset methods run.
    /// </summary>
    public static MAPSIZE CURRENT_MAP_SIZE = MAPSIZE.S128;

    public static string WorldName = "World00";
    /// <summary>
    /// Name pool for CreateRandomWorldName, which shuffles it in place.
    /// </summary>
    public static List<string> WorldNames = new List<string>();

    /// <summary>
    /// Shared instance reused by CreateChunks and the resource steps; each calls Init before
    /// drawing, which discards the previous grid.
    /// </summary>
    public static GridSquareRandom GridSquareRandomm = new GridSquareRandom();
    /// <summary>
    /// Picks random cells so that successive picks fall in different squares of a grid: each pick
    /// removes its square, and the list is rebuilt only once every square has been used. A 16 x 16
    /// grid over a 128 x 128 area gives 8 x 8 = 64 squares, so the first 64 picks land in 64
    /// different squares.
    /// </summary>
    public class GridSquareRandom
    {
        public Vector2Int GridSize;
        public Vector2Int MaxSize;

        private struct GridSquare
        {
            public Vector2Int startIndex;
            public Vector2Int endIndex;
        }

        private List<GridSquare> checkList = new List<GridSquare>();

        public void Init(Vector2Int gridSize, Vector2Int maxSize)
        {
            GridSize = gridSize;
            MaxSize = maxSize;
            RecreateCheckList();
        }

        /// <summary>
        /// Square counts use integer division, so a remainder strip at the high edges is never
        /// picked: MaxSize 100 with GridSize 16 gives 6 squares covering 0..95. MaxSize must be at
        /// least GridSize on each axis or the list stays empty, and a GridSize of zero divides by
        /// zero.
        /// </summary>
        private void RecreateCheckList()
        {
            checkList.Clear();
            int width = MaxSize.x / GridSize.x;
            int height = MaxSize.y / GridSize.y;
            for (int w = 0; w < width; w++)
            {
                for (int h = 0; h < height; h++)
                {
                    checkList.Add(new GridSquare
                    {
                        startIndex = new Vector2Int(w * GridSize.x, h * GridSize.y),
                        endIndex= new Vector2Int((w+1) * GridSize.x, (h+1) * GridSize.y)
                    });
                }
            }
        }

        /// <summary>
        /// Integer Random.Range excludes its maximum, so the cell lies in [startIndex, endIndex).
        /// These draws come from UnityEngine.Random and so are part of the seeded sequence.
        /// </summary>
        public Vector2Int GetRandomIndex()
        {
            int randomGridSquareIndex = UnityEngine.Random.Range(0, checkList.Count);
            Vector2Int returnIndex = new Vector2Int(UnityEngine.Random.Range(checkList[randomGridSquareIndex].startIndex.x,
                checkList[randomGridSquareIndex].endIndex.x),
                UnityEngine.Random.Range(checkList[randomGridSquareIndex].startIndex.y, 
                checkList[randomGridSquareIndex].endIndex.y));
            // Removing the square forces the next picks into other squares.
            checkList.RemoveAt(randomGridSquareIndex);
            if(checkList.Count == 0)
            {
                // Rebuilding on empty lets callers draw more cells than there are squares; picks
                // then cover every square again, one round at a time.
                RecreateCheckList();
            }
            return returnIndex;
        }
    }

    [Serializable]
    public class TerrainMapGenerationInfo
    {
        [SerializeField]
        public Texture2D TerrainHillBorder;
        [SerializeField]
        public Texture2D DirtMap;
        [SerializeField]
        public Texture2D TextureTest;
        [SerializeField]
        public Texture2D TexturePlantsColorMap;
        [SerializeField]
        public Texture2D TextureTreeColorMap;
        [SerializeField]
        public Texture2D TextureEnvironmentColorMap;
    }

    [Serializable]
    public class TerrainMapValueBorderInfo
    {
        public Vector2Int HillDensityBorder;
        public Vector2Int HillRangeBorder;
        public Vector2Int HillThicknessIterationsBorder;
        public Vector2 HillThicknessFactorBorder;
        public Vector2Int HillHeightBorder;
        public Vector2 HillHeightFactorBorder;
        public Vector2Int HillFragmentIterationsBorder;
        public Vector2 HillFragmentFactorBorder;
        public Vector2Int HillEdgeSmoothIterationsBorder;
        public Vector2Int HillSmoothIterationsBorder;

        public Vector2Int CliffDensityBorder;
        public Vector2Int CliffRangeBorder;
        public Vector2Int CliffSmoothIterationsBorder;

        public Vector2Int ResourceChunkDensityBorder;
        public Vector2Int ResourceChunkRangeBorder;
        public Vector2Int ResourceChunkThicknessIterationsBorder;

        public Vector2Int ResourceGroundDensityBorder;
        public Vector2Int ResourceGroundRangeBorder;
        public Vector2Int ResourceGroundThicknessIterationsBorder;

        public Vector2Int ResourceMineralDensityBorder;
        public Vector2Int ResourceMineralRangeBorder;
        public Vector2Int ResourceMineralThicknessIterationsBorder;
    }

    [SerializeField]
    private TerrainMapValueBorderInfo TerrainMapValueBorderInfo128;
    [SerializeField]
    private TerrainMapValueBorderInfo TerrainMapValueBorderInfo192;
    [SerializeField]
    private TerrainMapValueBorderInfo TerrainMapValueBorderInfo256;
    [SerializeField]
    private TerrainMapValueBorderInfo TerrainMapValueBorderInfo384;

    [Serializable]
    public class TerrainMapStandardHillInfo
    {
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
    }

    /// <summary>
    /// Indexed by the preset number passed to ResetHillType; an index past the end throws.
    /// </summary>
    [SerializeField]
    public TerrainMapStandardHillInfo[] TerrainMapStandardHillInfos128;
    [SerializeField]
    public TerrainMapStandardHillInfo[] TerrainMapStandardHillInfos192;
    [SerializeField]
    public TerrainMapStandardHillInfo[] TerrainMapStandardHillInfos256;
    [SerializeField]
    public TerrainMapStandardHillInfo[] TerrainMapStandardHillInfos384;

    [Serializable]
    public class TerrainMapStandardCliffInfo
    {
        public int CliffDensity;
        public int CliffRange;
        public int CliffSmoothIterations;
    }

    [SerializeField]
    public TerrainMapStandardCliffInfo[] TerrainMapStandardCliffInfos128;
    [SerializeField]
    public TerrainMapStandardCliffInfo[] TerrainMapStandardCliffInfos192;
    [SerializeField]
    public TerrainMapStandardCliffInfo[] TerrainMapStandardCliffInfos256;
    [SerializeField]
    public TerrainMapStandardCliffInfo[] TerrainMapStandardCliffInfos384;

    [Serializable]
    public class TerrainMapStandardResourceInfo
    {
        public int ResourceChunkDensity;
        public int ResourceChunkRange;
        public int ResourceChunkThicknessIterations;

        public int ResourceGroundDensity;
        public int ResourceGroundRange;
        public int ResourceGroundThicknessIterations;

        public int ResourceMineralDensity;
        public int ResourceMineralRange;
        public int ResourceMineralThicknessIterations;
    }

    [SerializeField]
    public TerrainMapStandardResourceInfo[] TerrainMapStandardResourceInfos128;
    [SerializeField]
    public TerrainMapStandardResourceInfo[] TerrainMapStandardResourceInfos192;
    [SerializeField]
    public TerrainMapStandardResourceInfo[] TerrainMapStandardResourceInfos256;
    [SerializeField]
    public TerrainMapStandardResourceInfo[] TerrainMapStandardResourceInfos384;

    [Serializable]
    public class TerrainMapStandardAnimalsInfo
    {
        public int AnimalGroups;
    }

    [SerializeField]
    public TerrainMapStandardAnimalsInfo[] TerrainMapStandardAnimalsInfos128;
    [SerializeField]
    public TerrainMapStandardAnimalsInfo[] TerrainMapStandardAnimalsInfos192;
    [SerializeField]
    public TerrainMapStandardAnimalsInfo[] TerrainMapStandardAnimalsInfos256;
    [SerializeField]
    public TerrainMapStandardAnimalsInfo[] TerrainMapStandardAnimalsInfos384;


    public int CaveType = 0;
    public int PlantColorMapType = 0;
    public int TreeColorMapType = 0;

    /// <summary>
    /// Set once a server snapshot marked final has been applied; while it is set, SetFromServerNTS
    /// ignores further snapshots. DestroyAll clears it.
    /// </summary>
    public static bool IsFinalTerrainMap = false;

    /// <summary>
    /// Current ground resource layer, held in a field because the range and thickness callbacks
    /// receive only an index or a pixel.
    /// </summary>
    private int H;
    /// <summary>
    /// Resource id that the range and thickness callbacks write and test; it is set before each
    /// ApplyRange call.
    /// </summary>
    private byte currrentResource;


    /// <summary>
    /// Picks a start seed, applies the presets for the current size, then generates the map.
    /// </summary>
    public void Init()
    {
        // The time stamp only chooses among START_SEEDS; generation itself then follows from
        // RANDOMSEED.
        TRandom.InitState((int)NTTimeManager.GetNormalTimeStamp());
        RANDOMSEED = TRandom.GetRandomValueOfList(START_SEEDS);
        TRandom.RestoreState();

        // SetMapSize must come first: it resizes TerrainMap and loads the presets that
        // ReCreateTerrainMap reads.
        SetMapSize(CURRENT_MAP_SIZE);

        ReCreateTerrainMap();
    }


    /// <summary>
    /// Packs the world name, seeds, size, preset indices, every tuning value, animal group count
    /// and AI difficulty into one snapshot. Some names differ from the statics:
    /// HillThicknessIterations holds HILL_THICKNESS and HillHeight holds HILL_HEIGHT_DENSITY, and
    /// ConvertFromNTS must mirror each pairing.
    /// </summary>
    public static NTS_TerrainMap ConvertToNTS()
    {

        NTS_TerrainMap returnNTS = new NTS_TerrainMap
        {
            Name = WorldName,
            Seed = RANDOMSEED,
            MapSize = CURRENT_MAP_SIZE,
            IsHillBorder = IS_HILL_BORDER,

            SeedHills = RANDOMSEED_HILLS,
            SeedCliffs = RANDOMSEED_CLIFFS,
            SeedCaves = RANDOMSEED_CAVES,
            SeedRes0 = RANDOMSEED_RES0,

            STANDARD_HILL_TYPE = (byte)STANDARD_HILL_TYPE,
            STANDARD_CLIFF_TYPE = (byte)STANDARD_CLIFF_TYPE,
            STANDARD_RESOURCE_TYPE = (byte)STANDARD_RESOURCE_TYPE,
            STANDARD_ANIMALS_TYPE = (byte)STANDARD_ANIMALS_TYPE,

            HillDensity = HILL_DENSITY,
            HillRange = HILL_RANGE,
            HillThicknessIterations = HILL_THICKNESS,
            HillThicknessFactor = HILL_THICKNESS_FACTOR,
            HillHeight = HILL_HEIGHT_DENSITY,
            HillHeightFactor = HILL_HEIGHT_FACTOR,
            HillFragmentIterations = HILL_FRAGMENT_ITERATIONS,
            HillFragmentFactor = HILL_FRAGMENT_FACTOR,
            HillEdgeSmoothIterations = HILL_EDGE_SMOOTH_ITERATIONS,
            HillSmoothIterations = HILL_SMOOTH_ITERATIONS,

            CliffDensity = CLIFF_DENSITY,
            CliffRange = CLIFF_RANGE,
            CliffSmoothIterations = CLIFF_SMOOTH_ITERATIONS,

            ResChunkDensity = RESOURCE_CHUNK_DENSITY,
            ResChunkRange = RESOURCE_CHUNK_RANGE,
            ResChunkThickness = RESOURCE_THICKNESS_ITERATIONS,

            ResGroundDensity = RESOURCE_GROUND_DENSITY,
            ResGroundRange = RESOURCE_GROUND_RANGE,
            ResGroundThickness = RESOURCE_GROUND_THICKNESS_ITERATIONS,

            ResMineralDensity = RESOURCE_MINERAL_DENSITY,
            ResMineralRange = RESOURCE_MINERAL_RANGE,
            ResMineralThickness = RESOURCE_MINERAL_THICKNESS_ITERATIONS,

            AnimalGroups = AIAnimalManager.MAX_ANIMAL_GROUPS,

            AIDifficulty = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
            AIPeaceDays = AIDifficultyManager.CURRENT_PEACETIME_DAYS
        };
        return returnNTS;
    }


    /// <summary>
    /// Reverses ConvertToNTS and also pushes the animal and AI settings to their managers.
    /// </summary>
    private static void ConvertFromNTS(NTS_TerrainMap nts)
    {
        WorldName = nts.Name;
        RANDOMSEED = nts.Seed;
        CURRENT_MAP_SIZE = nts.MapSize;
        IS_HILL_BORDER = nts.IsHillBorder;

        RANDOMSEED_HILLS = nts.SeedHills;
        RANDOMSEED_CLIFFS = nts.SeedCliffs;
        RANDOMSEED_CAVES = nts.SeedCaves;
        RANDOMSEED_RES0 = nts.SeedRes0;
        
        // The byte fields widen back to int.
        STANDARD_HILL_TYPE = nts.STANDARD_HILL_TYPE;
        STANDARD_CLIFF_TYPE = nts.STANDARD_CLIFF_TYPE;
        STANDARD_RESOURCE_TYPE = nts.STANDARD_RESOURCE_TYPE;
        STANDARD_ANIMALS_TYPE = nts.STANDARD_ANIMALS_TYPE;

        HILL_DENSITY = nts.HillDensity;
        HILL_RANGE = nts.HillRange;
        HILL_THICKNESS = nts.HillThicknessIterations;
        HILL_THICKNESS_FACTOR = nts.HillThicknessFactor;
        HILL_HEIGHT_DENSITY = nts.HillHeight;
        HILL_HEIGHT_FACTOR = nts.HillHeightFactor;
        HILL_FRAGMENT_ITERATIONS = nts.HillFragmentIterations;
        HILL_FRAGMENT_FACTOR = nts.HillFragmentFactor;
        HILL_EDGE_SMOOTH_ITERATIONS = nts.HillEdgeSmoothIterations;
        HILL_SMOOTH_ITERATIONS = nts.HillSmoothIterations;

        CLIFF_DENSITY = nts.CliffDensity;
        CLIFF_RANGE = nts.CliffRange;
        CLIFF_SMOOTH_ITERATIONS = nts.CliffSmoothIterations;

        RESOURCE_CHUNK_DENSITY = nts.ResChunkDensity;
        RESOURCE_CHUNK_RANGE = nts.ResChunkRange;
        RESOURCE_THICKNESS_ITERATIONS = nts.ResChunkThickness;
        RESOURCE_GROUND_DENSITY = nts.ResGroundDensity;
        RESOURCE_GROUND_RANGE = nts.ResGroundRange;
        RESOURCE_GROUND_THICKNESS_ITERATIONS = nts.ResGroundThickness;
        RESOURCE_MINERAL_DENSITY = nts.ResMineralDensity;
        RESOURCE_MINERAL_RANGE = nts.ResMineralRange;
        RESOURCE_MINERAL_THICKNESS_ITERATIONS = nts.ResMineralThickness;

        AIAnimalManager.MAX_ANIMAL_GROUPS = nts.AnimalGroups;

        AIDifficultyManager.SetDifficultyNewGameMenu(nts.AIDifficulty);
        AIDifficultyManager.ResetPeaceTimeDays(nts.AIPeaceDays);

        // Must follow the CURRENT_MAP_SIZE assignment, because the border set is chosen by the new
        // size. HILL_HEIGHT_FACTOR has no border and passes through unchanged.
        ClampToValueBorders(MainManager.TerrainMapManager.GetTerrainMapValueBorderInfo());


        // Resizes the shared map to the received size before anything regenerates.
        TerrainMap.ReInit((int)CURRENT_MAP_SIZE, (int)CURRENT_MAP_SIZE);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.Init(false);
    }

    /// <summary>
    /// Limits each value to [x, y] of its border: HILL_DENSITY 15 with HillDensityBorder (2, 10)
    /// becomes 10. The thickness and fragment factors are forced into 0..1 first, so that still
    /// happens when border is null for a size without a border set.
    /// </summary>
    private static void ClampToValueBorders(TerrainMapValueBorderInfo border)
    {
        HILL_THICKNESS_FACTOR = Mathf.Clamp01(HILL_THICKNESS_FACTOR);
        HILL_FRAGMENT_FACTOR = Mathf.Clamp01(HILL_FRAGMENT_FACTOR);
        if (border == null)
        {
            return;
        }
        HILL_DENSITY = Mathf.Clamp(HILL_DENSITY, border.HillDensityBorder.x, border.HillDensityBorder.y);
        HILL_RANGE = Mathf.Clamp(HILL_RANGE, border.HillRangeBorder.x, border.HillRangeBorder.y);
        HILL_THICKNESS = Mathf.Clamp(HILL_THICKNESS, border.HillThicknessIterationsBorder.x, border.HillThicknessIterationsBorder.y);
        HILL_HEIGHT_DENSITY = Mathf.Clamp(HILL_HEIGHT_DENSITY, border.HillHeightBorder.x, border.HillHeightBorder.y);
        HILL_FRAGMENT_ITERATIONS = Mathf.Clamp(HILL_FRAGMENT_ITERATIONS, border.HillFragmentIterationsBorder.x, border.HillFragmentIterationsBorder.y);
        HILL_EDGE_SMOOTH_ITERATIONS = Mathf.Clamp(HILL_EDGE_SMOOTH_ITERATIONS, border.HillEdgeSmoothIterationsBorder.x, border.HillEdgeSmoothIterationsBorder.y);
        HILL_SMOOTH_ITERATIONS = Mathf.Clamp(HILL_SMOOTH_ITERATIONS, border.HillSmoothIterationsBorder.x, border.HillSmoothIterationsBorder.y);

        CLIFF_DENSITY = Mathf.Clamp(CLIFF_DENSITY, border.CliffDensityBorder.x, border.CliffDensityBorder.y);
        CLIFF_RANGE = Mathf.Clamp(CLIFF_RANGE, border.CliffRangeBorder.x, border.CliffRangeBorder.y);
        CLIFF_SMOOTH_ITERATIONS = Mathf.Clamp(CLIFF_SMOOTH_ITERATIONS, border.CliffSmoothIterationsBorder.x, border.CliffSmoothIterationsBorder.y);

        RESOURCE_CHUNK_DENSITY = Mathf.Clamp(RESOURCE_CHUNK_DENSITY, border.ResourceChunkDensityBorder.x, border.ResourceChunkDensityBorder.y);
        RESOURCE_CHUNK_RANGE = Mathf.Clamp(RESOURCE_CHUNK_RANGE, border.ResourceChunkRangeBorder.x, border.ResourceChunkRangeBorder.y);
        RESOURCE_THICKNESS_ITERATIONS = Mathf.Clamp(RESOURCE_THICKNESS_ITERATIONS, border.ResourceChunkThicknessIterationsBorder.x, border.ResourceChunkThicknessIterationsBorder.y);
        RESOURCE_GROUND_DENSITY = Mathf.Clamp(RESOURCE_GROUND_DENSITY, border.ResourceGroundDensityBorder.x, border.ResourceGroundDensityBorder.y);
        RESOURCE_GROUND_RANGE = Mathf.Clamp(RESOURCE_GROUND_RANGE, border.ResourceGroundRangeBorder.x, border.ResourceGroundRangeBorder.y);
        RESOURCE_GROUND_THICKNESS_ITERATIONS = Mathf.Clamp(RESOURCE_GROUND_THICKNESS_ITERATIONS, border.ResourceGroundThicknessIterationsBorder.x, border.ResourceGroundThicknessIterationsBorder.y);
        RESOURCE_MINERAL_DENSITY = Mathf.Clamp(RESOURCE_MINERAL_DENSITY, border.ResourceMineralDensityBorder.x, border.ResourceMineralDensityBorder.y);
        RESOURCE_MINERAL_RANGE = Mathf.Clamp(RESOURCE_MINERAL_RANGE, border.ResourceMineralRangeBorder.x, border.ResourceMineralRangeBorder.y);
        RESOURCE_MINERAL_THICKNESS_ITERATIONS = Mathf.Clamp(RESOURCE_MINERAL_THICKNESS_ITERATIONS, border.ResourceMineralThicknessIterationsBorder.x, border.ResourceMineralThicknessIterationsBorder.y);
    }

    /// <summary>
    /// Applies a server snapshot and regenerates. A snapshot with an undefined map size is dropped
    /// before any state changes, and once a final snapshot has been applied every later one is
    /// dropped until DestroyAll.
    /// </summary>
    public static void SetFromServerNTS(NTS_TerrainMap nts, bool isFinal)
    {
        if (IsFinalTerrainMap)       // precations !!!!
        {
            return;
        }
        if (!Enum.IsDefined(typeof(MAPSIZE), nts.MapSize))
        {
            return;
        }
        // Recorded before converting; isFinal false leaves later snapshots accepted.
        IsFinalTerrainMap = isFinal;
        ConvertFromNTS(nts);
        MainManager.TerrainMapManager.ReCreateTerrainMap();
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ReInit();
    }

    /// <summary>
    /// Clears the final-snapshot lock so the next session accepts server snapshots again.
    /// </summary>
    public static void DestroyAll()
    {
        IsFinalTerrainMap = false;
    }

    /// <summary>
    /// Restores only seed, size and border flag; LoadTerrainMap then resets the map and colour maps
    /// without running the generation chain.
    /// </summary>
    public void Load(SaveTerrainMapManager save)
    {
        RANDOMSEED = save.RandomSeed;
        CURRENT_MAP_SIZE = save.MapSize;
        IS_HILL_BORDER = save.IsHillBorder;
        LoadTerrainMap();
    }

    public static void SetWorldNameFromLoadStart(string worldName)
    {
        WorldName = worldName;
    }

    /// <summary>
    /// Only these three values are saved; the tuning values are not part of the save.
    /// </summary>
    public SaveTerrainMapManager Save()
    {
        return new SaveTerrainMapManager
        {
            RandomSeed = RANDOMSEED,
            MapSize = CURRENT_MAP_SIZE,
            IsHillBorder = IS_HILL_BORDER
        };
    }

    /// <summary>
    /// True when the name is non-empty and contains none of the platform's invalid file-name
    /// characters; "World/1", for example, fails.
    /// </summary>
    public static bool IsTerrainMapNameValid()
    {
        bool returnBool = !string.IsNullOrEmpty(WorldName) && WorldName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        return returnBool;
    }

    /// <summary>
    /// Returns the first free name in three rounds: a pool name in shuffled order, then a pool name
    /// with a three-digit suffix, then World000 upward. An empty pool goes straight to the World
    /// round, and "Unknown" comes back only when every candidate exists.
    /// </summary>
    public static string CreateRandomWorldName()
    {
        Log.Writeln("Create Random World Name");
        // Shuffling in place also reorders WorldNames for every later caller.
        TRandom.ShuffleListRandom(WorldNames);
        string returnString = null;

        for (int i0=0; i0<WorldNames.Count; i0++)
        {
            returnString = WorldNames[i0];
            bool result0 = SaveAndLoadManager.IsWorldNameExisting(WorldNames[i0]);
            if (!result0)
            {
                return WorldNames[i0];
            }
        }

        for (int i0 = 0; i0 < WorldNames.Count; i0++)
        {
            // j0 runs from 1 to SPAWN_BLOCK_RADIUS - 1, so with the radius at 10 the suffixes are
            // 001 to 009.
            for(int j0=1; j0 < SPAWN_BLOCK_RADIUS; j0++)
            {
                bool result0 = SaveAndLoadManager.IsWorldNameExisting(WorldNames[i0] + j0.ToString("000"));
                if (!result0)
                {
                    return WorldNames[i0] + j0.ToString("000");
                }
            }
        }

        // not useful randomness short
        for (int i0 = 0; i0 < 10000; i0++)
        {
            // The "000" format pads to at least three digits, so names run World000 to World999
            // and then World1000 to World9999.
            bool result0 = SaveAndLoadManager.IsWorldNameExisting("World" + i0.ToString("000"));
            if (!result0)
            {
                return "World" + i0.ToString("000");
            }
        }

        return "Unknown";
    }

    /// <summary>
    /// Chooses the texture set for the current size; an undefined size skips the load but still
    /// logs.
    /// </summary>
    public void LoadTerrainMap()
    {
        switch (CURRENT_MAP_SIZE)
        {
            case MAPSIZE.S128:
                LoadTerrainMap(TerrainMapGenerationInfo128);
                break;
            case MAPSIZE.S192:
                LoadTerrainMap(TerrainMapGenerationInfo192);
                break;
            case MAPSIZE.S256:
                LoadTerrainMap(TerrainMapGenerationInfo256);
                break;
            case MAPSIZE.S384:
                LoadTerrainMap(TerrainMapGenerationInfo384);
                break;
        }
        Log.Writeln(Log.INFO, "Loaded Terrainmap");
    }

    /// <summary>
    /// Each value equals the map side length, so the int cast gives the size passed to
    /// TerrainMap.ReInit.
    /// </summary>
    public enum MAPSIZE { S128 = 128, S192 = 192, S256 = 256, S384 = 384 };

    /// <summary>
    /// Falls back to 128 for values outside the enum.
    /// </summary>
    public static float GetMapSize(MAPSIZE mapSize)
    {
        switch(mapSize)
        {
            case MAPSIZE.S128:
                return 128;
            case MAPSIZE.S192:
                return 192;
            case MAPSIZE.S256:
                return 256;
            case MAPSIZE.S384:
                return 384;
        }
        return 128;
    }

    /// <summary>
    /// Half the side length on each axis; undefined sizes fall back to the centre of a 128 map.
    /// </summary>
    public static Vector2Int GetMapMiddle(MAPSIZE mapSize)
    {
        switch (mapSize)
        {
            case MAPSIZE.S128:
                return new Vector2Int(64, 64); 
            case MAPSIZE.S192:
                return new Vector2Int(96, 96);
            case MAPSIZE.S256:
                return new Vector2Int(128, 128);
            case MAPSIZE.S384:
                return new Vector2Int(192, 192);
        }
        return new Vector2Int(64, 64);
    }

    /// <summary>
    /// Position of the size in ascending order, from 0 to 3.
    /// </summary>
    public static int GetMapSizeID(MAPSIZE mapSize)
    {
        switch (mapSize)
        {
            case MAPSIZE.S128:
                return 0;
            case MAPSIZE.S192:
                return 1;
            case MAPSIZE.S256:
                return 2;
            case MAPSIZE.S384:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Area relative to a 128 map: (192/128)^2 = 2.25, (256/128)^2 = 4, (384/128)^2 = 9.
    /// </summary>
    public static float GetMapSizeMultiplier(MAPSIZE mapSize)
    {
        switch (mapSize)
        {
            case MAPSIZE.S128:
                return 1.0f;
            case MAPSIZE.S192:
                return 2.25f;
            case MAPSIZE.S256:
                return 4.0f;
            case MAPSIZE.S384:
                return 9.0f;
        }
        return 1.0f;
    }
    /// <summary>
    /// Returns null for an undefined size; ClampToValueBorders then clamps only the two factors.
    /// </summary>
    public TerrainMapValueBorderInfo GetTerrainMapValueBorderInfo()
    {
        if (CURRENT_MAP_SIZE == MAPSIZE.S128)
        {
            return TerrainMapValueBorderInfo128;
        }
        else if (CURRENT_MAP_SIZE == MAPSIZE.S192)
        {
            return TerrainMapValueBorderInfo192;
        }
        else if (CURRENT_MAP_SIZE == MAPSIZE.S256)
        {
            return TerrainMapValueBorderInfo256;
        }
        else if (CURRENT_MAP_SIZE == MAPSIZE.S384)
        {
            return TerrainMapValueBorderInfo384;
        }
        return null;
    }

    /// <summary>
    /// Copies preset `value` of the current size into the HILL_ statics, then refreshes the world
    /// panel. The ifs are independent but at most one matches, and `value` must be a valid index
    /// for that size's array.
    /// </summary>
    public void ResetHillType(int value)
    {
        if (CURRENT_MAP_SIZE == MAPSIZE.S128)
        {
            SetUpByTerrainMapStandardHillInfo(TerrainMapStandardHillInfos128[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S192)
        {
            SetUpByTerrainMapStandardHillInfo(TerrainMapStandardHillInfos192[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S256)
        {
            SetUpByTerrainMapStandardHillInfo(TerrainMapStandardHillInfos256[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S384)
        {
            SetUpByTerrainMapStandardHillInfo(TerrainMapStandardHillInfos384[value]);
        }
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ResetValues();
    }

    /// <summary>
    /// Same pattern as ResetHillType for the CLIFF_ statics.
    /// </summary>
    public void ResetCliffType(int value)
    {
        if (CURRENT_MAP_SIZE == MAPSIZE.S128)
        {
            SetUpByTerrainMapStandardCliffInfo(TerrainMapStandardCliffInfos128[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S192)
        {
            SetUpByTerrainMapStandardCliffInfo(TerrainMapStandardCliffInfos192[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S256)
        {
            SetUpByTerrainMapStandardCliffInfo(TerrainMapStandardCliffInfos256[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S384)
        {
            SetUpByTerrainMapStandardCliffInfo(TerrainMapStandardCliffInfos384[value]);
        }
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ResetValues();
    }

    /// <summary>
    /// Same pattern for the RESOURCE_ statics.
    /// </summary>
    public void ResetResourceType(int value)
    {
        if (CURRENT_MAP_SIZE == MAPSIZE.S128)
        {
            SetUpByTerrainMapStandardResourceInfo(TerrainMapStandardResourceInfos128[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S192)
        {
            SetUpByTerrainMapStandardResourceInfo(TerrainMapStandardResourceInfos192[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S256)
        {
            SetUpByTerrainMapStandardResourceInfo(TerrainMapStandardResourceInfos256[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S384)
        {
            SetUpByTerrainMapStandardResourceInfo(TerrainMapStandardResourceInfos384[value]);
        }
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ResetValues();
    }

    /// <summary>
    /// Same pattern for the animal group count held by AIAnimalManager.
    /// </summary>
    public void ResetAnimalsType(int value)
    {
        if (CURRENT_MAP_SIZE == MAPSIZE.S128)
        {
            SetUpByTerrainMapStandardAnimalsInfo(TerrainMapStandardAnimalsInfos128[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S192)
        {
            SetUpByTerrainMapStandardAnimalsInfo(TerrainMapStandardAnimalsInfos192[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S256)
        {
            SetUpByTerrainMapStandardAnimalsInfo(TerrainMapStandardAnimalsInfos256[value]);
        }
        if (CURRENT_MAP_SIZE == MAPSIZE.S384)
        {
            SetUpByTerrainMapStandardAnimalsInfo(TerrainMapStandardAnimalsInfos384[value]);
        }
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ResetValues();
    }

    /// <summary>
    /// Prepares the map for a loaded game: resize, clear and colour maps, then resource preset 2 of
    /// the current size. No height or resource generation runs here.
    /// </summary>
    private void LoadTerrainMap(TerrainMapGenerationInfo terrainMapGenerationInfo)
    {
        TerrainMap.ReInit((int)CURRENT_MAP_SIZE, (int)CURRENT_MAP_SIZE);
        TerrainMap.Clear();
        TerrainMap.TexturePlantColorMap = terrainMapGenerationInfo.TexturePlantsColorMap;
        TerrainMap.TextureTreeColorMap = terrainMapGenerationInfo.TextureTreeColorMap;
        TerrainMap.TextureEnvironmentColorMap = terrainMapGenerationInfo.TextureEnvironmentColorMap;

        ResetResourceType(2);
    }

    public void SetUpFromTerrainMapStandardHillInfo()
    {

    }

    public void SetUpFromTerrainMapStandardCliffInfo()
    {

    }

    /// <summary>
    /// Returns to the smallest size with its standard presets and regenerates.
    /// </summary>
    public void ReInitNewGame()
    {
        SetMapSize(MAPSIZE.S128);
        ReCreateTerrainMap();
    }

    /// <summary>
    /// Order matters: CURRENT_MAP_SIZE is set first because the Reset methods choose their preset
    /// arrays by it. Custom tuning values are overwritten by the STANDARD_ presets.
    /// </summary>
    public void SetMapSize(MAPSIZE mapSize)
    {
        CURRENT_MAP_SIZE = mapSize;
        TerrainMap.ReInit((int)CURRENT_MAP_SIZE, (int)CURRENT_MAP_SIZE);

        ResetHillType(STANDARD_HILL_TYPE);
        ResetCliffType(STANDARD_CLIFF_TYPE);
        ResetResourceType(STANDARD_RESOURCE_TYPE);
        ResetAnimalsType(STANDARD_ANIMALS_TYPE);

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.ReInit();
    }

    /// <summary>
    /// Regenerates with the current size's texture set, then flags the change for the network start
    /// data and resets the panel's position texts. An undefined size skips generation but still
    /// sets the flag.
    /// </summary>
    public void ReCreateTerrainMap()
    {
        switch (CURRENT_MAP_SIZE)
        {
            case MAPSIZE.S128:
                ReCreateTerrainMap(TerrainMapGenerationInfo128);
                break;
            case MAPSIZE.S192:
                ReCreateTerrainMap(TerrainMapGenerationInfo192);
                break;
            case MAPSIZE.S256:
                ReCreateTerrainMap(TerrainMapGenerationInfo256);
                break;
            case MAPSIZE.S384:
                ReCreateTerrainMap(TerrainMapGenerationInfo384);
                break;
        }
        MainManager.NetworkMainManager.NetworkMainLoadManager.isTerrainChanged = true;  // info for gameManager start data
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.UINewGameWorldTerrainMapPanelScript.ResetPositionTexts();
        Log.Writeln(Log.INFO, "Recreated Terrainmap");
    }

    /// <summary>
    /// Passing the current seed returns early and leaves the sub-seeds as they are; otherwise each
    /// sub-seed is redrawn.
    /// </summary>
    public static void SetRandomSeed(int randomSeed)
    {
        if (RANDOMSEED == randomSeed)
        {
            return;
        }
        RANDOMSEED = randomSeed;
        UnityEngine.Random.InitState(RANDOMSEED);

        // Each Reset below reseeds the generator again from its own sub-seed.
        ResetRandomSeedHills();
        ResetRandomSeedCliffs();
        ResetRandomSeedResources();
        ResetRandomSeedCaves();
    }

    /// <summary>
    /// The new value depends only on the previous RANDOMSEED_HILLS, since the generator is reseeded
    /// from it first; the generator is left in a state derived from that sub-seed.
    /// </summary>
    public static void ResetRandomSeedHills()
    {
        UnityEngine.Random.InitState(RANDOMSEED_HILLS);
        RANDOMSEED_HILLS = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }
    
    public static void ResetRandomSeedCliffs()
    {
        UnityEngine.Random.InitState(RANDOMSEED_CLIFFS);
        RANDOMSEED_CLIFFS = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }
    
    public static void ResetRandomSeedResources()
    {
        UnityEngine.Random.InitState(RANDOMSEED_RES0);
        RANDOMSEED_RES0 = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }

    public static void ResetRandomSeedCaves()
    {
        UnityEngine.Random.InitState(RANDOMSEED_CAVES);
        RANDOMSEED_CAVES = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
    }


    /// <summary>
    /// The generation chain. Every step draws from UnityEngine.Random seeded here, so inserting,
    /// removing or reordering a draw changes all output after it. TerrainMap must already have the
    /// right size (SetMapSize, ConvertFromNTS or LoadTerrainMap resize it). Chunk steps must finish
    /// before ApplyChunks copies them, and cliff labels must exist before ApplySmoothHills reads
    /// them.
    /// </summary>
    private void ReCreateTerrainMap(TerrainMapGenerationInfo terrainMapGenerationInfo)
    {
        UnityEngine.Random.InitState(RANDOMSEED);
        TerrainMap.Clear();
        TerrainMap.TexturePlantColorMap = terrainMapGenerationInfo.TexturePlantsColorMap;
        TerrainMap.TextureTreeColorMap = terrainMapGenerationInfo.TextureTreeColorMap;
        TerrainMap.TextureEnvironmentColorMap = terrainMapGenerationInfo.TextureEnvironmentColorMap;
        CreateChunks();
        // Saving and restoring the generator state keeps the cave step's draws from shifting every
        // later step.
        UnityEngine.Random.State caveState = UnityEngine.Random.state;
        CreateCaves();
        UnityEngine.Random.state = caveState;

        // Chunk heights become pixel heights here; the later steps work on pixels only.
        ApplyChunks();
        CreateHills();
        SmoothHillEdges();
        CreateCliffs();
        ApplySmoothHills();
        // Resources come after smoothing because CreateResources needs flat squares at their final
        // heights.
        CreateResources();
        CreateGroundResources();
        CreateMineralResources();

        // Reseeding makes the rim's draws depend on the seed alone, not on how many draws the
        // earlier steps used.
        UnityEngine.Random.InitState(RANDOMSEED);

        if (IS_HILL_BORDER)
        {
            ApplyHillBorderMap(terrainMapGenerationInfo.TerrainHillBorder);
        }

    
        CreateTreeAllowedLayers();

        RecreateTerreinMapTexture();
    }

    /// <summary>
    /// Destroys the previous texture before replacing it, so repeated regenerations do not keep old
    /// textures, then shows the new one as a full-size sprite pivoted at its centre.
    /// </summary>
    public void RecreateTerreinMapTexture()
    {
        UnityEngine.Object.DestroyImmediate(TextureTerrain);
        TextureTerrain = TerrainMap.ConvertToTexture2D();
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.UINewGameWorldTerrainMapPanelScript.SetTerrainMap(Sprite.Create(TextureTerrain, new Rect(0.0f, 0.0f, TextureTerrain.width, TextureTerrain.height), new Vector2(0.5f, 0.5f)));
    }

    public static void ReInitNewWorld()
    {
        // Puts the main player's start back at the map centre for a fresh world.
        START_POSITION_MAINPLAYER = new Vector2(0.5f, 0.5f);
    }
    /// <summary>
    /// Clamps the fractional start to 0.1..0.9 on each axis, so (0.02, 0.95) becomes (0.1, 0.9),
    /// stores it, forwards it to the client data outside single player, then triggers a new-game
    /// update.
    /// </summary>
    public static void NTNewGameSetStartPositionClient(Vector2 position)
    {
        position.x = Mathf.Clamp(position.x, 0.1f, 0.9f);
        position.y = Mathf.Clamp(position.y, 0.1f, 0.9f);
        START_POSITION_MAINPLAYER = position;
        if (!NTSettings.IsSinglePlayer())
        {
            MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.NTClientDataClient.TerrainMapStartPosition = position;
        }

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.UINewGameWorldTerrainMapPanelScript.ResetStartPositions();
        MainManager.NetworkMainManager.NetworkMainLoadManager.TriggerNewGameUpdate(); // start server react
    }

    /// <summary>
    /// Places the camera over the main player's start: beginning at y 40 it follows
    /// TF.TerrainBlockBottomBlock until it reaches an active block or a block with index y 0, then
    /// jumps to that block's top middle with a fixed rotation.
    /// </summary>
    public static void CreateMainCamera()
    {
        MainManager.MainPlayer.PlayerMoveController.Init();

        Vector3Int preVersionIndex = new Vector3Int(NpcMainManager.GetMainPlayerStartPosition().x, 40, NpcMainManager.GetMainPlayerStartPosition().y);
        TerrainBlock preVersionStartBlock = TF.GetTerrainBlockAtIndex(preVersionIndex);


        while (true)
        {
            if (preVersionStartBlock.IsActive)
            {
                break;
            }
            if (preVersionStartBlock.TerrainBlockIndex.y == 0)
            {
                break;
            }
            preVersionStartBlock = TF.TerrainBlockBottomBlock(preVersionStartBlock);
        }

        MainManager.MainPlayer.PlayerMoveController.JumpToPositionInstant(TF.GetTerrainBlockGlobalTopMiddlePosition(preVersionStartBlock), Quaternion.Euler(new Vector3(45.0f, -220.0f, 0.0f)));
    }

    /// <summary>
    /// Builds chunk heights in levels: every chunk is set to ground, HILL_DENSITY seeds are raised
    /// to 17 and extended by random walks and growth, each higher level is painted only onto chunks
    /// that are already hills, and ApplyFillChunkHoles fills pockets.
    /// </summary>
    private void CreateChunks()
    {
        int hillCountDown = 1;
        int currentHillHeight = START_HEIGHT_HILLS;

        terrainMapChunksHillExtension.Clear();

        for (int i0 = 0; i0 < TerrainMap.WidthChunk; i0++)
        {
            for (int j0 = 0; j0 < TerrainMap.HeightChunk; j0++)
            {
                TerrainMap.TerrainMapChunk currentTerrainMapChunk = TerrainMap.TerrainMapChunks[i0, j0];
                currentTerrainMapChunk.HillHeight = START_HEIGHT_GROUND;
            }
        }

        GridSquareRandomm.Init(new Vector2Int(TerrainMap.WidthChunk / 2, TerrainMap.HeightChunk / 2), new Vector2Int(TerrainMap.WidthChunk, TerrainMap.HeightChunk));
        // hillCountDown is 1, so exactly HILL_DENSITY seeds are placed. With even chunk counts the
        // half-size grid has 2 x 2 squares, so four successive seeds land in four different
        // quarters.
        for (int i0 = 0; i0 < HILL_DENSITY* hillCountDown; i0++)
        {
            Vector2Int currentIndex = GridSquareRandomm.GetRandomIndex();
            TerrainMap.TerrainMapChunks[currentIndex.x, currentIndex.y].HillHeight = currentHillHeight;
            // Seeds are collected so each can be extended by a random walk afterwards.
            terrainMapChunksHillExtension.Add(TerrainMap.TerrainMapChunks[currentIndex.x, currentIndex.y]); // To connect hills with diagonal
        }

        foreach(TerrainMap.TerrainMapChunk terrainMapChunk in terrainMapChunksHillExtension)
        {
            // With isCheckHillHeight false the walk raises ground chunks too, so the hill grows
            // outward.
            ApplyHillRange(terrainMapChunk, HILL_RANGE, currentHillHeight, false);
        }
        // Growth at level 17 is unchecked as well, so any chunk next to a chosen level-17 chunk
        // takes that height.
        ApplyChunkThickness(currentHillHeight, HILL_THICKNESS, HILL_THICKNESS_FACTOR, false);

        // Snapshot of every hill chunk; higher levels are seeded only from these.
        terrainMapChunksHillRandom.Clear();
        for (int i0 = 0; i0 < TerrainMap.WidthChunk; i0++)               // collect hills for counter
        {
            for (int j0 = 0; j0 < TerrainMap.HeightChunk; j0++)
            {
                TerrainMap.TerrainMapChunk terrainMapChunk = TerrainMap.TerrainMapChunks[i0, j0];
                if (terrainMapChunk.HillHeight == START_HEIGHT_GROUND)
                {
                    continue;
                }
                terrainMapChunksHillRandom.Add(terrainMapChunk);
            }
        }

        for (int i0 = 0; i0 < HILL_HEIGHT_DENSITY; i0++)         // up hills
        {
            currentHillHeight += LEVEL_HEIGHT;
            // Chunks raised per level = (int)(count / ((level + 1) * 8) * HILL_HEIGHT_FACTOR),
            // with the integer division done first. With 200 hill chunks and factor 0.2: level 0
            // gives 200 / 8 = 25, times 0.2 = 5; level 1 gives 200 / 16 = 12, times 0.2 = 2.4, so
            // 2. The same chunk may be picked twice.
            for (int j0 = 0; j0 < ((int)(terrainMapChunksHillRandom.Count/((i0 + 1) * 8) * HILL_HEIGHT_FACTOR)); j0++)
            {
                TerrainMap.TerrainMapChunk hill = terrainMapChunksHillRandom[UnityEngine.Random.Range(0, terrainMapChunksHillRandom.Count)];
                hill.HillHeight = currentHillHeight;
                // Checked walk: only chunks already above ground take the new height, so upper
                // levels stay inside existing hills.
                ApplyHillRange(hill, HILL_RANGE, currentHillHeight, true);
            }
            // Growth shrinks for higher levels: with HILL_THICKNESS 9 it is 9 / 2 = 4 passes at
            // level 0 and 9 / 3 = 3 at level 1.
            ApplyChunkThickness(currentHillHeight, HILL_THICKNESS / (i0 +2), HILL_THICKNESS_FACTOR, true);
        }
        ApplyFillChunkHoles();
    }

    /// <summary>
    /// Random walk of `range` steps from tc, each step one unit on one randomly chosen axis and
    /// clamped to the grid, so a step at the edge may stay in place. The start chunk itself is not
    /// written here. When isCheckHillHeight is true only chunks above ground take the height.
    /// </summary>
    private void ApplyHillRange(TerrainMap.TerrainMapChunk tc,  int range, int height, bool isCheckHillHeight)
    {
        int w = tc.Index.x;
        int h = tc.Index.y;
        for (int i0 = 0; i0 < range; i0++)
        {
            int rw = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? -1 : 1; 
            int rh = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? -1 : 1;
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
            {
                w = Mathf.Clamp(w + rw, 0, TerrainMap.WidthChunk - 1);
            }
            else
            {
                h = Mathf.Clamp(h + rh, 0, TerrainMap.HeightChunk - 1);
            }
            if (TerrainMap.TerrainMapChunks[w, h].HillHeight != START_HEIGHT_GROUND || !isCheckHillHeight)
            {
                TerrainMap.TerrainMapChunks[w, h].HillHeight = height;
            }
        }
    }

    /// <summary>
    /// Grows chunks at exactly `height`: each pass picks them with chance `factor` and gives their
    /// height to their TSS chunks. Collecting before applying means the height spreads one step per
    /// pass.
    /// </summary>
    private void ApplyChunkThickness(int height, int thickness, float factor, bool isCheckHillHeight)
    {
        for (int t0 = 0; t0 < thickness; t0++)
        {
            // Reuses the shared scratch list; a caller must not still be iterating it, and
            // CreateChunks finishes its own loop over it before calling here.
            terrainMapChunksHillExtension.Clear();
            for (int i0 = 0; i0 < TerrainMap.WidthChunk; i0++)
            {
                for (int j0 = 0; j0 < TerrainMap.HeightChunk; j0++)
                {
                    TerrainMap.TerrainMapChunk terrainMapChunk = TerrainMap.TerrainMapChunks[i0, j0];
                    if (terrainMapChunk.HillHeight != height)
                    {
                        continue;
                    }
                    if (UnityEngine.Random.Range(0.0f, 1.0f) < factor)
                    {
                        terrainMapChunksHillExtension.Add(terrainMapChunk);
                    }
                }
            }
            foreach (TerrainMap.TerrainMapChunk terrainMapChunk in terrainMapChunksHillExtension)
            {

                foreach (TerrainMap.TerrainMapChunk neighborTerrainMapChunk in terrainMapChunk.TSS)
                {
                    // && binds tighter than ||, so this reads (neighbour at or below height and
                    // not ground) or unchecked; when unchecked every TSS chunk is set, whatever
                    // its height.
                    if (neighborTerrainMapChunk.HillHeight <= height && neighborTerrainMapChunk.HillHeight != START_HEIGHT_GROUND || !isCheckHillHeight)
                    {
                        neighborTerrainMapChunk.HillHeight = terrainMapChunk.HillHeight;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Raises a chunk one step when at least 5 of its TSSC chunks are higher. Pass 0 lifts ground
    /// 11 to 17, pass 1 lifts 17 to 20, and pass n lifts 17+3(n-1) to 17+3n, for
    /// HILL_HEIGHT_DENSITY + 2 passes. Targets go into HillHeightShould and are applied after the
    /// scan, so a raise in one pass does not change the counts of that pass.
    /// </summary>
    private void ApplyFillChunkHoles()
    {
        int height = START_HEIGHT_GROUND;
        int heightShould = START_HEIGHT_HILLS;
        for (int i0=0; i0< HILL_HEIGHT_DENSITY+2;i0++)
        {
            if(i0 == 1)
            {
                height = START_HEIGHT_HILLS;
                heightShould += LEVEL_HEIGHT;
            }
            else if(i0 > 1)
            {
                height += LEVEL_HEIGHT;
                heightShould += LEVEL_HEIGHT;
            }
            terrainMapChunksHillExtension.Clear();
            for (int i1 = 0; i1 < TerrainMap.WidthChunk; i1++)
            {
                for (int j1 = 0; j1 < TerrainMap.HeightChunk; j1++)
                {
                    TerrainMap.TerrainMapChunk terrainMapChunk = TerrainMap.TerrainMapChunks[i1, j1];
                    // Only chunks at this pass's exact level are tested.
                    if (terrainMapChunk.HillHeight != height)
                    {
                        continue;
                    }
                    int count = 0;
                    foreach (TerrainMap.TerrainMapChunk neighborTerrainMapChunk in terrainMapChunk.TSSC)
                    {
                        if (neighborTerrainMapChunk.HillHeight > terrainMapChunk.HillHeight)
                        {
                            count++;
                        }
                    }
                    if (count >= 5)
                    {
                        terrainMapChunk.HillHeightShould = heightShould;
                        terrainMapChunksHillExtension.Add(terrainMapChunk);
                    }
                }
            }
            foreach (TerrainMap.TerrainMapChunk terrainMapChunk in terrainMapChunksHillExtension)
            {
                terrainMapChunk.HillHeight = terrainMapChunk.HillHeightShould;
            }
        }
    }

    private void CreateCaves()
    {
        for (int i0 = 0; i0 < TerrainMap.WidthChunk; i0++)
        {
            for (int j0 = 0; j0 < TerrainMap.HeightChunk; j0++)
            {
                TerrainMap.TerrainMapChunk terrainMapChunk = TerrainMap.TerrainMapChunks[i0, j0];         
            }
        }
    }

    /// <summary>
    /// Each chunk covers an 8x8 block of pixels, so the pixel map must be exactly 8 times the chunk
    /// grid in each direction.
    /// </summary>
    private void ApplyChunks()
    {
        for (int i0 = 0; i0 < TerrainMap.WidthChunk; i0++)
        {
            for (int j0 = 0; j0 < TerrainMap.HeightChunk; j0++)
            {
                TerrainMap.TerrainMapChunk terrainMapChunk = TerrainMap.TerrainMapChunks[i0, j0];
                for (int w = 0; w < MAP_CHUNK_SIZE; w++)
                {
                    for (int h = 0; h < MAP_CHUNK_SIZE; h++)
                    {
                        TerrainMap.TerrainMapPixel terrainMapPixel = TerrainMap.TerrainMapPixels[w + i0 * MAP_CHUNK_SIZE, h + j0 * MAP_CHUNK_SIZE];
                        terrainMapPixel.HillHeight = terrainMapChunk.HillHeight;
                        terrainMapPixel.IsCave = terrainMapChunk.IsCave;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Breaks up hill edges: for each level from 17 upward (HILL_HEIGHT_DENSITY + 1 levels, e.g.
    /// 17, 20, 23), border pixels at that level are picked with chance HILL_FRAGMENT_FACTOR and
    /// raise each lower TSS pixel to their height. The sweep repeats HILL_FRAGMENT_ITERATIONS
    /// times, and collecting before applying limits the spread to one pixel per level per sweep.
    /// </summary>
    public void CreateHills()
    {
        for (int i0=0; i0< HILL_FRAGMENT_ITERATIONS; i0++)
        {
            int height = START_HEIGHT_HILLS;
            for (int i1 = 0; i1 < HILL_HEIGHT_DENSITY + 1; i1++)
            {
                terrainMapPixelsHillExtension.Clear();
                for (int i2 = 0; i2 < TerrainMap.Width; i2++)
                {
                    for (int j2 = 0; j2 < TerrainMap.Height; j2++)
                    {
                        TerrainMap.TerrainMapPixel terrainMapPixel = TerrainMap.TerrainMapPixels[i2, j2];
                        // Only hill border pixels at this exact level can spread, so interior and
                        // ground pixels never do.
                        if (terrainMapPixel.HillHeight != height || !IsHillBorderPixel(terrainMapPixel))
                        {
                            continue;
                        }
                        if (UnityEngine.Random.Range(0.0f, 1.0f) < HILL_FRAGMENT_FACTOR)
                        {
                            terrainMapPixelsHillExtension.Add(terrainMapPixel);
                        }
                    }
                }
                foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillExtension)
                {
                    foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in terrainMapPixel.TSS)
                    {
                        if (neighborTerrainMapPixel.HillHeight < terrainMapPixel.HillHeight)
                        {
                            neighborTerrainMapPixel.HillHeight = terrainMapPixel.HillHeight;
                        }
                    }
                }
                height += LEVEL_HEIGHT;
            }
        }
    }

    /// <summary>
    /// Each pass lowers inner edge pixels, then raises outer ones. A pixel qualifies when more than
    /// half of 8, so at least 5, of its TSSC pixels are lower (inner) or higher (outer). Inner
    /// pixels drop to the highest neighbour height below their own but not below ground; outer
    /// pixels rise to the lowest neighbour height above their own. A 23 pixel with neighbours 17,
    /// 17, 20, 20, 20, 23, 23, 23 has 5 lower and drops to 20.
    /// </summary>
    public void SmoothHillEdges()
    {
        for (int i0 = 0; i0 < HILL_EDGE_SMOOTH_ITERATIONS; i0++)
        {
            terrainMapPixelsHillEdge.Clear();
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int j1 = 0; j1 < TerrainMap.Height; j1++)
                {
                    TerrainMap.TerrainMapPixel terrainMapPixel = TerrainMap.TerrainMapPixels[i1, j1];
                    if (!IsHillBorderPixel(terrainMapPixel))
                    {
                        continue;
                    }
                    int borderholes = 0;
                    foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in terrainMapPixel.TSSC)
                    {
                        if (neighborTerrainMapPixel.HillHeight < terrainMapPixel.HillHeight)
                        {
                            borderholes++;
                        }
                    }
                    float borderCover = (float)borderholes / 8.0f;
                    if (borderCover > 0.5f)
                    {
                        terrainMapPixelsHillEdge.Add(terrainMapPixel);
                    }
                }
            }
            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillEdge)
            {
                // CheckEdgeSmoothRemove fills the shared height tally that GetEdgeSmoothHeight2
                // reads next, so the two calls must stay paired and in this order.
                CheckEdgeSmoothRemove(terrainMapPixel);
                terrainMapPixel.HillHeightShould = GetEdgeSmoothHeight2(terrainMapPixel.HillHeight);
            }
            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillEdge)
            {
                // Applied only after every target is computed, so changes in this pass do not
                // affect other pixels' choices.
                terrainMapPixel.HillHeight = terrainMapPixel.HillHeightShould;
            }

            terrainMapPixelsHillEdgeOut.Clear();
            for (int i2 = 0; i2 < TerrainMap.Width; i2++)
            {
                for (int j2 = 0; j2 < TerrainMap.Height; j2++)
                {
                    TerrainMap.TerrainMapPixel terrainMapPixel = TerrainMap.TerrainMapPixels[i2, j2];
                    // This test has no ground check, so ground pixels at the foot of a hill can be
                    // raised.
                    if (!IsHillOutBorderPixel(terrainMapPixel))
                    {
                        continue;
                    }
                    int borderholes = 0;
                    foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in terrainMapPixel.TSSC)
                    {
                        if (neighborTerrainMapPixel.HillHeight > terrainMapPixel.HillHeight)
                        {
                            borderholes++;
                        }
                    }
                    float borderCover = (float)borderholes / 8.0f;
                    if (borderCover > 0.5f)
                    {
                        terrainMapPixelsHillEdgeOut.Add(terrainMapPixel);
                    }
                }
            }
            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillEdgeOut)
            {
                CheckEdgeSmoothRemove(terrainMapPixel);
                terrainMapPixel.HillHeightShould = GetEdgeSmoothHeight(terrainMapPixel.HillHeight);
                
            }
            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillEdgeOut)
            {
                terrainMapPixel.HillHeight = terrainMapPixel.HillHeightShould;
            }
        }
    }

    /// <summary>
    /// Tallies the TSSC heights, truncated to int, into the shared edgeSmoothChecks, replacing the
    /// previous pixel's tally.
    /// </summary>
    private void CheckEdgeSmoothRemove(TerrainMap.TerrainMapPixel t)
    {
        edgeSmoothChecks.Clear();
        foreach (TerrainMap.TerrainMapPixel neighbor in t.TSSC)
        {
            if (!edgeSmoothChecks.ContainsKey((int)neighbor.HillHeight))
            {
                edgeSmoothChecks.Add((int)neighbor.HillHeight, 1);
            }
            else
            {
                edgeSmoothChecks[(int)neighbor.HillHeight]++;
            }
        }
    }

    /// <summary>
    /// Returns the smallest tallied height above notHeight, or notHeight itself when there is none;
    /// 1000 serves only as the starting upper bound. A tally of {17, 20, 23} with notHeight 17
    /// gives 20.
    /// </summary>
    private int GetEdgeSmoothHeight(float notHeight)                             // move up
    {
        int returnValue = 1000;
        int smoothHeight = (int)notHeight;

        foreach (KeyValuePair<int, int> entry in edgeSmoothChecks)
        {
            if (entry.Key < returnValue && entry.Key > (int)notHeight)
            {
                returnValue = entry.Key;
                smoothHeight = entry.Key;
            }
        }

        return smoothHeight;
    }

    /// <summary>
    /// Returns the largest tallied height strictly between ground and notHeight, or ground (11)
    /// when there is none. A tally of {11, 17, 20} with notHeight 23 gives 20; with notHeight 17 it
    /// gives 11.
    /// </summary>
    private int GetEdgeSmoothHeight2(float notHeight)                       // move down
    {
        int returnValue = START_HEIGHT_GROUND;
        foreach (KeyValuePair<int, int> entry in edgeSmoothChecks)
        {
            if (entry.Key > returnValue && entry.Key < (int)notHeight)
            {
                returnValue = entry.Key;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Labels cliffs: every hill border pixel becomes a candidate, then up to CLIFF_DENSITY times a
    /// random candidate starts a breadth-first spread over TSSC through other border pixels of its
    /// own height, stamping IsCliff with the cliff number 1, 2 and so on. Reached pixels leave the
    /// candidate list, so they cannot start another cliff.
    /// </summary>
    public void CreateCliffs()
    {
        terrainMapPixelsHillRandom.Clear();

     // create cliff bsed on hillbordes
        for (int i0 = 0; i0 < TerrainMap.Width; i0++)
        {
            for (int j0 = 0; j0 < TerrainMap.Height; j0++)
            {
                TerrainMap.TerrainMapPixel terrainMapPixel = TerrainMap.TerrainMapPixels[i0, j0];
                if (!IsHillBorderPixel(terrainMapPixel))
                {
                    continue;
                }
                // IsCliffBorder stays set on every border pixel, not only on those that become
                // cliffs; ApplySmoothHills keeps these pixels from being lowered.
                terrainMapPixel.IsCliffBorder = true;
                terrainMapPixelsHillRandom.Add(terrainMapPixel);
            }
        }
        
        int cliffCounter = 1;
        for (int i0=0; i0<CLIFF_DENSITY && terrainMapPixelsHillRandom.Count != 0; i0++)
        {
            // The start pixel is removed at once so it cannot be drawn again.
            TerrainMap.TerrainMapPixel startPixel = terrainMapPixelsHillRandom[UnityEngine.Random.Range(0, terrainMapPixelsHillRandom.Count)];
            terrainMapPixelsHillRandom.Remove(startPixel);
            terrainMapPixelsHillOpen.Clear();
            terrainMapPixelsHillOpen.Add(startPixel);
            startPixel.IsCliff = cliffCounter;
            int stepCounter = 0;
            int stepDiff = 1;

            for (int i1=0; i1< terrainMapPixelsHillOpen.Count && stepCounter < CLIFF_RANGE; i1++)
            {
                List<TerrainMap.TerrainMapPixel> tss = terrainMapPixelsHillOpen[i1].TSSC;
                foreach(TerrainMap.TerrainMapPixel terrainMapPixel in tss)
                {
                    // Only the current number is excluded, so a later cliff may relabel pixels of
                    // an earlier one it reaches.
                    if(terrainMapPixel.IsCliff != cliffCounter && terrainMapPixel.IsCliffBorder && terrainMapPixel.HillHeight == startPixel.HillHeight)
                    {
                        terrainMapPixel.IsCliff = cliffCounter;
                        terrainMapPixelsHillOpen.Add(terrainMapPixel);
                    }
                }
                // Ring counting: stepDiff holds the list length at the end of the previous ring,
                // so when i1 reaches that last entry one more ring is complete. The start pixel
                // alone is ring 0; after it stepCounter is 1 and stepDiff covers ring 1.
                if(i1+1 == stepDiff)
                {
                    stepCounter++;
                    stepDiff = terrainMapPixelsHillOpen.Count;
                }
                // Hard cap on one cliff's size, independent of CLIFF_RANGE.
                if (terrainMapPixelsHillOpen.Count > 1500)
                {
                    Log.Writeln("1500 REACHED");
                    break;
                }
            }
            foreach(TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillOpen)
            {
                terrainMapPixelsHillRandom.Remove(terrainMapPixel);
            }
            cliffCounter++;
        }
    }

    /// <summary>
    /// True for a pixel above ground with at least one lower TSSC pixel.
    /// </summary>
    private bool IsHillBorderPixel(TerrainMap.TerrainMapPixel t)
    {
        if (t.HillHeight == START_HEIGHT_GROUND)
        {
            return false;
        }
        foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in t.TSSC)
        {
            if (neighborTerrainMapPixel.HillHeight < t.HillHeight)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any TSSC pixel is higher; ground pixels qualify too.
    /// </summary>
    private bool IsHillOutBorderPixel(TerrainMap.TerrainMapPixel t)
    {
        foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in t.TSSC)
        {
            if (neighborTerrainMapPixel.HillHeight > t.HillHeight)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the rim: two rounds of stepped ridges along all four sides, then the outermost ring
    /// is set to MAX_HILL_HEIGHT, and finally resource layers, minerals and cliff ids are cleared
    /// within SPAWN_BLOCK_RADIUS - 1 pixels of every edge.
    /// </summary>
    private void ApplyHillBorderMap(Texture2D textureHillBorder)
    {
        // Integer Random.Range excludes the maximum: step lengths are 8..15 and k is 10..14,
        // giving heights 29..41; the inner ridges draw k from 5..8, giving 14..23. Ridges only
        // raise pixels, so the inner round does not lower the outer one.
        AddBorderSide(true, TerrainMap.Width, 1,  4,  new Vector2Int(8, 16),    new Vector2Int(SPAWN_BLOCK_RADIUS, 15));
        AddBorderSide(false, TerrainMap.Width, 1, 4,  new Vector2Int(8, 16),    new Vector2Int(SPAWN_BLOCK_RADIUS, 15));
        AddBorderSide(true, TerrainMap.Width, 4, 7,  new Vector2Int(8, 16),     new Vector2Int(5, 9));
        AddBorderSide(false, TerrainMap.Width, 4, 7, new Vector2Int(8, 16),     new Vector2Int(5, 9));

        for (int w0 = 0; w0 < TerrainMap.Width; w0++)
        {
            for (int h0 = 0; h0 < TerrainMap.Height; h0++)
            {
                // Distance 0 is the outermost ring of pixels.
                if (IsHillBorderOutPixelInDist(w0, h0, 0))
                {
                    TerrainMap.TerrainMapPixels[w0, h0].HillHeight = MAX_HILL_HEIGHT;
                }
            }
        }

        for (int w0 = 0; w0 < TerrainMap.Width; w0++)
        {
            for (int h0 = 0; h0 < TerrainMap.Height; h0++)
            {
                // With the radius at 10 this covers the 9 outermost rows and columns on each side.
                if (IsHillBorderOutPixel(w0, h0, SPAWN_BLOCK_RADIUS - 1)) //spawn block radius minus 1
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[w0, h0];
                    for(int r=0; r<7;r++)
                    {
                        // Overwrites whatever the resource steps placed in all seven layers and in
                        // MineralResource.
                        t.ResourceLayers[r] = 255;
                    }
                    t.IsCliff = 0;
                    t.MineralResource = 255;
                }
            }
        }
    }

    /// <summary>
    /// Raises a whole row (isW true fixes the first index) or column by LEVEL_HEIGHT - 1 and marks
    /// it cliff 1, skipping pixels already at MAX_HILL_HEIGHT. Both orientations loop over
    /// TerrainMap.Width.
    /// </summary>
    private void AddBorderCliffs(bool isW, int index)
    {
        for (int i0 = 0; i0 < TerrainMap.Width; i0++)
        {
            TerrainMap.TerrainMapPixel t;
            if (isW)
            {
                t = TerrainMap.TerrainMapPixels[index, i0];
            }
            else
            {
                t = TerrainMap.TerrainMapPixels[i0, index];
            }
            if (t.HillHeight == MAX_HILL_HEIGHT)
            {
                continue;
            }
            t.HillHeight += LEVEL_HEIGHT - 1;
            t.IsCliff = 1;
        }
    }

    /// <summary>
    /// Sets HillHeightShould to the mean of t and every pixel in tss: 17 with eight neighbours
    /// summing 160 gives 177 / 9, about 19.67.
    /// </summary>
    private void SmoothBorderPixel(TerrainMap.TerrainMapPixel t, List<TerrainMap.TerrainMapPixel> tss)
    {
        t.HillHeightShould = t.HillHeight;
        for(int i0=0; i0 < tss.Count; i0++)
        {
            t.HillHeightShould += tss[i0].HillHeight;
        }
        t.HillHeightShould /= tss.Count + 1;
    }

    /// <summary>
    /// Walks the full length of one pair of opposite sides and raises a ridge near each with
    /// Addalus. Every nextStepDiff pixels both heights are redrawn independently, so each side gets
    /// its own run of flat steps. isW true walks the first index along rows startIndex and length -
    /// (startIndex + 1); false walks the matching columns.
    /// </summary>
    private void AddBorderSide(bool isW, int length, int startIndex, int borderIndex, Vector2Int stepDiff, Vector2Int heightDiff)
    {
        int nextStepDiff = UnityEngine.Random.Range(stepDiff.x, stepDiff.y);
        // k * 3 - 1 keeps ridge heights on the level grid; k 12 gives 35.
        int startHeight = UnityEngine.Random.Range(heightDiff.x, heightDiff.y)*3-1;
        int stopHeight = UnityEngine.Random.Range(heightDiff.x, heightDiff.y) * 3 - 1;
        for (int j = 0; j < length; j++)
        {
            if (j <= nextStepDiff)
            {
                if (isW)
                {
                    Addalus(j, startIndex,  borderIndex, startHeight);
                    Addalus(j, length - (startIndex+1), borderIndex, stopHeight);
                }
                else
                {
                    Addalus(startIndex, j, borderIndex, startHeight);
                    Addalus(length - (startIndex + 1), j, borderIndex, stopHeight);
                }

                if (j == nextStepDiff)
                {
                    startHeight = UnityEngine.Random.Range(heightDiff.x, heightDiff.y) * 3 - 1;
                    stopHeight = UnityEngine.Random.Range(heightDiff.x, heightDiff.y) * 3 - 1;
                    nextStepDiff = j + UnityEngine.Random.Range(stepDiff.x, stepDiff.y);
                }
            }
        }
    }

    /// <summary>
    /// Raises pixels within three TSS steps of (w, h) to at least `height`, never lowering any. The
    /// spread does not enter the ring `border` pixels in from the edge, so it cannot pass that
    /// ring. IsMarkedSearch is set on each queued pixel and cleared at the end, so it must be false
    /// everywhere on entry.
    /// </summary>
    private void Addalus(int w, int h, int border, int height)
    {
        int counter = 0;
        int counterAdd = 1;
        TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[w, h];
        t.IsMarkedSearch = true;
        terrainMapPixelsHillBorder.Clear();
        terrainMapPixelsHillBorder.Add(t);
        for (int i0=0; i0< terrainMapPixelsHillBorder.Count && counter < 4; i0++)
        {
            TerrainMap.TerrainMapPixel currentTerrainMapPixel = terrainMapPixelsHillBorder[i0];
            if (currentTerrainMapPixel.HillHeight <= height)
            {
                currentTerrainMapPixel.HillHeight = height;
            }

            foreach (TerrainMap.TerrainMapPixel neighborTerrainMapPixel in currentTerrainMapPixel.TSS)      // open new tiles to look
            {
                if (neighborTerrainMapPixel.IsMarkedSearch || IsHillBorderOutPixelInDist(neighborTerrainMapPixel.Index.x, neighborTerrainMapPixel.Index.y, border))
                {  
                    continue;
                }
                {
                    neighborTerrainMapPixel.IsMarkedSearch = true;
                    terrainMapPixelsHillBorder.Add(neighborTerrainMapPixel);
                }
            }
            // Same ring counting as CreateCliffs: counter reaches 4 after rings 0 to 3, so ring 4
            // is queued but never raised.
            if ((i0 + 1) == counterAdd)                                                                     // new ring found
            {
                counter++;
                counterAdd = terrainMapPixelsHillBorder.Count;
            }
        }

        foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsHillBorder)
        {
            terrainMapPixel.IsMarkedSearch = false;
        }
    }

    /// <summary>
    /// True only on the square ring `distance` pixels in from the edge: on a 128 map with distance
    /// 4, pixels where x or y is 4 or 123 and the other coordinate lies in 4..123.
    /// </summary>
    private bool IsHillBorderOutPixelInDist(int w, int h, int distance)
    {
        if (w == distance && h >= distance && h <= TerrainMap.Height - distance-1
            || h == distance && w >= distance && w <= TerrainMap.Width - distance-1
            || w == TerrainMap.Width - distance-1 && h >= distance && h <= TerrainMap.Height - distance-1
            || h == TerrainMap.Height - distance-1 && w >= distance && w <= TerrainMap.Width - distance-1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as the overload below with SPAWN_BLOCK_RADIUS as the margin.
    /// </summary>
    private bool IsHillBorderOutPixel(int w, int h)
    {
        int minb = TerrainMapManager.SPAWN_BLOCK_RADIUS;
        return w < minb || w > TerrainMap.Width - (minb + 1) || h < minb || h > TerrainMap.Height - (minb + 1);
    }

    /// <summary>
    /// True within `stb` pixels of any edge: stb 9 on a 128 map covers x 0..8 and 119..127, and the
    /// same for y.
    /// </summary>
    private bool IsHillBorderOutPixel(int w, int h, int stb)
    {
        return w < stb || w > TerrainMap.Width - (stb + 1) || h < stb || h > TerrainMap.Height - (stb + 1);
    }

    /// <summary>
    /// Plans t's height as that of the last TSS pixel, in list order, that is higher than t; as
    /// soon as a TSS pixel with a cliff id is met, the plan reverts to t's own height and the scan
    /// stops. HillHeight itself is not written here.
    /// </summary>
    private void MakeHillOutBorder(TerrainMap.TerrainMapPixel t)
    {
        float height = t.HillHeight;
        t.HillHeightShould = height; 
        foreach(TerrainMap.TerrainMapPixel terrainMapPixel in t.TSS)
        {
            if(terrainMapPixel.HillHeight > t.HillHeight)
            {
                t.HillHeightShould = terrainMapPixel.HillHeight;
            }

            if (terrainMapPixel.IsCliff != 0)
            {
                t.HillHeightShould = height;
                return;
            }
        }
    }

    /// <summary>
    /// First, when HILL_SMOOTH_ITERATIONS is non-zero, one pass lifts pixels next to higher ground
    /// unless a cliff borders them. Then each iteration averages every pixel with its TSSC pixels,
    /// applies the cliff rules, and commits all planned heights at once.
    /// </summary>
    private void ApplySmoothHills()
    {
        for (int i0 = 0; i0 < 1 && HILL_SMOOTH_ITERATIONS != 0; i0++)
        {
            listTerrainMapPixelsSmooth.Clear();
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int i2 = 0; i2 < TerrainMap.Height; i2++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, i2];
                    // Plans for every pixel are made before any is applied, so each plan reads the
                    // heights from before the pass.
                    MakeHillOutBorder(TerrainMap.TerrainMapPixels[i1, i2]);
                }
            }
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int i2 = 0; i2 < TerrainMap.Height; i2++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, i2];
                    t.HillHeight = t.HillHeightShould;
                }
            }
        }

        for (int i0 = 0; i0 < HILL_SMOOTH_ITERATIONS; i0++)
        {
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int i2 = 0; i2 < TerrainMap.Height; i2++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, i2];
                    t.HillHeightShould = t.HillHeight;
                    // SmoothTerrainMapPixel sets HillHeightShould itself from the current heights.
                    SmoothTerrainMapPixel(t, t.TSSC);
                }
            }
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int i2 = 0; i2 < TerrainMap.Height; i2++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, i2];
                    // A pixel whose planned height lies below a cliff-marked TSSC pixel becomes a
                    // cliff side carrying that cliff's number.
                    t.IsCliffSide = CheckIfCliffSide(t);
                    // Hill border pixels found by CreateCliffs may rise but never drop during the
                    // averaging passes.
                    if(t.IsCliffBorder && t.HillHeightShould < t.HillHeight)
                    {
                        t.HillHeightShould = t.HillHeight;
                    }
                    // From pass CLIFF_SMOOTH_ITERATIONS on, cliff sides keep their current height
                    // and lose the side mark, so cliffs spread only in the first passes: with 2,
                    // passes 0 and 1 extend cliffs and later passes do not.
                    if(t.IsCliffSide != 0 && i0 >= CLIFF_SMOOTH_ITERATIONS)
                    {
                        t.HillHeightShould = t.HillHeight;
                        t.IsCliffSide = 0;
                    }
                    // A side needs a TSSC pixel with a lower rounded planned height, otherwise
                    // both its side mark and its cliff id are removed. Neighbours earlier in the
                    // scan already carry this pass's adjusted plans.
                    if (t.IsCliffSide != 0 && !CheckCliffSideValid(t))
                    {
                        t.IsCliffSide = 0;
                        t.IsCliff = 0;
                    }
                }
            }
            
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int i2 = 0; i2 < TerrainMap.Height; i2++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, i2];
                    // Commit: heights take their plans and side marks become cliff ids.
                    t.HillHeight = t.HillHeightShould;
                    if (t.IsCliffSide != 0)
                    {
                        t.IsCliff = t.IsCliffSide;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the cliff number of the first TSSC pixel that is cliff-marked and higher than t's
    /// planned height, or 0.
    /// </summary>
    private int CheckIfCliffSide(TerrainMap.TerrainMapPixel t)
    {
        foreach(TerrainMap.TerrainMapPixel terrainMapPixel in t.TSSC)
        {
            if (terrainMapPixel.IsCliff != 0 && terrainMapPixel.HillHeight > t.HillHeightShould)
            {
                return terrainMapPixel.IsCliff;
            }
        }
        return 0;
    }

    /// <summary>
    /// Heights are compared after rounding, so 19.6 and 20.4 both become 20 and do not count as
    /// lower.
    /// </summary>
    private bool CheckCliffSideValid(TerrainMap.TerrainMapPixel t)
    {
        float height = t.HillHeightShould ;
        foreach (TerrainMap.TerrainMapPixel terrainMapPixel in t.TSSC)
        {
            if(Mathf.RoundToInt(terrainMapPixel.HillHeightShould) < Mathf.RoundToInt(height))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mean of t and its tss pixels, e.g. (17 + 8 * 20) / 9, about 19.67. IsCliffShould ends as the
    /// id of the last cliff-marked pixel in tss and stays unchanged when there is none.
    /// </summary>
    private void SmoothTerrainMapPixel(TerrainMap.TerrainMapPixel t, List<TerrainMap.TerrainMapPixel> tss)
    {
        t.HillHeightShould = t.HillHeight;
        //true pixel cliff smooth
        for (int i0 = 0; i0 < tss.Count; i0++)
        {
            if(tss[i0].IsCliff != 0)
            {
                t.IsCliffShould = tss[i0].IsCliff;
            }
        }
        for (int i0 = 0; i0 < tss.Count; i0++)
        {
            t.HillHeightShould += tss[i0].HillHeight;
        }
        t.HillHeightShould /= tss.Count + 1;
    }
    /// <summary>
    /// Scratch buffers shared across the generation steps; each user clears the one it needs first,
    /// so a method must not call another that clears a list it is still iterating.
    /// </summary>
    private List<TerrainMap.TerrainMapChunk> terrainMapChunksHillExtension = new List<TerrainMap.TerrainMapChunk>();
    private List<TerrainMap.TerrainMapChunk> terrainMapChunksHillRandom = new List<TerrainMap.TerrainMapChunk>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillExtension = new List<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillRandom = new List<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillOpen = new List<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillEdge = new List<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillEdgeOut = new List<TerrainMap.TerrainMapPixel>();
    private Dictionary<int, int> edgeSmoothChecks = new Dictionary<int, int>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsHillBorder = new List<TerrainMap.TerrainMapPixel>();
    private HashSet<TerrainMap.TerrainMapPixel> hashSetTerrainMapPixelsSmooth = new HashSet<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> listTerrainMapPixelsSmooth = new List<TerrainMap.TerrainMapPixel>();

    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsResources = new List<TerrainMap.TerrainMapPixel>();
    private List<TerrainMap.TerrainMapPixel> terrainMapPixelsValidResoures = new List<TerrainMap.TerrainMapPixel>();
    /// <summary>
    /// usedIndices and nextIndices belong to ApplyRange, so its callbacks must not call ApplyRange
    /// again.
    /// </summary>
    private HashSet<Vector2Int> usedIndices = new HashSet<Vector2Int>();
    private List<Vector2Int> nextIndices = new List<Vector2Int>(4);
    /// <summary>
    /// Holds the collected items of ApplyThickness for any T, boxed as object.
    /// </summary>
    private List<object> thicknessList = new List<object>();

    public void CreateTreeAllowedLayers()
    {
    }

    /// <summary>
    /// Places block resources: gathers pixels far enough from the edge that sit in a flat square,
    /// takes up to RESOURCE_CHUNK_DENSITY of them without repeats, walks RESOURCE_CHUNK_RANGE steps
    /// from each writing ResourceBlock00, then grows the result.
    /// </summary>
    public void CreateResources()
    {
        terrainMapPixelsValidResoures.Clear();
        for (int i0 = 0; i0 < TerrainMap.Width; i0++)
        {
            for (int j0 = 0; j0 < TerrainMap.Height; j0++)
            {
                TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i0, j0];
                if (CheckResourceRangeHeight(t, RESOURCE_CHUNK_RANGE))
                {
                    terrainMapPixelsValidResoures.Add(t);
                }
            }
        }

        terrainMapPixelsResources.Clear();
        for (int i0 = 0; i0 < RESOURCE_CHUNK_DENSITY && terrainMapPixelsValidResoures.Count != 0; i0++)
        {
            // The loop stops once no valid pixel remains, including when none qualified at all.
            int terrainMapPixelIndex = UnityEngine.Random.Range(0, terrainMapPixelsValidResoures.Count);
            terrainMapPixelsResources.Add(terrainMapPixelsValidResoures[terrainMapPixelIndex]);
            terrainMapPixelsValidResoures.RemoveAt(terrainMapPixelIndex);
            if (terrainMapPixelsValidResoures.Count == 0) { break; }
        }

        foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsResources)
        {
            // The walk writes the pixels it steps onto, not the seed pixel itself.
            ApplyRange(RESOURCE_CHUNK_RANGE, terrainMapPixel.Index, new Vector2Int(0, TerrainMap.Width), new Vector2Int(0, TerrainMap.Height), ActionRangeResources);
        }
        ApplyResourceThickness(RESOURCE_THICKNESS_ITERATIONS);
    }

    /// <summary>
    /// A pixel qualifies when it lies more than SPAWN_BLOCK_RADIUS + range from every edge and
    /// every pixel in the (2 * range + 1) square around it has the same rounded height. Range 3
    /// gives a margin of 13, so x must be 14..Width-15, and a 7 x 7 square is checked. The margin
    /// also keeps the square inside the array.
    /// </summary>
    private bool CheckResourceRangeHeight(TerrainMap.TerrainMapPixel t, int range)
    {
        int borderRange = TerrainMapManager.SPAWN_BLOCK_RADIUS + range;
        if(t.Index.x <= borderRange || t.Index.x >= TerrainMap.Width - (borderRange+1) || t.Index.y <= borderRange || t.Index.y >= TerrainMap.Height -(borderRange+1))
        {
            return false;
        }
        int startW = t.Index.x - range;
        int startH = t.Index.y - range;
        int endW = t.Index.x + range + 1;
        int endH = t.Index.y + range + 1;

        int height = Mathf.RoundToInt(t.HillHeight);
        for (int i0 = startW; i0 < endW; i0++)
        {
            for (int j0 = startH; j0 < endH; j0++)
            {
                if (Mathf.RoundToInt(TerrainMap.TerrainMapPixels[i0, j0].HillHeight) != height)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Callback for ApplyRange; ApplyResourceThickness writes the same value 2 when it grows the
    /// patches.
    /// </summary>
    private void ActionRangeResources(Vector2Int index)
    {
        TerrainMap.TerrainMapPixels[index.x, index.y].ResourceBlock00 = (byte)2;
    }

    /// <summary>
    /// Each pass gathers every pixel whose ResourceBlock00 is not 255 and writes 2 into all its TSS
    /// pixels; unlike ApplyThickness there is no random chance here.
    /// </summary>
    private void ApplyResourceThickness(int thickness)
    {
        for (int i0 = 0; i0 < thickness; i0++)
        {
            terrainMapPixelsResources.Clear();
            for (int i1 = 0; i1 < TerrainMap.Width; i1++)
            {
                for (int j1 = 0; j1 < TerrainMap.Height; j1++)
                {
                    TerrainMap.TerrainMapPixel t = TerrainMap.TerrainMapPixels[i1, j1];
                    if (t.ResourceBlock00 != 255)
                    {
                        terrainMapPixelsResources.Add(t);
                    }
                }
            }
            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsResources)
            {
                foreach (TerrainMap.TerrainMapPixel t2 in terrainMapPixel.TSS)
                {
                    t2.ResourceBlock00 = (byte)2;
                }
            }
        }
    }

    /// <summary>
    /// Two passes over every layer: resource 3 with the full settings, then resource 4 with 20 %
    /// density, 35 % range and one growth pass (78 and 20 give 15 seeds and 7 steps). The second
    /// pass overwrites the first where they meet.
    /// </summary>
    public void CreateGroundResources()
    {
        CreateGroundResources(RESOURCE_GROUND_DENSITY, RESOURCE_GROUND_RANGE, RESOURCE_GROUND_THICKNESS_ITERATIONS, (byte)3);
        CreateGroundResources((int)(RESOURCE_GROUND_DENSITY*0.2f), (int)(RESOURCE_GROUND_RANGE * 0.35f), 1, (byte)4);
    }

    /// <summary>
    /// For each layer H from 0 to HILL_LEVELS - 1, spreads seeds over 16 x 16 squares, walks
    /// `range` steps from each and grows the patches. H and currrentResource carry the layer and id
    /// into the callbacks, so both must be set before ApplyRange and ApplyThickness run.
    /// </summary>
    private void CreateGroundResources(int density, int range, int thickness, byte resource)
    {
        for (H = 0; H < HILL_LEVELS; H++)
        {
            terrainMapPixelsResources.Clear();
            // Reinitialising per layer restarts the square rotation, so each layer's seeds spread
            // over the whole map.
            GridSquareRandomm.Init(new Vector2Int(16, 16), new Vector2Int(TerrainMap.Width, TerrainMap.Height));
            for (int i0 = 0; i0 < density; i0++)
            {
                Vector2Int index = GridSquareRandomm.GetRandomIndex();
                TerrainMap.TerrainMapPixels[index.x, index.y].ResourceLayers[H] = resource;
                terrainMapPixelsResources.Add(TerrainMap.TerrainMapPixels[index.x, index.y]);
            }

            foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsResources)
            {
                // Reads the id back from the seed pixel, which the seeding loop just set to
                // `resource`.
                currrentResource = terrainMapPixel.ResourceLayers[H];
                ApplyRange(range, terrainMapPixel.Index, new Vector2Int(0, TerrainMap.Width), new Vector2Int(0, TerrainMap.Height), ActionRangeGroundResources);
            }
            // Growth tests and writes layer H, using RESOURCE_GROUND_THICKNESS_FACTOR as the
            // chance.
            ApplyThickness(thickness, RESOURCE_GROUND_THICKNESS_FACTOR, TerrainMap.TerrainMapPixels, ActionThicknessGroundResourcesCheck, ActionThicknessGroundResources);
        }
    }

    private void ActionRangeGroundResources(Vector2Int index)
    {
        TerrainMap.TerrainMapPixels[index.x, index.y].ResourceLayers[H] = currrentResource;
    }

    private bool ActionThicknessGroundResourcesCheck(TerrainMap.TerrainMapPixel t)
    {
        return t.ResourceLayers[H] == currrentResource;
    }

    private void ActionThicknessGroundResources(TerrainMap.TerrainMapPixel t)
    {
        foreach (TerrainMap.TerrainMapPixel t2 in t.TSS)
        {
            t2.ResourceLayers[H] = t.ResourceLayers[H];
        }
    }

    /// <summary>
    /// Splits RESOURCE_MINERAL_DENSITY among the database's mineral items by share of probability,
    /// with a floor of 3 seeds each: probabilities 1 and 3 with density 10 give 2.5 -&gt; 2 -&gt; 3
    /// and 7.5 -&gt; 7. An empty list places nothing. Minerals placed later overwrite earlier ones
    /// where they overlap.
    /// </summary>
    public void CreateMineralResources()
    {
        List<ItemMineralResource> itemMineralResources = ItemDataBase.GetListOfItemsMineralResource<ItemMineralResource>();

        float sumMineralProbability = 0.0f;
        foreach(ItemMineralResource itemMineralResource in itemMineralResources)
        {
            sumMineralProbability += itemMineralResource.Probability;
        }
        foreach (ItemMineralResource itemMineralResource in itemMineralResources)
        {
            int density = (int)((itemMineralResource.Probability / sumMineralProbability) * RESOURCE_MINERAL_DENSITY);
            density = Mathf.Clamp(density, 3, int.MaxValue);
            // The item ID is cast to byte and stored as the MineralResource value.
            CreateMineralResources(density, RESOURCE_MINERAL_RANGE, RESOURCE_MINERAL_THICKNESS_ITERATIONS, (byte)itemMineralResource.ID);
        }
    }

    /// <summary>
    /// Same seed, walk and grow sequence as the ground resources, but on the single MineralResource
    /// field instead of a layer.
    /// </summary>
    private void CreateMineralResources(int density, int range, int thickness, byte resource)
    {
        terrainMapPixelsResources.Clear();
        GridSquareRandomm.Init(new Vector2Int(16, 16), new Vector2Int(TerrainMap.Width, TerrainMap.Height));
        for (int i0 = 0; i0 < density; i0++)
        {
            Vector2Int index = GridSquareRandomm.GetRandomIndex();
            TerrainMap.TerrainMapPixels[index.x, index.y].MineralResource = resource;
            terrainMapPixelsResources.Add(TerrainMap.TerrainMapPixels[index.x, index.y]);
        }

        foreach (TerrainMap.TerrainMapPixel terrainMapPixel in terrainMapPixelsResources)
        {
            currrentResource = resource;
            ApplyRange(range, terrainMapPixel.Index, new Vector2Int(0, TerrainMap.Width), new Vector2Int(0, TerrainMap.Height), ActionRangeMineralResources);
        }
        ApplyThickness(thickness, RESOURCE_MINERAL_THICKNESS_FACTOR, TerrainMap.TerrainMapPixels, ActionThicknessMineralResourcesCheck, ActionThicknessMineralResources);
    }

    private void ActionRangeMineralResources(Vector2Int index)
    {
        TerrainMap.TerrainMapPixels[index.x, index.y].MineralResource = currrentResource;
    }

    private bool ActionThicknessMineralResourcesCheck(TerrainMap.TerrainMapPixel t)
    {
        return t.MineralResource == currrentResource;
    }

    private void ActionThicknessMineralResources(TerrainMap.TerrainMapPixel t)
    {
        foreach (TerrainMap.TerrainMapPixel t2 in t.TSS)
        {
            t2.MineralResource = t.MineralResource;
        }
    }

    /// <summary>
    /// Random walk of up to `range` steps from startIndex over the four axis neighbours, calling
    /// `action` on each cell it steps onto. Cells already visited in this walk and cells outside
    /// [x, y) of the bounds are excluded, and the walk ends early when none remain. The start cell
    /// is not recorded, so the walk may step back onto it.
    /// </summary>
    public void ApplyRange(int range, Vector2Int startIndex, Vector2Int boundsX, Vector2Int boundsY, Action <Vector2Int> action)
    {
        usedIndices.Clear();
        for(int i0=0; i0<range; i0++)
        {
            nextIndices.Clear();
            nextIndices.Add(startIndex + new Vector2Int(0, 1));
            nextIndices.Add(startIndex + new Vector2Int(1, 0));
            nextIndices.Add(startIndex + new Vector2Int(0, -1));
            nextIndices.Add(startIndex + new Vector2Int(-1, 0));

            for (int j0=0; j0< nextIndices.Count; j0++)
            {
                Vector2Int currentIndex = nextIndices[j0];
                if (usedIndices.Contains(currentIndex))
                {
                    // RemoveAt(j0--) keeps the loop on the entry that shifted into this slot.
                    nextIndices.RemoveAt(j0--);
                    continue;
                }
                if (currentIndex.x < boundsX.x || currentIndex.x >= boundsX.y)
                {
                    nextIndices.RemoveAt(j0--);
                    continue;
                }
                if (currentIndex.y < boundsY.x || currentIndex.y >= boundsY.y)
                {
                    nextIndices.RemoveAt(j0--);
                    continue;
                }
            }

            if (nextIndices.Count == 0)
            {
                return;
            }
            int randomNewIndex = UnityEngine.Random.Range(0, nextIndices.Count);
            action(nextIndices[randomNewIndex]);
            usedIndices.Add(nextIndices[randomNewIndex]);
            startIndex = nextIndices[randomNewIndex];
        }
    }

    /// <summary>
    /// Each iteration collects cells that pass checkFunc and then a chance test, and applies
    /// `action` to each afterwards, limiting growth to one step per iteration. A random number is
    /// drawn only for cells that pass checkFunc, so changing the check changes every later draw.
    /// </summary>
    public void ApplyThickness<T>(int iterations, float factor, T[,] tArray, Func<T, bool> checkFunc, Action <T> action)
        {
        for (int t0=0; t0<iterations; t0++)
        {
            thicknessList.Clear();
            for (int w0 =0; w0< tArray.GetLength(0); w0++)
            {
                for (int h0=0; h0 < tArray.GetLength(1); h0++)
                {
                    // Float Random.Range includes both ends and values above factor are skipped,
                    // so a cell is kept with chance about factor: factor 1 keeps every passing
                    // cell and factor 0 keeps almost none.
                    if (!checkFunc(tArray[w0, h0]) || UnityEngine.Random.Range(0.0f, 1.0f) > factor)
                    {
                        continue;
                    }
                    thicknessList.Add((object)tArray[w0, h0]);
                }
            }
            foreach (T t in thicknessList)
            {
                action(t);
            }
        }
    }

    /// <summary>
    /// Copies a hill preset into the statics; the preset's HillHeight goes to HILL_HEIGHT_DENSITY
    /// and HillThicknessIterations to HILL_THICKNESS.
    /// </summary>
    private void SetUpByTerrainMapStandardHillInfo(TerrainMapStandardHillInfo tsi)
    {
        HILL_DENSITY = tsi.HillDensity;
        HILL_RANGE = tsi.HillRange;
        HILL_THICKNESS = tsi.HillThicknessIterations;
        HILL_THICKNESS_FACTOR = tsi.HillThicknessFactor;
        HILL_HEIGHT_DENSITY = tsi.HillHeight;
        HILL_HEIGHT_FACTOR = tsi.HillHeightFactor;
        HILL_FRAGMENT_ITERATIONS = tsi.HillFragmentIterations;
        HILL_FRAGMENT_FACTOR = tsi.HillFragmentFactor;
        HILL_SMOOTH_ITERATIONS = tsi.HillSmoothIterations;
        HILL_EDGE_SMOOTH_ITERATIONS = tsi.HillEdgeSmoothIterations;
    }

    private void SetUpByTerrainMapStandardCliffInfo(TerrainMapStandardCliffInfo tsi)
    {
        CLIFF_DENSITY = tsi.CliffDensity;
        CLIFF_RANGE = tsi.CliffRange;
        CLIFF_SMOOTH_ITERATIONS = tsi.CliffSmoothIterations;
    }

    private void SetUpByTerrainMapStandardResourceInfo(TerrainMapStandardResourceInfo tsi)
    {
        RESOURCE_CHUNK_DENSITY = tsi.ResourceChunkDensity;
        RESOURCE_CHUNK_RANGE = tsi.ResourceChunkRange;
        RESOURCE_THICKNESS_ITERATIONS = tsi.ResourceChunkThicknessIterations;

        RESOURCE_GROUND_DENSITY = tsi.ResourceGroundDensity;
        RESOURCE_GROUND_RANGE = tsi.ResourceGroundRange;
        RESOURCE_GROUND_THICKNESS_ITERATIONS = tsi.ResourceGroundThicknessIterations;

        RESOURCE_MINERAL_DENSITY = tsi.ResourceMineralDensity;
        RESOURCE_MINERAL_RANGE = tsi.ResourceMineralRange;
        RESOURCE_MINERAL_THICKNESS_ITERATIONS = tsi.ResourceMineralThicknessIterations;
    }

    /// <summary>
    /// Writes the preset's animal group count straight into AIAnimalManager.
    /// </summary>
    private void SetUpByTerrainMapStandardAnimalsInfo(TerrainMapStandardAnimalsInfo tsi)
    {
        AIAnimalManager.MAX_ANIMAL_GROUPS = tsi.AnimalGroups;
    }

}
