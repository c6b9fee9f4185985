/*
 * Static helpers for build components and power cables. They report whether a component counts as
 * destroyed or burned, and they find the power cable entries around a terrain block through a
 * generic neighbour search. They also classify the joint between two cable blocks and pick the
 * mid-piece shape and rotation from which of its four sides are connected. The neighbour search
 * takes a lookup delegate, so the same probing order serves live cables, through
 * BuildPowerManager, and pre cables, through the pre manager. The static collections are shared by
 * the whole partial class and keep their contents between calls.
 */
using System.Collections.Generic;
using System;

public static partial class BMF
{
    /// <summary>
    /// Pending-update lists for live and pre power cables. Being static, they hold one shared list
    /// per kind for the whole program.
    /// </summary>
    private static List<BuildComponentPowerCable> BuildComponentPowerCablesToUpdate = new List<BuildComponentPowerCable>();
    private static List<BuildComponentPrePowerCable> BuildComponentPrePowerCablesToUpdate = new List<BuildComponentPrePowerCable>();

    /// <summary>
    /// String keys in a set, so adding the same key twice keeps a single entry.
    /// </summary>
    private static HashSet<string> battlementCheckKeys = new HashSet<string>();
    private static List<object> objects = new List<object>();
    private static List<object> objects2 = new List<object>();
    /// <summary>
    /// Pending-update lists for walls, door frames and window frames, each with a separate list for
    /// its pre counterpart.
    /// </summary>
    private static List<BuildComponentWall> buildComponentWallsToUpdate = new List<BuildComponentWall>();
    private static List<BuildComponentDoorFrame> buildComponentDoorFramesToUpdate = new List<BuildComponentDoorFrame>();
    private static List<BuildComponentWindowFrame> buildComponentWindowFramesToUpdate = new List<BuildComponentWindowFrame>();
    private static List<BuildComponentPreWall> buildComponentWallsPreToUpdate = new List<BuildComponentPreWall>();
    private static List<BuildComponentPreDoorFrame> buildComponentDoorFramesPreToUpdate = new List<BuildComponentPreDoorFrame>();
    private static List<BuildComponentPreWindowFrame> buildComponentWindowFramesPreToUpdate = new List<BuildComponentPreWindowFrame>();

    /// <summary>
    /// Fence and fence-door lists, live and pre, kept apart so each kind can be handled on its own.
    /// </summary>
    private static List<BuildComponentFence> BuildComponentFencesToUpdate = new List<BuildComponentFence>();
    private static List<BuildComponentPreFence> BuildComponentPreFencesToUpdate = new List<BuildComponentPreFence>();
    private static List<BuildComponentFenceDoor> BuildComponentFenceDoorsToUpdate = new List<BuildComponentFenceDoor>();
    private static List<BuildComponentPreFenceDoor> BuildComponentPreFenceDoorsToUpdate = new List<BuildComponentPreFenceDoor>();

    /// <summary>
    /// A set of terrain blocks, so each block is held at most once however often it is added.
    /// </summary>
    private static HashSet<TerrainBlock> terrainBlocksHashSet = new HashSet<TerrainBlock>();

    /// <summary>
    /// Roof, chimney and foundation lists follow the same live-and-pre pairing as the lists above.
    /// </summary>
    private static List<BuildComponentRoof> BuildComponentRoofsToUpdate = new List<BuildComponentRoof>();
    private static List<BuildComponentPreRoof> BuildComponentPreRoofsToUpdate = new List<BuildComponentPreRoof>();

    private static List<BuildComponentChimney> BuildComponentChimneysToUpdate = new List<BuildComponentChimney>();
    private static List<BuildComponentPreChimney> BuildComponentPreChimneysToUpdate = new List<BuildComponentPreChimney>();

    private static List<BuildComponentFoundation> BuildComponentFoundationsToUpdate = new List<BuildComponentFoundation>();
    private static List<BuildComponentPreFoundation> BuildComponentPreFoundationsToUpdate = new List<BuildComponentPreFoundation>();

    /// <summary>
    /// Two separate terrain block lists, so filling one does not disturb the contents of the other.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksNpcJob = new List<TerrainBlock>();
    private static List<TerrainBlock> terrainBlocksWallSearch = new List<TerrainBlock>();

