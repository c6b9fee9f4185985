/*
 * Routes placement and removal of build components to one BuildStructure instance by their exact
 * runtime type, then rechecks NPC expectations for the rooms queued during that update. The static
 * ROOMS_RECALCULATE list and TIMESTAMP are shared state. Each add or remove call clears the list,
 * sets the timestamp, dispatches, and finally runs RECALCULATE_ROOMS, so only rooms queued through
 * ADDROOM_RECALCULATE in between are processed. Query methods map a terrain block to its room zone
 * tile to answer room and connector questions, and zone mesh visibility follows two settings
 * flags.
 */
#region

using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

#endregion

public class BuildRoomManager : MonoBehaviour
{
    public enum STRUCTURE_TYPE
    {
        FOUNDATION = 0,
        WALL = 1,
        ROOF = 2
    }

    // INIT
    [SerializeField] public Color ColorVisWall;

    [SerializeField] public Color CoorVisWallConnector;

    [SerializeField] public Color CoorVisWallConnectorClosed;

    [SerializeField] public Color ColorVisRoomOutDoor;

    [SerializeField] public Color ColorVisRoomDefault;

    [SerializeField] public Color ColorVisRoomBedRoom;

    [SerializeField] public Color ColorVisRoomWorkShop;

    [SerializeField] public Color ColorVisRoomScienceLab;

    [SerializeField] public Color ColorVisRoomCommunityRoom;

    [SerializeField] public Color ColorVisRoomHospitalRoom;

    [SerializeField] public Color ColorVisRoomPrisonRoom;

    [SerializeField] public Color ColorVisRoomStairTop;

    [SerializeField] public MeshPlanesInfoZoneTile MeshPlanesInfoRoomZoneTile;

    [SerializeField] public Material MaterialRoomZone;

    [SerializeField] public Material MaterialRoomZoneHighLight;

    [SerializeField] public GameObject GOParent;

    /// <summary>
    /// Created at field initialization, so it exists before Init or Load run; every terrain-block
    /// lookup below goes through it.
    /// </summary>
    public BuildStructure BuildStructure = new BuildStructure();

    // INIT END

    // ROOM ZONE
    public bool IsRoomZoneMeshVisisble;

    public void Init()
    {
        MeshPlanesInfoRoomZoneTile.Init();
    }

    public void Load()
    {
        BuildStructure.Load();
    }

    public void ResetRoomZoneVisibility()
    {
        // Visible only when both flags are true; for example, rooms shown but the terrain info
        // menu closed gives false and hides the mesh.
        SetRoomZoneMeshVisible(Settings.IS_SHOW_ROOMS && Settings.IS_IN_TERRAIN_INFO_MENU);
    }

    private void SetRoomZoneMeshVisible(bool isVisible)
    {
        // Skips SetVisible when nothing changes; since the field starts false, a first call with
        // false does nothing.
        if (isVisible == IsRoomZoneMeshVisisble)
        {
            return;
        }

        IsRoomZoneMeshVisisble = isVisible;

        BuildStructure.SetVisible(IsRoomZoneMeshVisisble);
    }

    // ROOM ZONE END

    // ROOM RECALCULATION

    public static List<Room> ROOMS_RECALCULATE = new List<Room>();

    /// <summary>
    /// Static so code reached during an add or remove can read the current update's time without it
    /// being passed in.
    /// </summary>
    public static long TIMESTAMP;

    /// <summary>
    /// The Contains check keeps each room once, so a room queued three times is rechecked once.
    /// </summary>
    public static void ADDROOM_RECALCULATE(Room room)
    {
        if (!ROOMS_RECALCULATE.Contains(room))
        {
            ROOMS_RECALCULATE.Add(room);
        }
    }

    /// <summary>
    /// For beds, each slot's NPC gets a bed expectation and prison mood recheck; tables and notice
    /// boards instead trigger global rechecks. Those run once per matching component, so two queued
    /// rooms with one table each run the eating-room check twice.
    /// </summary>
    public static void RECALCULATE_ROOMS(long timeStamp)
    {
        foreach (Room room in ROOMS_RECALCULATE)
        {
            foreach (BuildComponent bc in room.LinkedBuildComponents)
            {
                if (bc is BuildComponentBed)
                {
                    BuildComponentBed bed = ((BuildComponentBed)bc);

                    foreach (BedNpcSlot slot in bed.BedSlots)
                    {
                        NpcExpectationManager.ReCheckNpcExpectationsBed(slot.ReferencedNpc, timeStamp);
                        AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingle(slot.ReferencedNpc, timeStamp);
                    }
                }
                else if (bc is BuildComponentTable)
                {
                    NpcExpectationManager.RecheckAllExpectationsEatingRoomFromBuildRoomManager(timeStamp);
                }
                else if (bc is BuildComponentNoticeBoard)
                {
                    NpcExpectationManager.RecheckAllExpectationsCommunityRoomFromBuildRoomManager(timeStamp);
                    NpcExpectationManager.RecheckAllExpectationsHospitalRoomFromBuildRoomManager(timeStamp);
                }
            }
        }
    }

