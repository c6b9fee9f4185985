/*
 * Room gathers a set of room zone tiles into one room and recomputes its statistics from the build
 * components around those tiles. ReCalculateRoom resets the counters and walks every tile to
 * collect furniture, floor, roof and wall data through CheckFloor, CheckRoof and
 * TryLinkRoomConnector. It then derives the roof and floor flags, counts connector kinds, caches
 * neighbouring rooms in RecaluclateLinkedRooms and hands the room to BuildRoomManager. Rooms
 * reference one another through LinkedRooms, LinkedRoomsNotClosed and MultiLinkedRoomsFloor, which
 * the recursive outdoor search walks using a visited set kept on the room that starts it.
 * RoomTotalInfo carries totals over a group of linked rooms, with static helpers for materials,
 * entertainment and hospital beds, while DestroyRoom detaches the tiles and components.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using static BuildComponentBed;

/// <summary>
/// A room class that manages connection between multiple rooms and does calculations - Multiplayer Ready.
/// </summary>
public class Room
{




    public int ID;
    /// <summary>
    /// Overwritten for each tile in ReCalculateRoom with the y index of that tile's terrain chunk,
    /// so it ends up holding the value of the last tile in RoomZoneTiles.
    /// </summary>
    public int Level;

    /// <summary>
    /// Used to look up tiles by terrain block and to queue chunk meshes; ReCalculateRoom,
    /// CheckFloor, CheckRoof and DestroyRoom all dereference it, so it must be set before any of
    /// them runs.
    /// </summary>
    public BuildStructure BuildStructure;

    /// <summary>
    /// The numeric order is the priority used by TrySetRightRoomType: a later member replaces an
    /// earlier one, so PRISON_ROOM (6) outranks every other type and DEFAULT (0) never replaces
    /// anything.
    /// </summary>
    public enum ROOM_TYPE
    {
        DEFAULT,
        BED_ROOM,
        WORKSHOP,
        SCIENCELAB,
        COMMUNITY_ROOM,
        HOSPITAL_ROOM,
        PRISON_ROOM,
    }


    /// <summary>
    /// Filled by CheckRoof: Required counts tiles that need a roof, Current counts those that have
    /// one and Closed counts those whose roof is sealed. IsRoof and IsRoofClosed compare Required
    /// with the other two.
    /// </summary>
    public int RoofsCurrent;
    public int RoofsClosed;
    public int RoofsRequired;

    /// <summary>
    /// Filled by CheckFloor with the same meaning as the roof counters. FloorsTotal counts tiles
    /// with a floor or stair, and FloorsUsed counts tiles that carry a build component, counting a
    /// component again for each tile it covers.
    /// </summary>
    public int FloorsCurrent;
    public int FloorsClosed;
    public int FloorsRequired;
    public int FloorsUsed;
    public int FloorsTotal;


    /// <summary>
    /// Tiles that make up the room; ReCalculateRoom iterates over them, and DestroyRoom clears each
    /// tile before emptying the list.
    /// </summary>
    public List<RoomZoneTile> RoomZoneTiles = new List<RoomZoneTile>();
    public List<RoomZoneTile> RoomZoneTilesFoundationConnectors = new List<RoomZoneTile>();
    /// <summary>
    /// Connectors found next to the room's tiles by TryLinkRoomConnectorNow, without duplicates,
    /// rebuilt on each recalculation.
    /// </summary>
    public List<RoomConnector> RoomConnectors = new List<RoomConnector>();
    /// <summary>
    /// Counts of connectors by the kind of their closed component, recounted after the tile loop in
    /// ReCalculateRoom.
    /// </summary>
    public int RoomConnectorsDoorCount;
    public int RoomConnectorsWindowsCount;
    public int RoomConnectorsWallComponentsCount;
    /// <summary>
    /// Components found on or above the room's tiles, without duplicates; each one gets a back
    /// reference to this room through SetReferencedRoom.
    /// </summary>
    public List<BuildComponent> LinkedBuildComponents = new List<BuildComponent>();
    /// <summary>
    /// Counts only components whose runtime type is exactly BuildComponentBed, so subclasses are
    /// not counted here, even though TrySetRoomType does treat them as beds.
    /// </summary>
    public int Beds;

    /// <summary>
    /// Beauty value
    /// </summary>
    public float BeatyValue;
    /// <summary>
    /// Like BeatyValue, this is a running sum of factors from furniture, wall-mounted components,
    /// floors, walls and closed connectors, built up during ReCalculateRoom.
    /// </summary>
    public float DemoralizeValue;

    public ROOM_TYPE RoomType;

    /// <summary>
    /// IsConnectorOutDoors is set when a connector, followed with the not-closed option, ends in no
    /// room. IsOutDoor is also set when a roof or floor flag is false, and the recursive search can
    /// set it from a linked room.
    /// </summary>
    public bool IsConnectorOutDoors;
    public bool IsOutDoor;

    /// <summary>
    /// Set after the tile loop by comparing each required count with the matching current and
    /// closed counts.
    /// </summary>
    public bool IsRoof;
    public bool IsRoofClosed;
    public bool IsFloor;
    public bool IsFloorClosed;
    public bool IsDestroyed;

    /// <summary>
    /// Other rooms reachable through this room's connectors, without duplicates and never this
    /// room. LinkedRoomsNotClosed holds the rooms reachable when connectors are followed with the
    /// not-closed option, and it is what the outdoor search walks.
    /// </summary>
    public List<Room> LinkedRooms = new List<Room>();
    public List<Room> LinkedRoomsNotClosed = new List<Room>();
    /// <summary>
    /// Holds rooms three blocks below and three blocks above whose shared floor or roof is missing
    /// or not fully connected; the outdoor search walks this list as well.
    /// </summary>
    public List<Room> MultiLinkedRoomsFloor = new List<Room>();
    public RoomTotalInfo TotalRoomInfo = default(RoomTotalInfo);

    /// <summary>
    /// Set to true at the start of ReCalculateRoom and cleared by any stair, floor, roof or wall
    /// whose material is not wood; furniture does not affect it.
    /// </summary>
    public bool IsOnlyWood;


    /// <summary>
    /// Aggregates values over a group of linked rooms. The static helpers take a copy of the struct
    /// and iterate its LinkedRooms list, so that list must not be null or the foreach throws.
    /// </summary>
    public struct RoomTotalInfo
    {
        public int TotalLevels;
        public float TotalBeatuyValue;
        public float TotaleDemoralizeValue;
        public ROOM_TYPE RoomType;
        public List<Room> LinkedRooms;
        public int MultiLinkedRooms;
        public int TotalLinkedRooms;
        public int TotalLinkedRoomsClosed;
        public int TotalFurniture;
        public int TotalConnectors;
        public int TotalWindows;
        public int TotalDoors;
        public int TotalWallComponents;
        public int RoofsRequired;
        public int RoofsClosed;
        public int RoofsCurrent;
        public int FloorsRequired;
        public int FloorsClosed;
        public int FloorsCurrent;
        public int FloorsTotal;
        public int FloorsUsed;
        public bool IsOutDoors;
        public bool IsConnectedOutDoors;

        public bool IsRoof;
        public bool IsRoofClosed;
        public bool IsFloor;
        public bool IsFloorClosed;

        /// <summary>
        /// Shared by all calls: CreateFullBuildComponentListSL clears and refills this one list and
        /// returns it, so a caller that keeps the result will see it overwritten by the next call.
        /// </summary>
        static List<BuildComponent> buildComponents = new List<BuildComponent>();
        public static List<BuildComponent> CreateFullBuildComponentListSL(RoomTotalInfo t)
        {
            buildComponents.Clear();
            // Components are appended without a duplicate check across rooms.
            foreach (Room item in t.LinkedRooms)
            {
                foreach (BuildComponent bc in item.LinkedBuildComponents)
                {
                    buildComponents.Add(bc);
                }
            }

            return buildComponents;
        }

        /// <summary>
        /// Returns true only when every linked room is wood-only; an empty LinkedRooms list also
        /// gives true.
        /// </summary>
        public static bool IsOnlyWood(RoomTotalInfo t)
        {
            foreach (Room item in t.LinkedRooms)
            {
                if (!item.IsOnlyWood)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Closed means neither outdoor flag is set and every linked room is counted as closed;
        /// with zero linked rooms the two counts match, so only the flags decide.
        /// </summary>
        public bool IsRoomFullyClosed()
        {
            if (IsConnectedOutDoors) return false;
            if (IsOutDoors) return false;
            if (TotalLinkedRoomsClosed != TotalLinkedRooms) return false;

            return true;
        }
        /// <summary>
        /// An aiPlayerID of -5 adds every entertainment component regardless of owner; any other ID
        /// adds only the components owned by that ID.
        /// </summary>
        public static float GetTotalEntertainmentValueAIPlayer(RoomTotalInfo t, int aiPlayerID)
        {
            float value = 0;
            foreach (Room item in t.LinkedRooms)
            {
                foreach (BuildComponent bc in item.LinkedBuildComponents)
                {
                    // This branch runs before the owner check, so with -5 the owner is never
                    // compared.
                    if (aiPlayerID == -5 && bc is BuildComponentEntertainment)
                    {
                        value += ((ItemBuildComponentEntertainment)bc.ItemBuildComponent).PSIBuildEntertainmentInfo.EntertainmentValue;
                        continue;
                    }

                    if (bc.NTIdentity.OwnerID != aiPlayerID) continue;
                    if (!(bc is BuildComponentEntertainment)) continue;
                    value += ((ItemBuildComponentEntertainment)bc.ItemBuildComponent).PSIBuildEntertainmentInfo.EntertainmentValue;
                }
            }
            return value;
        }


        /// <summary>
        /// Counts HOSPITAL beds owned by aiPlayerID. Unlike the entertainment sum, no ID skips the
        /// owner filter, and the is check also accepts subclasses of BuildComponentBed.
        /// </summary>
        public static int GetTotalHospitalBedsCountAIPlayer(RoomTotalInfo t, int aiPlayerID)
        {
            int count = 0;
            foreach (Room item in t.LinkedRooms)
            {
                foreach (BuildComponent bc in item.LinkedBuildComponents)
                {
                    if (bc.NTIdentity.OwnerID != aiPlayerID) continue;
                    if (!(bc is BuildComponentBed)) continue;
                    if (((BuildComponentBed)bc).Type != BED_TYPE.HOSPITAL) continue;
                    count++;
                }
            }
            return count;
        }
    }


    /// <summary>
    /// Destroy All Lists , all hard links ( Garbage Collector )
    /// </summary>
    public void DestroyAll()
    {
        // Clears the lists only: counters, flags and BuildStructure keep their values, and
        // components are not asked to drop their reference to this room.
        RoomZoneTiles.Clear();
        RoomZoneTilesFoundationConnectors.Clear();
        RoomConnectors.Clear();
        LinkedBuildComponents.Clear();
        LinkedRooms.Clear();
        LinkedRoomsNotClosed.Clear();
        MultiLinkedRoomsFloor.Clear();
    }


    /// <summary>
    /// Reset room data but the build components list
    /// </summary>
    void ResetValuesExpectLinkedBuildComponnents()
    {

        // LinkedBuildComponents, RoomZoneTiles, LinkedRooms and LinkedRoomsNotClosed are kept.
        // DestroyRoom relies on the component list surviving so it can clear each component's room
        // reference afterwards, and ReCalculateRoom clears that list itself.
        RoomConnectors.Clear();
        MultiLinkedRoomsFloor.Clear();

        RoofsCurrent = 0;
        RoofsClosed = 0;
        RoofsRequired = 0;
        FloorsRequired = 0;
        FloorsClosed = 0;
        FloorsCurrent = 0;
        FloorsUsed = 0;
        FloorsTotal = 0;

        // ReCalculateRoom sets this back to true right after calling the reset; after DestroyRoom
        // it stays false.
        IsOnlyWood = false; ;

        RoomConnectorsDoorCount = 0;
        RoomConnectorsWindowsCount = 0;
        RoomConnectorsWallComponentsCount = 0;
        BeatyValue = 0;
        DemoralizeValue = 0;
        // Starting from DEFAULT lets TrySetRoomType raise the type from the lowest priority.
        RoomType = ROOM_TYPE.DEFAULT;
        Beds = 0;

        IsRoof = false;
        IsFloor = false;
        IsRoofClosed = false;
        IsFloorClosed = false;
        IsDestroyed = false;

    }

    /// <summary>
    /// Recalculate routine
    /// </summary>
    /// <param name="timeStamp">the serverd timestamp that we need to invoke</param>
    public void ReCalculateRoom(long timeStamp)
    {

        // Order matters: the counters must be zero before the tile loop, the flags must be set
        // before RecaluclateLinkedRooms reads them, and the manager is notified last.
        ResetValuesExpectLinkedBuildComponnents();

        // Cleared here rather than in the reset so that DestroyRoom can still reach the old
        // components. IsOnlyWood starts true and is cleared by any non-wood part found in the
        // loop.
        LinkedBuildComponents.Clear();
        IsOnlyWood = true;

        foreach (RoomZoneTile rz in RoomZoneTiles)
        {
            Level = rz.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y;


            // tbb is the block below the tile, where this level's floor or stair is looked up; the
            // floor or stair two blocks above the tile is used as the roof.
            TerrainBlock tbb = TF.TerrainBlockBottomBlock(rz.TerrainBlock);



            // bc is whatever component occupies the tile's own block, and bcu is a wall-mounted
            // component in the block above it.
            BuildComponent bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(rz.TerrainBlock);
            BuildComponent bcu = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentOnWall>(TF.TerrainBlockTopBlock(rz.TerrainBlock));

            BuildComponentConstructionFloor bdf = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(tbb);
            BuildComponentConstructionFloor bdu = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(rz.TerrainBlock)));

            BuildComponentStair bsf = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(tbb);
            BuildComponentStair bsu = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(rz.TerrainBlock)));

            // A component spanning several tiles is found once per tile: the Contains check links
            // and scores it only once, while FloorsUsed still counts every tile it covers. For
            // example, a bed over two tiles adds its beauty once, raises Beds by one and raises
            // FloorsUsed by two.
            if (bc != null)
            {
                if (!LinkedBuildComponents.Contains(bc))
                {
                    LinkedBuildComponents.Add(bc);

                    bc.SetReferencedRoom(this, timeStamp);

                    TrySetRoomType(bc);
                    BeatyValue += bc.ItemBuildComponent.PSIBuildRoomInfo.BeautyFactor;
                    DemoralizeValue += bc.ItemBuildComponent.PSIBuildRoomInfo.DemoralizeFactor;

                    //we need the counted beds for laying down
                    if (bc.GetType() == typeof(BuildComponentBed))
                    {
                        Beds++;
                    }

                }


                FloorsUsed++;
            }

            // Wall-mounted components add their values and a back reference but do not affect the
            // room type or the bed count.
            if (bcu != null && !LinkedBuildComponents.Contains(bcu))
            {
                LinkedBuildComponents.Add(bcu);

                bcu.SetReferencedRoom(this, timeStamp);

                BeatyValue += bcu.ItemBuildComponent.PSIBuildRoomInfo.BeautyFactor;
                DemoralizeValue += bcu.ItemBuildComponent.PSIBuildRoomInfo.DemoralizeFactor;


            }

            // Cleared before CheckFloor and CheckRoof because either of them sets it when it finds
            // a stair, so the tile keeps the flag only if one of them does.
            rz.IsStairTop = false;
            CheckFloor(rz, bdf, bsf);
            CheckRoof(rz, bdu, bsu);
            TryLinkRoomConnector(rz);

            // Queues this tile's chunk mesh to be rebuilt.
            BuildStructure.TryAddRommZoneTileChunkMeshToRecreate(rz);

        }

        //set the rooms roof and floor to true if true
        IsRoof = RoofsRequired == RoofsCurrent ? true : false;
        // IsFloor compares against FloorsCurrent and IsFloorClosed against FloorsClosed, and the
        // roof flags likewise compare against RoofsCurrent and RoofsClosed.
        IsFloor = FloorsRequired == FloorsCurrent ? true : false;
        IsRoofClosed = RoofsRequired == RoofsClosed ? true : false;
        IsFloorClosed = FloorsRequired == FloorsClosed ? true : false;


        // A connector is counted once for each of the three kinds its closed component casts to,
        // and the room tile on the connector's block is also queued for a mesh rebuild.
        foreach (RoomConnector roomConn in RoomConnectors)
        {
            if (roomConn.BuildComponentConnectorClosed as BuildComponentDoor)
            {
                RoomConnectorsDoorCount++;

            }
            if (roomConn.BuildComponentConnectorClosed as BuildComponentWindow)
            {
                RoomConnectorsWindowsCount++;

            }

            if (roomConn.BuildComponentConnectorClosed as BuildComponentWallSlotComponent)
            {
                RoomConnectorsWallComponentsCount++;

            }

            RoomZoneTile rzt = BuildStructure.GetRoomZoneTileOfDict(roomConn.TerrainBlock);
            if (rzt != null)
                BuildStructure.TryAddRommZoneTileChunkMeshToRecreate(rzt);

        }


        //cache all connected room data
        RecaluclateLinkedRooms();

        // Hands the room to BuildRoomManager once all fields are final; DestroyRoom ends with the
        // same call.
        BuildRoomManager.ADDROOM_RECALCULATE(this);
    }

    /// <summary>
    /// Ok i think, i found the right way to handle roof and floor info
    /// </summary>
    void CheckFloor(RoomZoneTile roomZoneTile, BuildComponentConstructionFloor buildComponentFloor, BuildComponentStair buildComponentStair)
    {
        // Looks at the room tile three blocks below. linkedRoom is null both when there is no tile
        // and when the tile has no room, and linkedRoomIsWall can only be true in the second case.
        RoomZoneTile rzt = BuildStructure.GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(roomZoneTile.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -3, 0)));



        Room linkedRoom = rzt == null ? null : rzt.Room;
        bool linkedRoomIsWall = rzt == null ? false : rzt.IsWall();

        // A stair counts as a sealed floor in every counter and ends the check, so a room below is
        // never linked through it.
        if (buildComponentStair != null)
        {
            if (buildComponentStair.ItemBuildComponent.PSIBuildGeneral.ConstructionMaterial != BuildComponent.CONSTRUCTION_MATERIAL.WOOD)
                IsOnlyWood = false;

            FloorsTotal++;
            FloorsRequired++;
            FloorsClosed++;
            FloorsCurrent++;
            roomZoneTile.IsStairTop = true;
            return;
        }

        if (buildComponentFloor != null)
        {

            if(buildComponentFloor.ItemBuildComponent.PSIBuildGeneral.ConstructionMaterial != BuildComponent.CONSTRUCTION_MATERIAL.WOOD)
                IsOnlyWood = false;

            BeatyValue += buildComponentFloor.ItemBuildComponent.PSIBuildRoomInfo.BeautyFactor;
            DemoralizeValue += buildComponentFloor.ItemBuildComponent.PSIBuildRoomInfo.DemoralizeFactor;

            //had a floor
            FloorsTotal++;

            // connected is true when CheckRightConnected finds that all four sides of the floor
            // meet neighbouring building parts.
            bool connected = CheckRightConnected(buildComponentFloor);

            //check the lower tile for the floor
            //there is no tile so we can create a outdoor floor
            if (linkedRoom == null)
            {
                // With no room below, the tile needs a floor. A connected floor, or one above a
                // wall tile that has no room, counts as closed; any other floor counts as present
                // but open, which leaves IsFloorClosed false.
                FloorsRequired++;
                if (connected || linkedRoomIsWall) //second check, its a safety check for porting roofes onto floors that are not closed to a room ( that means floors can have holes in it )
                {
                    FloorsClosed++;
                    FloorsCurrent++;
                }
                else
                {
                    FloorsCurrent++;
                }
            }
            else
            {

                // With a room below, this floor is not counted as required; only an unconnected
                // floor links the two rooms for the outdoor search.
                if (!connected)
                {
                    if (!MultiLinkedRoomsFloor.Contains(linkedRoom))
                    {
                        MultiLinkedRoomsFloor.Add(linkedRoom);
                    }
                }

            }

            roomZoneTile.IsFloor = true;
        }
        else //no floor
        {
            // Without a floor, a room below is linked directly. With no room below, the tile needs
            // a floor unless a wall tile lies there, and because Current is not raised, IsFloor
            // becomes false.
            if (linkedRoom != null)
            {
                if (!MultiLinkedRoomsFloor.Contains(linkedRoom))
                {
                    MultiLinkedRoomsFloor.Add(linkedRoom);
                }
            }
            else
            {
                if (!linkedRoomIsWall)
                {
                    FloorsRequired++;
                }

            }

            roomZoneTile.IsFloor = false;
        }
    }
    /// <summary>
    /// Ok i think, i found the right way to handle roof and floor info
    /// </summary>
    void CheckRoof(RoomZoneTile roomZoneTile, BuildComponentConstructionFloor buildComponentRoof, BuildComponentStair buildComponentStair)
    {
        // Works like CheckFloor but three blocks upward, with two differences: a roof adds no
        // beauty or demoralize value and keeps no total, and a missing roof is always required
        // when no room lies above, even if the tile above is a wall.
        RoomZoneTile rzt = BuildStructure.GetRoomZoneTileOfDict(TF.GetTerrainBlockAtIndex(roomZoneTile.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 3, 0)));

        Room linkedRoom = rzt == null ? null : rzt.Room;
        bool linkedRoomIsWall = rzt == null ? false : rzt.IsWall();

        // A stair counts as a sealed roof and ends the check.
        if (buildComponentStair != null)
        {
            if (buildComponentStair.ItemBuildComponent.PSIBuildGeneral.ConstructionMaterial != BuildComponent.CONSTRUCTION_MATERIAL.WOOD)
                IsOnlyWood = false;

            RoofsRequired++;
            RoofsClosed++;
            RoofsCurrent++;
            roomZoneTile.IsStairTop = true;
            return;
        }

        if (buildComponentRoof != null)
        {

            if (buildComponentRoof.ItemBuildComponent.PSIBuildGeneral.ConstructionMaterial != BuildComponent.CONSTRUCTION_MATERIAL.WOOD)
                IsOnlyWood = false;

            bool connected = CheckRightConnected(buildComponentRoof);

            //there is no roof over, we can create roof
            if (linkedRoom == null)
            {
                RoofsRequired++;
                if (connected || linkedRoomIsWall)
                {
                    RoofsClosed++;
                    RoofsCurrent++;
                }
                else
                {
                    RoofsCurrent++;
                }
            }
            else
            {
                // Rooms above go into the same MultiLinkedRoomsFloor list as rooms below.
                if (!connected)
                {
                    if (!MultiLinkedRoomsFloor.Contains(linkedRoom))
                    {
                        MultiLinkedRoomsFloor.Add(linkedRoom);
                    }
                }

            }
        }
        else
        {

            if (linkedRoom != null)
            {
                if (!MultiLinkedRoomsFloor.Contains(linkedRoom))
                {
                    MultiLinkedRoomsFloor.Add(linkedRoom);
                }
            }
            else
            {
                RoofsRequired++;
            }
        }


    }

    /// <summary>
    /// Checks the four sides in order: front (+z), right (+x), back (-z) and left (-x). The first
    /// side that fails returns false, and only when all four pass does it return true.
    /// </summary>
    bool CheckRightConnected(BuildComponentConstructionFloor buildComponentRoof)
    {

        // A tile flagged as fully connected on all sides skips the neighbour checks.
        if (buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsFullConnectedAllSides())
        {
            return true;
        }

        // A side is examined further when it is not globally connected or its Pre flag is set.
        // Nonzero connector points on that side fail at once; otherwise the side passes if any
        // supporting part is found beside it.
        if (!buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedF()
            || buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreF
            )
        {
            if (buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsF != Vector3Int.zero)
                return false;

            // Supporting parts one step to the front are a wall or door frame one block down, a
            // window frame two blocks down, or a stair or floor at the same height. For example, a
            // wall at offset (0, -1, 1) is enough on its own for the front side.
            BuildComponent f1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWall>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -1, 1)));
            BuildComponent f2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWindowFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -2, 1)));
            BuildComponent f3 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoorFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -1, 1)));
            BuildComponent f4 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, 1)));
            BuildComponentConstructionFloor f5 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, 1)));
            if (f1 == null && f2 == null && f3 == null && f4 == null && f5 == null)
            {
                return false;
            }
        }

        // Same test for the right side, one step along +x.
        if (!buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedR()
            || buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreR
            )
        {
            if (buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsR != Vector3Int.zero)
                return false;

            BuildComponent r1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWall>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(1, -1, 0)));
            BuildComponent r2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWindowFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(1, -2, 0)));
            BuildComponent r3 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoorFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(1, -1, 0)));
            BuildComponent r4 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(1, 0, 0)));
            BuildComponentConstructionFloor r5 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(1, 0, 0)));
            if (r1 == null && r2 == null && r3 == null && r4 == null && r5 == null)
            {
                return false;
            }
        }

        // Same test for the back side, one step along -z.
        if (!buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedB()
            || buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreB
            )
        {
            if (buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsB != Vector3Int.zero)
                return false;

            BuildComponent b1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWall>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -1, -1)));
            BuildComponent b2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWindowFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -2, -1)));
            BuildComponent b3 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoorFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, -1, -1)));
            BuildComponent b4 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, -1)));
            BuildComponentConstructionFloor b5 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, -1)));
            if (b1 == null && b2 == null && b3 == null && b4 == null && b5 == null)
            {
                return false;
            }
        }

        // Same test for the left side, one step along -x.
        if (!buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectedL()
            || buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.IsGlobalConnectorPreL
            )
        {
            if (buildComponentRoof.BuildConstructionInfoSingle.RoofTileSideConnectorInfo.MyGlobalConnectorPointsL != Vector3Int.zero)
                return false;

            BuildComponent l1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWall>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(-1, -1, 0)));
            BuildComponent l2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWindowFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(-1, -2, 0)));
            BuildComponent l3 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoorFrame>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(-1, -1, 0)));
            BuildComponent l4 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentStair>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(-1, 0, 0)));
            BuildComponentConstructionFloor l5 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentConstructionFloor>(TF.GetTerrainBlockAtIndex(buildComponentRoof.TerrainBlock.TerrainBlockIndex + new Vector3Int(-1, 0, 0)));
            if (l1 == null && l2 == null && l3 == null && l4 == null && l5 == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Linked rooms caching
    /// </summary>
    void RecaluclateLinkedRooms()
    {
        // Both caches and both flags start empty, so rooms no longer reachable through a connector
        // drop out.
        LinkedRooms.Clear();
        LinkedRoomsNotClosed.Clear();


        IsConnectorOutDoors = false;
        IsOutDoor = false;



        foreach (RoomConnector item in RoomConnectors)
        {

            //cache all linked rooms
            List<BuildStructure.RoomConnectorEndInfo> roomZoneTiles = BuildStructure.GetAllLinkedRoomsFromRoomConnectorSL(item, false);
            // The first pass, with false, collects every room at a connector's ends except null
            // and this room, without duplicates.
            foreach (BuildStructure.RoomConnectorEndInfo rt in roomZoneTiles)
            {
                if (rt.Room != null && rt.Room != this && !LinkedRooms.Contains(rt.Room))
                {
                    LinkedRooms.Add(rt.Room);
                }

            }


            //cache all linked rooms NOT CLOSED
            roomZoneTiles = BuildStructure.GetAllLinkedRoomsFromRoomConnectorSL(item, true);
            // The second pass, with true, fills LinkedRoomsNotClosed, and any end whose IsNull is
            // set marks this room as opening to the outside.
            foreach (BuildStructure.RoomConnectorEndInfo rt in roomZoneTiles)
            {

                if (rt.IsNull)
                {
                    IsConnectorOutDoors = true;
                }


                if (rt.Room != null && rt.Room != this && !LinkedRoomsNotClosed.Contains(rt.Room))
                {
                    LinkedRoomsNotClosed.Add(rt.Room);
                }

            }

        }

        // Relies on IsRoof, IsRoofClosed, IsFloor and IsFloorClosed having already been set in
        // ReCalculateRoom: any missing or open roof or floor, or a connector to the outside, makes
        // the room outdoor.
        if (!IsRoof || !IsRoofClosed || !IsFloor || !IsFloorClosed || IsConnectorOutDoors)
            IsOutDoor = true;

    }

    /// <summary>
    /// Visited set for the recursive outdoor search. It belongs to the room that starts the search
    /// and is cleared only by the public RecaluclateIsConnectedOutDoorOnly.
    /// </summary>
    HashSet<Room> roomFound = new HashSet<Room>();

    /// <summary>
    /// Is Connected OutDoor recalculate routine,, its not very good but working
    /// </summary>
    public void RecaluclateIsConnectedOutDoorOnly()
    {
        // Clearing first lets the search revisit rooms that were seen in an earlier run.
        roomFound.Clear();
        RecaluclateIsConnectedOutDoorOnly(this);
    }

    /// <summary>
    /// Depth-first search from room, over LinkedRoomsNotClosed and then MultiLinkedRoomsFloor. The
    /// first outdoor room found sets IsOutDoor on the starting room and ends the search; if none is
    /// found, IsOutDoor keeps its value from RecaluclateLinkedRooms. Example: A links to B, B links
    /// to C, and C is outdoor, so A visits B, then C, and A becomes outdoor.
    /// </summary>
    bool RecaluclateIsConnectedOutDoorOnly(Room room)
    {
        // Marking the room before recursing stops cycles such as A to B to A from looping.
        roomFound.Add(room);


        if (room.IsOutDoor)
        {
            IsOutDoor = true;
            return true;
        }

        foreach (Room item in room.LinkedRoomsNotClosed)
        {
            if (roomFound.Contains(item))
                continue;

            if (RecaluclateIsConnectedOutDoorOnly(item))
            {
                return true;
            }

        }


        foreach (Room item in room.MultiLinkedRoomsFloor)
        {
            if (roomFound.Contains(item))
                continue;

            if (RecaluclateIsConnectedOutDoorOnly(item))
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Is Multi Connected OutDoor recalculate routine
    /// </summary>
    public void RecaluclateIsMultiConnectedOutDoorOnly()
    {
    }
    /// <summary>
    /// Is Multi Connected OutDoors recalculate routine
    /// </summary>
    bool RecaluclateIsMultiConnectedOutDoorOnly(Room room)
    {

        // Starts only along MultiLinkedRoomsFloor, but each step goes through
        // RecaluclateIsConnectedOutDoorOnly, which also follows not-closed connectors; roomFound
        // is not cleared here.
        roomFound.Add(room);

        if (room.IsOutDoor)
        {
            IsOutDoor = true;
            return true;
        }

        foreach (Room item in room.MultiLinkedRoomsFloor)
        {
            if (roomFound.Contains(item))
                continue;

            if (RecaluclateIsConnectedOutDoorOnly(item))
            {
                return true;
            }

        }
        return false;
    }


    /// <summary>
    /// Tries to link room connector by your given room tile info
    /// </summary>
    void TryLinkRoomConnector(RoomZoneTile r)
    {

        //just a extra terrain block check for page linking

        RoomZoneTile rzT1 = BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockRightBlock(r.TerrainBlock));
        // Each horizontal neighbour's room tile is looked up; a side with no tile gives null,
        // which TryLinkRoomConnectorNow ignores.
        RoomZoneTile rzT2 = BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockLeftBlock(r.TerrainBlock));
        RoomZoneTile rzT3 = BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockFrontBlock(r.TerrainBlock));
        RoomZoneTile rzT4 = BuildStructure.GetRoomZoneTileOfDict(TF.TerrainBlockBackBlock(r.TerrainBlock));

        //lets try to link, standart page linking
        TryLinkRoomConnectorNow(rzT1);
        TryLinkRoomConnectorNow(rzT2);
        TryLinkRoomConnectorNow(rzT3);
        TryLinkRoomConnectorNow(rzT4);

    }
    /// <summary>
    /// Tries to link room connector by your given room tile ( the nhave to include a wall )
    /// </summary>
    void TryLinkRoomConnectorNow(RoomZoneTile r)
    {
        // Wall values are added for every room tile that borders the wall, with no duplicate
        // check, so a wall tile next to two tiles of the room adds its factors twice.
        if (r != null && r.IsWall())
        {
            BeatyValue += r.BuildComponentWall.ItemBuildComponent.PSIBuildRoomInfo.BeautyFactor;
            DemoralizeValue += r.BuildComponentWall.ItemBuildComponent.PSIBuildRoomInfo.DemoralizeFactor;

            if (r.BuildComponentWall.ItemBuildComponent.PSIBuildGeneral.ConstructionMaterial != BuildComponent.CONSTRUCTION_MATERIAL.WOOD)
                IsOnlyWood = false;

        }

        // Connectors are deduplicated, so a closed connector's beauty and demoralize values count
        // once per recalculation, even when several tiles touch it.
        if (r != null && r.RoomConnector != null && !RoomConnectors.Contains(r.RoomConnector))
        {
            RoomConnectors.Add(r.RoomConnector);


            if (r.RoomConnector.BuildComponentConnectorClosed != null)
            {
                BeatyValue += r.RoomConnector.BuildComponentConnectorClosed.ItemBuildComponent.PSIBuildRoomInfo.BeautyFactor;
                DemoralizeValue += r.RoomConnector.BuildComponentConnectorClosed.ItemBuildComponent.PSIBuildRoomInfo.DemoralizeFactor;
            }


        }
    }

    /// <summary>
    /// Destroys the Room at the Timestamp, all Componenst will also have this timestamp
    /// </summary>
    public void DestroyRoom(long timeStamp)
    {

        // Each tile's mesh is queued before the tile itself is cleared.
        foreach (RoomZoneTile item in RoomZoneTiles)
        {
            BuildStructure.TryAddRommZoneTileChunkMeshToRecreate(item);
            item.Clear();


        }
        // The reset keeps LinkedBuildComponents, which the next loop needs in order to drop each
        // component's reference to this room with the same timestamp.
        ResetValuesExpectLinkedBuildComponnents();

        foreach (BuildComponent item in LinkedBuildComponents)
        {
            item.SetReferencedRoomNull(this, timeStamp);
        }

        // LinkedBuildComponents, LinkedRooms and LinkedRoomsNotClosed are not cleared here;
        // DestroyAll empties them.
        RoomZoneTiles.Clear();

        // The manager is notified after the room has been emptied and reset.
        BuildRoomManager.ADDROOM_RECALCULATE(this);

    }

    /// <summary>
    /// Sets the RoomType by your given buildCompontn
    /// </summary>
    void TrySetRoomType(BuildComponent buildComponent)
    {
        // Each matching check can only raise RoomType. For example, a bed sets BED_ROOM (1), a
        // later craft station raises it to WORKSHOP (2), and a bed after that leaves WORKSHOP in
        // place.
        if (buildComponent as BuildComponentScience)
        {
            RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.SCIENCELAB);
        }

        if (buildComponent as BuildComponentCraft)
        {
            RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.WORKSHOP);
        }

        if (buildComponent as BuildComponentBed)
        {
            var bed = buildComponent as BuildComponentBed;

            // A prison bed leads to PRISON_ROOM, the highest type; every other bed type gives
            // BED_ROOM.
            if (bed.Type == BED_TYPE.PRISON)
            {
                RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.PRISON_ROOM);
            }
            else
            {
                RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.BED_ROOM);
            }

        }

        if (buildComponent as BuildComponentNoticeBoard)
        {

            // A notice board affects the type only when it is defined as a community room or a
            // hospital room.
            if (((BuildComponentNoticeBoard)buildComponent).DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM)
            {
                RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.COMMUNITY_ROOM);
            }

            if (((BuildComponentNoticeBoard)buildComponent).DefineType == BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM)
            {
                RoomType = TrySetRightRoomType(RoomType, ROOM_TYPE.HOSPITAL_ROOM);
            }

        }
    }

    /// <summary>
    /// you house dont accept a research room as bed room! 
    /// its the upgrade for you house line!
    /// </summary>
    public static ROOM_TYPE TrySetRightRoomType(ROOM_TYPE roomTypeCurrent, ROOM_TYPE roomTypeWant)
    {
        // Compares the enum's underlying ints and keeps the higher one, and equal values keep the
        // current type, so reordering ROOM_TYPE changes which room type wins.
        int rtc = (int)roomTypeCurrent;
        int rtw = (int)roomTypeWant;

        if (rtw > rtc)
            roomTypeCurrent = roomTypeWant;

        return roomTypeCurrent;
    }

    /// <summary>
    /// Maps the given ROOM_TYPE, not this room's own RoomType, to its localisation key; a value
    /// outside the enum falls through to the "-" entry.
    /// </summary>
    public string GetRoomTypeName(ROOM_TYPE roomType)
    {
        if (roomType == ROOM_TYPE.DEFAULT) //defaultroom
        {
            return LanguageManager.GetEntry("room_type_defaultroom_title");

        }
        if (roomType == ROOM_TYPE.BED_ROOM) //defaultbed
        {
            return LanguageManager.GetEntry("room_type_bedroom_title");

        }
        if (roomType == ROOM_TYPE.WORKSHOP) //workroom
        {
            return LanguageManager.GetEntry("room_type_workroom_title");

        }
        if (roomType == ROOM_TYPE.SCIENCELAB) //defaultloboratoryroom
        {
            return LanguageManager.GetEntry("room_type_laboratoryroom_title");

        }
        if (roomType == ROOM_TYPE.COMMUNITY_ROOM)
        {
            return LanguageManager.GetEntry("room_type_communityroom_title");

        }
        if (roomType == ROOM_TYPE.HOSPITAL_ROOM)
        {
            return LanguageManager.GetEntry("room_type_hospitalroom_title");

        }

        if (roomType == ROOM_TYPE.PRISON_ROOM)
        {
            return LanguageManager.GetEntry("room_type_prisonroom_title");

        }

        return LanguageManager.GetEntry("-");
    }

}
