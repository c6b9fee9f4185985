/*
 * Runs an NPC's mental breakdown on the server by choosing one job per call to
 * SeachNewJobForServer, based on the stored TYPE. Each type tries its own actions in a fixed order
 * and falls back to a default go-to-terrain-block job when none of them yields a valid
 * JobSelectInfo. A job is started only by sending its NTS through the network job manager. Init or
 * Load must set Npc before any search runs. Save and Load carry the NPC id, the type and the
 * relationship event id. Static scratch lists (bsOwner, TDistanceSearch, the base spawn-id list)
 * are shared and overwritten on every use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIControllerNpcBreakDown : AIControllerBase
{
    /// <summary>
    /// Passed as the count to TRandom.GetRandomValuesOfList, which fills buildComponentsCheck with
    /// candidates from one category's owned components. It bounds how many components of a category
    /// are tested per search.
    /// </summary>
    private static int MAX_BUILDCOMPONENTS_CHECK = 5;
    /// <summary>
    /// Shared by every instance because it is static. CreateOwnerList clears and refills it on each
    /// call, so a returned reference holds valid contents only until the next call.
    /// </summary>
    private static List<BuildComponent> bsOwner = new List<BuildComponent>();


    public Npc Npc;

    /// <summary>
    /// -1 means no relationship event. Init sets it only for RS_FIGHT with at least one referenced
    /// id, and Load restores it from the save. With -1, CreateBreakDownJobRSFight finds no event
    /// and the default job is used.
    /// </summary>
    public int AIEventRelationShipID = -1;

    public AIControllerNpcBreakDown.TYPE Type;

    public List<BuildComponentPowerSolarGenerator> BuildComponentsSolarGenerator = new List<BuildComponentPowerSolarGenerator>();
    public List<BuildComponentGrave> BuildComponentsGrave = new List<BuildComponentGrave>();
    public List<BuildComponentWeatherForecastMachine> BuildComponentsWeatherForecastMachine = new List<BuildComponentWeatherForecastMachine>();
    /// <summary>
    /// Per-instance buffer holding the sampled candidates of one category. Each destroy search
    /// clears it first, so entries from the previous category never carry over.
    /// </summary>
    private List<BuildComponent> buildComponentsCheck = new List<BuildComponent>();

    /// <summary>
    /// Leaves every field at its initializer; Init or Load must run before the controller is used.
    /// </summary>
    public AIControllerNpcBreakDown()
    {

    }

    /// <summary>
    /// Upper-cases the key because Enum.Parse is case-sensitive in this overload, so "rs_fight"
    /// maps to RS_FIGHT. A null key throws on ToUpperInvariant and an unknown name makes Enum.Parse
    /// throw; the catch turns both into DEFAULT. A numeric string such as "3" parses as
    /// ATTACK_MELEE_ANIMALS.
    /// </summary>
    public static AIControllerNpcBreakDown.TYPE GetTypeOfKey(string key)
    {
        try
        {
            return (AIControllerNpcBreakDown.TYPE)Enum.Parse(typeof(AIControllerNpcBreakDown.TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return AIControllerNpcBreakDown.TYPE.DEFAULT;
        }
    }

    /// <summary>
    /// referencedIDs is dereferenced only when the type is RS_FIGHT, because the &amp;&amp;
    /// short-circuits. Other types may pass null. Only the first id is kept, so for [7, 9] the
    /// event id becomes 7.
    /// </summary>
    public void Init(Npc npc, AIControllerNpcBreakDown.TYPE type, List<int> referencedIDs)
    {
        Npc = npc;
        Type = type;

        if (type == AIControllerNpcBreakDown.TYPE.RS_FIGHT && referencedIDs.Count > 0)
        {
            this.AIEventRelationShipID = referencedIDs[0];
        }
    }

    /// <summary>
    /// Runs base.Load first so the inherited state is restored before this class's fields. It then
    /// resolves the NPC from its saved id and sets Npc.AIControllerMentalBreakDown, linking the NPC
    /// back to this controller.
    /// </summary>
    public void Load(SaveAIControllerNpcBreakDown save)
    {
        base.Load(save);

        this.Npc = NTIdentityManager.GetObjectAs<Npc>(save.NpcID);
        this.Type = save.Type;
        this.AIEventRelationShipID = save.AIEventRelationShipID;

        this.Npc.AIControllerMentalBreakDown = this;
    }

    /// <summary>
    /// Fills the three fields this class owns, then passes the object to the other Save overload so
    /// the inherited part is written as well. This mirrors the base.Load call in Load.
    /// </summary>
    public SaveAIControllerNpcBreakDown Save()
    {
        SaveAIControllerNpcBreakDown save = new SaveAIControllerNpcBreakDown()
        {
            NpcID = this.Npc.NTIdentity.ID,
            Type = this.Type,
            AIEventRelationShipID = this.AIEventRelationShipID
        };

        Save(save);

        return save;
    }

    /// <summary>
    /// Does nothing on clients or when AICF.AICF_IsJobSearchValid rejects the NPC. Otherwise it
    /// dispatches on Type. At most one job is sent per call, because every branch stops at its
    /// first success.
    /// </summary>
    public override void SeachNewJobForServer(object referencedObject)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (!AICF.AICF_IsJobSearchValid(Npc))
        {
            return;
        }

        try
        {
            // Set before any job builder runs, so everything called below sees it. The finally
            // block resets it even on the early returns in DRINK_AND_EAT and PYROTECHNICIAN, or if
            // an exception is thrown.
            JVF.IS_IGNORE_BREAKDOWN_SERVER = true;

            if (this.Type == AIControllerNpcBreakDown.TYPE.DEFAULT)// do nothing
            {
                // For DEFAULT no other action is tried.
                CreateBreakDownJobDefault();
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.DESTROY_CONSTRUCTIONS)
            {
                // The ownerID argument is the NPC's own owner id, so only structures belonging to
                // that owner are candidates.
                bool jobCreated = SearchBuildComponentToDestroyJobMelee(this.Npc.NTIdentity.OwnerID);

                if (!jobCreated)
                {
                    CreateBreakDownJobDefault();
                }
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_COLONISTS)
            {
                bool jobCreated = TryAttackColonistsMelee(this.Npc);

                if (!jobCreated)
                {
                    CreateBreakDownJobDefault();
                }
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.ATTACK_MELEE_ANIMALS)
            {
                bool jobCreated = TryAttackAnimalsMelee(this.Npc);

                if (!jobCreated)
                {
                    CreateBreakDownJobDefault();
                }
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.DRINK_AND_EAT)
            {
                // Consuming an item directly is preferred. The next step tries to break a closed
                // door blocking the way to food, and the default job is used only if both fail.
                if (SearchDrinkAndEat(this.Npc))
                {
                    return;
                }

                if (SearchDrinkAndEatAttack(this.Npc))
                {
                    return;
                }

                CreateBreakDownJobDefault();
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.RS_FIGHT)
            {
                bool jobCreated = CreateBreakDownJobRSFight();

                if (!jobCreated)
                {
                    CreateBreakDownJobDefault();
                }
            }
            else if (this.Type == AIControllerNpcBreakDown.TYPE.PYROTECHNICIAN)
            {
                // Equipping a fire weapon comes first. If one is already equipped, that step
                // returns false at once, so the NPC goes on to attack a colonist, then a structure
                // at range.
                if (SearchPyrotechnicianJobEquipFireWeapon(this.Npc))
                {
                    return;
                }

                if (SearchPyrotechnicianJobAttackColonist(this.Npc))
                {
                    return;
                }

                if (SearchPyrotechnicianJobAttackBuildComponent(this.Npc))
                {
                    return;
                }

                CreateBreakDownJobDefault();
            }
        }
        finally
        {
            JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
        }
    }

    /// <summary>
    /// Returns false when a fire-dealing weapon is already equipped, which lets the caller continue
    /// its chain. It loops over every ItemWeaponRangeThrow item from the database. The first item
    /// whose container collector yields a valid equip JobSelectInfo gets its job sent, and the
    /// method returns true.
    /// </summary>
    private static bool SearchPyrotechnicianJobEquipFireWeapon(Npc npc)
    {
        if (npc.NpcItemUseController.IsFireDealingWeaponEquiped())
        {
            return false;
        }

        List<Item> itemList = ItemDataBase.GetSpecificItemsArray(new Type[] { typeof(ItemWeaponRangeThrow) });

        foreach (Item item in itemList)
        {
            // The as-cast yields null for items that are not ItemResource, and that null is passed
            // on to the collector lookup.
            ItemContainerCollector icCollector = CheckIfItemContainerPyrotechnicianIsValid(npc, item as ItemResource);

            if (icCollector != null)
            {
                // Only the collector's first container is used as the equip source.
                JobSelectInfo jobInfo = NpcJobEquip.CreateJobSelectInfo(npc, icCollector.ItemContainers[0], true);

                if (!jobInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobEquipInit((NTS_NpcJobEquipInit)jobInfo.NTS);

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Repeats the search of SearchPyrotechnicianJobEquipFireWeapon without sending a job and
    /// without checking the equipped weapon. It only answers whether an equip job could be created
    /// now.
    /// </summary>
    public static bool IsPyrotechnicianWeaponAvailable(Npc npc)
    {
        List<Item> itemList = ItemDataBase.GetSpecificItemsArray(new Type[] { typeof(ItemWeaponRangeThrow) });

        foreach (Item item in itemList)
        {
            ItemContainerCollector icCollector = CheckIfItemContainerPyrotechnicianIsValid(npc, item as ItemResource);

            if (icCollector != null)
            {
                JobSelectInfo jobInfo = NpcJobEquip.CreateJobSelectInfo(npc, icCollector.ItemContainers[0], true);

                if (!jobInfo.IsInvalid())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Asks the item container manager for a collector of one unit of the item. The search starts
    /// at the NPC's current terrain block and uses its TPNL, the NPC's owner id and the
    /// ICValidFunctionAll filter. A null result means no usable container was found.
    /// </summary>
    private static ItemContainerCollector CheckIfItemContainerPyrotechnicianIsValid(Npc npc, ItemResource item)
    {
        ItemContainerCollector icCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForOneItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, item, npc.NTIdentity.OwnerID, ItemContainerManager.ICValidFunctionAll);


        return icCollector;
    }

    /// <summary>
    /// Gathers alive NPCs of the attacker's own owner that
    /// AIF.IsCreateCombatAttackFromBreakDownAllowed permits, then searches them in 3D within 35
    /// units of the attacker. The first candidate that gives a valid ranged-combat JobSelectInfo is
    /// attacked.
    /// </summary>
    private bool SearchPyrotechnicianJobAttackColonist(Npc creatureAttack)
    {
        List<Npc> allNpcs = NpcManager.GetAllAliveNpcsOfOwner(creatureAttack.NTIdentity.OwnerID);

        // TDistanceSearch is static, so it is cleared before use to drop members left by an
        // earlier search.
        TDistanceSearch.Clear();

        foreach (Npc npc in allNpcs)
        {
            if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(npc))
            {
                continue;
            }

            TDistanceSearch.Add(npc, npc.transform.position);
        }

        TDistanceSearch.SearchSL(creatureAttack.transform.position, 35f, TDistanceSearch.MODE.SEARCH_3D);

        if (TDistanceSearch.TDistanceMembers.Count == 0)
        {
            return false;
        }

        // The loop runs over a copy, which keeps it independent of the shared TDistanceSearch
        // lists if the job builders also use that search.
        List<TDistanceMember> copyTdMembers = TDistanceSearch.CreateCopyList();

        foreach (TDistanceMember tdMember in copyTdMembers)
        {
            Npc npctTarget = (Npc)tdMember.ReferencedObject;

            JobSelectInfo jobInfo = NpcJobCombatRange.CreateJobSelectInfoBreakDown(creatureAttack, npctTarget.NpcStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Structure attack with a ranged job, using the same category order as the melee variant.
    /// </summary>
    private bool SearchPyrotechnicianJobAttackBuildComponent(Npc npc)
    {
        bool successfull = SearchBuildComponentToDestroyJobRange(npc.NTIdentity.OwnerID);

        return successfull;
    }

    /// <summary>
    /// False for a null NPC or one without the PYROTECHNICIAN trait. True when a fire-dealing
    /// weapon is equipped or an equip job could be built right now, so an equipped weapon skips the
    /// more costly item search.
    /// </summary>
    public static bool CheckIfPyrotechnicianJobIsValid(Npc npc)
    {
        if (npc == null)
        {
            return false;
        }

        if (!npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.PYROTECHNICIAN))
        {
            return false;
        }

        if (npc.NpcItemUseController.IsFireDealingWeaponEquiped())
        {
            return true;
        }

        if (IsPyrotechnicianWeaponAvailable(npc))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up the stored event id. A missing event, or one that is not an AIEventRelationShip,
    /// gives null from the as-cast and returns false. The method then attacks, in melee, the first
    /// other NPC of the event for which a valid job can be created, skipping this NPC itself.
    /// </summary>
    private bool CreateBreakDownJobRSFight()
    {
        AIEventRelationShip aieRs = AIEventManager.GetAIEventByID(this.AIEventRelationShipID) as AIEventRelationShip;

        if (aieRs == null)
        {
            return false;
        }

        List<Npc> npcs = aieRs.GetNpcs();

        foreach (Npc npc in npcs)
        {
            if (npc == this.Npc)
            {
                continue;
            }

            JobSelectInfo jobInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(this.Npc, npc.NpcStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a go-to-terrain-block job with the arguments 1, WAITTIME_DONOTHING and 4 * 60 (240).
    /// If the JobSelectInfo is invalid nothing is sent, so the NPC gets no new job from this call.
    /// </summary>
    private void CreateBreakDownJobDefault()
    {
        JobSelectInfo jobInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(this.Npc, 1, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, 4 * 60);

        if (!jobInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobInfo.NTS);
        }
    }

    /// <summary>
    /// Every substance in ItemFoodManager's sorted list is tried before any food, each in list
    /// order. The first item for which CreatureJobConsume returns a valid breakdown job has that
    /// job sent.
    /// </summary>
    private bool SearchDrinkAndEat(Npc npc)
    {
        List<ItemSubstance> itemListSubstances = ItemFoodManager.CreateSortedSubstanceItemList(npc);

        foreach (ItemSubstance itemSubstance in itemListSubstances)
        {
            JobSelectInfo jobInfo = CreatureJobConsume.SearchNpcJobServerBreakDown(npc, itemSubstance, true);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobInfo.NTS);

                return true;
            }
        }

        List<ItemFood> itemListFoods = ItemFoodManager.CreateSortedFoodItemList(npc);

        foreach (ItemFood itemFood in itemListFoods)
        {
            JobSelectInfo jobInfo = CreatureJobConsume.SearchNpcJobServerBreakDown(npc, itemFood, true);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For each substance and then each food, finds a container holding one unit while forbidden
    /// containers are allowed, with uint.MaxValue passed as the range-like argument. If a closed
    /// door lies on the way from the NPC to that container, it tries a ranged attack on the door,
    /// then a melee attack. Items with no container or no blocking door are skipped.
    /// </summary>
    private bool SearchDrinkAndEatAttack(Npc npc)
    {
        List<ItemSubstance> itemListSubstances = ItemFoodManager.CreateSortedSubstanceItemList(npc);

        foreach (ItemSubstance itemSubstance in itemListSubstances)
        {
            // The static flag is on only around the collector call and is switched off straight
            // after, so later container searches elsewhere keep their normal forbid rules.
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;

            ItemContainerCollector icCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), uint.MaxValue, itemSubstance, npc.NTIdentity.OwnerID, 1, false);


            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;

            if (icCollector != null)
            {
                // Only the first container of the collector is used as the path target.
                BuildComponent bc = AIAT.AIC_TryGetClosedDoorOnWay(npc.NpcMoveController.GetCurrentTerrainBlock(), icCollector.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL);

                if (bc != null)
                {
                    if (AIAT.TrySearchRangeAttackDirectJobBreakDownServer(npc, null, bc.BuildComponentStatusController))
                    {
                        return true;
                    }
                }

                // Melee is tried only when the ranged attack on the same door did not create a
                // job.
                if (bc != null)
                {
                    if (AIAT.TrySearchMeleeAttackDirectJobBreakDownServer(npc, bc.BuildComponentStatusController))
                    {
                        return true;
                    }
                }
            }
        }

        List<ItemFood> itemListFoods = ItemFoodManager.CreateSortedFoodItemList(npc);

        foreach (ItemFood itemFood in itemListFoods)
        {
            // Same forbid override as in the substance loop, limited to this one call.
            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;

            ItemContainerCollector icCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(npc.NpcMoveController.GetCurrentTerrainBlock(), uint.MaxValue, itemFood, npc.NTIdentity.OwnerID, 1, false);


            ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;

            if (icCollector != null)
            {
                BuildComponent bc = AIAT.AIC_TryGetClosedDoorOnWay(npc.NpcMoveController.GetCurrentTerrainBlock(), icCollector.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL);

                if (bc != null)
                {
                    if (AIAT.TrySearchRangeAttackDirectJobBreakDownServer(npc, null, bc.BuildComponentStatusController))
                    {
                        return true;
                    }
                }

                if (bc != null)
                {
                    if (AIAT.TrySearchMeleeAttackDirectJobBreakDownServer(npc, bc.BuildComponentStatusController))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walks a fixed priority list of building categories, from reactor components and power
    /// equipment down to walls, roofs and fences. It stops at the first category that yields a
    /// melee job; the !jobCreated guards skip every later category once one succeeds. Each call
    /// uses the NPC's own owner id.
    /// </summary>
    private bool SearchBuildComponentToDestroyJobMelee(int ownerID)
    {
        bool jobCreated = false;

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsReactorComponent);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerGenerator);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerStorage);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerSwitch);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsTurret);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsLightningProtector);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsSolarGenerator);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsGrave);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWeatherForecastMachine);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsCraft);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsScience);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsTable);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsBed);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsDoor);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWindow);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsClothes);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsBeautification);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsFoundation);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsStair);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWall);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsRoof);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyMelee(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsFence);
        }

        return jobCreated;
    }

    /// <summary>
    /// Same category order and short-circuiting as the melee variant, but each category is searched
    /// with ranged combat jobs.
    /// </summary>
    private bool SearchBuildComponentToDestroyJobRange(int ownerID)
    {
        bool jobCreated = false;

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsReactorComponent);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerGenerator);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerStorage);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsPowerSwitch);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsTurret);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsLightningProtector);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsSolarGenerator);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsGrave);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWeatherForecastMachine);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsCraft);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsScience);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsTable);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsBed);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsDoor);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWindow);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsClothes);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsBeautification);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsFoundation);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsStair);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsWall);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsRoof);
        }

        if (!jobCreated)
        {
            jobCreated = SearchBuildComponentToDestroyRange(this.Npc.NTIdentity.OwnerID, MainManager.BuildingManager.BuildComponentsFence);
        }

        return jobCreated;
    }

    /// <summary>
    /// Filters the category to the owner's components through the shared bsOwner list, then samples
    /// up to MAX_BUILDCOMPONENTS_CHECK of them into buildComponentsCheck. The first sampled
    /// component with a valid melee JobSelectInfo is attacked. An empty or fully rejected sample
    /// returns false, so the caller moves on to the next category.
    /// </summary>
    private bool SearchBuildComponentToDestroyMelee<T>(int ownerID, List<T> bs) where T : BuildComponent
    {
        buildComponentsCheck.Clear();

        TRandom.GetRandomValuesOfList(AIControllerNpcBreakDown.CreateOwnerList<T>(bs, ownerID), buildComponentsCheck, AIControllerNpcBreakDown.MAX_BUILDCOMPONENTS_CHECK);

        foreach (BuildComponent bsTemp in buildComponentsCheck)
        {
            JobSelectInfo jobInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(this.Npc, bsTemp.BuildComponentStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ranged counterpart of SearchBuildComponentToDestroyMelee, with the same sampling through
    /// bsOwner and buildComponentsCheck.
    /// </summary>
    private bool SearchBuildComponentToDestroyRange<T>(int ownerID, List<T> bs) where T : BuildComponent
    {
        buildComponentsCheck.Clear();

        TRandom.GetRandomValuesOfList(AIControllerNpcBreakDown.CreateOwnerList<T>(bs, ownerID), buildComponentsCheck, AIControllerNpcBreakDown.MAX_BUILDCOMPONENTS_CHECK);

        foreach (BuildComponent bsTemp in buildComponentsCheck)
        {
            JobSelectInfo jobInfo = NpcJobCombatRange.CreateJobSelectInfoBreakDown(this.Npc, bsTemp.BuildComponentStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps components whose NTIdentity.OwnerID equals ownerID exactly. It returns the static
    /// bsOwner list itself, so the caller must finish with it before CreateOwnerList runs again.
    /// </summary>
    private static List<BuildComponent> CreateOwnerList<T>(List<T> bs, int ownerID) where T : BuildComponent
    {
        bsOwner.Clear();

        foreach (BuildComponent buildComponent in bs)
        {
            if (buildComponent.NTIdentity.OwnerID == ownerID)
            {
                bsOwner.Add(buildComponent);
            }
        }

        return bsOwner;
    }

    /// <summary>
    /// Same candidate filtering as SearchPyrotechnicianJobAttackColonist, but it calls the SearchSL
    /// overload without a distance argument and builds melee jobs. It only reads the attacker's
    /// owner id and position, so it is static.
    /// </summary>
    private static bool TryAttackColonistsMelee(Creature creatureAttack)
    {
        List<Npc> allNpcs = NpcManager.GetAllAliveNpcsOfOwner(creatureAttack.NTIdentity.OwnerID);

        TDistanceSearch.Clear();

        foreach (Npc npc in allNpcs)
        {
            if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(npc))
            {
                continue;
            }

            TDistanceSearch.Add(npc, npc.transform.position);
        }

        TDistanceSearch.SearchSL(creatureAttack.transform.position, TDistanceSearch.MODE.SEARCH_3D);

        if (TDistanceSearch.TDistanceMembers.Count == 0)
        {
            return false;
        }

        List<TDistanceMember> copyTdMembers = TDistanceSearch.CreateCopyList();

        foreach (TDistanceMember tdMember in copyTdMembers)
        {
            Npc npctTarget = (Npc)tdMember.ReferencedObject;

            JobSelectInfo jobInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(creatureAttack, npctTarget.NpcStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Takes every animal in NpcManager.Animals regardless of owner. It skips animals the breakdown
    /// attack rule disallows and any pet, then attacks, in melee, the first candidate from the 3D
    /// distance search that gives a valid job.
    /// </summary>
    private static bool TryAttackAnimalsMelee(Creature creatureAttack)
    {
        List<Animal> animals = NpcManager.Animals;

        TDistanceSearch.Clear();

        foreach (Animal animal in animals)
        {
            if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(animal))
            {
                continue;
            }

            if (animal.AnimalStatusController.IsPet())
            {
                continue;
            }

            TDistanceSearch.Add(animal, animal.transform.position);
        }

        TDistanceSearch.SearchSL(creatureAttack.transform.position, TDistanceSearch.MODE.SEARCH_3D);

        if (TDistanceSearch.TDistanceMembers.Count == 0)
        {
            return false;
        }

        // Iterated as a copy for the same reason as the colonist searches.
        List<TDistanceMember> copyTdMembers = TDistanceSearch.CreateCopyList();

        foreach (TDistanceMember tdMember in copyTdMembers)
        {
            Animal animalTarget = (Animal)tdMember.ReferencedObject;

            JobSelectInfo jobInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(creatureAttack, animalTarget.AnimalStatusController);

            if (!jobInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobInfo.NTS);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Intentionally empty: this controller keeps no per-object references that need removing.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
    }

    /// <summary>
    /// Always reports the controller as not destroyed.
    /// </summary>
    public override bool IsDestoyed()
    {
        return false;
    }

    /// <summary>
    /// Reuses the inherited static list: clears it, then adds only this NPC's id, so the result
    /// always has exactly one entry. The returned reference is overwritten the next time any
    /// controller fills that list.
    /// </summary>
    public override List<int> GetCreatureInitIDList()
    {
        AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin.Clear();

        AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin.Add(this.Npc.NTIdentity.ID);

        return AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin;
    }

    /// <summary>
    /// True only for RS_FIGHT, the one type that uses AIEventRelationShipID.
    /// </summary>
    public static bool IsTypeBreakDownRS(AIControllerNpcBreakDown.TYPE type)
    {
        return type == AIControllerNpcBreakDown.TYPE.RS_FIGHT;
    }

    public bool IsBreakDownRS()
    {
        return IsTypeBreakDownRS(this.Type);
    }

    /// <summary>
    /// GetTypeOfKey maps upper-cased key strings onto these member names, so renaming a member
    /// changes which keys parse to it.
    /// </summary>
    public enum TYPE
    {
        DEFAULT,
        DESTROY_CONSTRUCTIONS,
        ATTACK_MELEE_COLONISTS,
        ATTACK_MELEE_ANIMALS,
        DRINK_AND_EAT,
        RS_FIGHT,
        PYROTECHNICIAN
    }
}