    /// <summary>
    /// Dispatches on the runtime type. The `as` casts make the compiler bind the BuildComponent and
    /// BuildComponentPre overloads, so their status controllers are checked. Any other subtype of
    /// BuildComponentBase is reported as not destroyed.
    /// </summary>
    public static bool IsBCDestroyed(BuildComponentBase b)
    {
        // The reference check runs first so Equals is never called on a null reference. The
        // Equals(null) check catches an object that compares equal to null even though the
        // reference is set.
        if (b == null || b.Equals(null))
        {
            return true;
        }

        if (b is BuildComponent)
        {
            return IsBCDestroyed(b as BuildComponent);
        }
        else if (b is BuildComponentPre)
        {
            return IsBCDestroyed(b as BuildComponentPre);
        }

        return false;
    }

    /// <summary>
    /// Short-circuit order matters: BuildComponentStatusController is read only after both null
    /// checks pass, so a null component returns true instead of throwing.
    /// </summary>
    public static bool IsBCDestroyed(BuildComponent b)
    {
        if (b == null
            || b.Equals(null)
            || b.BuildComponentStatusController.IsDestroyed)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same rule as the BuildComponent overload, but it reads the pre status controller.
    /// </summary>
    public static bool IsBCDestroyed(BuildComponentPre b)
    {
        if (b == null
            || b.Equals(null)
            || b.BuildComponentStatusControllerPre.IsDestroyed)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A destroyed or null component is never reported as burned. The leading check also keeps BCM
    /// from being read on a null component. Either state, already burned or still burning, counts
    /// as burned.
    /// </summary>
    public static bool IsBCBurned(BuildComponent b)
    {
        return
            !IsBCDestroyed(b)
            && (b.BCM.BCMBurnController.IsBurned() || b.BCM.BCMBurnController.IsBurning());
    }

    /// <summary>
    /// Finds the four live cables around a block by running the generic search with
    /// BuildPowerManager's lookup, then unwrapping each cable from its data record. A ref output is
    /// assigned only when data was found; otherwise it keeps the value the caller passed in, so
    /// callers should initialise all four.
    /// </summary>
    public static void GetRightBuildComponentsPowerCableInDirection(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, ref BuildComponentPowerCable tZP, ref BuildComponentPowerCable tXP, ref BuildComponentPowerCable tZM, ref BuildComponentPowerCable tXM)
    {
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataZP = null;
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataXP = null;
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataZM = null;
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataXM = null;

        // The search fills the four data records. They stay null where no lookup succeeded or
        // where the direction is not one the search handles.
        GetRightTerrainBlockPowerCableDataInDirection(BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry, terrainBlock, directionType, ref powerCableDataZP, ref powerCableDataXP, ref powerCableDataZM, ref powerCableDataXM);

        // Each slot is unwrapped on its own, so a missing neighbour on one side does not affect
        // the others.
        if (powerCableDataZP != null)
        {
            tZP = powerCableDataZP.BuildComponentPowerCable;
        }

        if (powerCableDataXP != null)
        {
            tXP = powerCableDataXP.BuildComponentPowerCable;
        }

        if (powerCableDataZM != null)
        {
            tZM = powerCableDataZM.BuildComponentPowerCable;
        }

        if (powerCableDataXM != null)
        {
            tXM = powerCableDataXM.BuildComponentPowerCable;
        }
    }

    /// <summary>
    /// Vertical counterpart of the method above, covering the up and down slots. Outputs are
    /// likewise left unchanged where no data is found.
    /// </summary>
    public static void GetRightBuildComponentsPowerCableInDirectionWallUp(TerrainBlock terrainBlock, bool isWallUp, ref BuildComponentPowerCable tYP, ref BuildComponentPowerCable tYM)
    {
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataYP = null;
        BuildPowerManager.TerrainBlockPowerCableData powerCableDataYM = null;

        GetRightTerrainBlockPowerCableDataInDirectionWallUp(BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry, terrainBlock, isWallUp, ref powerCableDataYP, ref powerCableDataYM);

        if (powerCableDataYP != null)
        {
            tYP = powerCableDataYP.BuildComponentPowerCable;
        }

        if (powerCableDataYM != null)
        {
            tYM = powerCableDataYM.BuildComponentPowerCable;
        }
    }

    /// <summary>
    /// Pre cables need no unwrapping, because the pre manager's lookup already returns the cable.
    /// This means the generic search writes straight into the caller's refs. Unlike the live
    /// version, a handled direction with no hit overwrites the ref with null instead of leaving it
    /// unchanged.
    /// </summary>
    public static void GetRightBuildComponentsPrePowerCableInDirection(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, ref BuildComponentPrePowerCable tZP, ref BuildComponentPrePowerCable tXP, ref BuildComponentPrePowerCable tZM, ref BuildComponentPrePowerCable tXM)
    {
        GetRightTerrainBlockPowerCableDataInDirection(MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock, terrainBlock, directionType, ref tZP, ref tXP, ref tZM, ref tXM);
    }

    /// <summary>
    /// Picks the connector style between blocks A and B for a cable facing myDirectionType. The
    /// case depends on whether A and B are the same block, or else whether they share the
    /// coordinate along the cable's axis: y for TOP, z for FRONT/BACK, x for RIGHT/LEFT. When the
    /// blocks differ, both must be non-null because their indices are read. Any other direction,
    /// such as BOTTOM, falls through to STRAIGHT_OPEN.
    /// </summary>
    public static BuildComponentPowerCable.PC_CONNECTOR_TYPE GetPCConnectorTpye(TerrainBlock terrainBlockA, TerrainBlock terrainBlockB, BuildingManager.DIRECTION_TYPE myDirectionType, BuildingManager.DIRECTION_TYPE sideDirectionType)
    {
        if (myDirectionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            // Same block gives a downward corner. Same height gives a straight joint, closed only
            // when A is active and B is not. Any height difference gives a short open joint.
            if (terrainBlockA == terrainBlockB)
            {
                return BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_OPEN;
            }
            else if (terrainBlockA.TerrainBlockIndex.y == terrainBlockB.TerrainBlockIndex.y)
            {
                return terrainBlockA.IsActive && !terrainBlockB.IsActive ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
            }
            else if (terrainBlockA.TerrainBlockIndex.y != terrainBlockB.TerrainBlockIndex.y)
            {
                return BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
            }
        }

        // Example: FRONT with A at z=3 and B at z=4 differs in z. With side RIGHT this returns
        // CORNERUP_OPEN; with side LEFT it returns SHORT_OPEN.
        if (myDirectionType == BuildingManager.DIRECTION_TYPE.FRONT || myDirectionType == BuildingManager.DIRECTION_TYPE.BACK)
        {
            // For the same block, sides FRONT, BACK and LEFT give a straight joint. RIGHT and
            // every other side direction give a downward corner.
            if (terrainBlockA == terrainBlockB)
            {
                if (sideDirectionType == BuildingManager.DIRECTION_TYPE.FRONT || sideDirectionType == BuildingManager.DIRECTION_TYPE.BACK || sideDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
                }
                else
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_OPEN;
                }
            }
            else if (terrainBlockA.TerrainBlockIndex.z == terrainBlockB.TerrainBlockIndex.z)
            {
                return BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
            }
            else if (terrainBlockA.TerrainBlockIndex.z != terrainBlockB.TerrainBlockIndex.z)
            {
                if (sideDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
                }
                else
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_OPEN;
                }
            }
        }

        // Mirrors the FRONT/BACK rules but compares the x index instead of z.
        if (myDirectionType == BuildingManager.DIRECTION_TYPE.RIGHT || myDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
        {
            if (terrainBlockA == terrainBlockB)
            {
                if (sideDirectionType == BuildingManager.DIRECTION_TYPE.FRONT || sideDirectionType == BuildingManager.DIRECTION_TYPE.BACK || sideDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
                }
                else
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_OPEN;
                }
            }
            else if (terrainBlockA.TerrainBlockIndex.x == terrainBlockB.TerrainBlockIndex.x)
            {
                return BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
            }
            else if (terrainBlockA.TerrainBlockIndex.x != terrainBlockB.TerrainBlockIndex.x)
            {
                if (sideDirectionType == BuildingManager.DIRECTION_TYPE.LEFT)
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
                }
                else
                {
                    return BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_OPEN;
                }
            }
        }

