using System;
using System.Collections.Generic;
using UnityEngine;

public static class BuildValidFunctions
{
    /// <summary>
    /// Ist ein gewisser Terrain Index für einen Construct-Block gültig?
    /// Direkt-Methode zum Überprüfen eines einzelnen TerrainBlocks
    /// </summary>
    /// <param name="connectorType"></param>
    /// <param name="rotationType"></param>
    /// <param name="terrainBlock"></param>
    /// <param name="ownerID"></param>
    /// <param name="isCheckOutSideBorder"></param>
    /// <returns></returns>
    public static bool CheckConnectorValid
    (
        BuildComponentBase.CONNECTOR_TYPE connectorType,
        BuildComponentBase.ROATATION_TYPE rotationType,
        TerrainBlock terrainBlock,
        int ownerID,
        bool isCheckOutSideBorder
    )
    {
        //Bei Door-Frame muss man den Block direkt unter dem Terrain-Block nehmen,
        //Der Door-Frame wird immer einen Block hoch gebaut.
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME)
        {
            // Every later lookup in this method, both the neighbours and the floor and roof,
            // starts from this replaced block, so for DOOR_FRAME all sides are measured around the
            // replaced position and not around the one passed in.
            terrainBlock = TF.TerrainBlockBottomBlock(terrainBlock);
        }

        //nich im Spiel-Bereich
        if (terrainBlock == null)
        {
            BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
            return false;
        }

