/*
 * Routes building pieces into per-item mesh chunk collections and runs bulk operations over all of
 * them. Nine dictionaries each map an ItemBuildComponent to one chunk total for a category:
 * foundation, wall, door frame, window frame, roof, power cable, fence, battlement or stair.
 * AddBuildComponent and RemoveBuildComponent pick the dictionary from the component's exact
 * runtime type, and only adding creates a missing entry. The coroutines DestroyAll,
 * RecreateAllMeshes and ReCreateAllPreMeshes walk every dictionary one category at a time, and
 * RecreateAllMeshes sets the static counters that LoadCheck uses to report loading progress. The
 * material methods set or reset materials for one item inside one terrain chunk, both on chunk
 * totals and on separately tracked fence doors, chimneys, doors and windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity component whose runtime state is the nine dictionaries below, which start empty for each
/// instance, plus the static progress counters shared by all instances.
/// </summary>
public class BuildMeshManager : MonoBehaviour {

    [SerializeField]
    public Transform Parent;

    /// <summary>
    /// Plane descriptions assigned in the Inspector. Init dereferences every MeshPlanesInfo-typed
    /// field from here down to MeshPlanesInfoBattlements00, so each one must be assigned or Init
    /// throws a NullReferenceException.
    /// </summary>
    [SerializeField]
    public MeshPlanesInfo MeshPlanesInfoFoundation; 
    [SerializeField]
    public MeshPlanesInfoWall MeshPlanesInfoWall;            
    [SerializeField]
    public MeshPlanesInfoWall MeshPlanesInfoWallT;       
    [SerializeField]
    public MeshPlanesInfoWall MeshPlanesInfoDoorFrame;             
    [SerializeField]
    public MeshPlanesInfoWindowFrame MeshPlanesInfoWindowFrame;
    [SerializeField]
    public MeshPlanesInfoWindowFrame MeshPlanesInfoWindowFrameT;     
    [SerializeField]
    public MeshPlanesInfoWindowFrame MeshPlanesInfoWallSlotFrame;         
    [SerializeField]
    public MeshPlanesInfoWindowFrame MeshPlanesInfoWallSlotFrameT;
    [SerializeField]
    public MeshPlanesInfoConstructionInner MeshPlanesInfoConstructionInner; 
    [SerializeField]
    public MeshPlanesInfoRoofBase MeshPlanesInfoRoofBase00;       
    [SerializeField]
    public MeshPlanesInfoRoofSide MeshPlanesInfoRoofSide00;        
    [SerializeField]
    public MeshPlanesInfoRoofOver MeshPlanesInfoRoofOver00;
    [SerializeField]
    public MeshPlanesInfoPowerCable MeshPlanesInfoPowerCable00;

    [SerializeField]
    public MeshPlanesInfoPowerCable MeshPlanesInfoPowerCableVis00; 
    [SerializeField]
    public MeshPlanesInfoPowerCable MeshPlanesInfoPowerCableVis01;

    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoFence00;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoStoneFence00;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoBarbedWireFence00;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoBarbedWireFence00_Wire;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoBarbedWireFence00_Total;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoMetalFence00;
    [SerializeField]
    public MeshPlanesInfoFence MeshPlanesInfoBattlementColliderFence;
    [SerializeField]
    public MeshPlanesInfoBattlement MeshPlanesInfoBattlements00;

    /// <summary>
    /// Stair meshes assigned in the Inspector; unlike the plane descriptions above, Init does not
    /// touch them and no method in this class reads them.
    /// </summary>
    [SerializeField]
    public Mesh MeshStairStraight00Free;
    [SerializeField]
    public Mesh MeshStairStraight00FreeT;
    [SerializeField]
    public Mesh MeshStairStraight00Full;
    [SerializeField]
    public Mesh MeshStairStraight00FullT;
    [SerializeField]
    public Mesh MeshStairRight00Full;
    [SerializeField]
    public Mesh MeshStairRight00FullT;
    [SerializeField]
    public Mesh MeshStairLeft00Full;
    [SerializeField]
    public Mesh MeshStairLeft00FullT;





    /// <summary>
    /// One chunk total per item for each category. An item's key appears in a dictionary the first
    /// time a component of that category and item is added. Keys are removed only all at once, by
    /// DestroyAll.
    /// </summary>
    public Dictionary<ItemBuildComponent, BuildComponentChunkFoundationTotal> BuildComponentChunksFoundationTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkFoundationTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkWallTotal> BuildComponentChunksWallTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkWallTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> BuildComponentChunksDoorFrameTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkDoorFrameTotal>(); 
    public Dictionary<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> BuildComponentChunksWindowFrameTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkWindowFrameTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkRoofTotal> BuildComponentChunksRoofTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkRoofTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkPowerCableTotal> BuildComponentChunksPowerCableTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkPowerCableTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkFenceTotal> BuildComponentChunksFenceTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkFenceTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkBattlementTotal> BuildComponentChunksBattlementTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkBattlementTotal>();
    public Dictionary<ItemBuildComponent, BuildComponentChunkStairTotal> BuildComponentChunksStairTotal = new Dictionary<ItemBuildComponent, BuildComponentChunkStairTotal>();



    /// <summary>
    /// Calls Init on each plane description in declaration order. It leaves the stair meshes and
    /// the dictionaries as they are, so calling it again only re-runs those Init methods.
    /// </summary>
    public void Init() {
        this.MeshPlanesInfoFoundation.Init();
        this.MeshPlanesInfoWall.Init();
        this.MeshPlanesInfoWallT.Init();
        this.MeshPlanesInfoDoorFrame.Init();
        this.MeshPlanesInfoWindowFrame.Init();
        this.MeshPlanesInfoWindowFrameT.Init();
        this.MeshPlanesInfoWallSlotFrame.Init();
        this.MeshPlanesInfoWallSlotFrameT.Init();
        this.MeshPlanesInfoConstructionInner.Init();
        this.MeshPlanesInfoRoofBase00.Init();
        this.MeshPlanesInfoRoofSide00.Init();
        this.MeshPlanesInfoRoofOver00.Init();
        this.MeshPlanesInfoPowerCable00.Init();

        this.MeshPlanesInfoPowerCableVis00.Init();
        this.MeshPlanesInfoPowerCableVis01.Init();

        this.MeshPlanesInfoFence00.Init();
        this.MeshPlanesInfoStoneFence00.Init();
        this.MeshPlanesInfoBarbedWireFence00.Init();
        this.MeshPlanesInfoBarbedWireFence00_Wire.Init();
        this.MeshPlanesInfoBarbedWireFence00_Total.Init();

        this.MeshPlanesInfoMetalFence00.Init();
        this.MeshPlanesInfoBattlementColliderFence.Init();

        this.MeshPlanesInfoBattlements00.Init();
    }

    public void CreateMaterials() {

    }

    #region AddRemove

    /// <summary>
    /// Coroutine that tears down every chunk total, waiting one frame after each of the nine
    /// categories so the work is spread over frames. The dictionaries are cleared only after all
    /// nine passes, so in the frames between, lookups still find chunk totals whose DestroyAll has
    /// already run. Entries added while the coroutine is running are also removed by the final
    /// clear.
    /// </summary>
    public IEnumerator DestroyAll() {
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFoundationTotal> entry in this.BuildComponentChunksFoundationTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWallTotal> entry in this.BuildComponentChunksWallTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> entry in this.BuildComponentChunksDoorFrameTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> entry in this.BuildComponentChunksWindowFrameTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkRoofTotal> entry in this.BuildComponentChunksRoofTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFenceTotal> entry in this.BuildComponentChunksFenceTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkBattlementTotal> entry in this.BuildComponentChunksBattlementTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkPowerCableTotal> entry in this.BuildComponentChunksPowerCableTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkStairTotal> entry in this.BuildComponentChunksStairTotal) {
            entry.Value.DestroyAll();
        }
        yield return null;


        // Clearing happens after the last yield. Afterwards, the next AddBuildComponent for any
        // item creates a new chunk total.
        this.BuildComponentChunksFoundationTotal.Clear();
        this.BuildComponentChunksWallTotal.Clear();
        this.BuildComponentChunksDoorFrameTotal.Clear();
        this.BuildComponentChunksWindowFrameTotal.Clear();
        this.BuildComponentChunksRoofTotal.Clear();
        this.BuildComponentChunksFenceTotal.Clear();
        this.BuildComponentChunksBattlementTotal.Clear();
        this.BuildComponentChunksPowerCableTotal.Clear();
        this.BuildComponentChunksStairTotal.Clear();
    }


    /// <summary>
    /// Finds or creates the chunk total for the component's category and item, then gives it the
    /// component together with Parent. Only the eighteen exact types tested in the lookup are
    /// accepted; for any other type the lookup returns null.
    /// </summary>
    public void AddBuildComponent(object buildComponent) {
        BuildComponentChunkTotal buildComponentChunkTotal = this.GetRightBuildComponentChunkTotal(buildComponent, true);
        buildComponentChunkTotal.AddBuildComponent(buildComponent, this.Parent);
    }
    /// <summary>
    /// Looks up without creating. The component's category and item must already have a chunk
    /// total, which holds once a matching AddBuildComponent has run and DestroyAll has not cleared
    /// it since.
    /// </summary>
    public void RemoveBuildComponent(object buildComponent) {
        BuildComponentChunkTotal buildComponentChunkTotal = this.GetRightBuildComponentChunkTotal(buildComponent, false);
        buildComponentChunkTotal.RemoveBuildComponent(buildComponent);
    }

    /// <summary>
    /// Finds the chunk total by item alone and rebuilds it for the given terrain chunk. It passes
    /// false as RecreateMesh's second argument, where RecreateMeshPreFromBuildStructureManager
    /// passes true; both return nothing and share the same item-only lookup.
    /// </summary>
    public void RecreateMeshFromBuildStructureManager(ItemBuildComponent itemBuildComponent, TerrainChunk3Y terrainChunk3Y) {
        BuildComponentChunkTotal buildComponentChunkTotal = this.GetRightBuildComponentChunkTotal(itemBuildComponent);
        buildComponentChunkTotal.RecreateMesh(terrainChunk3Y, false);
    }

    public void RecreateMeshPreFromBuildStructureManager(ItemBuildComponent itemBuildComponent, TerrainChunk3Y terrainChunk3Y) {
        BuildComponentChunkTotal buildComponentChunkTotal = this.GetRightBuildComponentChunkTotal(itemBuildComponent);
        buildComponentChunkTotal.RecreateMesh(terrainChunk3Y, true);
    }

    /// <summary>
    /// Searches the dictionaries in a fixed order and returns the first match. If an item were
    /// registered in more than one category, the earlier category wins: an item in both the wall
    /// and fence dictionaries resolves to its wall chunk total. Returns null when no dictionary
    /// holds the item, and never creates an entry.
    /// </summary>
    private BuildComponentChunkTotal GetRightBuildComponentChunkTotal(ItemBuildComponent itemBuildComponent) {
        if (this.BuildComponentChunksFoundationTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksFoundationTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksWallTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksWallTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksDoorFrameTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksDoorFrameTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksWindowFrameTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksWindowFrameTotal[itemBuildComponent];
        }  
        if (this.BuildComponentChunksRoofTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksRoofTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksPowerCableTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksPowerCableTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksFenceTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksFenceTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksBattlementTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksBattlementTotal[itemBuildComponent];
        }
        if (this.BuildComponentChunksStairTotal.ContainsKey(itemBuildComponent)) {
            return this.BuildComponentChunksStairTotal[itemBuildComponent];
        }
        return null;
    }
    /// <summary>
    /// Chooses the category by exact runtime type using GetType() ==, so each built type and its
    /// Pre counterpart share one dictionary. A subclass of a listed type does not match and falls
    /// through to null. isInit is passed on and decides whether a missing entry is created.
    /// </summary>
    private BuildComponentChunkTotal GetRightBuildComponentChunkTotal(object buildComponent, bool isInit) {
        // The cast comes before any type test, so an argument that is not a BuildComponentBase
        // throws InvalidCastException instead of returning null, and a null argument fails on the
        // ItemBuildComponent access.
        ItemBuildComponent itemBuildComponent = ((BuildComponentBase)buildComponent).ItemBuildComponent;
        if (buildComponent.GetType() == typeof(BuildComponentFoundation) || buildComponent.GetType() == typeof(BuildComponentPreFoundation)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkFoundationTotal>(this.BuildComponentChunksFoundationTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentWall) || buildComponent.GetType() == typeof(BuildComponentPreWall)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkWallTotal>(this.BuildComponentChunksWallTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentDoorFrame) || buildComponent.GetType() == typeof(BuildComponentPreDoorFrame)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkDoorFrameTotal>(this.BuildComponentChunksDoorFrameTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentWindowFrame) || buildComponent.GetType() == typeof(BuildComponentPreWindowFrame)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkWindowFrameTotal>(this.BuildComponentChunksWindowFrameTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentRoof) || buildComponent.GetType() == typeof(BuildComponentPreRoof)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkRoofTotal>(this.BuildComponentChunksRoofTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentPowerCable) || buildComponent.GetType() == typeof(BuildComponentPrePowerCable)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkPowerCableTotal>(this.BuildComponentChunksPowerCableTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentFence) || buildComponent.GetType() == typeof(BuildComponentPreFence)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkFenceTotal>(this.BuildComponentChunksFenceTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentBattlement) || buildComponent.GetType() == typeof(BuildComponentPreBattlement)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkBattlementTotal>(this.BuildComponentChunksBattlementTotal, itemBuildComponent, isInit);
        }
        if (buildComponent.GetType() == typeof(BuildComponentStair) || buildComponent.GetType() == typeof(BuildComponentPreStair)) {
            return this.GetBuildComponentChunkTotalToAdd<BuildComponentChunkStairTotal>(this.BuildComponentChunksStairTotal, itemBuildComponent, isInit);
        }
        return null;
    }
    /// <summary>
    /// Returns the item's existing chunk total. When none exists and isInit is true, it creates the
    /// concrete chunk-total type matching T, stamps it with the item and stores it, so later
    /// lookups return that same instance. When isInit is false, a missing entry gives null.
    /// </summary>
    private BuildComponentChunkTotal GetBuildComponentChunkTotalToAdd<T>(Dictionary<ItemBuildComponent, T> dict, ItemBuildComponent itemBuildComponent, bool isInit) where T : BuildComponentChunkTotal {
        BuildComponentChunkTotal toReturn = null;
        if (dict.ContainsKey(itemBuildComponent)) {
            toReturn = (BuildComponentChunkTotal)dict[itemBuildComponent];
        }

        if (!isInit) {
            return toReturn;
        }

        // T is compared with each of the nine concrete types. Every caller in this class passes
        // one of them, so exactly one branch assigns toReturn before its ItemBuildComponent is
        // set.
        if (toReturn == null) {
            toReturn = null;
            if (typeof(T) == typeof(BuildComponentChunkFoundationTotal)) {
                toReturn = new BuildComponentChunkFoundationTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkWallTotal)) {
                toReturn = new BuildComponentChunkWallTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkDoorFrameTotal)) {
                toReturn = new BuildComponentChunkDoorFrameTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkWindowFrameTotal)) {
                toReturn = new BuildComponentChunkWindowFrameTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkRoofTotal)) {
                toReturn = new BuildComponentChunkRoofTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkPowerCableTotal)) {
                toReturn = new BuildComponentChunkPowerCableTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkFenceTotal)) {
                toReturn = new BuildComponentChunkFenceTotal();
            }
            if (typeof(T) == typeof(BuildComponentChunkBattlementTotal)) {
                toReturn = new BuildComponentChunkBattlementTotal();
            }
            if(typeof(T) == typeof(BuildComponentChunkStairTotal)) {
                toReturn = new BuildComponentChunkStairTotal();
            }
            toReturn.ItemBuildComponent = itemBuildComponent;
            // The round trip through object turns the base-typed reference back into T for the
            // typed dictionary. The instance was created from the branch that matched T, so the
            // cast succeeds.
            dict.Add(itemBuildComponent, (T)(object)toReturn);
        }

        return toReturn;
    }


    #endregion

    #region ChangeTransparencyMode

    /// <summary>
    /// Forwards ResetTransparenMode to every chunk total in all nine dictionaries, all within this
    /// one call, with no frame waits.
    /// </summary>
    public void ResetTransparenMode() {
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFoundationTotal> entry in this.BuildComponentChunksFoundationTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWallTotal> entry in this.BuildComponentChunksWallTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> entry in this.BuildComponentChunksDoorFrameTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> entry in this.BuildComponentChunksWindowFrameTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkRoofTotal> entry in this.BuildComponentChunksRoofTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFenceTotal> entry in this.BuildComponentChunksFenceTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkBattlementTotal> entry in this.BuildComponentChunksBattlementTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkPowerCableTotal> entry in this.BuildComponentChunksPowerCableTotal) {
            entry.Value.ResetTransparenMode();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkStairTotal> entry in this.BuildComponentChunksStairTotal) {
            entry.Value.ResetTransparenMode();
        }
    }


    #endregion

    #region RecreateAll
    /// <summary>
    /// Static progress state shared by all instances. currentComponents counts LoadCheck calls
    /// since the last reset, maxComponents is the total set by RecreateAllMeshes, and PERCENT is
    /// the last whole percentage shown.
    /// </summary>
    private static int currentComponents = 0;
    private static int maxComponents = 0;
    private static int PERCENT = 0;
    /// <summary>
    /// Adds one to the counter and refreshes the loading screen only when the whole-number
    /// percentage rises, returning true in that case. With maxComponents 250, calls 1 and 2 give
    /// 0.4 and 0.8, which truncate to 0 and leave PERCENT at 0. Call 3 gives 1.2, truncated to 1,
    /// so the text updates and the method returns true. maxComponents is set only in
    /// RecreateAllMeshes.
    /// </summary>
    public static bool LoadCheck() {
        currentComponents++;
        // Fraction of the total reached so far. The loading panel receives this fraction, while
        // the whole percentage below only decides whether an update happens.
        float percent = ((float)currentComponents / (float)maxComponents);
        // The cast truncates toward zero, so 99.9 counts as 99.
        int newPerc = (int)(percent * 100.0f);
        if (newPerc > PERCENT) {
            PERCENT = newPerc;
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt(("Create BuildMeshChunks [" + currentComponents + "/" + maxComponents + "]"), percent);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Coroutine that rebuilds every chunk total's meshes one category at a time while reporting
    /// progress. It first sums GetCount over all chunk totals into maxComponents, resets the
    /// counters, shows 0 of that total and waits one frame. It then yields each chunk total's own
    /// RecreateAllMeshes enumerator, which Unity runs as a nested coroutine to the end before the
    /// loop goes on, so items are processed one after another.
    /// </summary>
    public IEnumerator RecreateAllMeshes() {
        // Reset before counting so that a percentage left over from an earlier run does not block
        // LoadCheck updates in this run.
        PERCENT = 0;
        maxComponents = 0;
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFoundationTotal> entry in this.BuildComponentChunksFoundationTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWallTotal> entry in this.BuildComponentChunksWallTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> entry in this.BuildComponentChunksDoorFrameTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> entry in this.BuildComponentChunksWindowFrameTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkRoofTotal> entry in this.BuildComponentChunksRoofTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFenceTotal> entry in this.BuildComponentChunksFenceTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkBattlementTotal> entry in this.BuildComponentChunksBattlementTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkPowerCableTotal> entry in this.BuildComponentChunksPowerCableTotal) {
            maxComponents += entry.Value.GetCount();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkStairTotal> entry in this.BuildComponentChunksStairTotal) {
            maxComponents += entry.Value.GetCount();
        }

        // Reset only after the total is known. From here, LoadCheck calls move currentComponents
        // toward maxComponents.
        currentComponents = 0;
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt(("Create BuildMeshChunks [" + currentComponents + "/" + maxComponents + "]"), 0.0f);
        yield return null;

        // Category order here matches DestroyAll, with fence, battlement and power cable in that
        // order, not the order used by the item-only lookup.
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFoundationTotal> entry in this.BuildComponentChunksFoundationTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWallTotal> entry in this.BuildComponentChunksWallTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> entry in this.BuildComponentChunksDoorFrameTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> entry in this.BuildComponentChunksWindowFrameTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkRoofTotal> entry in this.BuildComponentChunksRoofTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFenceTotal> entry in this.BuildComponentChunksFenceTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkBattlementTotal> entry in this.BuildComponentChunksBattlementTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkPowerCableTotal> entry in this.BuildComponentChunksPowerCableTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkStairTotal> entry in this.BuildComponentChunksStairTotal) {
            yield return entry.Value.RecreateAllMeshes();
        }
        // Waits one more frame after the last category before the coroutine ends.
        yield return null;

        yield break;
    }
    /// <summary>
    /// Same nested-coroutine walk as RecreateAllMeshes, but it calls RecreateAllMeshesPre and has
    /// no counting, no progress text and no plain frame waits of its own.
    /// </summary>
    public IEnumerator ReCreateAllPreMeshes() {
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFoundationTotal> entry in this.BuildComponentChunksFoundationTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWallTotal> entry in this.BuildComponentChunksWallTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkDoorFrameTotal> entry in this.BuildComponentChunksDoorFrameTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkWindowFrameTotal> entry in this.BuildComponentChunksWindowFrameTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkRoofTotal> entry in this.BuildComponentChunksRoofTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkFenceTotal> entry in this.BuildComponentChunksFenceTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkBattlementTotal> entry in this.BuildComponentChunksBattlementTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkPowerCableTotal> entry in this.BuildComponentChunksPowerCableTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        foreach (KeyValuePair<ItemBuildComponent, BuildComponentChunkStairTotal> entry in this.BuildComponentChunksStairTotal) {
            yield return entry.Value.RecreateAllMeshesPre();
        }
        yield break;
    }
    #endregion

    #region Material
    public void TrySetSharedMaterial() {
        
    }

    /// <summary>
    /// Applies matN and matT to the given item within one terrain chunk. Unlike the item-only
    /// lookup, it checks each chunk-total dictionary separately, so an item registered in several
    /// categories gets the materials in all of them. Separately placed fence doors, chimneys, doors
    /// and windows are then updated by scanning the building manager's lists for entries with the
    /// same item and terrain chunk.
    /// </summary>
    public void TrySetSharedMaterials(ItemBuildComponent item, TerrainChunk3Y terrainChunk, Material matN, Material matT) {
        if (this.BuildComponentChunksFoundationTotal.ContainsKey(item)) {
            this.BuildComponentChunksFoundationTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksWallTotal.ContainsKey(item)) {
            this.BuildComponentChunksWallTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksDoorFrameTotal.ContainsKey(item)) {
            this.BuildComponentChunksDoorFrameTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksWindowFrameTotal.ContainsKey(item)) {
            this.BuildComponentChunksWindowFrameTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksRoofTotal.ContainsKey(item)) {
            this.BuildComponentChunksRoofTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksStairTotal.ContainsKey(item)) {
            this.BuildComponentChunksStairTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksFenceTotal.ContainsKey(item)) {
            this.BuildComponentChunksFenceTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }
        if (this.BuildComponentChunksBattlementTotal.ContainsKey(item)) {
            this.BuildComponentChunksBattlementTotal[item].SetSharedMaterial(terrainChunk, matN, matT);
        }

        // The BuildWallManager lookup acts as a gate: the scan over all fence doors runs only when
        // the item is among its fence-door values.
        if (BuildWallManager.ItemBuildComponentsFenceDoor.ContainsValue(item)) {
            foreach (BuildComponentFenceDoor cEntry in MainManager.BuildingManager.BuildComponentsFenceDoor) {
                // Both item and terrain chunk must match, so instances of the same item in other
                // chunks keep their current materials.
                if (cEntry.ItemBuildComponent == item && cEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    cEntry.SetSharedMaterial(matN, matT);
                }
            }
        }

        if (BuildWallManager.ItemBuildComponentsChimneys.ContainsValue(item)) {
            foreach (BuildComponentChimney cEntry in MainManager.BuildingManager.BuildComponentsChimney) {
                if (cEntry.ItemBuildComponent == item && cEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    cEntry.SetSharedMaterial(matN, matT);
                }
            }
        }

        // Doors and windows are gated by the item being a key in the burned material sets, not by
        // an item collection as for fence doors and chimneys.
        if (BuildWallManager.MaterialSetsDoorBurned.ContainsKey(item)) {
            foreach (BuildComponentDoor dEntry in MainManager.BuildingManager.BuildComponentsDoor) {
                if (dEntry.ItemBuildComponent == item && dEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    // Doors receive only matN, through their transparency controller, while the
                    // other separately tracked pieces get both materials.
                    dEntry.BuildComponentTransparentConroller.ReInitNewMaterials(matN);
                }
            }
        }

        if (BuildWallManager.MaterialSetsWindowBurned.ContainsKey(item)) {
            foreach (BuildComponentWindow dEntry in MainManager.BuildingManager.BuildComponentsWindow) {
                if (dEntry.ItemBuildComponent == item && dEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    dEntry.SetSharedMaterial(matN, matT);
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of TrySetSharedMaterials that restores materials for the item in one terrain
    /// chunk. It uses the same category checks, gates and item-and-chunk filter, and doors again go
    /// through their transparency controller.
    /// </summary>
    public void TryResetMaterial(ItemBuildComponent item, TerrainChunk3Y terrainChunk) {
        if (this.BuildComponentChunksFoundationTotal.ContainsKey(item)) {
            this.BuildComponentChunksFoundationTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksWallTotal.ContainsKey(item)) {
            this.BuildComponentChunksWallTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksDoorFrameTotal.ContainsKey(item)) {
            this.BuildComponentChunksDoorFrameTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksWindowFrameTotal.ContainsKey(item)) {
            this.BuildComponentChunksWindowFrameTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksRoofTotal.ContainsKey(item)) {
            this.BuildComponentChunksRoofTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksStairTotal.ContainsKey(item)) {
            this.BuildComponentChunksStairTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksFenceTotal.ContainsKey(item)) {
            this.BuildComponentChunksFenceTotal[item].ResetMaterial(terrainChunk);
        }
        if (this.BuildComponentChunksBattlementTotal.ContainsKey(item)) {
            this.BuildComponentChunksBattlementTotal[item].ResetMaterial(terrainChunk);
        }
        // Chunk totals receive only the terrain chunk and do their own filtering, while individual
        // pieces are matched here and reset with no arguments.
        if (BuildWallManager.ItemBuildComponentsFenceDoor.ContainsValue(item)) {
            foreach (BuildComponentFenceDoor cEntry in MainManager.BuildingManager.BuildComponentsFenceDoor) {
                if (cEntry.ItemBuildComponent == item && cEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    cEntry.ResetMaterial();
                }
            }
        }
        if (BuildWallManager.ItemBuildComponentsChimneys.ContainsValue(item)) {
            foreach (BuildComponentChimney cEntry in MainManager.BuildingManager.BuildComponentsChimney) {
                if (cEntry.ItemBuildComponent == item && cEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    cEntry.ResetMaterial();
                }
            }
        }
        if (BuildWallManager.MaterialSetsDoorBurned.ContainsKey(item)) {
            foreach (BuildComponentDoor dEntry in MainManager.BuildingManager.BuildComponentsDoor) {
                if (dEntry.ItemBuildComponent == item && dEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    dEntry.BuildComponentTransparentConroller.ResetMaterial();
                }
            }
        }
        if (BuildWallManager.MaterialSetsWindowBurned.ContainsKey(item)) {
            foreach (BuildComponentWindow dEntry in MainManager.BuildingManager.BuildComponentsWindow) {
                if (dEntry.ItemBuildComponent == item && dEntry.TerrainBlock.TerrainChunk3Y == terrainChunk) {
                    dEntry.ResetMaterial();
                }
            }
        }
    }

    #endregion
}