        return BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
    }

    /// <summary>
    /// Looks up the cable entries above and below a block. The probe span is uneven: with isWallUp,
    /// the upper probe goes two TopBlock steps up and the lower one BottomBlock step down, both
    /// queried as TOP. Otherwise the upper probe goes one step up and the lower probe two steps
    /// down, both queried as SPECIAL0. Both outputs are always assigned, even when the lookup
    /// returns null.
    /// </summary>
    public static void GetRightTerrainBlockPowerCableDataInDirectionWallUp<T>(Func<TerrainBlock, BuildingManager.DIRECTION_TYPE, T> func, TerrainBlock terrainBlock, bool isWallUp, ref T tYP, ref T tYM)
    {
        if (isWallUp)
        {
            tYP = func(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(terrainBlock)), BuildingManager.DIRECTION_TYPE.TOP);
            tYM = func(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
        }
        else
        {
            tYP = func(TF.TerrainBlockTopBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.SPECIAL0);
            tYM = func(TF.TerrainBlockBottomBlock(TF.TerrainBlockBottomBlock(terrainBlock)), BuildingManager.DIRECTION_TYPE.SPECIAL0);
        }
    }

    /// <summary>
    /// Fills four neighbour slots for a cable facing directionType. Each slot tries up to three
    /// probes and keeps the first non-null result: the adjacent block in the same orientation, then
    /// the diagonal block in the opposite-facing orientation, then the same block in a
    /// perpendicular orientation. The null checks only stop early for reference types, since a
    /// value-type T never compares equal to null. BOTTOM, SPECIAL0 and any other direction match no
    /// branch and leave all four refs untouched.
    /// </summary>
    public static void GetRightTerrainBlockPowerCableDataInDirection<T>(Func<TerrainBlock, BuildingManager.DIRECTION_TYPE, T> func, TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, ref T tZP, ref T tXP, ref T tZM, ref T tXM)
    {
        // Flat (TOP) cable: ZP, XP, ZM and XM come from the front, right, back and left
        // neighbours. For example, ZP asks FrontBlock as TOP, then TopFrontBlock as BACK, then the
        // block itself as FRONT.
        if (directionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            tZP = func(TF.TerrainBlockFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZP == null) tZP = func(TF.TerrainBlockTopFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tZP == null) tZP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.FRONT);

            tXP = func(TF.TerrainBlockRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tXP == null) tXP = func(TF.TerrainBlockTopRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tXP == null) tXP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.RIGHT);

            tZM = func(TF.TerrainBlockBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZM == null) tZM = func(TF.TerrainBlockTopBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tZM == null) tZM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BACK);

            tXM = func(TF.TerrainBlockLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tXM == null) tXM = func(TF.TerrainBlockTopLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tXM == null) tXM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.LEFT);
        }

        // For FRONT-facing cables, ZP and ZM are reused for the blocks above and below, and XP/XM
        // take the left and right neighbours, in that order.
        if (directionType == BuildingManager.DIRECTION_TYPE.FRONT)
        {
            tZP = func(TF.TerrainBlockTopBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tZP == null) tZP = func(TF.TerrainBlockTopFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BOTTOM);
            if (tZP == null) tZP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

            tZM = func(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tZM == null) tZM = func(TF.TerrainBlockBottomFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZM == null) tZM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BOTTOM);

            tXP = func(TF.TerrainBlockLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tXP == null) tXP = func(TF.TerrainBlockLeftFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tXP == null) tXP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.LEFT);

            tXM = func(TF.TerrainBlockRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tXM == null) tXM = func(TF.TerrainBlockRightFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tXM == null) tXM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.RIGHT);
        }

        // BACK swaps the horizontal sides relative to FRONT: XP takes the right neighbour and XM
        // the left.
        if (directionType == BuildingManager.DIRECTION_TYPE.BACK)
        {
            tZP = func(TF.TerrainBlockTopBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tZP == null) tZP = func(TF.TerrainBlockTopBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BOTTOM);
            if (tZP == null) tZP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

            tZM = func(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tZM == null) tZM = func(TF.TerrainBlockBottomBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZM == null) tZM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BOTTOM);

            tXP = func(TF.TerrainBlockRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tXP == null) tXP = func(TF.TerrainBlockRightBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tXP == null) tXP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.RIGHT);

            tXM = func(TF.TerrainBlockLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tXM == null) tXM = func(TF.TerrainBlockLeftBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tXM == null) tXM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.LEFT);
        }

        // RIGHT-facing cables take XP from the front neighbour and XM from the back one, with the
        // diagonal probes on the right-hand side.
        if (directionType == BuildingManager.DIRECTION_TYPE.RIGHT)
        {
            tZP = func(TF.TerrainBlockTopBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tZP == null) tZP = func(TF.TerrainBlockTopRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BOTTOM);
            if (tZP == null) tZP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

            tZM = func(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tZM == null) tZM = func(TF.TerrainBlockBottomRightBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZM == null) tZM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BOTTOM);

            tXP = func(TF.TerrainBlockFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tXP == null) tXP = func(TF.TerrainBlockRightFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tXP == null) tXP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.FRONT);

            tXM = func(TF.TerrainBlockBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.RIGHT);
            if (tXM == null) tXM = func(TF.TerrainBlockRightBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tXM == null) tXM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BACK);
        }

        // LEFT-facing cables take XP from the back neighbour and XM from the front, the mirror of
        // RIGHT.
        if (directionType == BuildingManager.DIRECTION_TYPE.LEFT)
        {
            tZP = func(TF.TerrainBlockTopBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tZP == null) tZP = func(TF.TerrainBlockTopLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BOTTOM);
            if (tZP == null) tZP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.TOP);

            tZM = func(TF.TerrainBlockBottomBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tZM == null) tZM = func(TF.TerrainBlockBottomLeftBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.TOP);
            if (tZM == null) tZM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BOTTOM);

            tXP = func(TF.TerrainBlockBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tXP == null) tXP = func(TF.TerrainBlockLeftBackBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.FRONT);
            if (tXP == null) tXP = func(terrainBlock, BuildingManager.DIRECTION_TYPE.BACK);

            tXM = func(TF.TerrainBlockFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.LEFT);
            if (tXM == null) tXM = func(TF.TerrainBlockLeftFrontBlock(terrainBlock), BuildingManager.DIRECTION_TYPE.BACK);
            if (tXM == null) tXM = func(terrainBlock, BuildingManager.DIRECTION_TYPE.FRONT);
        }
    }

    /// <summary>
    /// Despite the name, this returns the neighbour in the given direction, not always the block
    /// above. Each of the six directions maps to one TF neighbour call; SPECIAL0 or any other value
    /// gives null.
    /// </summary>
    public static TerrainBlock GetTerrainBlockTopOfDirectionType(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        if (directionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            return TF.TerrainBlockTopBlock(terrainBlock);
        }
        else if (directionType == BuildingManager.DIRECTION_TYPE.BOTTOM)
        {
            return TF.TerrainBlockBottomBlock(terrainBlock);
        }
        else if (directionType == BuildingManager.DIRECTION_TYPE.FRONT)
        {
            return TF.TerrainBlockFrontBlock(terrainBlock);
        }
        else if (directionType == BuildingManager.DIRECTION_TYPE.BACK)
        {
            return TF.TerrainBlockBackBlock(terrainBlock);
        }
        else if (directionType == BuildingManager.DIRECTION_TYPE.RIGHT)
        {
            return TF.TerrainBlockRightBlock(terrainBlock);
        }
        else if (directionType == BuildingManager.DIRECTION_TYPE.LEFT)
        {
            return TF.TerrainBlockLeftBlock(terrainBlock);
        }
        return null;
    }

    /// <summary>
    /// Sets the mid piece's shape and rotation from which of the four sides (F, R, B, L) connect.
    /// Every condition tests all four flags, so for each of the 16 combinations exactly one block
    /// runs. Fields that block does not assign keep their incoming values; connector fields are
    /// only written in the zero-side and one-side cases. isUp, isDown and isCon only matter when
    /// exactly one side is connected.
    /// </summary>
    public static void RecalculateMidConnector(ref PowerCableConnectorInfo PowerCableConnectorInfo, bool isF, bool isR, bool isB, bool isL, bool isUp, bool isDown, bool isCon)
    {
        // No side connected: a straight piece at 0 degrees, with the front and back connectors
        // closed short. The R and L connectors are left as passed in.
        if (!isF && !isB && !isR && !isL)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.STRAIGHT;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;

            PowerCableConnectorInfo.ConnectorTypeF = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED;
            PowerCableConnectorInfo.ConnectorTypeB = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED;
        }

        // One side connected: the shape comes from the vertical flags, and only the connector
        // opposite the connected side changes. That connector is closed when any vertical or isCon
        // flag is set, otherwise open. Example: only F with isDown gives WALL_DOWN at DEG_0 and
        // ConnectorTypeB SHORT_CLOSED.
        if (isF && !isR && !isB && !isL)
        {
            PowerCableConnectorInfo.MidType = GetConnectorTypeWallUpdown(isUp, isDown, isCon);
            PowerCableConnectorInfo.MidRotationType = (isUp || isDown || isCon) ? BuildComponentBase.ROATATION_TYPE.DEG_0 : BuildComponentBase.ROATATION_TYPE.DEG_0;

            PowerCableConnectorInfo.ConnectorTypeB = (isUp || isDown || isCon) ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
        }

        if (isR && !isB && !isL && !isF)
        {
            PowerCableConnectorInfo.MidType = GetConnectorTypeWallUpdown(isUp, isDown, isCon);
            PowerCableConnectorInfo.MidRotationType = (isUp || isDown || isCon) ? BuildComponentBase.ROATATION_TYPE.DEG_90 : BuildComponentBase.ROATATION_TYPE.DEG_90;

            PowerCableConnectorInfo.ConnectorTypeL = (isUp || isDown || isCon) ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
        }

        // A lone B side rotates to DEG_180 only when a vertical flag is set, and stays at DEG_0
        // otherwise.
        if (isB && !isL && !isF && !isR)
        {
            PowerCableConnectorInfo.MidType = GetConnectorTypeWallUpdown(isUp, isDown, isCon);
            PowerCableConnectorInfo.MidRotationType = (isUp || isDown || isCon) ? BuildComponentBase.ROATATION_TYPE.DEG_180 : BuildComponentBase.ROATATION_TYPE.DEG_0;

            PowerCableConnectorInfo.ConnectorTypeF = (isUp || isDown || isCon) ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
        }

        // Example: only L with isUp gives WALL_UP at DEG_270 and ConnectorTypeR SHORT_CLOSED. With
        // no vertical flags it gives STRAIGHT at DEG_90 and ConnectorTypeR SHORT_OPEN.
        if (isL && !isF && !isR && !isB)
        {
            PowerCableConnectorInfo.MidType = GetConnectorTypeWallUpdown(isUp, isDown, isCon);
            PowerCableConnectorInfo.MidRotationType = (isUp || isDown || isCon) ? BuildComponentBase.ROATATION_TYPE.DEG_270 : BuildComponentBase.ROATATION_TYPE.DEG_90;

            PowerCableConnectorInfo.ConnectorTypeR = (isUp || isDown || isCon) ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
        }

        // Opposite pairs make a straight piece: F+B at 0 degrees, R+L at 90.
        if (isF && isB && !isR && !isL)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.STRAIGHT;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
        }

        if (!isF && !isB && isR && isL)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.STRAIGHT;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
        }

        // Adjacent pairs make a corner, rotated in 90-degree steps going F+R, R+B, B+L, L+F.
        if (isF && isR && !isB && !isL)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.CORNER;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
        }

        if (isR && isB && !isL && !isF)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.CORNER;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
        }

        if (isB && isL && !isF && !isR)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.CORNER;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
        }

        if (isL && isF && !isR && !isB)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.CORNER;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_270;
        }

        // Three sides make a tri piece, rotated by the missing side: B missing gives 0, L gives
        // 90, F gives 180 and R gives 270.
        if (isL && isF && isR && !isB)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.TRI;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
        }

        if (isF && isR && isB && !isL)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.TRI;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_90;
        }

        if (isR && isB && isL && !isF)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.TRI;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_180;
        }

        if (isB && isL && isF && !isR)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.TRI;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_270;
        }

        // All four sides connected gives the ALL piece with no rotation.
        if (isB && isL && isF && isR)
        {
            PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.ALL;
            PowerCableConnectorInfo.MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0;
        }
    }

    /// <summary>
    /// Checks are in priority order: isCon wins over everything, so isCon with isUp still gives
    /// SINGLE. Then up-and-down together, then up alone, then down alone. With no flags set it
    /// returns STRAIGHT.
    /// </summary>
    private static BuildComponentPowerCable.PC_MID_TYPE GetConnectorTypeWallUpdown(bool isUp, bool isDown, bool isCon)
    {
        if (isCon)
        {
            return BuildComponentPowerCable.PC_MID_TYPE.SINGLE;
        }
        else if (isUp && isDown)
        {
            return BuildComponentPowerCable.PC_MID_TYPE.WALL_UPDOWN;
        }
        else if (isUp)
        {
            return BuildComponentPowerCable.PC_MID_TYPE.WALL_UP;
        }
        else if (isDown)
        {
            return BuildComponentPowerCable.PC_MID_TYPE.WALL_DOWN;
        }

        return BuildComponentPowerCable.PC_MID_TYPE.STRAIGHT;
    }
}
