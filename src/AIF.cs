using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI functions shared by the AI controllers, jobs and panels: hostility between creatures and AI
/// players, team masks (TPNL), equipment values, combat-state queries, bed searches, falling out of
/// destroyed beds or floors, and the default jobs of animal herds.
/// </summary>
public static class AIF
{
    #region Hostility

    /// <summary>
    /// A creature is hostile to an AI player when its AI controller has turned on that player, or
    /// when the creature's owner is at war with that player.
    /// </summary>
    public static bool IsAIControllerHostileToAIPlayerID(Creature creature, int aiPlayerID)
    {
        if (creature == null)
        {
            return false;
        }
        if (creature.AIController != null && creature.AIController.CheckIfAIControllerHostile(aiPlayerID))
        {
            return true;
        }
        if (creature.NTIdentity.OwnerID == aiPlayerID)
        {
            return false;
        }
        return AIPlayerManager.IsAIPlayerConnectionHostile(creature.NTIdentity.OwnerID, aiPlayerID);
    }

    /// <summary>
    /// The same check between two objects (creatures or build components): either side's AI
    /// controller may have turned on the other's owner, else the owners' diplomacy decides.
    /// </summary>
    public static bool IsAIControllerHostileToAIPlayerID(object object0, object object1)
    {
        int ownerID0 = NTIdentityManager.GetOwnerIDOfObject(object0);
        int ownerID1 = NTIdentityManager.GetOwnerIDOfObject(object1);
        Creature creature0 = object0 as Creature;
        Creature creature1 = object1 as Creature;
        if (creature0 != null && creature0.AIController != null && creature0.AIController.CheckIfAIControllerHostile(ownerID1))
        {
            return true;
        }
        if (creature1 != null && creature1.AIController != null && creature1.AIController.CheckIfAIControllerHostile(ownerID0))
        {
            return true;
        }
        if (ownerID0 == ownerID1)
        {
            return false;
        }
        return AIPlayerManager.IsAIPlayerConnectionHostile(ownerID0, ownerID1);
    }

