/*
 * Tracks enclosed rooms over terrain blocks. Each placed wall creates or reuses reference-counted
 * room zone tiles around it, and flood fills over the non-wall tiles decide which areas are closed
 * off and become Room objects. Most public add and remove methods follow one sequence: clear the
 * recalculation worklist, update tiles, rooms and connectors, queue the affected rooms (including
 * those reached through connectors and three blocks below), then run RecalculateRoomInfos,
 * ReInitRoomUI and RebuildMeshes in that order. The tile searches share one queue buffer and the
 * IsMarkedSearch flag on tiles and connectors, which the searches reset when they finish. Tiles
 * are stored both in a global dictionary and in per-chunk dictionaries whose chunks own the
 * meshes, and changed chunks are rebuilt in one batch at the end of each operation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;

//This class is managing the rooms that are constructed (ruled by BuildRoomManager).
public class BuildStructure
{
    /// <summary>
    /// Next room ID. It is static, so IDs keep increasing across every BuildStructure instance and
    /// are never reset by this class; CreateRoom reads the current value and post-increments it,
    /// giving 0, then 1, then 2.
    /// </summary>
    public static int ROOM_ID = 0;

    /// <summary>
    /// Live rooms keyed by their ID. Rooms enter only through CreateRoom and leave through
    /// RemoveRoom or when merged into another room in MakeRemoveRoomAction.
    /// </summary>
    public Dictionary<int, Room> Rooms = new Dictionary<int, Room>();

    /// <summary>
    /// One connector per terrain block of a connector wall. MakeAddRoomConnectorAction uses
    /// Dictionary.Add, so a second connector on the same block throws.
    /// </summary>
    public Dictionary<TerrainBlock, RoomConnector> RoomConnectors = new Dictionary<TerrainBlock, RoomConnector>();

    /// <summary>
    /// Global block-to-tile lookup that mirrors the per-chunk dictionaries; TryAddRoomZoneTile and
    /// RemoveRoomZoneTile write to both so they stay in step.
    /// </summary>
    public Dictionary<TerrainBlock, RoomZoneTile> RoomZoneTilesDict = new Dictionary<TerrainBlock, RoomZoneTile>();
    
    /// <summary>
    /// Chunk containers created lazily by TryAddRoomZoneTile, each owning the mesh built from its
    /// tiles; chunks are not dropped when they empty, only by DestroyAll.
    /// </summary>
    public Dictionary<TerrainChunk3Y, RoomZoneTileChunk> RoomZoneTileChunksDict = new Dictionary<TerrainChunk3Y, RoomZoneTileChunk>();

    /// <summary>
    /// Chunks whose mesh must be rebuilt at the end of the current operation; filled by
    /// TryAddRommZoneTileChunkMeshToRecreate and drained by RebuildMeshes.
    /// </summary>
    public HashSet<TerrainChunk3Y> TerrainChunksToReCreate = new HashSet<TerrainChunk3Y>();
    
    /// <summary>
    /// Bottom blocks whose item containers need a decay recheck; filled and drained together with
    /// TerrainChunksToReCreate.
    /// </summary>
    public HashSet<TerrainBlock> TerrainBlocksToCheck = new HashSet<TerrainBlock>();

    /// <summary>
    /// State handed from MakeRemoveRoomActionPre to MakeRemoveRoomAction: isNull means an open
    /// neighbour was found or the freed tile itself vanished, and isNewRoom means every neighbour
    /// was a wall or missing.
    /// </summary>
    bool isNull;
    bool isNewRoom;
    List<Room> searchRooms = new List<Room>();

    /// <summary>
    /// Worklist for RecalculateRoomInfos; AddRoomToRecalculate checks Contains, so each room
    /// appears once and insertion order is kept.
    /// </summary>
    List<Room> roomInfosToRecaluclate = new List<Room>();
    /// <summary>
    /// Scratch sets for one group walk in RecalculateRoomInfos: rooms already visited and the
    /// distinct levels seen.
    /// </summary>
    HashSet<Room> roomsFound = new HashSet<Room>();
    HashSet<int> levelsFound = new HashSet<int>();
    
    /// <summary>
    /// Shared result buffer of GetAllLinkedRoomsFromRoomConnectorSL; each call clears it, so a
    /// caller must be done with the returned list before the next call.
    /// </summary>
    List<RoomConnectorEndInfo> RoomConnectorEndInfos = new List<RoomConnectorEndInfo>();

    public BuildStructure()
    {
    }

    /// <summary>
    /// Every chunk is told to destroy its own objects before the chunk map is cleared, since
    /// afterwards the map no longer reaches them.
    /// </summary>
    public void DestroyAll()
    {
        Rooms.Clear();
        RoomConnectors.Clear();
        RoomZoneTilesDict.Clear();

        foreach (var item in RoomZoneTileChunksDict)
        {
            item.Value.DestroyAll();
        }
        RoomZoneTileChunksDict.Clear();
    }
    
    public void Init()
    {
    }

    /// <summary>
    /// Rebuilds derived state after loading: every stored room is queued and recalculated with the
    /// game time, then every chunk mesh is created, and the rebuild queues are emptied because all
    /// meshes were just made.
    /// </summary>
    public void Load()
    {
        ClearRoomsToRecalcualte();

        foreach (var item in Rooms)
        {
            AddRoomToRecalculate(item.Value);
        }
        RecalculateRoomInfos(NTTimeManager.NTTimeGame);

        foreach (var item in RoomZoneTileChunksDict)
        {
            item.Value.CreateMesh();
        }
        ClearMeshesToReCreate();
    }

    void ReInitRoomUI()
    {
        int count = 0;
        int tileCount = 0;
        foreach (var item in Rooms)
        {
            count++;
            tileCount += item.Value.RoomZoneTiles.Count;
        }
    }

    void ClearMeshesToReCreate()
    {
        TerrainChunksToReCreate.Clear();
        TerrainBlocksToCheck.Clear();
    }

    /// <summary>
    /// Queues the tile's chunk for a mesh rebuild and the bottom block of its column for a decay
    /// recheck. It does nothing while build components are loading or for a null tile, and the
    /// HashSets hold each chunk and block once however many tiles point at them.
    /// </summary>
    public void TryAddRommZoneTileChunkMeshToRecreate(RoomZoneTile r)
    {
        if (NTSettings.IS_LOADING_BUILDCOMPONENTS)
            return;

        if (r == null)
            return;

        if (!TerrainChunksToReCreate.Contains(r.TerrainBlock.TerrainChunk3Y))
        {
            TerrainChunksToReCreate.Add(r.TerrainBlock.TerrainChunk3Y);
        }

        TerrainBlock tb = TF.TerrainBlockBottomBlock(r.TerrainBlock);
        if (!TerrainBlocksToCheck.Contains(tb))
        {
            TerrainBlocksToCheck.Add(tb);
        }
    }

    /// <summary>
    /// Drains both queues: rebuilds each queued chunk mesh, then asks any item container on each
    /// queued block to recheck decay with BuildRoomManager.TIMESTAMP. While loading it returns
    /// before touching the queues.
    /// </summary>
    void RebuildMeshes()
    {
        if (NTSettings.IS_LOADING_BUILDCOMPONENTS)
            return;

        foreach (var item in TerrainChunksToReCreate)
        {
            RoomZoneTileChunksDict[item].CreateMesh();
        }
        TerrainChunksToReCreate.Clear();

        foreach (var item in TerrainBlocksToCheck)
        {
            ItemContainer ic = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(item);
            if (ic != null)
            {
                ic.ReCheckDecayStatus(BuildRoomManager.TIMESTAMP);
            }
        }

        TerrainBlocksToCheck.Clear();
    }

    void ClearRoomsToRecalcualte()
    {
        roomInfosToRecaluclate.Clear();
    }

    /// <summary>
    /// Null rooms are ignored, so callers can pass the Room of a tile or end info that has none.
    /// </summary>
    void AddRoomToRecalculate(Room room)
    {
        if (room != null)
        {
            if (!roomInfosToRecaluclate.Contains(room))
            {
                roomInfosToRecaluclate.Add(room);
            }
        }
    }

    /// <summary>
    /// Runs four passes over the worklist. The first recalculates each room and grows the list:
    /// seed rooms pull in all LinkedRooms and floor-linked rooms, while rooms added during the pass
    /// pull in only LinkedRoomsNotClosed and floor-linked rooms, so spreading through closed links
    /// stops one step from the seeds. Two outdoor passes and a grouping pass follow.
    /// </summary>
    void RecalculateRoomInfos(long timeStamp)
    {
        // Number of seed rooms, fixed before the loop; the list grows while it is being iterated,
        // and entries past this count take the else branches.
        int count = roomInfosToRecaluclate.Count;

        //Iterate through rooms and find all connected rooms that needs recalculation aswell, also add rooms that are stair connected
        for (int i = 0; i < roomInfosToRecaluclate.Count; i++)
        {
            if (i < count)
            {
                roomInfosToRecaluclate[i].ReCalculateRoom(timeStamp);
            }
            else
            {
                roomInfosToRecaluclate[i].ReCalculateRoom(timeStamp);
            }

            if (i < count)
            {
                foreach (var item in roomInfosToRecaluclate[i].LinkedRooms)
                {
                    AddRoomToRecalculate(item);
                }

                foreach (var item in roomInfosToRecaluclate[i].MultiLinkedRoomsFloor)
                {
                    AddRoomToRecalculate(item);
                }
            }
            else
            {
                // Room reached from a seed: only links that are not closed are followed further.
                foreach (var item in roomInfosToRecaluclate[i].LinkedRoomsNotClosed)
                {
                    AddRoomToRecalculate(item);
                }

                foreach (var item in roomInfosToRecaluclate[i].MultiLinkedRoomsFloor)
                {
                    AddRoomToRecalculate(item);
                }
            }

        }

        //Calculate that specific rooms that are only reachable outside those are really outside too
        for (int i = 0; i < roomInfosToRecaluclate.Count; i++)
        {
            // These two passes run over the whole list after every room has been recalculated, the
            // multi-connected check for all rooms first, then the single check.
            roomInfosToRecaluclate[i].RecaluclateIsMultiConnectedOutDoorOnly();
        }

        for (int i = 0; i < roomInfosToRecaluclate.Count; i++)
        {
            roomInfosToRecaluclate[i].RecaluclateIsConnectedOutDoorOnly();
        }

        // i-- then i++ leaves i at 0, so every pass takes the first remaining room; the loop ends
        // because each pass removes that room and its whole floor-linked group. Example: list [A,
        // B, C] with A and C floor-linked; the first pass handles A and removes A and C, the
        // second handles B.
        for (int i = 0; i < roomInfosToRecaluclate.Count; i--, i++)
        {
            Room room = roomInfosToRecaluclate[i];

            Room.RoomTotalInfo roomTotalInfo;

            roomTotalInfo = new Room.RoomTotalInfo();
            // The four roof and floor flags start true and CreateTotalRoomInfo only ever clears
            // them, so a flag stays true only if it holds for every room in the group.
            roomTotalInfo.IsRoof = true;
            roomTotalInfo.IsRoofClosed = true;
            roomTotalInfo.IsFloor = true;
            roomTotalInfo.IsFloorClosed = true;
            roomsFound.Clear();
            levelsFound.Clear();

            CreateTotalRoomInfoStart(room, ref roomTotalInfo);

            // Example: a group of three rooms on levels 2, 2 and 3 gives TotalLevels 2 and
            // MultiLinkedRooms 3.
            roomTotalInfo.TotalLevels = levelsFound.Count;
            roomTotalInfo.MultiLinkedRooms = roomsFound.Count;
            foreach (var item in roomsFound)
            {
                // Every room in the group receives the same totals, and removing it from the
                // worklist stops the group from being processed again under another member.
                item.TotalRoomInfo = roomTotalInfo;
                roomInfosToRecaluclate.Remove(item);
            }

            // Reported once per group, with the room the group walk started from.
            BuildRoomManager.ADDROOM_RECALCULATE(room);
        }
    }

    /// <summary>
    /// Marks the start room as visited before recursing so the recursion cannot return to it.
    /// </summary>
    void CreateTotalRoomInfoStart(Room room, ref Room.RoomTotalInfo totalRoomInfo)
    {
        roomsFound.Add(room);
        CreateTotalRoomInfo(room, ref totalRoomInfo);
    }

    /// <summary>
    /// Adds this room to the group totals, then recurses depth-first into each floor-linked room
    /// not yet in roomsFound. Counts are summed, e.g. FloorsRequired 4 and 6 give 10; IsOutDoors
    /// and IsConnectedOutDoors turn true if any room has them; room types are merged through
    /// Room.TrySetRightRoomType. Recursion depth grows with the length of a floor-linked chain.
    /// </summary>
    void CreateTotalRoomInfo(Room room, ref Room.RoomTotalInfo totalRoomInfo)
    {
        if (!levelsFound.Contains(room.Level))
        {
            levelsFound.Add(room.Level);
        }
        if (totalRoomInfo.LinkedRooms == null)
            totalRoomInfo.LinkedRooms = new List<Room>();
        totalRoomInfo.LinkedRooms.Add(room);
        totalRoomInfo.TotalLinkedRooms += room.LinkedRooms.Count;
        // Closed links are counted as all links minus the not-closed ones, e.g. 5 linked and 2 not
        // closed add 3.
        totalRoomInfo.TotalLinkedRoomsClosed += room.LinkedRooms.Count - room.LinkedRoomsNotClosed.Count;
        totalRoomInfo.TotalFurniture += room.LinkedBuildComponents.Count;
        totalRoomInfo.TotalConnectors += room.RoomConnectors.Count;
        totalRoomInfo.TotalDoors += room.RoomConnectorsDoorCount;
        totalRoomInfo.TotalWindows += room.RoomConnectorsWindowsCount;
        totalRoomInfo.TotalWallComponents += room.RoomConnectorsWallComponentsCount;
        totalRoomInfo.TotalBeatuyValue += room.BeatyValue;
        totalRoomInfo.TotaleDemoralizeValue += room.DemoralizeValue;
        totalRoomInfo.RoomType = Room.TrySetRightRoomType(totalRoomInfo.RoomType, room.RoomType);

        totalRoomInfo.RoofsRequired += room.RoofsRequired;
        totalRoomInfo.RoofsClosed += room.RoofsClosed;
        totalRoomInfo.RoofsCurrent += room.RoofsCurrent;
        totalRoomInfo.FloorsRequired += room.FloorsRequired;
        totalRoomInfo.FloorsClosed += room.FloorsClosed;
        totalRoomInfo.FloorsCurrent += room.FloorsCurrent;
        totalRoomInfo.FloorsTotal += room.FloorsTotal;
        totalRoomInfo.FloorsUsed += room.FloorsUsed;

        if (room.IsOutDoor)
        {
            totalRoomInfo.IsOutDoors = true;
        }

        if (room.IsConnectorOutDoors)
        {
            totalRoomInfo.IsConnectedOutDoors = true;
        }

        if (!room.IsRoof)
            totalRoomInfo.IsRoof = false;
        if (!room.IsRoofClosed)
            totalRoomInfo.IsRoofClosed = false;

        if (!room.IsFloor)
            totalRoomInfo.IsFloor = false;

        if (!room.IsFloorClosed)
            totalRoomInfo.IsFloorClosed = false;


        foreach (Room r in room.MultiLinkedRoomsFloor)
        {
            if (roomsFound.Contains(r))
                continue;
            roomsFound.Add(r);

            CreateTotalRoomInfo(r, ref totalRoomInfo);
        }
    }

    /// <summary>
    /// For each block in the stair's connector list, queues the rooms of the tiles one above, two
    /// below and four above it; when such a tile is a wall, the rooms around it, including those
    /// behind connectors, are queued as well.
    /// </summary>
    public void RecalculateBuildComponentStair(BuildComponent buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        List<TerrainBlock> tbl = buildComponent.TerrainBlockBuildResultInfo.TerrainBlockStairConnector;
        foreach (TerrainBlock tb in tbl)
        {
            RoomZoneTile r = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(tb.TerrainBlockIndex + new Vector3Int(0, 1, 0)));
            if (r != null)
            {
                AddRoomToRecalculate(r.Room);

                if (r.IsWall())
                {
                    AddAllRoomsToReCaluclate(r.TerrainBlock);
                }
            }

            RoomZoneTile r2 = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(tb.TerrainBlockIndex + new Vector3Int(0, -2, 0)));
            if (r2 != null)
            {
                AddRoomToRecalculate(r2.Room);
                if (r2.IsWall())
                {
                    AddAllRoomsToReCaluclate(r2.TerrainBlock);
                }
            }

            RoomZoneTile r3 = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(tb.TerrainBlockIndex + new Vector3Int(0, 4, 0)));
            if (r3 != null)
            {
                AddRoomToRecalculate(r3.Room);
                if (r3.IsWall())
                {
                    AddAllRoomsToReCaluclate(r3.TerrainBlock);
                }
            }
        }

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// Same three vertical probes as the stair case, made around the component's single block.
    /// </summary>
    public void RecalculateBuildComponentConstructionFloor(BuildComponent buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();
        RoomZoneTile r = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(buildComponent.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 1, 0)));
        if (r != null)
        {
            AddRoomToRecalculate(r.Room);

            if (r.IsWall())
            {
                AddAllRoomsToReCaluclate(r.TerrainBlock);
            }
        }

        RoomZoneTile r2 = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(buildComponent.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -2, 0)));
        if (r2 != null)
        {
            AddRoomToRecalculate(r2.Room);

            if (r2.IsWall())
            {
                AddAllRoomsToReCaluclate(r2.TerrainBlock);
            }
        }

        RoomZoneTile r3 = GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(buildComponent.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 4, 0)));
        if (r3 != null)
        {
            AddRoomToRecalculate(r3.Room);
            if (r3.IsWall())
            {
                AddAllRoomsToReCaluclate(r3.TerrainBlock);
            }
        }

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// Only the room the furniture stands in is recalculated; if its block has no tile the method
    /// returns before the recalculation and mesh steps.
    /// </summary>
    public void RecalculateBuildComponentFurniture(BuildComponent buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        RoomZoneTile r = GetRoomZoneTileOfDict(buildComponent.TerrainBlock);
        if (r == null)
        {
            return;
        }
        AddRoomToRecalculate(r.Room);
        
        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// Placing a wall: create or reuse the tiles around it, tag the centre tile with the wall, take
    /// that tile out of its room and try to form new rooms on the four sides, then queue rooms
    /// around the block and three blocks below before recalculating.
    /// </summary>
    public void AddBuildComponentWall(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();
        
        RoomZoneTile r = AddNewRoomZoneTiles(buildComponent.TerrainBlock);
        r.BuildComponentWall = buildComponent;

        MakeAddRoomAction(buildComponent.TerrainBlock, timeStamp);

        AddAllRoomsToReCaluclate(buildComponent.TerrainBlock);

        AddAllRoomsToReCaluclateBottomCheck(buildComponent.TerrainBlock);

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// As AddBuildComponentWall, plus a connector registered on the block after the room step; the
    /// block must not already hold one.
    /// </summary>
    public void AddBuildComponentWallConnector(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        RoomZoneTile r = AddNewRoomZoneTiles(buildComponent.TerrainBlock);
        r.BuildComponentWall = buildComponent;

        MakeAddRoomAction(buildComponent.TerrainBlock, timeStamp);
        MakeAddRoomConnectorAction(buildComponent);

        AddAllRoomsToReCaluclate(buildComponent.TerrainBlock);

        AddAllRoomsToReCaluclateBottomCheck(buildComponent.TerrainBlock);

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }
    
    /// <summary>
    /// Marks the block's existing connector as closed and requeues the rooms around it; the
    /// dictionary indexer requires the block to be present in RoomConnectors.
    /// </summary>
    public void AddBuildComponentWallConnectorClosed(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();
        RoomConnector r = RoomConnectors[buildComponent.TerrainBlock];
        if (r != null)
        {
            r.BuildComponentConnectorClosed = buildComponent;
            AddAllRoomsToReCaluclate(r.TerrainBlock);

            RecalculateRoomInfos(timeStamp);
        }
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// Creates a connector for the block and links it from the block's tile, which the preceding
    /// AddNewRoomZoneTiles call has created.
    /// </summary>
    void MakeAddRoomConnectorAction(BuildComponentBase buildComponent)
    {
        RoomZoneTile rzt = GetRoomZoneTileOfDict(buildComponent.TerrainBlock);
        RoomConnector rc = new RoomConnector();
        rc.TerrainBlock = buildComponent.TerrainBlock;
        rc.BuildComponentConnector = buildComponent;
        RoomConnectors.Add(buildComponent.TerrainBlock, rc);
        rzt.RoomConnector = rc;
    }

    /// <summary>
    /// Unlinks the tile's connector and removes it from the map under its own block; the tile must
    /// currently hold a connector.
    /// </summary>
    void MakeRemoveRoomConnectorAction(RoomZoneTile roomZoneTileThis)
    {
        RoomConnector rc = roomZoneTileThis.RoomConnector;
        roomZoneTileThis.RoomConnector = null;
        RoomConnectors.Remove(rc.TerrainBlock);
    }

    /// <summary>
    /// One end found by a connector search: either a distinct Room, or IsNull for an open end.
    /// </summary>
    public struct RoomConnectorEndInfo
    {
        public Room Room;
        public bool Closed;
        public bool IsNull;
    }

    /// <summary>
    /// Linear scan used to keep each room once in RoomConnectorEndInfos.
    /// </summary>
    bool RoomConnectorEndInfoContainsRoom(Room room)
    {
        for (int i = 0; i < RoomConnectorEndInfos.Count; i++)
        {
            if (RoomConnectorEndInfos[i].Room == room)
            {
                return true;
            }
        }
        return false;
    }

    List<RoomConnector> roomConnectorsSearch = new List<RoomConnector>();
    /// <summary>
    /// Breadth-first walk across adjacent connectors starting at rc, collecting the rooms on the
    /// four sides of each visited connector. An empty neighbour tile (no room, no connector, not a
    /// wall) adds one IsNull entry per search, while a side with no tile at all adds an IsNull
    /// entry every time. With isSearchClosed, closed connectors, rc included, are not expanded.
    /// </summary>
    public List<RoomConnectorEndInfo> GetAllLinkedRoomsFromRoomConnectorSL(RoomConnector rc, bool isSearchClosed)
    {
        roomConnectorsSearch.Clear();
        RoomConnectorEndInfos.Clear();
        roomConnectorsSearch.Add(rc);
        rc.IsMarkedSearch = true;
        bool isNullAdded = false;

        for (int i = 0; i < roomConnectorsSearch.Count; i++)
        {
            RoomConnector roomConnectorCurrent = roomConnectorsSearch[i];

            //Do not go through closed room connectors
            if (roomConnectorCurrent.BuildComponentConnectorClosed != null && isSearchClosed)
                continue;

            // Uses the second neighbour buffer so that a caller iterating roomZoneTilesAround0,
            // such as AddAllRoomsToReCaluclate, is not overwritten.
            List<RoomZoneTile> roomZoneTiles = GetRoomZoneTilesAroundSL(roomConnectorCurrent.TerrainBlock, roomZoneTilesAround1);
            foreach (var item in roomZoneTiles)
            {
                if (item != null)
                {
                    if (item.Room != null && !RoomConnectorEndInfoContainsRoom(item.Room))
                    {
                        RoomConnectorEndInfos.Add(new RoomConnectorEndInfo() { Room = item.Room });
                    }

                    //Is this the edge of the building?
                    else if (item.Room == null && item.RoomConnector == null && !item.IsWall() && !isNullAdded)
                    {
                        isNullAdded = true;
                        RoomConnectorEndInfos.Add(new RoomConnectorEndInfo() { IsNull = true });
                        //We reached an end as we do not have a terrainblock with a wall or room
                        //...means that the room connector is somwhere near the outdoor
                    }

                    // Each adjacent connector joins the walk once, so connectors placed side by
                    // side are searched as one run.
                    if (item.RoomConnector != null && !item.RoomConnector.IsMarkedSearch)
                    {
                        item.RoomConnector.IsMarkedSearch = true;
                        roomConnectorsSearch.Add(item.RoomConnector);
                    }

                }
                else
                {
                    RoomConnectorEndInfos.Add(new RoomConnectorEndInfo() { IsNull = true });
                }
            }
        }
        // Marks are cleared on every connector the walk visited, so the next search starts clean.
        for (int i = 0; i < roomConnectorsSearch.Count; i++)
        {
            roomConnectorsSearch[i].IsMarkedSearch = false;
        }

        return RoomConnectorEndInfos;
    }

    /// <summary>
    /// Two neighbour buffers: outer loops use 0 and nested searches use 1, because
    /// GetRoomZoneTilesAroundSL clears the buffer it is given. Being static, they are shared by
    /// every BuildStructure instance.
    /// </summary>
    static List<RoomZoneTile> roomZoneTilesAround0 = new List<RoomZoneTile>();
    static List<RoomZoneTile> roomZoneTilesAround1 = new List<RoomZoneTile>();

    /// <summary>
    /// Fills the buffer with the tiles at the front, right, back and left blocks in that order,
    /// with null where the block or its tile is missing, so it always starts with four entries.
    /// </summary>
    List<RoomZoneTile> GetRoomZoneTilesAroundSL(TerrainBlock terrainBlock, List<RoomZoneTile> roomZoneTilesAround)
    {
        roomZoneTilesAround.Clear();
        roomZoneTilesAround.Add(GetRoomZoneTileOfDict(TF.TerrainBlockFrontBlock(terrainBlock)));
        roomZoneTilesAround.Add(GetRoomZoneTileOfDict(TF.TerrainBlockRightBlock(terrainBlock)));
        roomZoneTilesAround.Add(GetRoomZoneTileOfDict(TF.TerrainBlockBackBlock(terrainBlock)));
        roomZoneTilesAround.Add(GetRoomZoneTileOfDict(TF.TerrainBlockLeftBlock(terrainBlock)));

        return roomZoneTilesAround;
    }

    /// <summary>
    /// Queues the rooms of the block's own tile and its four neighbours, plus every room reachable
    /// through connectors on those tiles, and queues their chunks for a mesh rebuild. End infos
    /// with IsNull carry no room and are dropped by AddRoomToRecalculate.
    /// </summary>
    public void AddAllRoomsToReCaluclate(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return;

        List<RoomZoneTile> roomZoneTiles = GetRoomZoneTilesAroundSL(terrainBlock, roomZoneTilesAround0);
        // Adding the block's own tile makes five entries; the next GetRoomZoneTilesAroundSL call
        // on this buffer clears it again.
        roomZoneTiles.Add(GetRoomZoneTileOfDict(terrainBlock));
        foreach (var item in roomZoneTiles)
        {
            if (item == null) continue;
            if (item.Room != null)
            {
                AddRoomToRecalculate(item.Room);
                TryAddRommZoneTileChunkMeshToRecreate(item);
            }

            if (item.RoomConnector != null)
            {
                List<RoomConnectorEndInfo> roomEndInfos = GetAllLinkedRoomsFromRoomConnectorSL(item.RoomConnector, false);
                foreach (var roomInfo in roomEndInfos)
                {
                    AddRoomToRecalculate(roomInfo.Room);
                    TryAddRommZoneTileChunkMeshToRecreate(item);
                }
            }
        }
    }

    /// <summary>
    /// Looks three blocks down and queues the rooms on and beside that block, without following
    /// connectors; nothing happens if either block is missing.
    /// </summary>
    public void AddAllRoomsToReCaluclateBottomCheck(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return;

        terrainBlock = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, -3, 0));

        if (terrainBlock == null)
            return;

        List<RoomZoneTile> roomZoneTiles = GetRoomZoneTilesAroundSL(terrainBlock, roomZoneTilesAround0);
        roomZoneTiles.Add(GetRoomZoneTileOfDict(terrainBlock));
        foreach (var item in roomZoneTiles)
        {
            if (item == null) continue;
            if (item.Room != null)
            {
                AddRoomToRecalculate(item.Room);
                TryAddRommZoneTileChunkMeshToRecreate(item);
            }
        }
    }

    /// <summary>
    /// First detaches the centre tile from any room, which may delete or split that room, then
    /// starts a room search from each of the four neighbours; StartRoomCreateSearch skips
    /// neighbours that are walls, missing, or already in a room.
    /// </summary>
    void MakeAddRoomAction(TerrainBlock terrainBlock, long timeStamp)
    {
        RoomZoneTile roomZoneTileThis = GetRoomZoneTileOfDict(terrainBlock);

        CheckRoomTile(roomZoneTileThis, timeStamp);

        List<RoomZoneTile> roomZoneTilesAroundSL = GetRoomZoneTilesAroundSL(terrainBlock, roomZoneTilesAround0);

        foreach (RoomZoneTile roomZoneTile in roomZoneTilesAroundSL)
        {
            StartRoomCreateSearch(roomZoneTile);
        }
    }

    /// <summary>
    /// An emptied room is destroyed; otherwise the room is checked for having been cut into two or
    /// more parts.
    /// </summary>
    void CheckRoomTile(RoomZoneTile roomZoneTile, long timeStamp)
    {
        if (roomZoneTile.Room != null)
        {
            Room room = roomZoneTile.Room;
            room.RoomZoneTiles.Remove(roomZoneTile);
            roomZoneTile.Room = null;
            if (room.RoomZoneTiles.Count == 0)
            {
                RemoveRoom(room, timeStamp);
            }
            else
            {
                CheckRoomAlreadyConnected(room);
            }
        }
    }

    /// <summary>
    /// Labels the connected parts of the room by flood filling over non-wall neighbours and writing
    /// the part index to SearchID. Part 0, the part of the first unmarked tile, stays in this room
    /// and each later part moves into a new room. Example: a 10-tile room cut into 6 and 4 tiles
    /// gives roomFound 2 and one new 4-tile room.
    /// </summary>
    void CheckRoomAlreadyConnected(Room room)
    {
        int roomFound = 0;
        foreach (RoomZoneTile roomZoneTile in room.RoomZoneTiles)
        {
            if (roomZoneTile.IsMarkedSearch)
                continue;

            roomZoneTilesSearch.Clear();
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTilesSearch.Add(roomZoneTile);

            for (int i = 0; i < roomZoneTilesSearch.Count; i++)
            {
                RoomZoneTile roomZoneTileCurrent = roomZoneTilesSearch[i];

                // SearchID is written when a tile is dequeued, so every tile of this part, the
                // start tile included, gets the current index.
                roomZoneTileCurrent.SearchID = roomFound;

                List<RoomZoneTile> roomZoneTilesAroundSL = GetRoomZoneTilesAroundSL(roomZoneTileCurrent.TerrainBlock, roomZoneTilesAround1);

                foreach (RoomZoneTile roomZoneTile1 in roomZoneTilesAroundSL)
                {
                    CheckRoomAlreadyConnectedCheck(roomZoneTile1);
                }
            }
            roomFound++;
        }
        foreach (RoomZoneTile roomZoneTile in room.RoomZoneTiles)
        {
            roomZoneTile.IsMarkedSearch = false;
        }

        if (roomFound == 1)
            return;
        // Each part from 1 up becomes a room: its tiles are moved from this room into the shared
        // search buffer and CreateRoom builds a room from that buffer. RemoveAt(j--) keeps j on
        // the element that slid into the removed slot.
        for (int i = 1; i < roomFound; i++)
        {
            roomZoneTilesSearch.Clear();
            for (int j = 0; j < room.RoomZoneTiles.Count; j++)
            {
                if (room.RoomZoneTiles[j].SearchID == i)
                {
                    roomZoneTilesSearch.Add(room.RoomZoneTiles[j]);
                    room.RoomZoneTiles.RemoveAt(j--);
                }
            }
            CreateRoom();
        }
    }
    /// <summary>
    /// Queues unmarked non-wall neighbours; missing tiles are ignored here, unlike in the
    /// room-creation search.
    /// </summary>
    void CheckRoomAlreadyConnectedCheck(RoomZoneTile roomZoneTile)
    {
        if (roomZoneTile != null && !roomZoneTile.IsMarkedSearch && !roomZoneTile.IsWall())
        {
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTilesSearch.Add(roomZoneTile);
        }
    }

    /// <summary>
    /// Flood fills from a free tile over non-wall tiles. If any visited tile has a side with no
    /// tile, the area is open and no room is made; otherwise all visited tiles become a new room.
    /// Example: a 3x3 floor ringed by walls and surrounded by tiles gives a 9-tile room.
    /// </summary>
    void StartRoomCreateSearch(RoomZoneTile roomZoneTileStart)
    {
        //No room zone tile
        //... or room zone tile is a wall
        //... or room zone tile already has a room
        if (roomZoneTileStart == null || roomZoneTileStart.IsWall() || roomZoneTileStart.Room != null)
        {
            return;
        }

        roomZoneTilesSearch.Clear();

        roomZoneTileStart.IsMarkedSearch = true;

        roomZoneTilesSearch.Add(roomZoneTileStart);

        int countRuns = 0;
        int nextIndex = 1;
        bool rcState = true;
        for (int i = 0; i < roomZoneTilesSearch.Count; i++)
        {
            RoomZoneTile roomZoneTileCurrent = roomZoneTilesSearch[i];

            List<RoomZoneTile> roomZoneTilesAroundSL = GetRoomZoneTilesAroundSL(roomZoneTileCurrent.TerrainBlock, roomZoneTilesAround1);

            foreach (RoomZoneTile roomZoneTile in roomZoneTilesAroundSL)
            {
                // A false return ends only this foreach; rcState is then checked to leave the
                // outer loop as well.
                if (!StartRoomCreateSearchCheck(roomZoneTile, ref rcState))
                    break;
            }
            if (!rcState)
                break;

            if (i + 1 == nextIndex)
            {
                countRuns++;
                nextIndex = roomZoneTilesSearch.Count;
            }
        }

        // Marks are cleared whether or not a room was made, so later searches start clean.
        foreach (RoomZoneTile roomZoneTile in roomZoneTilesSearch)
        {
            roomZoneTile.IsMarkedSearch = false;
        }

        // CreateRoom reads roomZoneTilesSearch, so it must run before anything else reuses the
        // buffer.
        if (rcState)
        {
            CreateRoom();
        }
    }

    //Returns false if we reached outerworld
    bool StartRoomCreateSearchCheck(RoomZoneTile roomZoneTile, ref bool isRoomCreated)
    {
        // A missing neighbour tile means the fill reached the edge of the tile field, so the area
        // counts as open.
        if (roomZoneTile == null)
        {
            isRoomCreated = false;
            return false;
        }

        // This check does not look at Room, so tiles that already belong to a room are collected
        // too.
        if (roomZoneTile != null && !roomZoneTile.IsMarkedSearch && !roomZoneTile.IsWall())
        {
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTilesSearch.Add(roomZoneTile);
        }

        return true;
    }

    /// <summary>
    /// Shared breadth-first queue for the tile searches and the input of CreateRoom; each search
    /// clears it first, so searches must not be nested.
    /// </summary>
    List<RoomZoneTile> roomZoneTilesSearch = new List<RoomZoneTile>(32);

    /// <summary>
    /// Builds a room from the current contents of roomZoneTilesSearch: copies the list, points each
    /// tile at the new room and stores it under a fresh ID. A tile's previous room list is not
    /// updated here.
    /// </summary>
    void CreateRoom()
    {
        Room room = new Room();
        room.ID = ROOM_ID++;
        room.BuildStructure = this;
        room.RoomZoneTiles = new List<RoomZoneTile>(roomZoneTilesSearch);
        foreach (RoomZoneTile roomZoneTile in roomZoneTilesSearch)
        {
            roomZoneTile.Room = room;
        }
        Rooms.Add(room.ID, room);
    }

    //Add a new roomZoneTile valid for the 8x grid
    RoomZoneTile AddNewRoomZoneTiles(TerrainBlock terrainBlock)
    {
        // Quad mode: creates or reuses every tile in a 9x9 square (offsets -4 to 4 in x and z) on
        // the wall's level and raises each one's LinkedWalls, so overlapping walls share tiles and
        // count them. Missing terrain blocks are skipped.
        if (Settings.CONSTRUCTION_MODE_QUAD)
        {
            RoomZoneTile rzt = TryAddRoomZoneTile(terrainBlock, MainManager.BuildingManager.BuildRoomManager.GOParent.transform);

            for (int i = -4; i <= 4; i++)
            {
                for (int j = -4; j <= 4; j++)
                {
                    TerrainBlock tb = TF.GetTerrainBlockAtIndex(new Vector3Int(terrainBlock.TerrainBlockIndex.x + i, terrainBlock.TerrainBlockIndex.y, terrainBlock.TerrainBlockIndex.z + j));
                    RoomZoneTile roomZoneTileNew = TryAddRoomZoneTile(tb, MainManager.BuildingManager.BuildRoomManager.GOParent.transform);

                    if (roomZoneTileNew == null)
                        continue;

                    TryAddRommZoneTileChunkMeshToRecreate(roomZoneTileNew);

                    roomZoneTileNew.LinkedWalls++;
                }
            }
            return rzt;
        }
        else
        {
            // Otherwise a breadth-first expansion from the wall's tile creates tiles on all four
            // sides regardless of walls, raising LinkedWalls once on each. countRuns counts
            // finished rings, and the loop stops before expanding ring 7, so tiles up to seven
            // steps away are reached. Example: once i passes the centre, countRuns is 1 and
            // nextIndex moves to the end of ring 1.
            roomZoneTilesSearch.Clear();
            RoomZoneTile rzt = TryAddRoomZoneTile(terrainBlock, MainManager.BuildingManager.BuildRoomManager.GOParent.transform);

            rzt.LinkedWalls++;
            rzt.IsMarkedSearch = true;
            roomZoneTilesSearch.Add(rzt);
            int countRuns = 0;
            int nextIndex = 1;
            for (int i = 0; i < roomZoneTilesSearch.Count; i++)
            {
                if (countRuns >= 7)
                {
                    break;
                }

                RoomZoneTile roomZoneTileCurrent = roomZoneTilesSearch[i];

                if (roomZoneTileCurrent == null)
                    continue;

                RoomZoneTile roomZoneTileFront = TryAddRoomZoneTile(TF.TerrainBlockFrontBlock(roomZoneTileCurrent.TerrainBlock), MainManager.BuildingManager.BuildRoomManager.GOParent.transform);
                RoomZoneTile roomZoneTileRight = TryAddRoomZoneTile(TF.TerrainBlockRightBlock(roomZoneTileCurrent.TerrainBlock), MainManager.BuildingManager.BuildRoomManager.GOParent.transform);
                RoomZoneTile roomZoneTileBack = TryAddRoomZoneTile(TF.TerrainBlockBackBlock(roomZoneTileCurrent.TerrainBlock), MainManager.BuildingManager.BuildRoomManager.GOParent.transform);
                RoomZoneTile roomZoneTileLeft = TryAddRoomZoneTile(TF.TerrainBlockLeftBlock(roomZoneTileCurrent.TerrainBlock), MainManager.BuildingManager.BuildRoomManager.GOParent.transform);

                AddNewRoomZoneTilesCheck(roomZoneTileFront);
                AddNewRoomZoneTilesCheck(roomZoneTileRight);
                AddNewRoomZoneTilesCheck(roomZoneTileBack);
                AddNewRoomZoneTilesCheck(roomZoneTileLeft);

                if (i + 1 == nextIndex)
                {
                    countRuns++;
                    nextIndex = roomZoneTilesSearch.Count;
                }
            }

            foreach (RoomZoneTile roomZoneTileSearch in roomZoneTilesSearch)
            {
                roomZoneTileSearch.IsMarkedSearch = false;
            }

            return rzt;
        }
    }

    /// <summary>
    /// A neighbour's wall count is raised only the first time this expansion reaches it.
    /// </summary>
    void AddNewRoomZoneTilesCheck(RoomZoneTile roomZoneTile)
    {
        if (roomZoneTile != null && !roomZoneTile.IsMarkedSearch)
        {
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTile.LinkedWalls++;
            roomZoneTilesSearch.Add(roomZoneTile);
        }
    }

    /// <summary>
    /// Pure lookup: a null block or a block without a tile gives null, and no tile is created.
    /// </summary>
    public RoomZoneTile GetRoomZoneTileOfDict(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
            return null;

        if (RoomZoneTilesDict.ContainsKey(terrainBlock))
        {
            return RoomZoneTilesDict[terrainBlock];
        }
        return null;
    }

    /// <summary>
    /// Toggles the room zone mesh renderer of every chunk.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        foreach (var item in RoomZoneTileChunksDict)
        {
            item.Value.RoofZoneMeshT.MeshRenderer.enabled = isVisible;
        }
    }

    /// <summary>
    /// Returns the tile for the block, creating the chunk and tile when needed, so repeated calls
    /// for one block give the same tile; a null block gives null. A new chunk's sortingOrder is set
    /// to its chunk index y.
    /// </summary>
    RoomZoneTile TryAddRoomZoneTile(TerrainBlock terrainBlock, Transform parent)
    {
        if (terrainBlock == null)
            return null;

        RoomZoneTileChunk roomZoneTileChunk = null;
        if (!RoomZoneTileChunksDict.ContainsKey(terrainBlock.TerrainChunk3Y))
        {
            roomZoneTileChunk = new RoomZoneTileChunk();
            roomZoneTileChunk.Init(parent, MainManager.BuildingManager.BuildRoomManager.MaterialRoomZone, "RoomTileChunk " + terrainBlock.TerrainChunk3Y.TerrainChunkIndex);
            RoomZoneTileChunksDict.Add(terrainBlock.TerrainChunk3Y, roomZoneTileChunk);
            roomZoneTileChunk.RoofZoneMeshT.MeshRenderer.sortingOrder = terrainBlock.TerrainChunk3Y.TerrainChunkIndex.y;
        }
        else
        {
            roomZoneTileChunk = RoomZoneTileChunksDict[terrainBlock.TerrainChunk3Y];
        }

        if (roomZoneTileChunk.RoomZoneTilesDict.ContainsKey(terrainBlock))
        {
            return roomZoneTileChunk.RoomZoneTilesDict[terrainBlock];
        }
        RoomZoneTile roomZoneTile = new RoomZoneTile();
        roomZoneTile.TerrainBlock = terrainBlock;
        roomZoneTileChunk.RoomZoneTilesDict.Add(terrainBlock, roomZoneTile);
        RoomZoneTilesDict.Add(terrainBlock, roomZoneTile);
        return roomZoneTile;
    }

    /// <summary>
    /// Removes the tile from both its chunk's dictionary and the global one; its chunk mesh is not
    /// queued here.
    /// </summary>
    void RemoveRoomZoneTile(RoomZoneTile roomZoneTile)
    {
        RoomZoneTileChunksDict[roomZoneTile.TerrainBlock.TerrainChunk3Y].RoomZoneTilesDict.Remove(roomZoneTile.TerrainBlock);
        RoomZoneTilesDict.Remove(roomZoneTile.TerrainBlock);
    }

    /// <summary>
    /// Removing a wall: record the neighbours' rooms while the tiles still exist, release the
    /// wall's tiles, clear the wall tag, then merge, validate, destroy or create rooms for the
    /// freed block and queue rooms around and below it.
    /// </summary>
    public void RemoveBuildComponentWall(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        // Must run before RemoveRoomZoneTiles, because it dereferences the wall's tile and reads
        // neighbour tiles that the removal may delete.
        MakeRemoveRoomActionPre(buildComponent.TerrainBlock);

        RoomZoneTile r = RemoveRoomZoneTiles(buildComponent.TerrainBlock);
        r.BuildComponentWall = null;

        MakeRemoveRoomAction(buildComponent.TerrainBlock, timeStamp);
        AddAllRoomsToReCaluclate(buildComponent.TerrainBlock);

        AddAllRoomsToReCaluclateBottomCheck(buildComponent.TerrainBlock);

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }
    
    /// <summary>
    /// As RemoveBuildComponentWall, also unregistering the tile's connector before the room step.
    /// </summary>
    public void RemoveBuildComponentWallConnector(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        MakeRemoveRoomActionPre(buildComponent.TerrainBlock);

        RoomZoneTile r = RemoveRoomZoneTiles(buildComponent.TerrainBlock);
        r.BuildComponentWall = null;
        MakeRemoveRoomConnectorAction(r);

        MakeRemoveRoomAction(buildComponent.TerrainBlock, timeStamp);
        AddAllRoomsToReCaluclate(buildComponent.TerrainBlock);

        AddAllRoomsToReCaluclateBottomCheck(buildComponent.TerrainBlock);

        RecalculateRoomInfos(timeStamp);
        ReInitRoomUI();
        RebuildMeshes();
    }

    /// <summary>
    /// Clears the closed state of the block's connector if one is registered and requeues the rooms
    /// around it; without a connector only the UI and mesh steps run.
    /// </summary>
    public void RemoveBuildComponentWallConnectorClosed(BuildComponentBase buildComponent, long timeStamp)
    {
        ClearRoomsToRecalcualte();

        if (RoomConnectors.ContainsKey(buildComponent.TerrainBlock))
        {
            RoomConnector r = RoomConnectors[buildComponent.TerrainBlock];
            r.BuildComponentConnectorClosed = null;
            AddAllRoomsToReCaluclate(buildComponent.TerrainBlock);

            RecalculateRoomInfos(timeStamp);
        }
        ReInitRoomUI();
        RebuildMeshes();
    }


    /// <summary>
    /// Distinct rooms seen beside the block by MakeRemoveRoomActionPre, in neighbour order; the
    /// room at index 0 is the one others merge into.
    /// </summary>
    List<Room> connectedRooms = new List<Room>(4);

    /// <summary>
    /// Resets the shared flags and surveys the four neighbours of the wall about to be removed.
    /// </summary>
    void MakeRemoveRoomActionPre(TerrainBlock terrainBlock)
    {
        RoomZoneTile roomZoneTileThis = GetRoomZoneTileOfDict(terrainBlock);

        connectedRooms.Clear();
        isNull = false;
        isNewRoom = true;
        List<RoomZoneTile> roomZoneTilesAroundSL = GetRoomZoneTilesAroundSL(roomZoneTileThis.TerrainBlock, roomZoneTilesAround0);

        foreach (RoomZoneTile roomZoneTile in roomZoneTilesAroundSL)
        {
            MakeRemoveRoomActionCheck(roomZoneTile, ref isNull);
        }
    }

    /// <summary>
    /// Walls and missing tiles are ignored. Any other neighbour clears isNewRoom; if it has no room
    /// the area beside the wall is open and isNull is set, otherwise its room is recorded once.
    /// </summary>
    void MakeRemoveRoomActionCheck(RoomZoneTile roomZoneTile, ref bool isNull)
    {
        if (roomZoneTile == null || roomZoneTile.IsWall())
        {
            return;
        }

        isNewRoom = false;
        if (roomZoneTile == null || roomZoneTile.Room == null)
        {
            isNull = true;
            return;
        }

        if (!connectedRooms.Contains(roomZoneTile.Room))
        {
            connectedRooms.Add(roomZoneTile.Room);
        }
    }

    /// <summary>
    /// Decides what the freed block becomes. All neighbours walls or missing: a new one-tile room.
    /// No roomed neighbour: nothing. Enclosed: the freed tile joins the first room and the others
    /// merge into it, e.g. removing a wall between a 5-tile and a 4-tile room gives one 10-tile
    /// room. Open: all adjoining rooms are destroyed.
    /// </summary>
    void MakeRemoveRoomAction(TerrainBlock terrainBlock, long timeStamp)
    {
        RoomZoneTile roomZoneThis = GetRoomZoneTileOfDict(terrainBlock);

        // The freed tile may have been deleted when its LinkedWalls reached zero; that counts as
        // open.
        if (roomZoneThis == null)
        {
            isNull = true;
        }

        if (isNewRoom)
        {
            roomZoneTilesSearch.Clear();
            roomZoneTilesSearch.Add(roomZoneThis);
            CreateRoom();
            return;
        }

        if (connectedRooms.Count == 0)
            return;

        if (!isNull)
        {
            roomZoneThis.Room = connectedRooms[0];
            connectedRooms[0].RoomZoneTiles.Add(roomZoneThis);

            // With one room, CheckRoomAlreadyValid confirms the enlarged room is still enclosed
            // and destroys it if not; merges of two or more rooms are not checked here.
            if (connectedRooms.Count == 1)
            {
                CheckRoomAlreadyValid(connectedRooms[0], timeStamp);
            }

            for (int i = 1; i < connectedRooms.Count; i++)
            {
                foreach (RoomZoneTile roomZoneTile in connectedRooms[i].RoomZoneTiles)
                {
                    roomZoneTile.Room = connectedRooms[0];
                    connectedRooms[0].RoomZoneTiles.Add(roomZoneTile);
                }
                Rooms.Remove(connectedRooms[i].ID);
            }
        }
        else
        {
            // Each adjoining room is destroyed, and the rooms linked to it directly or by floor
            // are queued for recalculation.
            for (int i = 0; i < connectedRooms.Count; i++)
            {
                RemoveRoom(connectedRooms[i], timeStamp);

                foreach (Room item in connectedRooms[i].LinkedRooms)
                {
                    AddRoomToRecalculate(item);
                }

                foreach (Room item in connectedRooms[i].MultiLinkedRoomsFloor)
                {
                    AddRoomToRecalculate(item);
                }
            }
        }
    }

    /// <summary>
    /// The room tears itself down with the time stamp before it is dropped from Rooms.
    /// </summary>
    void RemoveRoom(Room room, long timeStamp)
    {
        room.DestroyRoom(timeStamp);
        Rooms.Remove(room.ID);
    }

    /// <summary>
    /// Flood fills from the room's first tile and destroys the room if the fill meets a side with
    /// no tile or a non-wall tile with no room. The room needs at least one tile, which
    /// MakeRemoveRoomAction ensures by adding the freed tile first.
    /// </summary>
    void CheckRoomAlreadyValid(Room room, long timeStamp)
    {
        roomZoneTilesSearch.Clear();
        RoomZoneTile roomZoneTileStart = room.RoomZoneTiles[0];
        roomZoneTileStart.IsMarkedSearch = true;

        roomZoneTilesSearch.Add(roomZoneTileStart);

        bool isRoomValid = true;

        int countRuns = 0;

        int nextIndex = 1;

        for (int i = 0; i < roomZoneTilesSearch.Count; i++)
        {
            RoomZoneTile roomZoneTileCurrent = roomZoneTilesSearch[i];

            List<RoomZoneTile> roomZoneTilesAroundSL = GetRoomZoneTilesAroundSL(roomZoneTileCurrent.TerrainBlock, roomZoneTilesAround1);

            foreach (RoomZoneTile roomZoneTile in roomZoneTilesAroundSL)
            {
                // Either break leaves only the inner loop; the outer loop goes on over the tiles
                // already queued, but isRoomValid stays false.
                if (!CheckRoomAlreadyValidCheck(roomZoneTile, ref isRoomValid))
                    break;
                if (!isRoomValid)
                    break;
            }

            if (i + 1 == nextIndex)
            {
                countRuns++;
                nextIndex = roomZoneTilesSearch.Count;
            }
        }

        foreach (RoomZoneTile roomZoneTileSearch in roomZoneTilesSearch)
        {
            roomZoneTileSearch.IsMarkedSearch = false;
        }

        if (!isRoomValid)
        {
            RemoveRoom(room, timeStamp);
        }
    }


    //Returns false when we reached a dead end
    bool CheckRoomAlreadyValidCheck(RoomZoneTile roomZoneTile, ref bool isRoomValid)
    {
        // A non-wall tile with no room is open space reached from inside the room, so it
        // invalidates the room just as a missing tile does.
        if (roomZoneTile == null || (roomZoneTile.Room == null && !roomZoneTile.IsWall()))
        {
            isRoomValid = false;
            return false;
        }

        if (roomZoneTile != null && !roomZoneTile.IsMarkedSearch && !roomZoneTile.IsWall())
        {
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTilesSearch.Add(roomZoneTile);
        }
        return true;
    }

    /// <summary>
    /// Reverses AddNewRoomZoneTiles: walks the same square or the same seven-step expansion, lowers
    /// LinkedWalls, and deletes each tile whose count reaches zero after taking it out of its room.
    /// The wall's own tile is fetched before any deletion and returned even if it was deleted.
    /// </summary>
    RoomZoneTile RemoveRoomZoneTiles(TerrainBlock terrainBlock)
    {
        if (Settings.CONSTRUCTION_MODE_QUAD)
        {
            RoomZoneTile ret = GetRoomZoneTileOfDict(terrainBlock);

            for (int i = -4; i <= 4; i++)
            {
                for (int j = -4; j <= 4; j++)
                {
                    TerrainBlock tb = TF.GetTerrainBlockAtIndex(new Vector3Int(terrainBlock.TerrainBlockIndex.x + i, terrainBlock.TerrainBlockIndex.y, terrainBlock.TerrainBlockIndex.z + j));
                    RoomZoneTile roomZoneTile = GetRoomZoneTileOfDict(tb);

                    if (roomZoneTile == null)
                        continue;

                    roomZoneTile.LinkedWalls--;

                    if (roomZoneTile.LinkedWalls <= 0)
                    {
                        if (roomZoneTile.Room != null)
                            roomZoneTile.Room.RoomZoneTiles.Remove(roomZoneTile);
                            
                        RemoveRoomZoneTile(roomZoneTile);
                    }

                    // Queued even when just deleted, since its chunk mesh still has to be rebuilt.
                    TryAddRommZoneTileChunkMeshToRecreate(roomZoneTile);
                }
            }
            return ret;
        }
        else
        {
            roomZoneTilesSearch.Clear();
            RoomZoneTile rzt = GetRoomZoneTileOfDict(terrainBlock);
            // The wall's tile must exist here; its count is lowered once before the walk, like the
            // single raise in AddNewRoomZoneTiles.
            rzt.IsMarkedSearch = true;
            rzt.LinkedWalls--;
            roomZoneTilesSearch.Add(rzt);
            int countRuns = 0;
            int nextIndex = 1;
            for (int i = 0; i < roomZoneTilesSearch.Count; i++)
            {
                if (countRuns >= 7)
                {
                    break;
                }

                RoomZoneTile roomZoneTileCurrent = roomZoneTilesSearch[i];

                if (roomZoneTileCurrent == null)
                    continue;

                RoomZoneTile roomZoneTileFront = GetRoomZoneTileOfDict(TF.TerrainBlockFrontBlock(roomZoneTileCurrent.TerrainBlock));
                RoomZoneTile roomZoneTileRight = GetRoomZoneTileOfDict(TF.TerrainBlockRightBlock(roomZoneTileCurrent.TerrainBlock));
                RoomZoneTile roomZoneTileBack = GetRoomZoneTileOfDict(TF.TerrainBlockBackBlock(roomZoneTileCurrent.TerrainBlock));
                RoomZoneTile roomZoneTileLeft = GetRoomZoneTileOfDict(TF.TerrainBlockLeftBlock(roomZoneTileCurrent.TerrainBlock));

                RemoveRoomZoneTilesCheck(roomZoneTileFront);
                RemoveRoomZoneTilesCheck(roomZoneTileRight);
                RemoveRoomZoneTilesCheck(roomZoneTileBack);
                RemoveRoomZoneTilesCheck(roomZoneTileLeft);

                if (i + 1 == nextIndex)
                {
                    countRuns++;
                    nextIndex = roomZoneTilesSearch.Count;
                }
            }

            // Deletion waits until the walk is over, so tiles whose count reaches zero can still
            // serve as steps of the walk.
            foreach (RoomZoneTile roomZoneTileSearch in roomZoneTilesSearch)
            {
                roomZoneTileSearch.IsMarkedSearch = false;
                if (roomZoneTileSearch.LinkedWalls <= 0)
                {
                    if (roomZoneTileSearch.Room != null)
                        roomZoneTileSearch.Room.RoomZoneTiles.Remove(roomZoneTileSearch);
                    RemoveRoomZoneTile(roomZoneTileSearch);
                }
            }

            return rzt;
        }
    }

    /// <summary>
    /// A neighbour's count is lowered once per walk, matching the single raise in
    /// AddNewRoomZoneTilesCheck.
    /// </summary>
    void RemoveRoomZoneTilesCheck(RoomZoneTile roomZoneTile)
    {
        if (roomZoneTile != null && !roomZoneTile.IsMarkedSearch)
        {
            roomZoneTile.IsMarkedSearch = true;
            roomZoneTile.LinkedWalls--;
            roomZoneTilesSearch.Add(roomZoneTile);
        }
    }

}
