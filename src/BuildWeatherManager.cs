/*
 * Tracks build components by map column, the x and z of their terrain block index, in three
 * registries: radio antennas, lightning protectors and weather-influenced components. When terrain
 * blocks change, RecheckComponentsInfluenced finds the registered components in those columns and
 * recomputes whether anything above them blocks the sky. It then updates their validity, roof and
 * rain state and reinitialises them. Lightning-protection queries filter protectors by height and
 * horizontal radius. The class also owns the protector and sprinkler visualizer objects and relays
 * sprinkler start and finish updates from the server to clients. Several static scratch lists are
 * shared between methods and cleared at the start of each use, so a result lives only until the
 * next call that reuses the same list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class BuildWeatherManager {

    /// <summary>
    /// One column entry: every registered component with a block in this column. A component
    /// spanning several columns appears in several entries.
    /// </summary>
    public class BuildComponentLocationInfo {
        public Vector2Int Position;
        public List<BuildComponent> BuildComponents = new List<BuildComponent>();
    }

    // Radio Antenna
    public static Dictionary<Vector2Int, BuildComponentLocationInfo> BuildComponentRALocationInfos = new Dictionary<Vector2Int, BuildComponentLocationInfo>();

    // Lighting Protector
    public static Dictionary<Vector2Int, BuildComponentLocationInfo> BuildComponentLPLocationInfos = new Dictionary<Vector2Int, BuildComponentLocationInfo>();

    // Weather Influenced
    public static Dictionary<Vector2Int, BuildComponentLocationInfo> BuildComponentWILocationInfos = new Dictionary<Vector2Int, BuildComponentLocationInfo>();

    // Lightning Strike 
    public static List<BuildComponent> BuildComponentsLSProbability = new List<BuildComponent>();

    /// <summary>
    /// Every live protector visualizer made by CreateVizualizerLP, kept so DestroyAll can destroy
    /// them.
    /// </summary>
    public static List<VisualizerCircleLP> VizualizersLP = new List<VisualizerCircleLP>();

    /// <summary>
    /// Empties all registries and destroys every visualizer, then yields once as a coroutine. The
    /// visualizer lists are cleared only after their game objects are destroyed, since the lists
    /// hold the only references used here.
    /// </summary>
    public static IEnumerator DestroyAll() {
        BuildComponentLPLocationInfos.Clear();
        BuildComponentsLSProbability.Clear();
        BuildComponentRALocationInfos.Clear();
        BuildComponentWILocationInfos.Clear();

        foreach (VisualizerCircleLP visCircleLP in VizualizersLP) {
            Object.DestroyImmediate(visCircleLP.gameObject);
        }

        foreach (VisualizerSprinkler visSprinkler in VizualizersSprikler) {
            Object.DestroyImmediate(visSprinkler.gameObject);
        }

        VizualizersLP.Clear();
        VizualizersSprikler.Clear();

        yield return null;
    }

    /// <summary>
    /// Instantiates the protector prefab, parents it under the visualisation manager and registers
    /// it. A visualizer not created here is not destroyed by DestroyAll.
    /// </summary>
    public static VisualizerCircleLP CreateVizualizerLP() {
        VisualizerCircleLP visCircleLP = Object.Instantiate(MainManager.VisualisationManager.PrefabVisualizerCircleLP).GetComponent<VisualizerCircleLP>();
        visCircleLP.transform.SetParent(MainManager.VisualisationManager.transform);
        VizualizersLP.Add(visCircleLP);
        return visCircleLP;
    }

    /// <summary>
    /// Unregisters before destroying, so DestroyAll never reaches an already destroyed object.
    /// </summary>
    public static void DestroyVizualizerLP(VisualizerCircleLP visLP) {
        VizualizersLP.Remove(visLP);
        Object.DestroyImmediate(visLP.gameObject);
    }

    // Radio Components
    public static void AddRadioComponent(BuildComponentRadioComponent b) {
        // Registers the antenna under the column of each block in TerrainBlocksSpecial0. Two
        // blocks in one column add the component to that column's list twice, and removal takes
        // out one occurrence per block in the same way.
        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksSpecial0) {
            Vector2Int pos = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);

            BuildComponentLocationInfo bcLocInfo = null;
            if (BuildComponentRALocationInfos.ContainsKey(pos)) {
                bcLocInfo = BuildComponentRALocationInfos[pos];
            } else {
                bcLocInfo = new BuildComponentLocationInfo() { Position = pos };
                BuildComponentRALocationInfos.Add(pos, bcLocInfo);
            }

            bcLocInfo.BuildComponents.Add(b);
        }
    }

    public static void RemoveRadioComponent(BuildComponentRadioComponent b) {
        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksSpecial0) {
            Vector2Int pos = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);

            if (!BuildComponentRALocationInfos.ContainsKey(pos)) {
                return;
            }
            BuildComponentLocationInfo bcLocInfo = BuildComponentRALocationInfos[pos];
            bcLocInfo.BuildComponents.Remove(b);
            // Empty columns are removed so the dictionary holds only columns that still have
            // components and rechecks skip them.
            if (bcLocInfo.BuildComponents.Count == 0) {
                BuildComponentRALocationInfos.Remove(pos);
            }
        }
    }

    /// <summary>
    /// Scratch list of distinct columns, rebuilt from scratch by each of the three recheck passes.
    /// </summary>
    private static List<Vector2Int> positionsCheck = new List<Vector2Int>();

    /// <summary>
    /// Collapses the changed blocks to distinct columns; for example, blocks (3,5,2) and (3,7,2)
    /// give only column (3,2). Each antenna registered there gets its validity recomputed. Only a
    /// change in validity triggers SetSignalValid and a log entry, with a player message when it
    /// becomes blocked. Every antenna found is reinitialised either way.
    /// </summary>
    private static void RecheckRadioComponentsInfluenced(List<TerrainBlock> terrainBlocks) {
        positionsCheck.Clear();

        foreach (TerrainBlock t in terrainBlocks) {
            Vector2Int tPos = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);
            if (!positionsCheck.Contains(tPos)) {
                positionsCheck.Add(tPos);
            }
        }

        foreach (Vector2Int pos in positionsCheck) {
            if (!BuildComponentRALocationInfos.ContainsKey(pos)) {
                continue;
            }

            BuildComponentLocationInfo bcLocInfo = BuildComponentRALocationInfos[pos];

            // The loop casts each entry to BuildComponentRadioComponent; this registry is filled
            // only by AddRadioComponent.
            foreach (BuildComponentRadioComponent b in bcLocInfo.BuildComponents) {
                // The old value is kept so a change in validity can be detected after the check
                // overwrites it.
                bool isValidOld = b.IsSignalValid;
                CheckRadioComponentValid(b);

                if (isValidOld != b.IsSignalValid) {
                    b.SetSignalValid();

                    if (!b.IsSignalValid) {
                        Log.Writeln("RadioAntenna blocked!");
                        LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_radioantenna_blocked", new string[0], new Color[0], new Color[] { MainManager.Constants.COLOR_LM_RED }), b);

                    } else {
                        Log.Writeln("RadioAntenna unblocked!");
                    }
                }
                Log.Writeln(b.IsSignalValid + " ");

                // Recreate BCY.
                PlayerBuildComponentController.TryReInitBuildComponent(b);
            }
        }
    }

    /// <summary>
    /// Walks upward from each special block, starting with the block itself, through
    /// TerrainBlockTopBlock until it runs out of blocks. A column counts as blocked if any block on
    /// the way is active or holds a BuildComponent other than b. The first blocked column ends the
    /// search and marks the signal invalid. If no column is blocked, the signal is valid.
    /// </summary>
    public static void CheckRadioComponentValid(BuildComponentRadioComponent b) {
        bool blocked = false;
        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksSpecial0) {
            TerrainBlock tCheck = t;
            while (tCheck != null) {
                object o = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(tCheck);
                if (tCheck.IsActive || ((o != null) && (o is BuildComponent) && (o != b))) {
                    blocked = true;
                    break;
                }
                tCheck = tCheck.TerrainBlockTopBlock();
            }

            if (blocked) {
                break;
            }
        }
        if (blocked) {
            b.IsSignalValid = false;

        } else if (!blocked) {
            b.IsSignalValid = true;
        }
    }

    // Lighting Protector
    public static void AddLightingProtector(BuildComponentLightningProtector b) {
        // A protector is registered under the single column of its own terrain block.
        Vector2Int pos = new Vector2Int(b.TerrainBlock.TerrainBlockIndex.x, b.TerrainBlock.TerrainBlockIndex.z);

        BuildComponentLocationInfo bcLocInfo = null;
        if (BuildComponentLPLocationInfos.ContainsKey(pos)) {
            bcLocInfo = BuildComponentLPLocationInfos[pos];
        } else {
            bcLocInfo = new BuildComponentLocationInfo() { Position = pos };
            BuildComponentLPLocationInfos.Add(pos, bcLocInfo);
        }

        bcLocInfo.BuildComponents.Add(b);
    }

    public static void RemoveLightingProtector(BuildComponentLightningProtector b) {
        Vector2Int pos = new Vector2Int(b.TerrainBlock.TerrainBlockIndex.x, b.TerrainBlock.TerrainBlockIndex.z);

        if (!BuildComponentLPLocationInfos.ContainsKey(pos)) {
            return;
        }
        BuildComponentLocationInfo bcLocInfo = BuildComponentLPLocationInfos[pos];
        bcLocInfo.BuildComponents.Remove(b);
        if (bcLocInfo.BuildComponents.Count == 0) {
            BuildComponentLPLocationInfos.Remove(pos);
        }
    }

    // Lightning Strike 
    public static void TryAddBuildComponentLSProbability(BuildComponent b) {
        // Only components with a nonzero strike probability are listed. Removal uses the same
        // test, so add and remove stay paired as long as the probability does not change between
        // them.
        if (b.ItemBuildComponent.PSIBuildStatus.LightningStrikeProbablity != 0.0f) {
            BuildComponentsLSProbability.Add(b);
        }
    }

    public static void TryRemoveBuildComponentLSProbability(BuildComponent b) {
        if (b.ItemBuildComponent.PSIBuildStatus.LightningStrikeProbablity != 0.0f) {
            BuildComponentsLSProbability.Remove(b);
        }
    }

    /// <summary>
    /// Scratch list that lets the single-block overload reuse the list version.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksCheck = new List<TerrainBlock>();

    public static void RecheckComponentsInfluenced(TerrainBlock t) {
        terrainBlocksCheck.Clear();
        terrainBlocksCheck.Add(t);
        RecheckComponentsInfluenced(terrainBlocksCheck);
    }

    /// <summary>
    /// Rechecks run in the order protectors, antennas, weather-influenced components. Each pass
    /// rebuilds positionsCheck itself.
    /// </summary>
    public static void RecheckComponentsInfluenced(List<TerrainBlock> terrainBlocks) {
        RecheckLightingProtectorsInfluenced(terrainBlocks);
        RecheckRadioComponentsInfluenced(terrainBlocks);
        RecheckBuildComponentsWeatherInfluenced(terrainBlocks);
    }

    /// <summary>
    /// Scratch list of distinct columns, used by the weather add, remove and check methods.
    /// </summary>
    private static List<Vector2Int> points2DFound = new List<Vector2Int>();

    private static void RecheckLightingProtectorsInfluenced(List<TerrainBlock> terrainBlocks) {
        positionsCheck.Clear();

        foreach (TerrainBlock t in terrainBlocks) {
            Vector2Int tPos = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);
            if (!positionsCheck.Contains(tPos)) {
                positionsCheck.Add(tPos);
            }
        }

        foreach (Vector2Int pos in positionsCheck) {
            if (!BuildComponentLPLocationInfos.ContainsKey(pos)) {
                continue;
            }

            BuildComponentLocationInfo bcLocInfo = BuildComponentLPLocationInfos[pos];

            // Entries are cast to BuildComponentLightningProtector; this registry is filled only
            // by AddLightingProtector.
            foreach (BuildComponentLightningProtector b in bcLocInfo.BuildComponents) {
                bool isValidOld = b.IsValid;
                CheckLightingProtectorValid(b);

                if (isValidOld != b.IsValid) {
                    if (!b.IsValid) {
                        Log.Writeln("LightningProtector blocked!");
                        LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_lightningprotector_blocked", new string[0], new Color[0], new Color[] { MainManager.Constants.COLOR_LM_RED }), b);

                    } else {
                        Log.Writeln("LightningProtector unblocked!");
                    }
                }
                Log.Writeln(b.IsValid + " ");

                // Recreate BCY.
                PlayerBuildComponentController.TryReInitBuildComponent(b);
            }

        }
    }

    /// <summary>
    /// Uses the same upward walk as the antenna check, but over the protector's one block.
    /// ResetMaterial runs in both outcomes so the look follows the new state.
    /// </summary>
    public static void CheckLightingProtectorValid(BuildComponentLightningProtector b) {
        TerrainBlock tCheck = b.TerrainBlock;
        bool blocked = false;
        while (tCheck != null) {
            object o = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(tCheck);
            if (tCheck.IsActive || ((o != null) && (o is BuildComponent) && (o != b))) {
                blocked = true;
                break;
            }
            tCheck = tCheck.TerrainBlockTopBlock();
        }
        if (blocked) {
            b.IsValid = false;
            b.ResetMaterial();

        } else if (!blocked) {
            b.IsValid = true;
            b.ResetMaterial();
        }
    }

    public static void GetRandomValidLightingProtector() {
    }

    /// <summary>
    /// Single result list shared by every CheckProtectedByLightingProtector overload. The next call
    /// clears it, so callers must finish with or copy a result before asking again.
    /// </summary>
    private static List<BuildComponentLightningProtector> buildComponentsLPCheck = new List<BuildComponentLightningProtector>();

    /// <summary>
    /// Components without protector info get the shared list emptied and returned, which means not
    /// protected.
    /// </summary>
    public static List<BuildComponentLightningProtector> CheckProtectedByLightingProtector(BuildComponent b) {
        buildComponentsLPCheck.Clear();
        if (b.BCM.BCMLightingProtecorInfo == null) {
            return buildComponentsLPCheck;
        }
        Vector3 protectPos = b.BCM.BCMLightingProtecorInfo.Position;
        return CheckProtectedByLightingProtector(protectPos);
    }

    public static List<BuildComponentLightningProtector> CheckProtectedByLightingProtector(Creature c) {
        buildComponentsLPCheck.Clear();
        // Creatures are tested at their aim middle position.
        CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(c);
        Vector3 protectPos = csc.GetAimMiddlePosition();
        return CheckProtectedByLightingProtector(protectPos);
    }

    public static List<BuildComponentLightningProtector> CheckProtectedByLightingProtector(TerrainPlant t) {
        buildComponentsLPCheck.Clear();
        // Plants are tested at the top middle of their terrain block.
        Vector3 protectPos = TF.GetTerrainBlockGlobalTopMiddlePosition(t.TerrainBlock);
        return CheckProtectedByLightingProtector(protectPos);
    }

    public static List<BuildComponentLightningProtector> CheckProtectedByLightingProtector(TerrainTree t) {
        buildComponentsLPCheck.Clear();
        // Trees are tested at the top middle of their terrain block, the same as plants.
        Vector3 protectPos = TF.GetTerrainBlockGlobalTopMiddlePosition(t.TerrainBlock);
        return CheckProtectedByLightingProtector(protectPos);
    }

    /// <summary>
    /// A protector counts if it is valid, its protection point is not below the target, and its
    /// horizontal squared distance is under range squared. Example with point (0,10,0) and range 5:
    /// target (3,4,4) gives 9+16=25, which is not under 25, so it is excluded; target (3,4,3) gives
    /// 18 and is included. Since the count is tested after adding, the list holds at most five
    /// protectors.
    /// </summary>
    private static List<BuildComponentLightningProtector> CheckProtectedByLightingProtector(Vector3 position) {
        buildComponentsLPCheck.Clear();
        Vector3 protectPos = position;
        foreach (BuildComponentLightningProtector b in MainManager.BuildingManager.BuildComponentsLightningProtector) {
            if (b.ProtectionPoint.y < protectPos.y) {
                continue;
            }
            if (!b.IsValid) {
                continue;
            }
            Vector3 dif = b.ProtectionPoint - protectPos;
            // Height is dropped so the range is a vertical cylinder rather than a sphere.
            dif.y = 0.0f;
            float m = Vector3.SqrMagnitude(dif);
            if (m < b.ProtectionRange * b.ProtectionRange) {
                buildComponentsLPCheck.Add(b);
            }
            if (buildComponentsLPCheck.Count > 4) {
                break;
            }
        }
        return buildComponentsLPCheck;
    }

    /// <summary>
    /// Parallel to points2DFound in CheckWeatherInfluencedComponent: the same index means the same
    /// column, holding the highest affected block found there.
    /// </summary>
    private static List<Vector3Int> points3DFound = new List<Vector3Int>();

    /// <summary>
    /// Registers the component once per distinct column of TerrainBlocksAffected, unlike antennas,
    /// which register once per block.
    /// </summary>
    public static void AddWeatherInflucencedComponent(BuildComponent b) {
        points2DFound.Clear();
        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksAffected) {
            Vector2Int point2D = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);

            if (!points2DFound.Contains(point2D)) {
                points2DFound.Add(point2D);
            }
        }

        foreach (Vector2Int point2D in points2DFound) {
            BuildComponentLocationInfo bcLocInfo = null;
            if (BuildComponentWILocationInfos.ContainsKey(point2D)) {
                bcLocInfo = BuildComponentWILocationInfos[point2D];
            } else {
                bcLocInfo = new BuildComponentLocationInfo() { Position = point2D };
                BuildComponentWILocationInfos.Add(point2D, bcLocInfo);
            }

            bcLocInfo.BuildComponents.Add(b);
        }
        // While no scene is loaded the check is skipped. RecheckBuildComponentsWeatherInfluenced
        // also returns early then, so state is only evaluated once a scene exists.
        if (NTSettings.IS_SCENE_LOADED) {
            CheckWeatherInfluencedComponent(b);
        }
    }

    public static void RemoveWeatherInflucencedComponent(BuildComponent b) {
        points2DFound.Clear();
        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksAffected) {
            Vector2Int point2D = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);

            if (!points2DFound.Contains(point2D)) {
                points2DFound.Add(point2D);
            }
        }

        foreach (Vector2Int point2D in points2DFound) {
            if (!BuildComponentWILocationInfos.ContainsKey(point2D)) {
                return;
            }
            BuildComponentLocationInfo bcLocInfo = BuildComponentWILocationInfos[point2D];
            bcLocInfo.BuildComponents.Remove(b);
            if (bcLocInfo.BuildComponents.Count == 0) {
                BuildComponentWILocationInfos.Remove(point2D);
            }
        }
    }

    /// <summary>
    /// Recomputes roof state for every weather-influenced component in the changed columns. A
    /// component registered in several of those columns is checked once per column.
    /// </summary>
    private static void RecheckBuildComponentsWeatherInfluenced(List<TerrainBlock> terrainBlocks) {
        if (!NTSettings.IS_SCENE_LOADED) {
            return;
        }
        positionsCheck.Clear();

        foreach (TerrainBlock t in terrainBlocks) {
            Vector2Int tPos = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);
            if (!positionsCheck.Contains(tPos)) {
                positionsCheck.Add(tPos);
            }
        }

        foreach (Vector2Int pos in positionsCheck) {
            if (!BuildComponentWILocationInfos.ContainsKey(pos)) {
                continue;
            }

            BuildComponentLocationInfo bcLocInfo = BuildComponentWILocationInfos[pos];

            foreach (BuildComponent b in bcLocInfo.BuildComponents) {
                CheckWeatherInfluencedComponent(b);
            }
        }
    }

    /// <summary>
    /// For each column the component occupies, finds its highest affected block and walks upward
    /// from it with the same blocking test as the antenna check. Example: blocks (2,0,5), (2,1,5)
    /// and (4,0,5) give column (2,5) starting at y 1 and column (4,5) starting at y 0. If (2,5) is
    /// blocked but (4,5) is clear, the component is exposed. One clear column is enough, and the
    /// loop stops there.
    /// </summary>
    private static void CheckWeatherInfluencedComponent(BuildComponent b) {

        points2DFound.Clear();
        points3DFound.Clear();

        foreach (TerrainBlock t in b.TerrainBlockBuildResultInfo.TerrainBlocksAffected) {
            Vector2Int point2D = new Vector2Int(t.TerrainBlockIndex.x, t.TerrainBlockIndex.z);
            Vector3Int point3D = t.TerrainBlockIndex;

            if (!points2DFound.Contains(point2D)) {
                points2DFound.Add(point2D);
                points3DFound.Add(point3D);
            } else {
                // IndexOf on the 2D list finds the matching 3D entry because both lists are
                // appended in lockstep.
                int i = points2DFound.IndexOf(point2D);
                if (points3DFound[i].y < point3D.y) {
                    points3DFound[i] = point3D;
                }
            }
        }

        bool isExposedToWeather = false;

        foreach (Vector3Int point3D in points3DFound) {
            TerrainBlock tCheck = TF.GetTerrainBlockAtIndex(point3D);
            bool blocked = false;
            while (tCheck != null) {
                object o = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<object>(tCheck);
                if (tCheck.IsActive || ((o != null) && (o is BuildComponent) && (o != b))) {
                    blocked = true;
                    break;
                }
                tCheck = tCheck.TerrainBlockTopBlock();
            }
            if (!blocked) {
                isExposedToWeather = true;

                break;
            }
        }

        // Roof state is set first. Rain is then reapplied from the current weather, effects are
        // rechecked and any open view is reinitialised.
        b.BCM.BCMWeatherController.SetUnderRoof(!isExposedToWeather);

        b.BCM.BCMWeatherController.SetRaining(MainManager.WeatherManager.RainManager.IsRaining);
        BCMEffectTypeController.TryRecheckEffectOnBuildComponent(b);
        PlayerBuildComponentController.TryReInitBuildComponentOpen(b);
    }

    /// <summary>
    /// Pushes the rain state to every weather-influenced component. A component listed under
    /// several columns is updated once per column.
    /// </summary>
    public static void SetRaining(bool isRaining) {
        foreach (KeyValuePair<Vector2Int, BuildComponentLocationInfo> kvp in BuildComponentWILocationInfos) {
            foreach (BuildComponent b in kvp.Value.BuildComponents) {
                b.BCM.BCMWeatherController.SetRaining(isRaining);
                BCMEffectTypeController.TryRecheckEffectOnBuildComponent(b);
                PlayerBuildComponentController.TryReInitBuildComponentOpen(b);
            }
        }
    }

    /// <summary>
    /// Every live sprinkler visualizer made by CreateVizualizerSprinkler, destroyed in DestroyAll.
    /// </summary>
    public static List<VisualizerSprinkler> VizualizersSprikler = new List<VisualizerSprinkler>();

    public static VisualizerSprinkler CreateVizualizerSprinkler() {
        VisualizerSprinkler visSprinkler = Object.Instantiate(MainManager.VisualisationManager.PrefabVisualizerSprinkler).GetComponent<VisualizerSprinkler>();
        visSprinkler.transform.SetParent(MainManager.VisualisationManager.transform);
        VizualizersSprikler.Add(visSprinkler);
        return visSprinkler;
    }

    /// <summary>
    /// Unregisters before destroying, as with protector visualizers.
    /// </summary>
    public static void DestroyVizualizerSprinkler(VisualizerSprinkler vis) {
        VizualizersSprikler.Remove(vis);
        Object.DestroyImmediate(vis.gameObject);
    }

    /// <summary>
    /// Runs only on the server. It gathers start and finish updates from every sprinkler; one
    /// sprinkler can produce both in the same pass. Nothing is sent when there are none. The server
    /// applies each update locally with the same game time stamp it sends, so server and clients
    /// apply the same updates with the same time stamp.
    /// </summary>
    public static void UpdateSprinklersServer() {
        if (!NTSettings.IsServer()) {
            return;
        }
        ntsSprinklerUpdates.Clear();
        foreach (BuildComponentSprinkler b in MainManager.BuildingManager.BuildComponentsSprinkler) {
            if (b.IsToStartServer()) {
                ntsSprinklerUpdates.Add(b.NTCreateBuildComponentSprinklerUpdateStartServer());
            }
            if (b.IsToFinishServer()) {
                ntsSprinklerUpdates.Add(b.NTCreateBuildComponentSprinklerUpdateFinishServer());
            }
        }
        if (ntsSprinklerUpdates.Count == 0) {
            return;
        }
        NTS_BuildComponentSprinklerUpdates nts = new NTS_BuildComponentSprinklerUpdates();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        // ToArray copies the buffer, so the message is not affected when the list is cleared on
        // the next pass.
        nts.NTS_BuildComponentSprinklerUpdate = ntsSprinklerUpdates.ToArray();
        foreach (NTS_BuildComponentSprinklerUpdate nTS_BCSU in nts.NTS_BuildComponentSprinklerUpdate) {
            NTBuildComponentSprinklerUpdate(nTS_BCSU, nts.TimeStamp);
        }

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentSprinklerUpdateServer(nts);
    }

    /// <summary>
    /// Reused buffer of sprinkler updates for one server pass.
    /// </summary>
    private static List<NTS_BuildComponentSprinklerUpdate> ntsSprinklerUpdates = new List<NTS_BuildComponentSprinklerUpdate>();

    /// <summary>
    /// Client path: applies every update in a received batch with the batch's shared time stamp.
    /// </summary>
    public static void NTBuildComponentSprinklerUpdateClient(NTS_BuildComponentSprinklerUpdates nts) {
        foreach (NTS_BuildComponentSprinklerUpdate ntS_BCSU in nts.NTS_BuildComponentSprinklerUpdate) {
            NTBuildComponentSprinklerUpdate(ntS_BCSU, nts.TimeStamp);
        }
    }

    /// <summary>
    /// Resolves the sprinkler by its network identity. An identity that does not resolve to a
    /// sprinkler is ignored.
    /// </summary>
    private static void NTBuildComponentSprinklerUpdate(NTS_BuildComponentSprinklerUpdate nts, long timeStamp) {
        BuildComponentSprinkler bc = NTIdentityManager.GetObjectAs<BuildComponentSprinkler>(nts.NTIdentityIDBuildComponent);
        if (bc == null) {
            return;
        }
        bc.NTBuildComponentSprinklerUpdate(nts, timeStamp);
    }
}
