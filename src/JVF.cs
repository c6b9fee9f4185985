/// <summary>
/// Decides whether a creature, NPC or animal may act on a target: a build component, item
/// container, terrain job, zone slot, path or space program. Most checks take an INVALID code by
/// ref, test in a fixed order and return false at the first failure after writing its code; on
/// success they return true and leave the code untouched. Many build on the CheckOwner and
/// CheckOwnerNTCoop overloads, and the general creature checks read the public IS_IGNORE_ flags,
/// which switch tests off for every caller at once. CheckItemContainerDirectCommand reports through
/// a JobSelectInfo instead.
/// </summary>
public static class JVF
{
  /// <summary>
  /// Reason codes written into the ref parameter of the checks below. Values are implicit, so VALID
  /// is 0 and is also the default value of the type. Inserting a member anywhere but the end
  /// renumbers every member after it, which matters wherever these codes are stored or compared as
  /// integers.
  /// </summary>
  public enum INVALID
  {
    VALID,
    UNKNOWN,
    OWNER,
    ISDEAD,
    ISBLOCKEDALL,
    ISIMMOBILIZED,
    ISINBREAKDOWN,
    ISINACTIVEJUMP,
    ISBURNING,
    C_NOT_EXISTS,
    C_NOT_NT_INIT,
    BUILD_COMPONENT,
    TERRAINJOB,
    TERRAINJOB_NOT_TO_HARVEST,
    NOT_MARKED,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_EMPTY,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_NULL,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_LOCKED,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED_FULL,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED_ALREADY,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_OWNER,
    ITEMCONTAINER_COLLECTOR_CONTAINERS_NOT_TRANSPORTABLE,
    ITEMCONTAINER_COLLECTOR_COUNT,
    ITEMCONTAINER_COLLECTOR_COUNT_ZERO,
    ITEMCONTAINER_ONLY_SPOILING_CREATURES_ALLOWED,
    ITEMCONTAINER_TERRAIN_ZONE_TARGET,
    ITEMCONTAINER_TERRAIN_ZONE_TARGET_COUNT,
    ITEMCONTAINER_TERRAINBLOCK_INVALID,
    BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED,
    BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED_NULL,
    BUILDCOMPONENT_PRE_NPCTARGET_COUNT,
    BUILDCOMPONENT_PRE_NPCTARGET,
    BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER,
    BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_ITEM_WRONG,
    BUILDCOMPONENT_WRONG_TYPE,
    BUILDCOMPONENT_NOT_REPAIRABLE,
    PLANT_TERRAIN_ZONE_TARGET,
    PATH_NAVIGATOR,
    TABLE_NOJOB,
    TABLE_WRONGJOB,
    TABLE_WRONG_SLOTINDEX,
    TABLE_WRONG_ITEMCOUNT,
    TABLE_WRONG_ICC_RETURN_TYPE,
    TABLE_SLOT_EMPTY,
    LOCKED,
    NO_NT_OBJECT,
    BUILD_STABLE_INVALID,
    BUILD_NOT_PREPARED,
    BUILD_BLOCKED_ITEMCONTAINER,
    BUILD_COMPONENT_ARTILLERY_CHECK,
    IS_IN_COMBAT_MODE,
    IS_NOT_IN_COMBAT_MODE,
    STATUSCONTROLLER_NULL,
    TARGET_ISDEAD,
    SCIENCE_NO_FIELD_SELECTED,
    SCIENCE_DONT_NEED_POINT,
    REFILL_TO_HIGH_COUNT,
    NO_FUEL,
    NO_POWER,
    NOT_WORKING,
    OVERPOWERED,
    BURY_INVALID,
    WRONG_JOB,
    NOT_TO_REPAIR,
    NOT_REPAIRABLE,
    REPAIR_INVALID_TIMER,
    REPAIR_INVALID_RESOURCES,
    EQUIP_AMMO_WRONG_WEAPON,
    EQUIP_AMMO_AMMO_INVALID,
    NO_AMMO,
    AMMO_FULL,
    NOT_IN_RANGE,
    NOT_VISIBLE,
    NO_RANGE_WEAPON_EQUIPED,
    NPC_INTERACTION_INVALID,
    ITEMCONTAINER_INVALID,
    AUTO_ASSIGN_INVALID,
    ALREADY_INTERACTING,
    INTERACTING_INVALID,
    INTERACTING_RELATIONSHIP_INVALID,
    SWITCH_STATE_NOT_REQUIRED,
    ENTERTAINMENT_BLOCKED,
    ANTENNA_INVALID,
    MAKE_RADIOCALL_INVALID,
    IS_NOT_DEAD,
    IS_NOT_STATIC,
    IS_IN_JUMP,
    BUILD_BC_SPACE_PROGRAM_INVALID,
    BUILD_BC_SPACE_PROGRAM_PAUSED,
    NOT_RESEARCHED,
    IS_BLOCKED_BY_MOVE,
    PRISONER_NOT_YOUR_CAPTIVE,
    WILL_ALREADY_BROKEN,
    IS_PARTNER,
    SKILL_TO_LOW,
    IS_BURNING,
    TOO_DIRTY,
    IS_BLOCKED_BY_PLANT,
    IS_BLOCKED_BY_TREE,
    IS_BLOCKED_BY_FIREBLOCK,
  }

  /// <summary>
  /// Read by CheckCreatureGeneralValid, CheckCreatureGeneralValidIgnoreCombat and
  /// CheckCreatureGeneralValidBurning: while true, an immobilized creature is not rejected as
  /// ISIMMOBILIZED. CheckNpcInteractValid and the tame-animal check test immobilization without
  /// consulting it.
  /// </summary>
  public static bool IS_IGNORE_IMMOBILIZED_SERVER = false;
  /// <summary>
  /// Skips the ISINBREAKDOWN rejection in CheckCreatureGeneralValid and
  /// CheckCreatureGeneralValidIgnoreCombat only; CheckCreatureGeneralValidBurning does not test
  /// breakdown at all.
  /// </summary>
  public static bool IS_IGNORE_BREAKDOWN_SERVER = false;
  /// <summary>
  /// Skips the ISINACTIVEJUMP rejection in all three general creature checks. Being static, each of
  /// these flags applies to every caller until it is reset.
  /// </summary>
  public static bool IS_IGNORE_ACTIVEJUMP_SERVER = false;
  /// <summary>
  /// Lets CheckCreatureGeneralValid and CheckCreatureGeneralValidBurning accept a creature that is
  /// not yet NT-initialised on the server. CheckCreatureGeneralValidForced,
  /// CheckCreatureGeneralValidIgnoreCombat and the interaction checks still reject it with
  /// C_NOT_NT_INIT.
  /// </summary>
  public static bool IS_IGNORE_NT_INIT = false;

  /// <summary>
  /// Shared sink for a ref argument whose code is not needed: CheckItemContainerDirectCommand
  /// passes it to CheckOwner, so a failed ownership test writes OWNER here. It is public and
  /// static, so its value reflects the last write from any caller, not one particular result.
  /// </summary>
  public static JVF.INVALID DEAD_INVALID = JVF.INVALID.VALID;