        BuildComponentBase currentBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        BuildComponentBase rightBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase leftBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase frontBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase backBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, -1), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase floorBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockBottomBlock(terrainBlock));
        BuildComponentBase roofBlock = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(terrainBlock));

        // A side with no build component keeps false, so an empty neighbour never counts as owned
        // by ownerID.
        bool rightBlockOwnerValid = false;
        bool backBlockOwnerValid = false;
        bool frontBlockOwnerValid = false;
        bool leftBlockOwnerValid = false;
        bool underBlockOwnerValid = false;
        bool roofBlockOwnerValid = false;

        if (rightBlock != null)
        {
            rightBlockOwnerValid = rightBlock.NTIdentity.OwnerID == ownerID;
        }
        if (leftBlock != null)
        {
            leftBlockOwnerValid = leftBlock.NTIdentity.OwnerID == ownerID;
        }
        if (frontBlock != null)
        {
            frontBlockOwnerValid = frontBlock.NTIdentity.OwnerID == ownerID;
        }
        if (backBlock != null)
        {
            backBlockOwnerValid = backBlock.NTIdentity.OwnerID == ownerID;
        }
        if (floorBlock != null)
        {
            underBlockOwnerValid = floorBlock.NTIdentity.OwnerID == ownerID;
        }
        if (roofBlock != null)
        {
            roofBlockOwnerValid = roofBlock.NTIdentity.OwnerID == ownerID;
        }

        // These are the same seven positions as the component lookups above, in the same order.
        // The branches below compare connector types and owner flags for each position as a pair.
        BuildComponentBase.CONNECTOR_TYPE onCurrentBlock = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(terrainBlock);
        BuildComponentBase.CONNECTOR_TYPE onRightBlock = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase.CONNECTOR_TYPE onLeftBlock = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase.CONNECTOR_TYPE onFrontBlock = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase.CONNECTOR_TYPE onBackBlock = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, -1), rotationType) + terrainBlock.TerrainBlockIndex));
        BuildComponentBase.CONNECTOR_TYPE onFloor = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.TerrainBlockBottomBlock(terrainBlock));
        BuildComponentBase.CONNECTOR_TYPE onRoof = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock));

        TerrainBlock floorTerrainBlock = TF.TerrainBlockBottomBlock(terrainBlock);
        TerrainBlock roofTerrainBlock = TF.TerrainBlockTopBlock(terrainBlock);

        //nich im Spiel-Bereich
        if (terrainBlock == null || floorTerrainBlock == null || roofTerrainBlock == null)
        {
            // A null block, floor or roof are all reported as MAP_BORDER, so a piece at the top or
            // bottom of the world is refused the same way as one past the side.
            BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
            return false;
        }
        // The border test is optional, so with isCheckOutSideBorder false a block that exists but
        // lies outside the border is still accepted here.
        if (isCheckOutSideBorder)
        {
            if (TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex))
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
                return false;
            }
        }

        //Wenn Foundaiton, der Block aktiv und die Position darüber nicht blockiert
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
        {
            // A battlement block above rejects a foundation even when the terrain test below would
            // pass.
            if(onRoof == BuildComponentBase.CONNECTOR_TYPE.BATTLEMENT_BLOCK)
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.BLOCKED);
                return false;
            }
            // If this test fails, no later branch matches FOUNDATION, so control reaches the final
            // return false and no reason is recorded.
            if (terrainBlock.IsActive == true && roofTerrainBlock.IsActive == false)
            {
                return true;
            }
        }

        //Wenn Wall-To-Roof
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.WALL_TO_ROOF)
        {
            // WALL_TO_ROOF is accepted here without looking at any neighbour. Only the
            // blocked-position checks in CheckIfTerrainBlocksAreBlocked restrict it.
            return true;
        }

        //Wenn Foundaiton-To-Wall und die Position nicht blockiert, aber Foundation drunter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL)
        {
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn windowframe und die Position nicht blockiert, aber Foundation drunter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.WINDOW_FRAME)
        {
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn wallslot und die Position nicht blockiert, aber Foundation drunter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.WALL_SLOT)
        {
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn Roof und die Position nicht blockiert und ein Wand-Typ rechts, oder links, oder front, oder back liegt und die Wand-Typen
        //verbunden sind, also vom Owner nich anders ist
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.ROOF)
        {
            // A roof outside a construction zone tile is refused without a recorded reason. A
            // chimney makes the same check but records REQ_ROOF_BESIDE.
            ConstructionZoneTile ztile = MainManager.BuildingManager.BuildConstructionManager.GetConstructionZoneTileOfDict(terrainBlock, false);
            if (ztile == null)
            {
                return false;
            }
            // One side is enough. A roof may extend from a roof or a chimney owned by the same
            // owner; a matching piece from another owner does not count.
            if (((onRightBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF || onRightBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
                && rightBlockOwnerValid == true
                ) ||
                ((onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF || onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
                && leftBlockOwnerValid == true
                ) ||
                ((onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF || onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
                && frontBlockOwnerValid == true
                ) ||
                ((onBackBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF || onBackBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
                && backBlockOwnerValid == true
                )
                )
            {
                return true;
            }
            return false; //Wenn kein passender Wandtyp an der Seite kommt, figure nicht valid
        }


        //Wenn Chimney und die Position nicht blockiert und ein Wand-Typ rechts, oder links, oder front, oder back liegt und die Wand-Typen
        //verbunden sind, also vom Owner nich anders ist
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
        {

            ConstructionZoneTile ztile = MainManager.BuildingManager.BuildConstructionManager.GetConstructionZoneTileOfDict(terrainBlock, false);
            if (ztile == null)
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_ROOF_BESIDE);
                return false;
            }
            // A chimney may not stand on a wall-to-roof or a door frame. This returns false with
            // no reason.
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.WALL_TO_ROOF ||
                onFloor == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME)
            {
                return false;
            }
            // A chimney next to another chimney or under one is refused. The sides checked are
            // right, left and front, plus the roof position.
            if (onRightBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY ||
                onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY ||
                onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY ||
                onRoof == BuildComponentBase.CONNECTOR_TYPE.CHIMNEY)
            {
                return false;
            }

            // Unlike a roof, a chimney may also stand beside a foundation, but again only one from
            // the same owner.
            if (((onRightBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF
                || onRightBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
                && rightBlockOwnerValid == true
                ) ||
                ((onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF
                || onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
                && leftBlockOwnerValid == true
                ) ||
                ((onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF
                || onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
                && frontBlockOwnerValid == true
                ) ||
                ((onBackBlock == BuildComponentBase.CONNECTOR_TYPE.ROOF
                || onBackBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
                && backBlockOwnerValid == true
                )
                )
            {
                return true;
            }
            BIC.Add(BIC.BUILD_INVALID_REASON.REQ_ROOF_BESIDE);
            return false; //Wenn kein passender Wandtyp an der Seite kommt, figure nicht valid
        }

        //Wenn Furniture und eine Foundation vom Owner oder begehbarer Boden unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FURNITURE)
        {
            // A foundation from another owner rejects the piece. Bare ground is accepted only when
            // its floor has no connector and is walkable.
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid == true
                ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn OnRoof-Block und die Position nicht blockiert und ein Roof-Block unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.ON_ROOF)
        {
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.ROOF
                && underBlockOwnerValid == true)
            {
                return true;
            }
            else
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_ROOF);
                return false;
            }
        }

        //Wenn DeepDrilling-Block und eine Foundation vom Owner oder begehbarer Boden unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.DEEP_DRILLING)
        {
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid == true
                ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn Power-Connector und eine Foundation vom Owner oder begehbarer Boden unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR)
        {
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                && underBlockOwnerValid == true
                ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn Power-Connector-WS und die Position nicht blockiert, aber ein Wall-Slot unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR_WALL_SLOT)
        {
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.WALL_SLOT
                && underBlockOwnerValid == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn Door-Frame und die Position links, rechts, vorne oder hinten von Foundation-To-Wall belegt ist
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME)
        {
            if (
                (onRightBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL && rightBlockOwnerValid) ||
                (onLeftBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL && leftBlockOwnerValid) ||
                (onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL && frontBlockOwnerValid) ||
                (onBackBlock == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION_TO_WALL && backBlockOwnerValid)
                )
            {

                // Because terrainBlock was replaced at the start, onCurrentBlock and onRoof
                // describe the replaced block and the block above it. Both must hold no connector,
                // so the door frame needs two free positions.
                if (onCurrentBlock == BuildComponentBase.CONNECTOR_TYPE.NULL &&
                    onRoof == BuildComponentBase.CONNECTOR_TYPE.NULL)
                {
                    return true;
                }
            }
            return false;
        }

        //Wenn WallDeco und die Position ein Wall-To_Roof von Client-Owner hat
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.WALL_DECORATION)
        {
            // Only the rotated front side is examined, so the rotation decides which wall the
            // decoration attaches to.
            if (onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.WALL_TO_ROOF
                && frontBlockOwnerValid == true)
            {
                return true;
            }
            else
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_WALL);
                return false;
            }
        }

        //Wenn door und die Position nicht blockiert und ein DoorFrame von Client-Owner hat
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.DOOR)
        {
            // A door needs the DOOR_FRAME on its roof position from the same owner. Its floor must
            // then be either an owned foundation or walkable ground with no connector. The two
            // failures record different reasons, REQ_DF and INVALID_FLOOR.
            if (onRoof == BuildComponentBase.CONNECTOR_TYPE.DOOR_FRAME
                && roofBlockOwnerValid == true)
            {
                if (onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                    && underBlockOwnerValid == true
                    ||
                    onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                    && floorTerrainBlock.IsWalkable == true
                    )
                {
                    return true;
                }

                BIC.Add(BIC.BUILD_INVALID_REASON.INVALID_FLOOR);
                return false;
            }
            else
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_DF);
                return false;
            }   
        }

        //Wenn Fence und eine Foundation vom Owner oder begehbarer Boden unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FENCE)
        {
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                 && underBlockOwnerValid == true
                 ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                 && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn FenceDoor und die Position eine Fence vom selben Besitzer hat
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.FENCE_DOOR)
        {
            // Only the rotated front neighbour counts. A fence on any other side does not allow
            // the fence door.
            if (onFrontBlock == BuildComponentBase.CONNECTOR_TYPE.FENCE
                && frontBlockOwnerValid == true)
            {
                return true;
            }
            else
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_FENCE_BESIDE);
                return false;
            }
        }

        //Wenn Window und ein Window-Frame vom Owner unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.WINDOW)
        {
            // The window frame must be directly under the window and belong to the same owner.
            // Anything else records REQ_WF.
            if (onFloor == BuildComponentBase.CONNECTOR_TYPE.WINDOW_FRAME
                 && underBlockOwnerValid == true)
            {
                return true;
            }
            else
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.REQ_WF);
                return false;
            }
        }

        // AIR_BLOCK and STAIR_TOP pass without any condition here.
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.AIR_BLOCK)
        {
            return true;
        }

        //Wenn Path und die Position nicht blockiert, aber Foundation drunter liegt UND owner übereinstimmt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY)
        {
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                 && underBlockOwnerValid == true
                 ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                 && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //Wenn AnimalCage und eine Foundation vom Owner oder begehbarer Boden unter liegt
        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE)
        {
            if ((onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION
                 && underBlockOwnerValid == true
                 ) ||
                (onFloor == BuildComponentBase.CONNECTOR_TYPE.NULL
                 && floorTerrainBlock.IsWalkable == true
                ))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        if (connectorType == BuildComponentBase.CONNECTOR_TYPE.STAIR_TOP)
        {
            return true;
        }

        //Sofort false zurück geben, wenn durch if-Abfragen nicht true
        return false;
    }

    /// <summary>
    /// Die funktion geht alle Blocks durch und setzt die Bool auf False wenn einer nicht funktioniert hat
    /// </summary>
    /// <param name="buildValid"></param>
    /// <param name="rotationType"></param>
    /// <param name="ModifiedTerrainBlocksBlocked"></param>
    /// <param name="ModifiedTerrainBlocksConnector"></param>
    /// <param name="ownerID"></param>
    public static void CheckBuildValidNull(ref bool buildValid, BuildComponentBase.ROATATION_TYPE rotationType, List<TerrainBlock> ModifiedTerrainBlocksBlocked, List<TerrainBlockConnector> ModifiedTerrainBlocksConnector, List<TerrainBlock> ModifiedTerrainBlocksNpcJob, int ownerID, bool isNeedTerrainUnder, bool isCheckOutSideBorder = true)
    {
        // Check additional logic
        CheckIfTerrainBlocksAreBlocked(ref buildValid, ModifiedTerrainBlocksBlocked, ModifiedTerrainBlocksConnector, ownerID, isNeedTerrainUnder);

        // Check each Connectorblock
        foreach (TerrainBlockConnector block in ModifiedTerrainBlocksConnector)
        {
            // Stops at the first failing connector, so the NPC access check below is skipped and
            // at most that connector's reason is added. Nothing here sets buildValid to true, so
            // the caller must start it as true.
            if (CheckConnectorValid(block.ConnectorType, rotationType, block.TerrainBlock, ownerID, isCheckOutSideBorder) == false)
            {
                buildValid = false;
                return;
            }
        }

        //Check if npc has access
        CheckIfTerrainBlocksNpcJobsValid(ref buildValid, ModifiedTerrainBlocksNpcJob);
    }

    /// <summary>
    /// Looks if the given overall building-fingerpint can be constructed so it is connected to a position where npc can work
    /// </summary>
    /// <param name="buildValid"></param>
    /// <param name="ModifiedTerrainBlocksNpcJob"></param>
    private static void CheckIfTerrainBlocksNpcJobsValid(ref bool buildValid, List<TerrainBlock> ModifiedTerrainBlocksNpcJob)
    {
        ////Check if each block is valid by itself
        bool pass = ModifiedTerrainBlocksNpcJob.Count == 0;
        foreach (TerrainBlock tb in ModifiedTerrainBlocksNpcJob)
        {
            BuildComponentPreFoundation preFoundation = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreFoundation>(tb);
            BuildComponentBase foundation = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(TF.TerrainBlockTopBlock(tb));
            // Reads as (tb not null and walkable) or (pre-foundation with no build component on
            // the block above). One matching block is enough for the whole list.
            if (tb != null && tb.IsWalkable == true || (preFoundation != null && foundation == null))
            {
                pass = true;
            }
        }

        // Because pass starts as true for an empty list, a building with no NPC job blocks never
        // fails this check.
        if (pass == false)
        {
            BIC.Add(BIC.BUILD_INVALID_REASON.JOB_ACCESS_BLOCKED);
            buildValid = false;
        }
    }

    /// <summary>
    /// Is the complete building blocked or not?
    /// </summary>
    private static void CheckIfTerrainBlocksAreBlocked(ref bool buildValid, List<TerrainBlock> ModifiedTerrainBlocksBlocked, List<TerrainBlockConnector> ModifiedTerrainBlocksConnector, int ownerID, bool isNeedTerrainUnder)
    {
        // Null entries are skipped. The loop does not stop at the first hit, so every blocked
        // block is tested even after buildValid is false.
        foreach (TerrainBlock tb in ModifiedTerrainBlocksBlocked)
        {
            if (tb != null)
            {
                // Any one condition blocks the position. These are: an active block, a blocked
                // block or pre-foundation, an existing connector, a power check failing for this
                // owner, or a deep drilling pipe.
                if (tb.IsActive == true || //Wenn Fully-Npc Böck vorhanden
                    MainManager.TerrainBlockInfoDataBase.IsBlockedTerrainBlockAndPre(tb) || //Blockcheck - auch auf preFoundation
                    MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(tb) != BuildComponentBase.CONNECTOR_TYPE.NULL || //Wen auf dieser Position schon das richtige Parent ist, also der gleiche Blockyp am Haus-Block vorhanden ist
                    MainManager.BuildingManager.BuildPowerManager.CheckBuildComponentValid(tb, ownerID) == false || //Prüft, ob die Powerkammpone valid ist, also ob diese nicht auf einer PreFoundation stehen oder ob es kein PowerConnector ist, oder ob dieser Ownwerwchanged
                    MainManager.BuildingManager.BuildDeepDrillingManager.IsBlockedByDeepDrillingPipe(tb) == true
                    )
                {
                    buildValid = false;
                }
            }
        }

        if (ModifiedTerrainBlocksConnector == null) { return; }
        foreach (TerrainBlockConnector connector in ModifiedTerrainBlocksConnector)
        {
            TerrainBlock tb = connector.TerrainBlock;
            if (tb != null)
            {
                // Connector positions get only the first three tests. The power and pipe checks
                // are run for blocked blocks only.
                if(tb.IsActive == true || //Wenn Fully-Npc Böck vorhanden
                    MainManager.TerrainBlockInfoDataBase.IsBlockedTerrainBlockAndPre(tb) == true || //Blockcheck - auch auf preFoundation
                    MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(tb) != BuildComponentBase.CONNECTOR_TYPE.NULL) //Wen auf dieser Position schon das richtige Parent ist, also der gleiche Blockyp am Haus-Block
                {
                    buildValid = false;
                }

                // This runs even when the position already failed above, so it may still add
                // NEEDS_TERRAIN or MINEJOB_UNDER.
                CheckIsNeedingTerrainUnderValid(ref buildValid, connector.ConnectorType, tb, isNeedTerrainUnder);
            }
        }

        //Prüft ob gesetze Zone und direkt darunter liegende Items funktionieren
        CheckZoneAndItems(ref buildValid, ModifiedTerrainBlocksBlocked, ModifiedTerrainBlocksConnector, ownerID);
    }

    /// <summary>
    /// Prüft, ob unter allen Blocked-Blocks die Terrain-Items und Zonen alle vom Owner-id sind
    /// </summary>
    /// <param name="buildValid"></param>
    /// <param name="ModifiedTerrainBlocksBlocked"></param>
    /// <param name="ModifiedTerrainBlocksConnector"></param>
    /// <param name="ownerID"></param>
    private static void CheckZoneAndItems(ref bool buildValid, List<TerrainBlock> ModifiedTerrainBlocksBlocked, List<TerrainBlockConnector> ModifiedTerrainBlocksConnector, int ownerID)
    {
        foreach (TerrainBlock tb in ModifiedTerrainBlocksBlocked)
        {
            // Zones and item containers are read from the block under each blocked block. If there
            // is no block below, both checks are skipped for that entry.
            TerrainBlock tbUnder = TF.TerrainBlockBottomBlock(tb);
            if(tbUnder == null) { continue; }
            CheckItemContainerValid(ref buildValid, tbUnder, ownerID);
            CheckZoneVAlid(ref buildValid, tbUnder, ownerID);
        }
    }

    /// <summary>
    /// Prüft ob es generell der Owner für einen terrain Item auf Terrain-Block
    /// </summary>
    /// <param name="buildValid"></param>
    /// <param name="terrainBlock"></param>
    /// <param name="ownerID"></param>
    private static void CheckItemContainerValid(ref bool buildValid, TerrainBlock terrainBlock, int ownerID)
    {
        if (terrainBlock == null) { return; }
        ItemContainer ic = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
        // Having no container passes. A container owned by someone else invalidates the build
        // without a recorded reason.
        if (ic != null && ic.NTIdentity.OwnerID != ownerID)
        {
            buildValid = false;
        }
    }

    /// <summary>
    /// Prüft ob es generell der Owner ein Zonen ist
    /// </summary>
    /// <param name="buildValid"></param>
    /// <param name="terrainBlock"></param>
    /// <param name="ownerID"></param>
    private static void CheckZoneVAlid(ref bool buildValid, TerrainBlock terrainBlock, int ownerID)
    {
        if (terrainBlock == null) { return; }
        TerrainZone tz = MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock(terrainBlock);
        // Having no zone passes. A zone of another owner invalidates the build, and no reason is
        // recorded.
        if (tz != null && tz.NTIdentity.OwnerID != ownerID)
        {
            buildValid = false;
        }
    }

    /// <summary>
    /// Prüft für Furniture und Power-Connector, ob unter dem Block Terrain liegt
    /// und dort kein Mine-Job auf Fels vorhanden ist
    /// </summary>
    /// <param name="isNeedingBlock"></param>
    /// <param name="terrainBlock"></param>
    private static void CheckIsNeedingTerrainUnderValid(ref bool buildValid, BuildComponentBase.CONNECTOR_TYPE connectorType, TerrainBlock terrainBlock, bool isNeedingBlock)
    {
        // Only FURNITURE and POWER_CONNECTOR are checked, and only when the caller asks for
        // terrain under the piece.
        if (isNeedingBlock == false) { return; }
        if (connectorType != BuildComponentBase.CONNECTOR_TYPE.FURNITURE &&
            connectorType != BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR) return;

        TerrainBlock botBlock = TF.TerrainBlockBottomBlock(terrainBlock);
        if (botBlock == null)
        {
            // With no block below, the build fails without a recorded reason.
            buildValid = false;
            return;
        }
        BuildComponentBase.CONNECTOR_TYPE onFloor = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(botBlock);
        // A foundation that stands on an inactive block does not count as terrain for these
        // pieces.
        if (botBlock.IsActive == false && onFloor == BuildComponentBase.CONNECTOR_TYPE.FOUNDATION)
        {
            BIC.Add(BIC.BUILD_INVALID_REASON.NEEDS_TERRAIN);
            buildValid = false;
            return;
        }
        // A non-null result means a mining job on rock already targets the block below. Placing
        // here would sit on top of it.
        if (TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExistsOnlyOnBlockROCK(botBlock) != null)
        {
            BIC.Add(BIC.BUILD_INVALID_REASON.MINEJOB_UNDER);
            buildValid = false;
            return;
        }
    }
}

/// <summary>
/// Kleine Vector-4-Datenstruktur
/// </summary>
[Serializable]
public struct Vector4Int
{
    public int x;
    public int y;
    public int z;
    public int w;
    public Vector4Int(int x, int y, int z, int w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }
    /// <summary>
    /// The two-argument form leaves z and w at zero.
    /// </summary>
    public Vector4Int(int x, int y)
    {
        this.x = x;
        this.y = y;
        this.z = 0;
        this.w = 0;
    }
}

/// <summary>
/// Analog zu Vector2Int
/// </summary>
[Serializable]
public struct Vector2Byte
{
    /// <summary>
    /// Byte components limit each coordinate to 0 through 255.
    /// </summary>
    public byte x;
    public byte y;
    public Vector2Byte(byte x, byte y)
    {
        this.x = x;
        this.y = y;
    }
}