    /// <summary>
    /// The player an AI group turns on, together with every player allied to it.
    /// </summary>
    public static List<int> CreateAIControllerHostileIDs(int aiPlayerID)
    {
        List<int> ids = new List<int>();
        ids.Add(aiPlayerID);
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayerManager.AIPlayers)
        {
            if (a.Key != aiPlayerID && AIPlayerManager.AIPlayers.ContainsKey(aiPlayerID)
                && AIPlayerManager.GetDiplomacyType(aiPlayerID, a.Key) == AIPlayerManager.DIPLOMACY_TYPE.ALLIED)
            {
                ids.Add(a.Key);
            }
        }
        return ids;
    }

    /// <summary>
    /// Team mask for the members of an AI controller. A group that turns on a player it is not at
    /// war with takes the always-hostile mask, so it cannot walk through the doors that player
    /// leaves open to its faction.
    /// </summary>
    public static uint GetTPNLForAIController(AIPlayer aiPlayerThis, List<int> aiPlayerIDsHostileTo, int aiPlayerIDTarget)
    {
        foreach (int id in aiPlayerIDsHostileTo)
        {
            if (IsHostileBeyondDiplomacy(aiPlayerThis, id))
            {
                return AIPlayerManager.GetTPNLAlwaysHostile();
            }
        }
        if (IsHostileBeyondDiplomacy(aiPlayerThis, aiPlayerIDTarget))
        {
            return AIPlayerManager.GetTPNLAlwaysHostile();
        }
        return aiPlayerThis.GetTPNL();
    }

    static bool IsHostileBeyondDiplomacy(AIPlayer aiPlayerThis, int aiPlayerID)
    {
        if (aiPlayerID == aiPlayerThis.OwnerID || !AIPlayerManager.AIPlayers.ContainsKey(aiPlayerID))
        {
            return false;
        }
        return !AIPlayerManager.IsAIPlayerConnectionHostile(aiPlayerThis.OwnerID, aiPlayerID);
    }

    /// <summary>
    /// Resets the creature's team mask after its owner or its controller's hostilities changed.
    /// </summary>
    public static void ResetTPNLOfNpc(Creature creature)
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(creature.NTIdentity.OwnerID);
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        if (aiPlayer == null || moveController == null)
        {
            return;
        }
        if (creature.AIController == null)
        {
            moveController.ResetTPNL(aiPlayer.GetTPNL());
            return;
        }
        int aiPlayerIDTarget = creature.AIController.GetAIPlayerIDTarget();
        if (!creature.AIController.CheckIfAIControllerHostile(aiPlayerIDTarget))
        {
            aiPlayerIDTarget = -2;
        }
        moveController.ResetTPNLFromAI(GetTPNLForAIController(aiPlayer, creature.AIController.GetAIPlayerIDsHostileTo(), aiPlayerIDTarget));
    }

    #endregion

    #region Equipment

    /// <summary>
    /// Sum of the AI equipment values of the weapons, blocks and body armour that the player's
    /// living, free colonists carry.
    /// </summary>
    public static int CaluclateEquipValueOfAIPlayer(AIPlayer aiPlayer)
    {
        if (aiPlayer == null)
        {
            return 0;
        }
        int value = 0;
        foreach (Npc npc in NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(aiPlayer.OwnerID))
        {
            value += GetEquipValue(npc.NpcItemUseController.ItemUnitWeapon);
            value += GetEquipValue(npc.NpcItemUseController.ItemUnitWeaponBlock);
            value += GetEquipValue(npc.NpcItemUseController.ItemUnitBodyArmor);
        }
        return value;
    }

    static int GetEquipValue(ItemUnitResource itemUnit)
    {
        ItemEquipment item = itemUnit.Item as ItemEquipment;
        return item == null ? 0 : item.PSIAIPlayerEquipment.AIEquipmentValue;
    }

    public static int CaluclateEquipValueOfAllAIPlayer()
    {
        int value = 0;
        foreach (KeyValuePair<int, AIPlayer> a in AIPlayerManager.AIPlayers)
        {
            if (a.Value.IsPlayer)
            {
                value += CaluclateEquipValueOfAIPlayer(a.Value);
            }
        }
        return value;
    }

    /// <summary>
    /// Share (0..1) of the player's free colonists that are immobilized or dead; 1 when it has none.
    /// </summary>
    public static float CaluclateAIPlayerImmobilizedFactor(int aiPlayerID)
    {
        int count = 0;
        int countImmobilized = 0;
        foreach (Npc npc in NpcManager.GetAllNpcsOfOwner(aiPlayerID))
        {
            if (npc.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }
            count++;
            if (npc.NpcStatusController.IsImmobilized() || npc.NpcStatusController.IsDead())
            {
                countImmobilized++;
            }
        }
        return count == 0 ? 1f : (float)countImmobilized / count;
    }

    /// <summary>
    /// Share (0..1) of the members of the NPC group controller that are dead; 1 when the group has
    /// none left or is gone.
    /// </summary>
    public static float CaluclateAIControllerKilledFactor(int aiControllerID)
    {
        List<Npc> npcs = NpcManager.GetAllNpcsOfAIController(aiControllerID);
        if (npcs.Count == 0)
        {
            return 1f;
        }
        int countDead = 0;
        foreach (Npc npc in npcs)
        {
            if (npc.NpcStatusController.IsDead())
            {
                countDead++;
            }
        }
        return (float)countDead / npcs.Count;
    }

    #endregion

    #region Combat

    public static bool IsCreatureCombatControllerTarget(Creature creature)
    {
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        return cc != null && cc.StatusControllerTarget != null && !cc.StatusControllerTarget.IsDead();
    }

    public static bool IsCreatureCombatControllerTargetExpectBuildComponent(Creature creature)
    {
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        return IsCreatureCombatControllerTarget(creature) && !(cc.StatusControllerTarget is BuildComponentStatusController);
    }

    public static bool IsCreatureCombatControllerVisible(Creature creature)
    {
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        return cc != null && cc.CombatViewController.StatusControllerTargets.Count != 0;
    }

    public static bool IsCreatureCombatControllerAliveVisible(Creature creature)
    {
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        return cc != null && cc.CombatViewController.IsAnyTargetAlive();
    }

    /// <summary>
    /// A break-down or hunting attack may target only a creature that is alive, free to be reached
    /// and not in a break-down itself (which also keeps the attacker from choosing itself).
    /// </summary>
    public static bool IsCreateCombatAttackFromBreakDownAllowed(Creature creatureTarget)
    {
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creatureTarget);
        if (sc == null || !sc.IsAlive() || sc.IsBlockedAll() || sc.IsInJump() || sc.IsInBreakDown() || sc.IsInBreakDownRS())
        {
            return false;
        }
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creatureTarget);
        return mc.MoveControllerAsItemInfo.LinkedItemContainer == null;
    }

    /// <summary>
    /// A colonist hit by another colonist in a break-down fights back, unless it is already busy in
    /// combat, cannot move or will not fight.
    /// </summary>
    public static void CheckNpcBreakDownFightBackActionSEServer(object creatureTarget, object damageDealer)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        Npc npc = creatureTarget as Npc;
        Npc npcDealer = damageDealer as Npc;
        if (npc == null || npcDealer == null || npc == npcDealer)
        {
            return;
        }
        if (!(npcDealer.AIController is AIControllerNpcBreakDown) || !npcDealer.NpcStatusController.IsInBreakDown())
        {
            return;
        }
        if (!npc.NpcStatusController.IsAlive() || npc.NpcStatusController.IsInBreakDown() || npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        if (npc.CreatureCombatController.IsInMeleeCombat || npc.CreatureCombatController.StatusControllerTarget == npcDealer.NpcStatusController)
        {
            return;
        }
        if (NpcTraitManager.CheckTraitPacifist(npc))
        {
            return;
        }
        JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(npc, npcDealer.NpcStatusController);
        if (!jobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS);
        }
    }

    #endregion

    #region Creature state

    /// <summary>
    /// A creature takes no commands or interactions while it is dead, immobilized, blocked, in a
    /// break-down, in a jump or carried.
    /// </summary>
    public static bool IsCreatureInteractionBlocked(Creature creature)
    {
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creature);
        if (sc == null || sc.IsDestroyed || !sc.IsAlive() || sc.IsBlockedAll() || sc.IsInBreakDown() || sc.IsInBreakDownRS() || sc.IsInJump())
        {
            return true;
        }
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        return mc != null && mc.MoveControllerAsItemInfo.LinkedItemContainer != null;
    }

    /// <summary>
    /// Moving creatures unhatch with a go-to job of type UNHATCH; static ones with a despawn jump
    /// while their herd is not leaving the map.
    /// </summary>
    public static bool IsCreatureUnHatch(Creature creature)
    {
        CreatureStaticPositionController spc = Creature.TryGetStaticPositionControllerOfCreature(creature);
        if (spc != null && spc.IsDespawnOnTrigger)
        {
            AIControllerAnimalHerd herd = creature.AIController as AIControllerAnimalHerd;
            return herd != null && herd.State != AIControllerAnimalHerd.STATE.LEAVEMAP;
        }
        CreatureJobController jc = Creature.TryGetCreatureJobController(creature);
        CreatureJobGoToTerrainBlock job = jc == null ? null : jc.CurrentJob as CreatureJobGoToTerrainBlock;
        return job != null && job.JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.UNHATCH;
    }

    /// <summary>
    /// A creature that an active quest still refers to does not despawn.
    /// </summary>
    public static bool IsLeaveMapDespawnValid(Creature creature)
    {
        foreach (AIQuestController aiQuestController in AIQuestManager.AIQuestControllers)
        {
            if (aiQuestController.State == AIQuestController.STATE.ACTIVE && aiQuestController.AIQuestCreatures.Contains(creature))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only a free creature walking its going-around job is converted into a sleep job.
    /// </summary>
    public static bool IsCreatureValidSleepAction(Creature creature)
    {
        if (!AICF.AICF_IsJobSearchValid(creature))
        {
            return false;
        }
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        if (cc != null && cc.IsInAnyCombat())
        {
            return false;
        }
        CreatureJobController jc = Creature.TryGetCreatureJobController(creature);
        CreatureJobGoToTerrainBlock job = jc == null ? null : jc.CurrentJob as CreatureJobGoToTerrainBlock;
        return job != null && job.CommandType == CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL && job.JobType < (byte)CreatureJobGoToTerrainBlock.JOBTYPE_ANIMAL.DEFAULT;
    }

    /// <summary>
    /// Only a free creature in its stay (sleep) job is converted back into a going-around job.
    /// </summary>
    public static bool IsCreatureValidWakeUpAction(Creature creature)
    {
        if (!AICF.AICF_IsJobSearchValid(creature))
        {
            return false;
        }
        CreatureJobController jc = Creature.TryGetCreatureJobController(creature);
        return jc != null && jc.CurrentJob is CreatureJobStay;
    }

    #endregion

    #region Panel colors

    /// <summary>
    /// Pets show their owner's name panel colour.
    /// </summary>
    public static Color GetCreaturePanelNamePanelColor(Creature creature)
    {
        return AIPlayerManager.GetGeneralMaterials(creature.NTIdentity.OwnerID).MCs.ColorNamePanels;
    }

    /// <summary>
    /// Prisoners show their captor's prisoner colour, everyone else their owner's name panel colour.
    /// </summary>
    public static Color GetNpcIconNamePanelColor(Npc npc)
    {
        int aiPlayerIDCaptor = AIPrisonManager.GetAIPlayerOwnerOfAIController(npc);
        if (aiPlayerIDCaptor != -2 && npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return AIPlayerManager.GetGeneralMaterials(aiPlayerIDCaptor).MCs.ColorNamePanelsPrisoner;
        }
        return AIPlayerManager.GetGeneralMaterials(npc.NTIdentity.OwnerID).MCs.ColorNamePanels;
    }

    /// <summary>
    /// Menu name panel: prisoners in their captor's prisoner colour, everyone else in their owner's
    /// menu colour.
    /// </summary>
    public static Color GetNpcPanelNamePanelColor(Npc npc)
    {
        int aiPlayerIDCaptor = AIPrisonManager.GetAIPlayerOwnerOfAIController(npc);
        if (aiPlayerIDCaptor != -2 && npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return AIPlayerManager.GetGeneralMaterials(aiPlayerIDCaptor).MCs.ColorNamePanelsPrisoner;
        }
        return AIPlayerManager.GetGeneralMaterials(npc.NTIdentity.OwnerID).MCs.ColorMenuNamePanels;
    }

    #endregion

    #region Beds

    /// <summary>
    /// Free slot of a normal bed: not assigned to another colonist and not in use.
    /// </summary>
    public static BedNpcSlot SearchFreeBedNpcSlotOfBed(BuildComponentBed bed, Npc npc)
    {
        if (bed == null || bed.Type != BuildComponentBed.BED_TYPE.NORMAL)
        {
            return null;
        }
        foreach (BedNpcSlot slot in bed.BedSlots)
        {
            if ((slot.ReferencedNpc == null || slot.ReferencedNpc == npc) && IsBedSlotNotInUse(slot, npc))
            {
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// Nearest free slot of a normal bed of the colonist's owner.
    /// </summary>
    public static BedNpcSlot SearchFreeBedNpcSlot(Npc npc)
    {
        if (npc == null)
        {
            return null;
        }
        BedNpcSlot found = null;
        float distanceMin = float.MaxValue;
        foreach (BuildComponentBed bed in MainManager.BuildingManager.BuildComponentsBed)
        {
            if (bed.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
            {
                continue;
            }
            BedNpcSlot slot = SearchFreeBedNpcSlotOfBed(bed, npc);
            float distance = Vector3.Distance(bed.TerrainBlock.GlobalTopMiddlePosition, npc.transform.position);
            if (slot != null && distance < distanceMin)
            {
                found = slot;
                distanceMin = distance;
            }
        }
        return found;
    }

    /// <summary>
    /// Gives a colonist without a bed the nearest free normal bed of its owner (server).
    /// </summary>
    public static void TryAutoAssignNpcToBedServer(Npc npc)
    {
        if (!NTSettings.IsServer() || npc.NpcStatusController.BedNpcSlotLinked != null || npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        BedNpcSlot slot = SearchFreeBedNpcSlot(npc);
        if (slot != null)
        {
            slot.BuildComponent.LinkNpcAutoServer(npc, slot.Index, BuildComponentBed.AUTO_ASSIGN_TYPE.SELF);
        }
    }

    public static BedNpcSlot SearchFreeBedNpcSlotHospital(Npc npc, int aiPlayerID, Vector3 position)
    {
        return SearchNearestFreeBedNpcSlot(BuildComponentBed.BED_TYPE.HOSPITAL, npc, null, aiPlayerID, position, float.MaxValue);
    }

    public static BedNpcSlot SearchFreeBedNpcSlotGuest(Npc npc, int aiPlayerID, Vector3 position, float distance)
    {
        return SearchNearestFreeBedNpcSlot(BuildComponentBed.BED_TYPE.GUEST, npc, null, aiPlayerID, position, distance);
    }

    /// <summary>
    /// Nearest free guest bed of any of the given owners within the distance.
    /// </summary>
    public static BedNpcSlot SearchFreeBedNpcSlotGuest(Npc npc, List<int> aiPlayerIDs, Vector3 position, float distance)
    {
        return SearchNearestFreeBedNpcSlot(BuildComponentBed.BED_TYPE.GUEST, npc, aiPlayerIDs, -2, position, distance);
    }

    /// <summary>
    /// Nearest prison cell of the owner with no other prisoner assigned and not in use.
    /// </summary>
    public static BedNpcSlot SearchFreeBedNpcSlotPrisonCell(Npc npcPrisoner, Npc npcCarrier, int aiPlayerID, Vector3 position)
    {
        return SearchNearestFreeBedNpcSlot(BuildComponentBed.BED_TYPE.PRISON, npcPrisoner, null, aiPlayerID, position, float.MaxValue);
    }

    static BedNpcSlot SearchNearestFreeBedNpcSlot(BuildComponentBed.BED_TYPE bedType, Npc npc, List<int> aiPlayerIDs, int aiPlayerID, Vector3 position, float distanceMax)
    {
        BedNpcSlot found = null;
        float distanceMin = distanceMax;
        foreach (BuildComponentBed bed in MainManager.BuildingManager.BuildComponentsBed)
        {
            if (bed.Type != bedType)
            {
                continue;
            }
            if (aiPlayerIDs != null ? !aiPlayerIDs.Contains(bed.NTIdentity.OwnerID) : bed.NTIdentity.OwnerID != aiPlayerID)
            {
                continue;
            }
            float distance = Vector3.Distance(bed.TerrainBlock.GlobalTopMiddlePosition, position);
            if (distance > distanceMin)
            {
                continue;
            }
            foreach (BedNpcSlot slot in bed.BedSlots)
            {
                if (bedType == BuildComponentBed.BED_TYPE.PRISON && slot.ReferencedNpc != null && slot.ReferencedNpc != npc)
                {
                    continue;
                }
                if (IsBedSlotNotInUse(slot, npc))
                {
                    found = slot;
                    distanceMin = distance;
                    break;
                }
            }
        }
        return found;
    }

    static bool IsBedSlotNotInUse(BedNpcSlot slot, Npc npc)
    {
        return !slot.ProgressLockNpc.IsLocked() || slot.ProgressLockNpc.GetReferencedObject() == (object)npc;
    }

    /// <summary>
    /// The bed's first action block with a nav level, else its first action block.
    /// </summary>
    public static TerrainBlock GetTerrainBlockAroundBed(CreatureStatusController statusController)
    {
        if (statusController.BedNpcSlotCurrent == null || statusController.BedNpcSlotCurrent.BuildComponent == null)
        {
            return null;
        }
        return statusController.BedNpcSlotCurrent.BuildComponent.GetTerrainBlockAroundBed();
    }

    /// <summary>
    /// Only an action block of the bed the creature lies in that has a nav level, or null.
    /// </summary>
    public static TerrainBlock GetTerrainBlockOnlyAroundBed(Creature creature)
    {
        CreatureJobController jc = Creature.TryGetCreatureJobController(creature);
        CreatureJobOffState offState = jc == null ? null : jc.CurrentJob as CreatureJobOffState;
        BuildComponentBed bed = offState != null ? offState.BuildComponentBed : null;
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creature);
        if (bed == null && sc != null && sc.BedNpcSlotCurrent != null)
        {
            bed = sc.BedNpcSlotCurrent.BuildComponent;
        }
        if (bed == null)
        {
            return null;
        }
        foreach (TerrainBlocKNpcJobAction action in bed.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo)
        {
            if (action.TerrainBlock.TerrainNavLevel != null)
            {
                return action.TerrainBlock;
            }
        }
        return null;
    }

    #endregion

    #region Falling

    /// <summary>
    /// True for a creature whose bed was destroyed under it (server check).
    /// </summary>
    public static bool CheckFallOutBedAfterDestroy(Creature creature)
    {
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creature);
        return sc != null && !sc.IsDestroyed && sc.StatusStayController.TerrainBlockAfterBedDestroyed != null;
    }

    /// <summary>
    /// Runs on server and clients: the creature leaves the destroyed bed and stands on the given
    /// block with a waiting go-to job.
    /// </summary>
    public static void ExecuteFallOutBedAfterDestroy(Creature creature, TerrainBlock terrainBlock)
    {
        if (creature == null || terrainBlock == null)
        {
            return;
        }
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creature);
        sc.StatusStayController.TerrainBlockAfterBedDestroyed = null;
        if (sc.BedNpcSlotCurrent != null && BMF.IsBCDestroyed(sc.BedNpcSlotCurrent.BuildComponent))
        {
            sc.BedNpcSlotCurrent = null;
        }
        CreatureJobGoToTerrainBlock.InstantInit(creature, SearchTerrainBlockFalling(terrainBlock), NTTimeManager.NTTimeGame, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
    }

    /// <summary>
    /// True for a living, free creature whose block lost its nav level (its ground was destroyed).
    /// </summary>
    public static bool CheckCreatureFallingAfterDestroy(Creature creature)
    {
        CreatureStatusController sc = Creature.TryGetStatusControllerOfCreature(creature);
        if (sc == null || sc.IsDestroyed || sc.IsDead() || sc.IsInJump())
        {
            return false;
        }
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        if (mc.MoveControllerAsItemInfo.LinkedItemContainer != null || mc.MoveControllerAsItemInfo.LinkedCreature != null)
        {
            return false;
        }
        TerrainBlock terrainBlock = mc.GetCurrentTerrainBlock();
        return terrainBlock != null && terrainBlock.TerrainNavLevel == null;
    }

    /// <summary>
    /// The first block with a nav level from the given one downward, else the first walkable one,
    /// else the given block.
    /// </summary>
    public static TerrainBlock SearchTerrainBlockFalling(TerrainBlock terrainBlock)
    {
        for (TerrainBlock tb = terrainBlock; tb != null; tb = TF.TerrainBlockBottomBlock(tb))
        {
            if (tb.TerrainNavLevel != null)
            {
                return tb;
            }
        }
        TerrainBlock walkable = TF.GetWalkableTerrainBlockInYMinus(terrainBlock);
        return walkable != null ? walkable : terrainBlock;
    }

    #endregion

    #region Animal herd

    /// <summary>
    /// Adds the alpha's next going-around job to the batch and returns its target, around which the
    /// betas gather. A commanded block is approached within the betas' range, otherwise the alpha
    /// roams within its own range. An alpha that cannot move returns where it stands.
    /// </summary>
    public static TerrainBlock AIC_AnimalHerd_CreateAlphaHerd(AIControllerAnimalHerd aiController, List<NTS_CreatureJobGoToTerrainBlockInit> ntss, List<TerrainBlock> blockedPathBlocks, TerrainBlock terrainBlockCommand)
    {
        Creature alpha = GetHerdAlpha(aiController);
        if (alpha == null)
        {
            return terrainBlockCommand;
        }
        MoveController mc = Creature.TryGetMoveControllerOfCreature(alpha);
        TerrainBlock start = terrainBlockCommand != null ? terrainBlockCommand : mc.GetCurrentTerrainBlock();
        int range = terrainBlockCommand != null ? aiController.RANGE_BETAS.y : aiController.RANGE_ALPHA.y;
        return TryAddHerdJob(aiController, alpha, start, range, ntss, blockedPathBlocks);
    }

    /// <summary>
    /// As AIC_AnimalHerd_CreateAlphaHerd, but the alpha of a nest herd stays around its nest.
    /// </summary>
    public static TerrainBlock AIC_AnimalHerd_CreateAlphaNest(AIControllerAnimalHerd aiController, List<NTS_CreatureJobGoToTerrainBlockInit> ntss, List<TerrainBlock> blockedPathBlocks, TerrainBlock terrainBlockCommand)
    {
        Creature alpha = GetHerdAlpha(aiController);
        if (alpha == null)
        {
            return terrainBlockCommand;
        }
        TerrainBlock start = terrainBlockCommand != null ? terrainBlockCommand : GetHerdNestBlock(aiController, alpha);
        return TryAddHerdJob(aiController, alpha, start, aiController.RANGE_BETAS.y, ntss, blockedPathBlocks);
    }

    /// <summary>
    /// Adds a going-around job for every other free, moving member, each to its own block within
    /// the betas' range of the alpha's block.
    /// </summary>
    public static void AIC_AnimalHerd_CreateBetasHerd(AIControllerAnimalHerd aiController, List<NTS_CreatureJobGoToTerrainBlockInit> ntss, List<TerrainBlock> blockedPathBlocks, TerrainBlock terrainBlockAlpha)
    {
        foreach (Creature creature in aiController.Creatures)
        {
            if (creature == aiController.CreatureAlpha || !IsHerdMemberFree(aiController, creature))
            {
                continue;
            }
            TerrainBlock start = terrainBlockAlpha != null ? terrainBlockAlpha : Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
            TryAddHerdJob(aiController, creature, start, aiController.RANGE_BETAS.y, ntss, blockedPathBlocks);
        }
    }

    /// <summary>
    /// One member's default job: static members jump near the alpha (or where they are), moving
    /// ones roam around the alpha (betas) or within the alpha's range (the alpha).
    /// </summary>
    public static bool AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(AIControllerAnimalHerd aiController, Creature creature)
    {
        bool isAlpha = creature == aiController.CreatureAlpha || aiController.CreatureAlpha == null;
        TerrainBlock start = isAlpha ? Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock() : Creature.TryGetMoveControllerOfCreature(aiController.CreatureAlpha).GetCurrentTerrainBlock();
        Vector2Int range = isAlpha ? aiController.RANGE_ALPHA : aiController.RANGE_BETAS;
        if (creature.IsStatic())
        {
            Animal animal = creature as Animal;
            if (animal == null)
            {
                return false;
            }
            TerrainBlock tb = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(start, creature, range.y, range.y, 25, false);
            if (tb == null)
            {
                return false;
            }
            animal.CreatureStaticPositionController.NTJumpToPositionServer(tb, aiController.GetJobWaitTime(creature));
            return true;
        }
        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creature, start, Creature.GetCommandType(creature), AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), aiController.GetJobWaitTime(creature), range, null);
        if (jobSelectInfo.IsInvalid())
        {
            return false;
        }
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
        return true;
    }

    /// <summary>
    /// One member's default job in a nest herd: static members jump around the nest, moving ones
    /// roam within the betas' range of it.
    /// </summary>
    public static bool AIC_AnimalHerd_CreateFromJobSearchDefaultNest(AIControllerAnimalHerd aiController, Creature creature, float waitTime)
    {
        if (creature.IsStatic())
        {
            return CreatureJobGoToTerrainBlock.AIC_AnimalHerd_CreateStaticCreatureJobDefaultNest(aiController, creature, waitTime);
        }
        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creature, GetHerdNestBlock(aiController, creature), Creature.GetCommandType(creature), AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), waitTime, aiController.RANGE_BETAS, null);
        if (jobSelectInfo.IsInvalid())
        {
            return false;
        }
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
        return true;
    }

    /// <summary>
    /// A member of a sleeping herd lies down near the alpha (or where it is).
    /// </summary>
    public static bool AIHerdControllerCreateFromJobSearchSleep(AIControllerAnimalHerd aiController, Creature creature)
    {
        Creature alpha = aiController.CreatureAlpha;
        TerrainBlock start = (alpha != null && alpha != creature) ? Creature.TryGetMoveControllerOfCreature(alpha).GetCurrentTerrainBlock() : Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
        JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAnimalFrom(creature, start, aiController.RANGE_BETAS, null);
        if (jobSelectInfo.IsInvalid())
        {
            return false;
        }
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
        return true;
    }

    static Creature GetHerdAlpha(AIControllerAnimalHerd aiController)
    {
        Creature alpha = aiController.CreatureAlpha;
        if (alpha == null || !IsHerdMemberFree(aiController, alpha))
        {
            return null;
        }
        return alpha;
    }

    static bool IsHerdMemberFree(AIControllerAnimalHerd aiController, Creature creature)
    {
        return !creature.IsStatic() && AICF.AICF_IsJobSearchValid(creature) && !aiController.IsAnimalSpecialJob(creature);
    }

    static TerrainBlock GetHerdNestBlock(AIControllerAnimalHerd aiController, Creature creature)
    {
        TerrainBlock tb = aiController.TryGetTerrainBlockAroundNest();
        if (tb == null)
        {
            tb = aiController.TryGetTerrainBlockDirectNest();
        }
        return tb != null ? tb : Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
    }

    static TerrainBlock TryAddHerdJob(AIControllerAnimalHerd aiController, Creature creature, TerrainBlock start, int range, List<NTS_CreatureJobGoToTerrainBlockInit> ntss, List<TerrainBlock> blockedPathBlocks)
    {
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        TerrainBlock target = null;
        AIPathManager.SearchNewTargetTerrainPath(start, ref target, mc.TPNL, range, blockedPathBlocks);
        if (target == null || !target.IsWalkable)
        {
            return mc.GetCurrentTerrainBlock();
        }
        ntss.Add(CreatureJobGoToTerrainBlock.CreateNTS(creature, target, CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), AITameManager.TRUST_ACTION_TYPE.NULL, aiController.GetJobWaitTime(creature)));
        if (blockedPathBlocks != null)
        {
            blockedPathBlocks.Add(target);
        }
        return target;
    }

    #endregion
}