  /// <summary>
  /// Reports no code, only true or false. A creature that is not static passes at once. A static
  /// one fails while in a jump or an active jump. If its static position info says it cannot break
  /// through constructions, it also fails when block t holds a BuildComponent. Example: a static
  /// creature that is not jumping and cannot break through, aimed at a block with a BuildComponent,
  /// returns false. Aimed at a block without one, it returns true.
  /// </summary>
  public static bool CheckStaticValid(Creature creature, TerrainBlock t)
  {
    if (!creature.IsStatic())
    {
      return true;
    }

    if (creature.LinkedCreatureStatusController.IsInJump())
    {
      return false;
    }

    if (creature.LinkedCreatureStatusController.IsInActiveJump())
    {
      return false;
    }

    CreatureStaticPositionController staticPositionControllerOfCreature = Creature.TryGetStaticPositionControllerOfCreature(creature);
    if (!staticPositionControllerOfCreature.PSICreatureStaticPositionInfo.IsCanBreakThroughConstructions)
    {
      BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(t);
      if (buildComponent != null)
      {
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Fails with IS_PARTNER only when both arguments are Npc instances and c0 is in a love
  /// relationship with c1. Any other pair passes, including one with a non-Npc on either side. The
  /// relationship is asked only from c0's side.
  /// </summary>
  public static bool CheckIsNotPartner(object c0, object c1, ref JVF.INVALID invalid)
  {
    if (c0 is Npc && c1 is Npc && (c0 as Npc).NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(c1 as Npc))
    {
      invalid = JVF.INVALID.IS_PARTNER;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Either NPC missing gives C_NOT_EXISTS. Otherwise the pair passes when the captive relation
  /// holds in either direction: npc1 is a captive of npc0's owner, or npc0 is a captive of npc1's
  /// owner. Only when neither holds does it fail with PRISONER_NOT_YOUR_CAPTIVE.
  /// </summary>
  public static bool CheckInteractionPrisonerLetFreeValid(Npc npc0, Npc npc1, ref JVF.INVALID invalid)
  {
    if (npc0 == null || npc1 == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!AIPrisonManager.IsNpcCaptiveOf(npc1, npc0.NTIdentity.OwnerID) && !AIPrisonManager.IsNpcCaptiveOf(npc0, npc1.NTIdentity.OwnerID))
    {
      invalid = JVF.INVALID.PRISONER_NOT_YOUR_CAPTIVE;
      return false;
    }

    return true;
  }

  /// <summary>
  /// A null or destroyed component returns false without writing a code, so invalid keeps whatever
  /// it held before. A component whose item allows moving and that currently has move info
  /// registered with BuildMoveManager is reported as IS_BLOCKED_BY_MOVE. Everything else passes.
  /// </summary>
  public static bool CheckCraftMove(BuildComponent b, ref JVF.INVALID invalid)
  {
    if (b == null || BMF.IsBCDestroyed(b))
    {
      return false;
    }

    if (b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed && BuildMoveManager.GetBuildMoveInfo(b) != null)
    {
      invalid = JVF.INVALID.IS_BLOCKED_BY_MOVE;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Delegates entirely to the NPC's job controller and produces no reason code.
  /// </summary>
  public static bool CheckIsWFSV(Npc npc)
  {
    return npc.NpcJobController.IsWFSV();
  }

  /// <summary>
  /// Only a CreatureStatusController is tested; any other status controller passes at once. A dead
  /// target gives NPC_INTERACTION_INVALID and one in a jump gives IS_IN_JUMP. A target that is not
  /// immobilized passes. An immobilized target passes only if a move controller is found for its
  /// referenced object and that controller is linked to an item container; otherwise the result is
  /// NPC_INTERACTION_INVALID.
  /// </summary>
  public static bool CheckNpcInteractionWeaponInvalid(Creature creature, StatusController statusController, ref JVF.INVALID invalid)
  {
    if (!(statusController is CreatureStatusController))
    {
      return true;
    }

    if (statusController.IsDead())
    {
      invalid = JVF.INVALID.NPC_INTERACTION_INVALID;
      return false;
    }

    if (statusController.IsInJump())
    {
      invalid = JVF.INVALID.IS_IN_JUMP;
      return false;
    }

    if (!statusController.IsImmobilized())
    {
      return true;
    }

    MoveController moveControllerOfCreature = Creature.TryGetMoveControllerOfCreature(statusController.ReferencedObject);
    if (moveControllerOfCreature == null)
    {
      invalid = JVF.INVALID.NPC_INTERACTION_INVALID;
      return false;
    }

    if (moveControllerOfCreature.MoveControllerAsItemInfo.LinkedItemContainer == null)
    {
      invalid = JVF.INVALID.NPC_INTERACTION_INVALID;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Only the slot's NPC progress lock is tested; a locked slot gives LOCKED.
  /// </summary>
  public static bool CheckBedSlotValid(BedNpcSlot bedSlot, Npc npc, ref JVF.INVALID invalid)
  {
    if (bedSlot.ProgressLockNpc.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Validity is decided entirely by ItemContainerManager.ICCheckItemContainerValid; this only maps
  /// a false result to ITEMCONTAINER_INVALID.
  /// </summary>
  public static bool CheckItemContainerTransportValid(ItemContainer itemContainer, ref JVF.INVALID invalid)
  {
    if (ItemContainerManager.ICCheckItemContainerValid(itemContainer))
    {
      return true;
    }

    invalid = JVF.INVALID.ITEMCONTAINER_INVALID;
    return false;
  }

  /// <summary>
  /// Ownership here is strict equality of OwnerID values, with no sharing considered, unlike
  /// CheckOwnerNTCoop. The other CheckOwner overloads follow the same pattern for other target
  /// types, and each reports OWNER.
  /// </summary>
  public static bool CheckOwner(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid)
  {
    if (creature.NTIdentity.OwnerID == buildComponentBase.NTIdentity.OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  public static bool CheckOwner(Creature creature, TerrainJobBase terrainJob, ref JVF.INVALID invalid)
  {
    if (creature.NTIdentity.OwnerID == terrainJob.NTIdentity.OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  public static bool CheckOwner(Creature creature, ItemContainer itemContainer, ref JVF.INVALID invalid)
  {
    if (creature.NTIdentity.OwnerID == itemContainer.NTIdentity.OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// The owner compared is that of the slot's parent TerrainZoneItem.
  /// </summary>
  public static bool CheckOwner(Npc npc, TerrainZoneItemSlot terrainZoneItemSlot, ref JVF.INVALID invalid)
  {
    if (npc.NTIdentity.OwnerID == terrainZoneItemSlot.TerrainZoneItem.NTIdentity.OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// As with item slots, the owner comes from the slot's parent TerrainZonePlants.
  /// </summary>
  public static bool CheckOwner(Npc npc, TerrainZonePlantSlot terrainZonePlantSlot, ref JVF.INVALID invalid)
  {
    if (npc.NTIdentity.OwnerID == terrainZonePlantSlot.TerrainZonePlants.NTIdentity.OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// Passes when NTCoop reports the BUILDING share type as shared between the creature's owner and
  /// the component's owner, so a different owner can pass where CheckOwner would fail. The failure
  /// code is still OWNER.
  /// </summary>
  public static bool CheckOwnerNTCoop(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid)
  {
    if (NTCoop.IsShared(NTCoop.SHARE_TYPE.BUILDING, creature.NTIdentity.OwnerID, buildComponentBase.NTIdentity.OwnerID))
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// Same as the building variant, but it uses the TERRAINZONE_PLANTS share type and the owner of
  /// the slot's parent TerrainZonePlants. The plant overload of CheckTerrainJobValid and
  /// CheckNTS_PlantTerrainZoneTargetValid rely on it.
  /// </summary>
  public static bool CheckOwnerNTCoop(Npc npc, TerrainZonePlantSlot terrainZonePlantSlot, ref JVF.INVALID invalid)
  {
    if (NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, npc.NTIdentity.OwnerID, terrainZonePlantSlot.TerrainZonePlants.NTIdentity.OwnerID))
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// The target owner is read through GetNTIdentity on the status controller rather than from a
  /// creature.
  /// </summary>
  public static bool CheckOwner(Npc npc, StatusController statusController, ref JVF.INVALID invalid)
  {
    if (npc.NTIdentity.OwnerID == statusController.GetNTIdentity().OwnerID)
    {
      return true;
    }

    invalid = JVF.INVALID.OWNER;
    return false;
  }

  /// <summary>
  /// Minimal creature check: the creature exists, is NT-initialised on the server and is not dead,
  /// giving C_NOT_EXISTS, C_NOT_NT_INIT or ISDEAD in that order. It ignores every IS_IGNORE_ flag
  /// and has no immobilized, breakdown, jump, burning or combat test.
  /// </summary>
  public static bool CheckCreatureGeneralValidForced(Creature creature, int ownerId, ref JVF.INVALID invalid)
  {
    if (creature == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!creature.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Runs the same sequence as CheckCreatureGeneralValid up to burning, minus the ISBLOCKEDALL
  /// test. It never looks at combat state, so a creature passes whether it is in combat or not. Its
  /// NT-init test is not bypassed by IS_IGNORE_NT_INIT. The first failing test decides the code: a
  /// dead creature that is also burning reports ISDEAD.
  /// </summary>
  public static bool CheckCreatureGeneralValidIgnoreCombat(Creature creature, int ownerId, System.Type type, ref JVF.INVALID invalid, bool isHunting = false)
  {
    if (creature == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!creature.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    if (!JVF.IS_IGNORE_IMMOBILIZED_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsImmobilized())
    {
      invalid = JVF.INVALID.ISIMMOBILIZED;
      return false;
    }

    if (!JVF.IS_IGNORE_BREAKDOWN_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsInBreakDown())
    {
      invalid = JVF.INVALID.ISINBREAKDOWN;
      return false;
    }

    if (!JVF.IS_IGNORE_ACTIVEJUMP_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsInActiveJump())
    {
      invalid = JVF.INVALID.ISINACTIVEJUMP;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsBurning())
    {
      invalid = JVF.INVALID.ISBURNING;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Main creature gate, where the first failure wins. Tests run in this order: null, NT init
  /// (skippable by IS_IGNORE_NT_INIT), dead, blocked-all, immobilized, breakdown and active jump
  /// (each of these three skippable by its flag), then burning. For an Npc it then checks combat
  /// state against the job type in type. Non-Npc creatures skip that part and pass.
  /// </summary>
  public static bool CheckCreatureGeneralValid(Creature creature, int ownerId, System.Type type, ref JVF.INVALID invalid, bool isHunting = false)
  {
    if (creature == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!JVF.IS_IGNORE_NT_INIT && !creature.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsBlockedAll())
    {
      invalid = JVF.INVALID.ISBLOCKEDALL;
      return false;
    }

    if (!JVF.IS_IGNORE_IMMOBILIZED_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsImmobilized())
    {
      invalid = JVF.INVALID.ISIMMOBILIZED;
      return false;
    }

    if (!JVF.IS_IGNORE_BREAKDOWN_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsInBreakDown())
    {
      invalid = JVF.INVALID.ISINBREAKDOWN;
      return false;
    }

    if (!JVF.IS_IGNORE_ACTIVEJUMP_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsInActiveJump())
    {
      invalid = JVF.INVALID.ISINACTIVEJUMP;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsBurning())
    {
      invalid = JVF.INVALID.ISBURNING;
      return false;
    }

    // Combat rule by job type. Go-to-block, equip, medicate, melee and artillery inits pass
    // whatever the combat state. A ranged-combat init requires combat state when not hunting and
    // requires its absence when hunting. A ranged target update requires combat state. Any other
    // type is refused while in combat. Example: NTS_NpcJobCombatRangeInit with isHunting true and
    // the NPC in combat gives IS_IN_COMBAT_MODE; the same call with isHunting false passes.
    if (creature is Npc)
    {
      Npc npc = (Npc)creature;
      if (type == typeof(NTS_CreatureJobGoToTerrainBlockInit) || type == typeof(NTS_NpcJobEquipInit) || type == typeof(NTS_NpcJobMedicateInit) || type == typeof(NTS_CreatureJobCombatMeleeInit) || type == typeof(NTS_NpcJobUseArtilleryInit))
        return true;

      if (type == typeof(NTS_NpcJobCombatRangeInit))
      {
        if (!isHunting && !npc.CreatureCombatController.IsInCombatState)
        {
          invalid = JVF.INVALID.IS_NOT_IN_COMBAT_MODE;
          return false;
        }
        else if (isHunting && npc.CreatureCombatController.IsInCombatState)
        {
          invalid = JVF.INVALID.IS_IN_COMBAT_MODE;
          return false;
        }
      }
      else if (type == typeof(NTS_NpcJobCombatRangeTargetUpdate))
      {
        if (!npc.CreatureCombatController.IsInCombatState)
        {
          invalid = JVF.INVALID.IS_NOT_IN_COMBAT_MODE;
          return false;
        }
      }
      else if (npc.CreatureCombatController.IsInCombatState)
      {
        invalid = JVF.INVALID.IS_IN_COMBAT_MODE;
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Omits the burning, breakdown and combat tests of CheckCreatureGeneralValid, so a burning
  /// creature can pass. It keeps the null test, the NT-init test (skippable by IS_IGNORE_NT_INIT),
  /// dead and blocked-all, and the immobilized and active-jump tests, each skippable by its flag.
  /// </summary>
  public static bool CheckCreatureGeneralValidBurning(Creature creature, int ownerId, System.Type type, ref JVF.INVALID invalid)
  {
    if (creature == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!JVF.IS_IGNORE_NT_INIT && !creature.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(creature).IsBlockedAll())
    {
      invalid = JVF.INVALID.ISBLOCKEDALL;
      return false;
    }

    if (!JVF.IS_IGNORE_IMMOBILIZED_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsImmobilized())
    {
      invalid = JVF.INVALID.ISIMMOBILIZED;
      return false;
    }

    if (!JVF.IS_IGNORE_ACTIVEJUMP_SERVER && Creature.TryGetStatusControllerOfCreature(creature).IsInActiveJump())
    {
      invalid = JVF.INVALID.ISINACTIVEJUMP;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Checks the target NPC for an interaction. Existence, NT init, dead, immobilized, breakdown and
  /// combat state are always tested, and no IS_IGNORE_ flag is consulted. When isInteract is false,
  /// the target must also be unlocked and not already on its way to an interaction. When
  /// isReleationShip is false and isInteractor is true, the target must allow interaction for the
  /// interactor's owner. Otherwise the call logs that owner ID and fails with INTERACTING_INVALID.
  /// </summary>
  public static bool CheckNpcInteractValid(Npc npcTarget, Npc npcInteractor, bool isInteract, bool isInteractor, bool isReleationShip, ref JVF.INVALID invalid)
  {
    if (npcTarget == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!npcTarget.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(npcTarget).IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(npcTarget).IsImmobilized())
    {
      invalid = JVF.INVALID.ISIMMOBILIZED;
      return false;
    }

    if (Creature.TryGetStatusControllerOfCreature(npcTarget).IsInBreakDown())
    {
      invalid = JVF.INVALID.ISINBREAKDOWN;
      return false;
    }

    if (Creature.TryGetCombatControllerOfCreature(npcTarget).IsInCombatState)
    {
      invalid = JVF.INVALID.IS_IN_COMBAT_MODE;
      return false;
    }

    if (!isInteract && npcTarget.NpcInteractController.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (!isInteract && npcTarget.NpcInteractController.IsOnWayToInteraction)
    {
      invalid = JVF.INVALID.ALREADY_INTERACTING;
      return false;
    }

    if (!isReleationShip)
    {
      // npcInteractor is dereferenced only on this path, so it is read only when isReleationShip
      // is false and isInteractor is true.
      if (isInteractor && !npcTarget.NpcInteractController.IsInteractionAllowed(npcInteractor.NTIdentity.OwnerID))
      {
        Log.Writeln("OWNER ID " + npcInteractor.NTIdentity.OwnerID);
        invalid = JVF.INVALID.INTERACTING_INVALID;
        return false;
      }
    }

    return true;
  }

  /// <summary>
  /// Animal counterpart of CheckNpcInteractValid, reading the animal's linked status, combat and
  /// interact controllers. It also tests active jump, reported as IS_IN_JUMP rather than
  /// ISINACTIVEJUMP, and blocked-all. It has no ownership or interaction-permission test. The lock
  /// and on-the-way tests again run only when isInteract is false.
  /// </summary>
  public static bool CheckNpcInteractTameAnimalValid(Animal animalTarget, Npc npc, bool isInteract, bool isInteractor, bool isReleationShip, ref JVF.INVALID invalid)
  {
    if (animalTarget == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    if (!animalTarget.IsNTInitServer())
    {
      invalid = JVF.INVALID.C_NOT_NT_INIT;
      return false;
    }

    if (animalTarget.LinkedCreatureStatusController.IsDead())
    {
      invalid = JVF.INVALID.ISDEAD;
      return false;
    }

    if (animalTarget.LinkedCreatureStatusController.IsImmobilized())
    {
      invalid = JVF.INVALID.ISIMMOBILIZED;
      return false;
    }

    if (animalTarget.LinkedCreatureStatusController.IsInBreakDown())
    {
      invalid = JVF.INVALID.ISINBREAKDOWN;
      return false;
    }

    if (animalTarget.LinkedCreatureStatusController.IsInActiveJump())
    {
      invalid = JVF.INVALID.IS_IN_JUMP;
      return false;
    }

    if (animalTarget.LinkedCreatureStatusController.IsBlockedAll())
    {
      invalid = JVF.INVALID.ISBLOCKEDALL;
      return false;
    }

    if (animalTarget.CreatureCombatController.IsInCombatState)
    {
      invalid = JVF.INVALID.IS_IN_COMBAT_MODE;
      return false;
    }

    if (!isInteract && animalTarget.LinkedCreatureInteractController.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (!isInteract && animalTarget.LinkedCreatureInteractController.IsOnWayToInteraction)
    {
      invalid = JVF.INVALID.ALREADY_INTERACTING;
      return false;
    }

    return true;
  }

  /// <summary>
  /// First runs CheckNpcInteractValid with isReleationShip set to true, which skips that method's
  /// permission test, and passes its code through on failure. isForced then accepts at once.
  /// Otherwise the subtype picks the AIRelationShipManager rule that must allow the pair: partner,
  /// marriage or breakup. Other subtypes skip this step. Every failure after the first step reports
  /// INTERACTING_RELATIONSHIP_INVALID.
  /// </summary>
  public static bool CheckNpcInteractRelationShipValid(Npc npcTarget, Npc npcInteractor, bool isInteract, bool isInteractor, bool isForced, CreatureJobInteract.SUB_TYPE subType, ref JVF.INVALID invalid)
  {
    if (!JVF.CheckNpcInteractValid(npcTarget, npcInteractor, isInteract, isInteract, true, ref invalid))
    {
      return false;
    }

    if (isForced)
      return true;

    if (subType == CreatureJobInteract.SUB_TYPE.RS_PARTNER)
    {
      bool retVal = AIRelationShipManager.IsReleationShipPartnerAllowed(npcTarget, npcInteractor, true);
      if (!retVal)
      {
        invalid = JVF.INVALID.INTERACTING_RELATIONSHIP_INVALID;
        return false;
      }
    }
    else if (subType == CreatureJobInteract.SUB_TYPE.RS_MARRIAGE)
    {
      bool retVal = AIRelationShipManager.IsReleationShipMarriageAllowed(npcTarget, npcInteractor, true);
      if (!retVal)
      {
        invalid = JVF.INVALID.INTERACTING_RELATIONSHIP_INVALID;
        return false;
      }
    }
    else if (subType == CreatureJobInteract.SUB_TYPE.RS_BREAKUP)
    {
      bool retVal = AIRelationShipManager.IsReleationShipBreakUpAllowed(npcTarget, npcInteractor, true);
      if (!retVal)
      {
        invalid = JVF.INVALID.INTERACTING_RELATIONSHIP_INVALID;
        return false;
      }
    }

    // The break-up wait timers of both NPCs are tested after the subtype rule, so they apply to
    // every subtype, including those with no rule of their own. Only isForced bypasses them.
    if (!npcTarget.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
    {
      invalid = JVF.INVALID.INTERACTING_RELATIONSHIP_INVALID;
      return false;
    }

    if (!npcInteractor.NpcRelationShipController.NpcRelationShipPartnerController.NTTimerBreakUpWait.IsFinished())
    {
      invalid = JVF.INVALID.INTERACTING_RELATIONSHIP_INVALID;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Checks a target's status controller. A missing one gives STATUSCONTROLLER_NULL, a dead one
  /// gives TARGET_ISDEAD (distinct from the ISDEAD used by the general creature checks), and one in
  /// a jump gives IS_IN_JUMP.
  /// </summary>
  public static bool CheckStatusControllerValid(Creature creature, StatusController statusController, ref JVF.INVALID invalid)
  {
    if (statusController == null)
    {
      invalid = JVF.INVALID.STATUSCONTROLLER_NULL;
      return false;
    }

    if (statusController.IsDead())
    {
      invalid = JVF.INVALID.TARGET_ISDEAD;
      return false;
    }

    if (statusController.IsInJump())
    {
      invalid = JVF.INVALID.IS_IN_JUMP;
      return false;
    }

    return true;
  }

  /// <summary>
  /// The three build-component checks share the null test (NO_NT_OBJECT) and the NPC progress lock
  /// test (LOCKED) and differ in ownership. This one rejects with BUILD_COMPONENT only when the
  /// owners differ and the creature's AI controller is hostile to the component's AI player, so a
  /// different but non-hostile owner passes. isCheckOwner false skips ownership entirely, but the
  /// lock is always tested.
  /// </summary>
  public static bool CheckBuildComponentValidNotHostile(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool isCheckOwner = true)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (isCheckOwner && (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID) && AIF.IsAIControllerHostileToAIPlayerID(creature, buildComponentBase))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Strict variant: with isCheckOwner true, any OwnerID mismatch gives BUILD_COMPONENT. Example:
  /// creature owner 2, component owner 3, not hostile. The NotHostile check passes and this one
  /// fails.
  /// </summary>
  public static bool CheckBuildComponentValid(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool isCheckOwner = true)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (isCheckOwner && (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Ownership passes when NTCoop reports the BUILDING share type as shared between the two owners.
  /// A mismatch reports BUILD_COMPONENT here, where CheckOwnerNTCoop would report OWNER.
  /// </summary>
  public static bool CheckBuildComponentValidNTCoop(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool isCheckOwner = true)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (isCheckOwner && !NTCoop.IsShared(NTCoop.SHARE_TYPE.BUILDING, creature.NTIdentity.OwnerID, buildComponentBase.NTIdentity.OwnerID))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Ownership is always strict here, with no flag to skip it. The type test comes before the cast,
  /// so the cast cannot fail. slotIndex indexes TableNpcSlots directly with no range test, so it
  /// must lie inside that list. A locked slot reports LOCKED, the same code as a locked component.
  /// </summary>
  public static bool CheckBuildComponentTableValid(Creature creature, BuildComponentBase buildComponentBase, int slotIndex, ref JVF.INVALID invalid)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (!(buildComponentBase is BuildComponentTable))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_WRONG_TYPE;
      return false;
    }

    if (((BuildComponentTable)buildComponentBase).TableSlotController.TableNpcSlots[slotIndex].ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Combines the hostility-based ownership of CheckBuildComponentValidNotHostile with the
  /// table-style slot lock. It then fails with ENTERTAINMENT_BLOCKED when the component's game
  /// event controller blocks entertainment. As with tables, slotIndex must lie within
  /// TableNpcSlots, and the type test guards both casts.
  /// </summary>
  public static bool CheckBuildComponentEntertainmentValid(Creature creature, BuildComponentBase buildComponentBase, int slotIndex, ref JVF.INVALID invalid, bool isCheckOwner = true)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (isCheckOwner && (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID) && AIF.IsAIControllerHostileToAIPlayerID(creature, buildComponentBase))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (!(buildComponentBase is BuildComponentEntertainment))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_WRONG_TYPE;
      return false;
    }

    if (((BuildComponentEntertainment)buildComponentBase).TableSlotController.TableNpcSlots[slotIndex].ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (((BuildComponentEntertainment)buildComponentBase).GameEventController.IsEntertainmentBlocked())
    {
      invalid = JVF.INVALID.ENTERTAINMENT_BLOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Strict ownership, the component lock and the type test work as for tables, then the radio
  /// component's antenna must be valid. The call itself is checked by
  /// AIRadioMessageManager.CheckRadioCallValid for aiPlayerID and slotIndex. Any result other than
  /// 0 counts as failure and gives MAKE_RADIOCALL_INVALID. Here slotIndex is only handed to that
  /// manager and does not index a slot list.
  /// </summary>
  public static bool CheckBuildComponentRadioComponentValid(Creature creature, BuildComponentBase buildComponentBase, int slotIndex, int aiPlayerID, ref JVF.INVALID invalid)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (buildComponentBase.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    if (!(buildComponentBase is BuildComponentRadioComponent))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_WRONG_TYPE;
      return false;
    }

    if (!((BuildComponentRadioComponent)buildComponentBase).IsAntennaValid())
    {
      invalid = JVF.INVALID.ANTENNA_INVALID;
      return false;
    }

    if (AIRadioMessageManager.CheckRadioCallValid(aiPlayerID, slotIndex) != 0)
    {
      invalid = JVF.INVALID.MAKE_RADIOCALL_INVALID;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Trader side of the market table. Ownership fails only when the owners differ and
  /// AIPlayerManager reports the connection between them as hostile. Unlike the other
  /// build-component checks, the NPC progress lock is not tested. Instead, when checkLocked is
  /// true, the trader interaction lock must be free.
  /// </summary>
  public static bool CheckBuildComponentInteractionMarketTableTraderValid(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool checkLocked)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID && AIPlayerManager.IsAIPlayerConnectionHostile(creature.NTIdentity.OwnerID, buildComponentBase.NTIdentity.OwnerID))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (!(buildComponentBase is BuildComponentInteraction))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_WRONG_TYPE;
      return false;
    }

    if (checkLocked && ((BuildComponentInteraction)buildComponentBase).TProgressLockInteractionTrader.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Identical to the trader variant except that it reads TProgressLockInteractionYou, so the two
  /// sides are checked against separate locks.
  /// </summary>
  public static bool CheckBuildComponentInteractionMarketTableYouValid(Creature creature, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool checkLocked)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (creature.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID && AIPlayerManager.IsAIPlayerConnectionHostile(creature.NTIdentity.OwnerID, buildComponentBase.NTIdentity.OwnerID))
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    if (!(buildComponentBase is BuildComponentInteraction))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_WRONG_TYPE;
      return false;
    }

    if (checkLocked && ((BuildComponentInteraction)buildComponentBase).TProgressLockInteractionYou.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Only existence and, when checkOwner is true, strict ownership are tested. The per-slot lock is
  /// what CheckBedSlotValid tests.
  /// </summary>
  public static bool CheckBuildComponentBedValid(Npc npc, BuildComponentBase buildComponentBase, ref JVF.INVALID invalid, bool checkOwner = true)
  {
    if (buildComponentBase == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (checkOwner && npc.NTIdentity.OwnerID != buildComponentBase.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// The terrain-job overloads share one shape: null gives NO_NT_OBJECT, a strict owner mismatch
  /// gives TERRAINJOB, and a locked job gives LOCKED here. Overload resolution picks the variant by
  /// the static type of the job argument.
  /// </summary>
  public static bool CheckTerrainJobValid(Npc npc, TerrainJobCutTree terrainJobCutTree, ref JVF.INVALID invalid)
  {
    if (terrainJobCutTree == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (npc.NTIdentity.OwnerID != terrainJobCutTree.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    if (terrainJobCutTree.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Same three tests and codes, for a replace-build-component job.
  /// </summary>
  public static bool CheckTerrainJobValid(Npc npc, TerrainJobReplaceBuildComponent terrainJob, ref JVF.INVALID invalid)
  {
    if (terrainJob == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (npc.NTIdentity.OwnerID != terrainJob.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    if (terrainJob.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Plant harvesting differs: the plant must exist, while the cut job and the zone slot are each
  /// optional. A job that is present must match the NPC's owner exactly and be unlocked. A zone
  /// slot that is present must be shared under TERRAINZONE_PLANTS co-op and be unlocked. Either
  /// failure reports OWNER or LOCKED.
  /// </summary>
  public static bool CheckTerrainJobValid(Npc npc, TerrainPlant terrainPlant, TerrainJobCutPlant terrainJob, ref JVF.INVALID invalid)
  {
    if (terrainPlant == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    // isMarkedAlowed comes from the harvest job's rule for unmarked plants. isToHarvest is true
    // only when the plant sits in a zone slot whose zone allows exactly this plant's item type.
    bool isMarkedAlowed = NpcJobTerrainPlantHarvest.IsNotMarkedAllowed(npc, terrainPlant);
    bool isToHarvest = terrainPlant.TerrainZonePlantSlot != null && terrainPlant.TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed == terrainPlant.ItemTerrainPlant;

    TerrainZonePlantSlot zoneSlot = terrainPlant.TerrainZonePlantSlot;

    if (terrainJob != null)
    {
      if (terrainJob.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
      {
        invalid = JVF.INVALID.OWNER;
        return false;
      }

      if (terrainJob.IsLocked())
      {
        invalid = JVF.INVALID.LOCKED;
        return false;
      }
    }

    if (zoneSlot != null)
    {
      // CheckOwnerNTCoop already writes OWNER on failure; the same value is set again here.
      if (!CheckOwnerNTCoop(npc, zoneSlot, ref invalid))
      {
        invalid = JVF.INVALID.OWNER;
        return false;
      }

      if (zoneSlot.IsLocked())
      {
        invalid = JVF.INVALID.LOCKED;
        return false;
      }
    }

    // With neither a job nor a zone slot, only isMarkedAlowed can admit the plant; otherwise the
    // result is NOT_MARKED.
    if (terrainJob == null && zoneSlot == null && !isMarkedAlowed)
    {
      invalid = JVF.INVALID.NOT_MARKED;
      return false;
    }

    // A plant in a zone of its own type, with no job and not flagged IsToHarvest, is refused
    // unless marked-allowed. Example: the zone allows this plant type, IsToHarvest is false, there
    // is no job and isMarkedAlowed is false, giving TERRAINJOB_NOT_TO_HARVEST. The same plant with
    // IsToHarvest true goes on to the lock test.
    if (terrainJob == null && !terrainPlant.IsToHarvest && isToHarvest && !isMarkedAlowed)
    {
      invalid = JVF.INVALID.TERRAINJOB_NOT_TO_HARVEST;
      return false;
    }

    if (terrainPlant.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Mine-block and destroy-build-component jobs report TERRAINJOB both for an owner mismatch and
  /// for a locked job, so the code alone does not separate these two cases.
  /// </summary>
  public static bool CheckTerrainJobValid(Npc npc, TerrainJobMineBlock terrainJobMineBlocks, ref JVF.INVALID invalid)
  {
    if (terrainJobMineBlocks == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (npc.NTIdentity.OwnerID != terrainJobMineBlocks.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    if (terrainJobMineBlocks.IsLocked())
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    return true;
  }

  public static bool CheckTerrainJobValid(Npc npc, TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent, ref JVF.INVALID invalid)
  {
    if (terrainJobDestroyBuildComponent == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }

    if (npc.NTIdentity.OwnerID != terrainJobDestroyBuildComponent.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    if (terrainJobDestroyBuildComponent.IsLocked())
    {
      invalid = JVF.INVALID.TERRAINJOB;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Validates taking RemoveCount items from the containers listed in NTIdentidyIDs, and an empty
  /// list fails at once. Each ID must resolve to a container that is unlocked, owned by the NPC
  /// when checkOwner is true, and transportable; their item counts are summed. The zero test on
  /// RemoveCount runs after the loop, so a bad container takes precedence over a zero count.
  /// Example: counts 5, 3 and 0 with RemoveCount 9 sum to 8 and fail as
  /// ITEMCONTAINER_COLLECTOR_COUNT. RemoveCount 8 passes.
  /// </summary>
  public static bool CheckNTSItemContainerCollectorValid(Npc npc, NTS_ItemContainerCollector nts, ref JVF.INVALID invalid, bool checkOwner = true)
  {
    if (nts.NTIdentidyIDs.Length <= 0)
    {
      invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_EMPTY;
      return false;
    }

    int totalCount = 0;

    for (int i = 0; i < nts.NTIdentidyIDs.Length; i++)
    {
      ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyIDs[i]);

      if (itemContainer == null)
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_NULL;
        return false;
      }

      if (itemContainer.IsLocked())
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_LOCKED;
        return false;
      }

      // The OWNER code written by CheckOwner is replaced with the collector-specific owner code.
      if (checkOwner && !CheckOwner(npc, itemContainer, ref invalid))
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_OWNER;
        return false;
      }

      if (itemContainer.IsNotTransportableGeneral())
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_NOT_TRANSPORTABLE;
        return false;
      }

      totalCount += itemContainer.ItemSlot.ItemUnit.Count;
    }

    if (nts.RemoveCount == 0)
    {
      invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_COUNT_ZERO;
      return false;
    }

    if (totalCount < nts.RemoveCount)
    {
      invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_COUNT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Multi-lock variant for consumables, with no empty-list test. With no IDs the sum stays 0, so
  /// RemoveCount 0 fails as COUNT_ZERO and any positive RemoveCount fails as COUNT. Each container
  /// must not be fully multi-locked, must offer at least multiLockCount through GetCountMultiLock,
  /// and must not already be in multi-lock use by this creature. The owner and transport tests
  /// follow.
  /// </summary>
  public static bool CheckNTSItemContainerCollectorValidConsumable(Creature creature, NTS_ItemContainerCollector nts, ref JVF.INVALID invalid, bool isCheckOwner = true, int multiLockCount = 1)
  {
    int totalCount = 0;

    for (int i = 0; i < nts.NTIdentidyIDs.Length; i++)
    {
      ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyIDs[i]);

      if (itemContainer == null)
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_NULL;
        return false;
      }

      if (itemContainer.IsMultiLocked())
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED;
        return false;
      }

      if (itemContainer.GetCountMultiLock() < multiLockCount)
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED_FULL;
        return false;
      }

      if (itemContainer.IsAlreadyInMultiLockUse(creature))
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_MULTI_LOCKED_ALREADY;
        return false;
      }

      if (isCheckOwner && !CheckOwner(creature, itemContainer, ref invalid))
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_OWNER;
        return false;
      }

      if (itemContainer.IsNotTransportableGeneral())
      {
        invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_CONTAINERS_NOT_TRANSPORTABLE;
        return false;
      }

      // The sum uses GetCountMultiLock rather than the slot's item count used in the plain
      // collector check. Example with multiLockCount 1: containers offering 2 and 1 give 3, which
      // is enough for RemoveCount 3 but not for 4.
      totalCount += itemContainer.GetCountMultiLock();
    }

    if (nts.RemoveCount == 0)
    {
      invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_COUNT_ZERO;
      return false;
    }

    if (totalCount < nts.RemoveCount)
    {
      invalid = JVF.INVALID.ITEMCONTAINER_COLLECTOR_COUNT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Checks that every listed container passes ItemContainerManager's only-spoiling-creatures rule
  /// for this craft component. The rule reads the static ICVALID_ISONLYSPOILINGCREATURESALLOWED, so
  /// the component's setting is written there first. It is reset to false on both the failure exit
  /// and the success exit, so the flag holds the component's value only while the loop runs. An
  /// empty list passes.
  /// </summary>
  public static bool CheckNTSItemContainerCollectorValidBCCraft(BuildComponentCraft buildComponentCraft, NTS_ItemContainerCollector nts, ref JVF.INVALID invalid)
  {
    ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = ((ItemBuildComponentCraft)buildComponentCraft.ItemBuildComponent).PSIBuildCraftInfo.IsOnlySpoilingCreatureAllowed;
    for (int i = 0; i < nts.NTIdentidyIDs.Length; i++)
    {
      ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyIDs[i]);
      bool valid = ItemContainerManager.CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer);
      if (!valid)
      {
        ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
        invalid = JVF.INVALID.ITEMCONTAINER_ONLY_SPOILING_CREATURES_ALLOWED;
        return false;
      }
    }
    ItemContainerManager.ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
    return true;
  }

  /// <summary>
  /// Validates delivering addCount of item to build targets grouped in NTS_BCMultiInfos. Within a
  /// group, NTIdentidyIDs and SlotIndices are read at the same index j, so the two arrays are
  /// paired element by element. nts.Type decides whether an ID resolves to a BuildComponentPre or a
  /// TerrainJobReplaceBuildComponent. Both paths apply the same tests and take the required
  /// resource from the target's BCIB slot.
  /// </summary>
  public static bool CheckNTSBuildComponentsPreNpcTargetsValid(Npc npc, NTS_BuildComponentsPreNpcTargets nts, Item item, int addCount, ref JVF.INVALID invalid)
  {
    int totalCount = 0;

    BuildComponentsPreNpcTargets.TYPE type = (BuildComponentsPreNpcTargets.TYPE)nts.Type;

    for (int i = 0; i < nts.NTS_BCMultiInfos.Length; i++)
    {
      for (int j = 0; j < nts.NTS_BCMultiInfos[i].NTIdentidyIDs.Length; j++)
      {
        // Starts as a null resource; if nts.Type is neither BUILD nor REPLACE it stays null and the
        // request fails as REQUIRED_NULL below.
        ItemUnitResource itemUnitResource = ItemUnitResource.Null();
        int slotIndex = 0;
        if (type == BuildComponentsPreNpcTargets.TYPE.BUILD)
        {
          BuildComponentPre bc = NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[j]);
          slotIndex = nts.NTS_BCMultiInfos[i].SlotIndices[j];

          // A missing target, a slot locked in the BCIB or an owner mismatch all report
          // BUILDCOMPONENT_PRE_NPCTARGET, replacing any OWNER code CheckOwner wrote.
          if (bc == null || bc.BCIB.IsLockedAtSlot(slotIndex) || !CheckOwner(npc, bc, ref invalid))
          {
            invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
            return false;
          }

          // A slot index at or past BCIBSlots.Count gives SLOTINDEX_OVER.
          if (slotIndex >= bc.BCIB.BCIBSlots.Count)
          {
            invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER;
            return false;
          }

          itemUnitResource = bc.BCIB.GetRequiredItemUnit(slotIndex);
        }
        else if (type == BuildComponentsPreNpcTargets.TYPE.REPLACE)
        {
          TerrainJobReplaceBuildComponent bc = NTIdentityManager.GetObjectAs<TerrainJobReplaceBuildComponent>(nts.NTS_BCMultiInfos[i].NTIdentidyIDs[j]);
          slotIndex = nts.NTS_BCMultiInfos[i].SlotIndices[j];

          if (bc == null || bc.BCIB.IsLockedAtSlot(slotIndex) || !CheckOwner(npc, bc, ref invalid))
          {
            invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
            return false;
          }

          if (slotIndex >= bc.BCIB.BCIBSlots.Count)
          {
            invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER;
            return false;
          }

          itemUnitResource = bc.BCIB.GetRequiredItemUnit(slotIndex);
        }

        // Each slot must still require a resource, that resource must be the delivered item, and
        // its count must be positive. The first slot that breaks any of these ends the whole
        // check.
        if (itemUnitResource.IsNull())
        {
          invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED_NULL;
          return false;
        }

        if (itemUnitResource.Item != item)
        {
          invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_ITEM_WRONG;
          return false;
        }


        if (itemUnitResource.Count <= 0)
        {
          invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED;
          return false;
        }

        totalCount += itemUnitResource.Count;
      }
    }

    // Demand is summed over every slot of every group before the comparison. Example: two slots
    // requiring 4 and 6 of the item give 10, so addCount 10 passes and addCount 12 fails as
    // BUILDCOMPONENT_PRE_NPCTARGET_COUNT.
    if (totalCount < addCount)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_COUNT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Single-slot repair delivery through the component's BCR.BCIB. The tests mirror one iteration
  /// of the pre-target check. Then the slot's required count alone must cover addCount, and last, a
  /// repair-blocked component fails as BUILDCOMPONENT_NOT_REPAIRABLE. Example: a slot requiring 3
  /// with addCount 5 fails with the COUNT code before the repair-blocked test is reached.
  /// </summary>
  public static bool CheckBuildComponentRepairTargetValid(Npc npc, BuildComponent buildComponent, int slotIndex, Item item, int addCount, ref JVF.INVALID invalid)
  {
    if (buildComponent == null || buildComponent.BCR.BCIB.IsLockedAtSlot(slotIndex) || !CheckOwner(npc, buildComponent, ref invalid))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
      return false;
    }

    if (slotIndex >= buildComponent.BCR.BCIB.BCIBSlots.Count)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER;
      return false;
    }

    ItemUnitResource itemUnitResource = buildComponent.BCR.BCIB.GetRequiredItemUnit(slotIndex);
    if (itemUnitResource.IsNull())
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED_NULL;
      return false;
    }

    if (itemUnitResource.Item != item)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_ITEM_WRONG;
      return false;
    }


    if (itemUnitResource.Count <= 0)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED;
      return false;
    }

    if (itemUnitResource.Count < addCount)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_COUNT;
      return false;
    }

    if (buildComponent.BCR.IsRepairBlocked())
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_NOT_REPAIRABLE;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Delivery into a space program module. The module for the requested state must exist and be the
  /// same object as the current module; otherwise the result is BUILD_BC_SPACE_PROGRAM_INVALID. The
  /// program must not be paused and the module must be researched. The slot tests then run against
  /// that module's BCIB, in the same order and with the same codes as the repair check.
  /// </summary>
  public static bool CheckBuildComponentSpaceProgramTransportToValid(Npc npc, BuildComponentSpaceProgram buildComponent, int slotIndex, int state, Item item, int addCount, ref JVF.INVALID invalid)
  {
    if (buildComponent == null)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
      return false;
    }

    BuildComponentSpaceProgram.SPBuildModuleInfo currentSPBuildModuleInfoByState = buildComponent.GetCurrentSPBuildModuleInfoByState((AIEndEventManager.SP_STATE)state);
    BuildComponentSpaceProgram.SPBuildModuleInfo currentSPBuildModuleInfo = buildComponent.GetCurrentSPBuildModuleInfo();
    // Comparing the two modules by reference means a request whose state maps to a module other
    // than the current one fails here.
    if (currentSPBuildModuleInfoByState == null || currentSPBuildModuleInfo == null || currentSPBuildModuleInfo != currentSPBuildModuleInfoByState)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (buildComponent.IsPaused)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_PAUSED;
      return false;
    }
    if (!currentSPBuildModuleInfoByState.IsResearched())
    {
      invalid = JVF.INVALID.NOT_RESEARCHED;
      return false;
    }
    BCIB bcib = currentSPBuildModuleInfoByState.BCIB;
    if (bcib.IsLockedAtSlot(slotIndex) || !CheckOwner(npc, buildComponent, ref invalid))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
      return false;
    }

    if (slotIndex >= bcib.BCIBSlots.Count)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER;
      return false;
    }

    ItemUnitResource itemUnitResource = bcib.GetRequiredItemUnit(slotIndex);
    if (itemUnitResource.IsNull())
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED_NULL;
      return false;
    }

    if (itemUnitResource.Item != item)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_ITEM_WRONG;
      return false;
    }


    if (itemUnitResource.Count <= 0)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED;
      return false;
    }

    if (itemUnitResource.Count < addCount)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_COUNT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// For refuelling, state must equal the program's State exactly, refuelling must be valid, the
  /// BCM must have power and be functional, and the program must not be paused. The slot tests then
  /// run against the BCIB of SPRefuelInfoAll, with the same codes and order as the transport check.
  /// </summary>
  public static bool CheckBuildComponentSpaceProgramRefuelToValid(Npc npc, BuildComponentSpaceProgram buildComponent, int slotIndex, int state, Item item, int addCount, ref JVF.INVALID invalid)
  {
    if (buildComponent == null)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
      return false;
    }
    if (state != (int)buildComponent.State)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (!buildComponent.IsRefuelValid())
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (!buildComponent.BCM.IsPowerValid())
    {
      invalid = JVF.INVALID.NO_POWER;
      return false;
    }
    if (!buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
    {
      invalid = JVF.INVALID.NOT_WORKING;
      return false;
    }
    if (buildComponent.IsPaused)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_PAUSED;
      return false;
    }

    BCIB bcib = buildComponent.SPRefuelInfoAll.BCIB;
    if (bcib.IsLockedAtSlot(slotIndex) || !CheckOwner(npc, buildComponent, ref invalid))
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET;
      return false;
    }

    if (slotIndex >= bcib.BCIBSlots.Count)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_OVER;
      return false;
    }

    ItemUnitResource itemUnitResource = bcib.GetRequiredItemUnit(slotIndex);
    if (itemUnitResource.IsNull())
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED_NULL;
      return false;
    }

    if (itemUnitResource.Item != item)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_SLOTINDEX_ITEM_WRONG;
      return false;
    }


    if (itemUnitResource.Count <= 0)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_REQUIRED;
      return false;
    }

    if (itemUnitResource.Count < addCount)
    {
      invalid = JVF.INVALID.BUILDCOMPONENT_PRE_NPCTARGET_COUNT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Uses the module, pause and research tests of the transport check, followed by power,
  /// functional state and the module's IsBuildValid. A null component returns false without writing
  /// a code.
  /// </summary>
  public static bool CheckBuildComponentSpaceProgramBuildValid(Creature creature, BuildComponentSpaceProgram buildComponent, int state, ref JVF.INVALID invalid)
  {
    if (buildComponent == null)
    {
      return false;
    }
    BuildComponentSpaceProgram.SPBuildModuleInfo currentSPBuildModuleInfoByState = buildComponent.GetCurrentSPBuildModuleInfoByState((AIEndEventManager.SP_STATE)state);
    BuildComponentSpaceProgram.SPBuildModuleInfo currentSPBuildModuleInfo = buildComponent.GetCurrentSPBuildModuleInfo();
    if (currentSPBuildModuleInfoByState == null || currentSPBuildModuleInfo == null || currentSPBuildModuleInfo != currentSPBuildModuleInfoByState)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (buildComponent.IsPaused)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_PAUSED;
      return false;
    }
    if (!currentSPBuildModuleInfoByState.IsResearched())
    {
      invalid = JVF.INVALID.NOT_RESEARCHED;
      return false;
    }
    if (!buildComponent.BCM.IsPowerValid())
    {
      invalid = JVF.INVALID.NO_POWER;
      return false;
    }
    if (!buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
    {
      invalid = JVF.INVALID.NOT_WORKING;
      return false;
    }
    if (!currentSPBuildModuleInfoByState.IsBuildValid())
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    return true;
  }

  /// <summary>
  /// Checks an NPC entering the program. A null component gives NO_NT_OBJECT, and a null npc
  /// returns false without a code; strict ownership follows. The NPC must be listed in
  /// SPNpcsInfoAll, and is reported as NOT_RESEARCHED when it is not. Entry must be valid, the
  /// NPC's slot must exist and be unlocked, and the BCM must have power.
  /// </summary>
  public static bool CheckBuildComponentSpaceProgramEnterValid(Npc npc, BuildComponentSpaceProgram buildComponent, int state, ref JVF.INVALID invalid)
  {
    if (buildComponent == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }
    if (npc == null)
    {
      return false;
    }
    if (npc.NTIdentity.OwnerID != buildComponent.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.BUILD_COMPONENT;
      return false;
    }
    BuildComponentSpaceProgram.SPNpcsInfo spNpcsInfoAll = buildComponent.SPNpcsInfoAll;
    if (spNpcsInfoAll == null)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (!spNpcsInfoAll.ContainsNpc(npc))
    {
      invalid = JVF.INVALID.NOT_RESEARCHED;
      return false;
    }
    if (!spNpcsInfoAll.IsEnterValid())
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    BuildComponentSpaceProgram.SPNpcSlot spnpcSlotByNpc = buildComponent.SPNpcsInfoAll.GetSPNpcSlotByNpc(npc);
    if (spnpcSlotByNpc == null)
    {
      invalid = JVF.INVALID.BUILD_BC_SPACE_PROGRAM_INVALID;
      return false;
    }
    if (spnpcSlotByNpc.ProgressLockNpc.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }
    if (!buildComponent.BCM.IsPowerValid())
    {
      invalid = JVF.INVALID.NO_POWER;
      return false;
    }
    return true;
  }

  /// <summary>
  /// Resolves the target terrain block to a zone item slot. A missing, locked or foreign slot gives
  /// ITEMCONTAINER_TERRAIN_ZONE_TARGET. A slot that already holds a container must be able to take
  /// addCount more, while a slot without a container passes for any count. Example: addable 4 with
  /// addCount 5 fails as ITEMCONTAINER_TERRAIN_ZONE_TARGET_COUNT.
  /// </summary>
  public static bool CheckNTSItemContainerTerrainZoneTargetValid(Npc npc, NTS_ItemContainerTerrainZoneTarget nts, int addCount, ref JVF.INVALID invalid)
  {
    TerrainZoneItemSlot terrainZoneItemSlot = MainManager.TerrainZoneManager.GetTerrainZoneItemSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
    if (terrainZoneItemSlot == null || terrainZoneItemSlot.IsLocked() || !CheckOwner(npc, terrainZoneItemSlot, ref invalid))
    {
      invalid = JVF.INVALID.ITEMCONTAINER_TERRAIN_ZONE_TARGET;
      return false;
    }
    else
    {
      if (terrainZoneItemSlot.ItemContainer != null && terrainZoneItemSlot.ItemContainer.ItemSlot.GetAddableCount() < addCount)
      {
        invalid = JVF.INVALID.ITEMCONTAINER_TERRAIN_ZONE_TARGET_COUNT;
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// The slot on the target block must exist, be unlocked and be shared with the NPC's owner under
  /// the TERRAINZONE_PLANTS co-op type. All three failures give PLANT_TERRAIN_ZONE_TARGET.
  /// </summary>
  public static bool CheckNTS_PlantTerrainZoneTargetValid(Npc npc, NTS_PlantTerrainZoneTarget nts, ref JVF.INVALID invalid)
  {
    TerrainZonePlantSlot terrainZonePlantSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityTerrainBlock));
    if (terrainZonePlantSlot == null || terrainZonePlantSlot.IsLocked() || !CheckOwnerNTCoop(npc, terrainZonePlantSlot, ref invalid))
    {
      invalid = JVF.INVALID.PLANT_TERRAIN_ZONE_TARGET;
      return false;
    }
    return true;
  }


  /// <summary>
  /// Walks the path leg by leg with the given tpnl value: from the start to the first end block,
  /// then from each end block to the next. Example: start A with ends [B, C] tests A to B, then B
  /// to C. An empty end list passes without any test.
  /// </summary>
  public static bool CheckNTSPathNavigatorInitValid(NTS_PathNavigatorInit nts, uint tpnl, ref JVF.INVALID invalid)
  {
    TerrainBlock terrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
    for (int i = 0; i < nts.TerrainBlocksEnd.Length; i++)
    {
      TerrainBlock terrainBlockEnd = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[i]);
      if (!TerrainPathManager.IsTerrainPathValidOnly(terrainBlockStart, terrainBlockEnd, tpnl))
      {
        invalid = JVF.INVALID.PATH_NAVIGATOR;
        return false;
      }

      // Advancing the start is what chains the legs; without it, every leg would be tested from
      // the original start.
      terrainBlockStart = terrainBlockEnd;
    }

    return true;
  }

  /// <summary>
  /// Each end block must pass AIAT.CheckTerrainBlockValidForJump on its own, with the flags true
  /// and false. Connectivity between blocks is not tested here, and an empty list passes.
  /// </summary>
  public static bool CheckNTSPathNavigatorStaticInitValid(NTS_PathNavigatorInit nts, uint tpnl, ref JVF.INVALID invalid)
  {
    TerrainBlock terrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
    for (int i = 0; i < nts.TerrainBlocksEnd.Length; i++)
    {
      TerrainBlock terrainBlockEnd = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlocksEnd[i]);
      if (!AIAT.CheckTerrainBlockValidForJump(terrainBlockEnd, true, false))
      {
        invalid = JVF.INVALID.PATH_NAVIGATOR;
        return false;
      }

      terrainBlockStart = terrainBlockEnd;
    }

    return true;
  }

  /// <summary>
  /// Tests the operational state of the component's BCM in this order: fuel (NO_FUEL), overload
  /// (OVERPOWERED), power (NO_POWER) and function (NOT_WORKING). The first failure decides the
  /// code.
  /// </summary>
  public static bool CheckBuildComponentBCMValid(BuildComponent buildComponent, ref JVF.INVALID invalid)
  {
    if (!buildComponent.BCM.IsFuelValid())
    {
      invalid = JVF.INVALID.NO_FUEL;
      return false;
    }
    if (buildComponent.BCM.IsOverPowered())
    {
      invalid = JVF.INVALID.OVERPOWERED;
      return false;
    }
    if (!buildComponent.BCM.IsPowerValid())
    {
      invalid = JVF.INVALID.NO_POWER;
      return false;
    }
    if (!buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
    {
      invalid = JVF.INVALID.NOT_WORKING;
      return false;
    }
    return true;
  }

  /// <summary>
  /// A burning component gives IS_BURNING and an already burned one gives TOO_DIRTY. Burning is
  /// tested first, so a component that reports both gives IS_BURNING.
  /// </summary>
  public static bool CheckBuildComponentBCMBurnControllerValid(BuildComponent buildComponent, ref JVF.INVALID invalid)
  {
    if (buildComponent == null)
    {
      invalid = JVF.INVALID.NO_NT_OBJECT;
      return false;
    }
    if (buildComponent.BCM.BCMBurnController.IsBurning())
    {
      invalid = JVF.INVALID.IS_BURNING;
      return false;
    }
    if (buildComponent.BCM.BCMBurnController.IsBurned())
    {
      invalid = JVF.INVALID.TOO_DIRTY;
      return false;
    }
    return true;
  }

  /// <summary>
  /// All eight BMF placement and stability tests run up front, before any result is inspected, so
  /// each one runs on every call. Every one maps to BUILD_STABLE_INVALID, so the code does not show
  /// which failed. After them come the NPC progress lock, readiness for building, and a blocking
  /// item container.
  /// </summary>
  public static bool CheckBuildBuildComponentValid(BuildComponentPre buildComponentPre, ref JVF.INVALID invalid)
  {
    bool valid_buildComponentPre_AsConstructionFloor = BMF.NJIsBuildComponentValidAsConstructionFloor(buildComponentPre);
    bool valid_buildComponentPre_AsConstructionWall = BMF.NJIsBuildComponentValidAsConstructionWall(buildComponentPre);
    bool valid_buildComponentPre_AsDoorFrame = BMF.NJIsBuildComponentPreValidAsDoorFrame(buildComponentPre);
    bool valid_buildComponentPre_AsDoor = BMF.NJIsBuildComponentPreValidAsDoor(buildComponentPre);
    bool valid_buildComponentPre_AsWindow = BMF.NJIsBuildComponentPreValidAsWindow(buildComponentPre);
    bool valid_buildComponentPre_AsPowerCable = BMF.NJIsBuildComponentPreValidAsPowerCable(buildComponentPre);
    bool valid_buildComponentPre_IsStable = BMF.NJIsBuildComponentPreStable(buildComponentPre);
    bool valid_buildComponentPre_AsBattlement = BMF.NJIsBuildComponentPreValidAsBattlement(buildComponentPre);

    if (!valid_buildComponentPre_AsConstructionFloor)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsConstructionWall)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsDoorFrame)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsDoor)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsWindow)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsPowerCable)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_IsStable)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }
    if (!valid_buildComponentPre_AsBattlement)
    {
      invalid = JVF.INVALID.BUILD_STABLE_INVALID;
      return false;
    }

    if (buildComponentPre.ProgressLockInNpcProgress.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }
    if (!buildComponentPre.IsReadyForBuild())
    {
      invalid = JVF.INVALID.BUILD_NOT_PREPARED;
      return false;
    }
    // Any non-null result from IsBlockedByItemContainer counts as blocked.
    if (buildComponentPre.IsBlockedByItemContainer() != null)
    {
      invalid = JVF.INVALID.BUILD_BLOCKED_ITEMCONTAINER;
      return false;
    }
    return true;
  }

  /// <summary>
  /// Passes only when the science manager has a current field in progress for the NPC's owner;
  /// otherwise SCIENCE_NO_FIELD_SELECTED.
  /// </summary>
  public static bool CheckCurrentScienceFieldProgressInfoSet(Npc npc, ref JVF.INVALID invalid)
  {
    ScienceFieldProgressInfo sfpi = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfo(npc.NTIdentity.OwnerID);
    if (sfpi == null)
    {
      invalid = JVF.INVALID.SCIENCE_NO_FIELD_SELECTED;
      return false;
    }
    return true;
  }

  /// <summary>
  /// Asks the science manager whether the owner still needs a point of scienceType. False gives
  /// SCIENCE_DONT_NEED_POINT.
  /// </summary>
  public static bool CheckCurrentSciencePointRequired(Npc npc, ItemSP scienceType, ref JVF.INVALID invalid)
  {
    int ownerid = npc.NTIdentity.OwnerID;
    bool valid = MainManager.ScienceManager.JVFNeedsPointOfType(ownerid, scienceType);
    if (!valid)
    {
      invalid = JVF.INVALID.SCIENCE_DONT_NEED_POINT;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Ownership of the animal is read from the item container linked to its move controller. With no
  /// such container, or one with another owner, the result is OWNER. The animal must then be dead,
  /// be in static butcher state and have its butcher lock free.
  /// </summary>
  public static bool CheckAnimalButcherStatic(Creature creature, Animal animalButcher, ref JVF.INVALID invalid)
  {
    if (creature == null || animalButcher == null)
    {
      invalid = JVF.INVALID.C_NOT_EXISTS;
      return false;
    }

    ItemContainer itemContainer = animalButcher.AnimalMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
    if (itemContainer == null || itemContainer.NTIdentity.OwnerID != creature.NTIdentity.OwnerID)
    {
      invalid = JVF.INVALID.OWNER;
      return false;
    }

    if (!animalButcher.AnimalStatusController.IsDead())
    {
      invalid = JVF.INVALID.IS_NOT_DEAD;
      return false;
    }

    if (!animalButcher.IsButcherStatic())
    {
      invalid = JVF.INVALID.IS_NOT_STATIC;
      return false;
    }

    if (animalButcher.CreatureStaticPositionController.TProgressLockButcher.IsLocked())
    {
      invalid = JVF.INVALID.LOCKED;
      return false;
    }

    return true;
  }

  /// <summary>
  /// Vets a direct command on an item container and reports through jobSelectInfo instead of an
  /// INVALID code. Tests run in order: ownership, transport weight, lock, then a terrain path from
  /// the NPC to the container's block. Each failure returns RetInvalidWithMsg with msgInValid plus
  /// the matching message and code UNKNOWN, and leaves isValid true. Only when every test passes is
  /// isValid set to false and the unchanged jobSelectInfo returned.
  /// </summary>
  public static JobSelectInfo CheckItemContainerDirectCommand(JobSelectInfo jobSelectInfo, Npc npc, ItemContainer itemContainer, string msgInValid, ref bool isValid)
  {
    isValid = true;
    // The ownership code is discarded into the shared DEAD_INVALID field, since the message
    // carries the outcome.
    if (!CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID))
    {
      return jobSelectInfo.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
    }
    if (itemContainer.IsNotTransportableWeight())
    {
      return jobSelectInfo.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOT_TRANSPORTABLE_WEIGHT, JVF.INVALID.UNKNOWN);
    }
    if (itemContainer.IsLocked())
    {
      // The used message is built from the object that currently holds the container's lock.
      return jobSelectInfo.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()), JVF.INVALID.UNKNOWN);
    }
    bool validTerrainPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
    if (!validTerrainPath)
    {
      return jobSelectInfo.RetInvalidWithMsg(msgInValid + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
    }

    isValid = false;
    return jobSelectInfo;
  }
}