    public void TryAddBuildComponent(BuildComponent buildComponent, long timeStamp)
    {
        // Clearing first limits the final pass to rooms queued during this call.
        ROOMS_RECALCULATE.Clear();

        BuildRoomManager.TIMESTAMP = timeStamp;

        // Exact type comparison rather than an is check: a subclass of any listed type matches
        // none of these branches and falls through to the furniture recalculation.
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWall))
        {
            // Only walls and connectors have separate add and remove calls; frames go to the
            // open-connector path, doors and windows to the closed one.
            BuildStructure.AddBuildComponentWall(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            BuildStructure.AddBuildComponentWallConnector(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            BuildStructure.AddBuildComponentWallConnector(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoor))
        {
            BuildStructure.AddBuildComponentWallConnectorClosed(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindow))
        {
            BuildStructure.AddBuildComponentWallConnectorClosed(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWallSlotComponent))
        {
        }
        else if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentChimney))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            BuildStructure.RecalculateBuildComponentStair(buildComponent, timeStamp);
        }
        else
        {
            // Catches every type not listed above, including subclasses of listed types.
            BuildStructure.RecalculateBuildComponentFurniture(buildComponent, timeStamp);
        }

        // Runs after dispatch with the same timestamp; a wall slot component dispatches nothing,
        // so only rooms queued by other code since the clear are processed.
        RECALCULATE_ROOMS(timeStamp);
    }

    /// <summary>
    /// Same flow as TryAddBuildComponent: clear the queue, set TIMESTAMP, dispatch, recheck.
    /// Foundation, roof, chimney, stair and furniture use the same recalculation calls as adding.
    /// </summary>
    public void TryRemoveBuildComponent(BuildComponent buildComponent, long timeStamp)
    {
        ROOMS_RECALCULATE.Clear();

        BuildRoomManager.TIMESTAMP = timeStamp;

        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWall))
        {
            BuildStructure.RemoveBuildComponentWall(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            BuildStructure.RemoveBuildComponentWallConnector(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            BuildStructure.RemoveBuildComponentWallConnector(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentDoor))
        {
            BuildStructure.RemoveBuildComponentWallConnectorClosed(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWindow))
        {
            BuildStructure.RemoveBuildComponentWallConnectorClosed(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentWallSlotComponent))
        {
        }
        else if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentChimney))
        {
            BuildStructure.RecalculateBuildComponentConstructionFloor(buildComponent, timeStamp);
        }
        else if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            BuildStructure.RecalculateBuildComponentStair(buildComponent, timeStamp);
        }
        else
        {
            BuildStructure.RecalculateBuildComponentFurniture(buildComponent, timeStamp);
        }

        RECALCULATE_ROOMS(timeStamp);
    }
    // ROOM RECALCULATION END


    public Room TryGetRoomAtTerrainBlock(TerrainBlock terrainBlock)
    {
        // Null means the block has no room zone tile, so no room is returned.
        RoomZoneTile roomZoneTile = BuildStructure.GetRoomZoneTileOfDict(terrainBlock);

        if (roomZoneTile != null)
        {
            return roomZoneTile.Room;
        }

        return null;
    }

    public bool CheckRoomClosedConnectorAtTerrainBlock(TerrainBlock terrainBlock)
    {
        RoomZoneTile roomZoneTile = BuildStructure.GetRoomZoneTileOfDict(terrainBlock);

        if (roomZoneTile == null)
        {
            return false;
        }

        // True only when the tile has a connector with a component attached; a tile whose
        // connector holds no component gives false.
        if (roomZoneTile.RoomConnector != null &&
            roomZoneTile.RoomConnector.BuildComponentConnector != null)
        {
            return true;
        }

        return false;
    }

    public bool IsRoomConnectorValidItemZone(TerrainBlock terrainBlock)
    {
        RoomZoneTile roomZoneTile = BuildStructure.GetRoomZoneTileOfDict(terrainBlock);

        if (roomZoneTile == null)
        {
            return false;
        }

        if (roomZoneTile.RoomConnector == null)
        {
            return false;
        }

        // Returns true when any linked room is indoor; a connector between outdoors and a bedroom
        // gives true, one linking only outdoor or null rooms gives false.
        List<BuildStructure.RoomConnectorEndInfo> linkedRooms =
            BuildStructure.GetAllLinkedRoomsFromRoomConnectorSL(roomZoneTile.RoomConnector, false);

        foreach (BuildStructure.RoomConnectorEndInfo linkedRoom in linkedRooms)
        {
            if (linkedRoom.Room == null)
            {
                continue;
            }

            if (!linkedRoom.Room.IsOutDoor)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the add and remove paths, this neither clears the room queue, sets TIMESTAMP nor runs
    /// RECALCULATE_ROOMS.
    /// </summary>
    public void RecalculateRoomOnBuildComponent(BuildComponent buildComponent, long timeStamp)
    {
        BuildStructure.RecalculateBuildComponentFurniture(buildComponent, timeStamp);
    }

    /// <summary>
    /// As a coroutine the destruction runs on the first step, then it yields once so a caller
    /// waiting on it resumes a frame later.
    /// </summary>
    public IEnumerator DestroyAll()
    {
        BuildStructure.DestroyAll();

        yield return null;
    }
}
