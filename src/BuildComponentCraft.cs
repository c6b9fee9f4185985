/*
 * Runs a crafting workstation that keeps a queue of craft jobs in CraftInfo and checks whether the
 * input slots in BCI.BCItemSlots hold what the current job needs. The rules depend on
 * ComponentType (general craft, kitchen, butcher, animal feed) and on the craft type of the
 * current job. Queue edits go out as network requests: each Send* method sets the isWFSV flag, and
 * the matching Set*Server or Set*Client handler clears it, changes CraftInfo and refreshes the
 * player's panel through TryReInitBuildComponentCraft. Finishing a job on the server butchers
 * creatures in the slots, spawns surplus inputs, empties the slots, places the outputs and
 * broadcasts so clients repeat the slot changes. The GetICC_* methods pick a slot for an NPC to
 * fill and a collector of containers to fetch from, while
 * GetRequiredItemContainerTerrainZoneTargetCraft finds where surplus slot contents can be carried.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentCraft : BuildComponentConsumer
{
    /// <summary>
    /// Copied into the save and move messages and restored from them; nothing in this class changes
    /// its value.
    /// </summary>
    public int JobIDCounter;
    /// <summary>
    /// Set by the add, delete, edit, swap and cancel requests when they are sent, and cleared when
    /// a handler applies the change or InValidFromNTS arrives. While it is set, further requests of
    /// these kinds are dropped, so only one is outstanding at a time.
    /// </summary>
    private bool isWFSV = false;

    [SerializeField]
    public COMPONENT_TYPE ComponentType;

    /// <summary>
    /// Holds the job queue and the current job. Init(this) must run before it is used, which both
    /// InitBuildComponentCraft and Load do.
    /// </summary>
    public CraftInfo CraftInfo = new CraftInfo();

    /// <summary>
    /// Saved and loaded with the component. Its duration is reset from the item's dismantle data
    /// whenever the butcher job is re-initialised from a slot item.
    /// </summary>
    public NTProgressController NTProgressController = new NTProgressController();

    /// <summary>
    /// Starts as true on a new component. It is toggled on a client and spread through the
    /// state-update channel, and it is saved and moved with the queue.
    /// </summary>
    public bool IsAutoSwitch = true;

    /// <summary>
    /// Reusable buffer for ClearFromOverItems, emptied at the start of each call. It collects the
    /// item units that are spawned back into the world.
    /// </summary>
    private List<ItemUnitResource> itemUnits = new List<ItemUnitResource>();

    /// <summary>
    /// Used for a newly placed component. Load runs the same Init itself, so a loaded component
    /// must not depend on this call.
    /// </summary>
    public void InitBuildComponentCraft()
    {
        CraftInfo.Init(this);
    }

    public void Load(SaveBuildComponentCraft save)
    {
        // Fields are restored before CraftInfo so that the progress controller and auto-switch
        // state exist when the job data is loaded.
        IsAutoSwitch = save.IsAutoSwitch;
        NTProgressController.Load(save.SaveNTProgressController);
        // Init with this component comes before CraftInfo.Load, in the same order as
        // InitBuildComponentCraft.
        CraftInfo.Init(this);
        CraftInfo.Load(save);
        JobIDCounter = save.SaveJobIDCounter;
        // Rebuilds kitchen pan visuals from the restored in-use state. Timestamp 0 is passed
        // because no live event caused the call.
        TryReplaceFoodItems(BCM.IsInUseColonist, 0);
    }
    public void Save(ref SaveBuildComponentCraft save)
    {
        save.IsAutoSwitch = IsAutoSwitch;
        // Always written as false by this component.
        save.IsBeforeCheck = false;
        save.SaveNTProgressController = NTProgressController.Save();
        save.SaveJobIDCounter = JobIDCounter;
        CraftInfo.Save(ref save);
    }

    /// <summary>
    /// Passes the speed factor to the BCM effects as well as to the base class, so visual effects
    /// run at the same pace as the component.
    /// </summary>
    public override void SetAllSpeeds(float speedModifier)
    {
        base.SetAllSpeeds(speedModifier);
        BCM.SetBCMEffectSpeeds(speedModifier);
    }

    public override void SetInUseColonist(bool isInUse, long timeStamp)
    {
        base.SetInUseColonist(isInUse, timeStamp);

        // Runs after the base call so that kitchen slot visuals follow the new in-use state (pan
        // shown while in use, raw items otherwise).
        TryReplaceFoodItems(isInUse, timeStamp);
    }

    /// <summary>
    /// Only kitchens act here. While a colonist is using the component, each slot whose item is an
    /// ingredient of the current cook job gets one pan object, and the slot's item model is hidden.
    /// Every other slot, and every slot when not in use, has its pan destroyed and its item shown
    /// again. Checking GoReplace for null first stops a second pan from being created on repeated
    /// calls.
    /// </summary>
    private void TryReplaceFoodItems(bool isInUse, long timeStamp)
    {
        if (ComponentType != COMPONENT_TYPE.KITCHEN)
        {
            return;
        }

        foreach (BCItemSlot bcI in BCI.BCItemSlots)
        {
            // IsOfNeededItemICC_Cook returns false when there is no current job, so every slot
            // then takes the restore branch.
            bool isNeededItem = IsOfNeededItemICC_Cook(bcI.ItemUnit.Item, CraftInfo.CurrentCraftJob);
            if (isInUse && isNeededItem)
            {
                if (bcI.GoReplace == null)
                {
                    bcI.GoReplace = MainManager.ItemFoodManager.GetRightPan(bcI.Transform, bcI.ItemUnit.Item).gameObject;
                    // Turns the pan to match the working colonist. It stays at zero rotation when
                    // none can be found.
                    Vector3 rotation = TryGetRotationOfConnectedColonist();
                    bcI.GoReplace.transform.rotation = Quaternion.Euler(rotation);
                    bcI.SetVisible(BuildComponentTransparentConroller.IsVisible);
                }

                if (!bcI.IsNull())
                {
                    bcI.ItemGo.SetActive(false);
                }
            }
            else
            {
                if (bcI.GoReplace != null)
                {
                    Object.DestroyImmediate(bcI.GoReplace);
                }

                if (!bcI.IsNull())
                {
                    bcI.ItemGo.SetActive(true);
                    bcI.SetVisible(BuildComponentTransparentConroller.IsVisible);
                }
            }
        }
    }

    /// <summary>
    /// Returns Y = 180 + the navigator's end rotation, so a colonist ending at 90° gives a pan at
    /// 270°. The result is Vector3.zero when no Npc holds the progress lock, when its current job
    /// is not a CRAFT build-component action, or when that job has no navigator.
    /// </summary>
    private Vector3 TryGetRotationOfConnectedColonist()
    {
        Npc npc = this.ProgressLockInNpcProgress.GetReferencedObject() as Npc;
        if (npc == null)
        {
            return Vector3.zero;
        }

        NpcJobBuildComponentAction npcJob = npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;
        if (npcJob == null || npcJob.Type != NpcJobBuildComponentAction.TYPE.CRAFT || npcJob.TerrainPathNavigator == null)
        {
            return Vector3.zero;
        }

        return new Vector3(0f, 180f + npcJob.TerrainPathNavigator.EndRotationY, 0f);
    }

    /// <summary>
    /// Treats LinkedID as a slot index. The result is true only when the index is within the slot
    /// list and that slot holds an ingredient of the current cook job; out-of-range IDs give false.
    /// </summary>
    public override bool OnSetInColonistItemUseActionFromBCM(BCMEffectBase b)
    {
        if (b.LinkedID < BCI.BCItemSlots.Count && IsOfNeededItemICC_Cook(BCI.BCItemSlots[b.LinkedID].ItemUnit.Item, CraftInfo.CurrentCraftJob))
        {
            return true;
        }
        return false;
    }

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);
    }

    /// <summary>
    /// Acts only on the server and only when fuel has become invalid. NPCs affected by the empty
    /// fuel are gathered into the server's finish controller and finished before the base handler
    /// runs.
    /// </summary>
    public override void OnBCMFuelChangeAction(BCMFuelController bcm)
    {
        if (!NTSettings.IsServer() || BCM.IsFuelValid())
        {
            return;
        }

        NpcJobFinishController npcJobFinishController = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.GetAllNpcsAffectedByFuelEmpty(this, npcJobFinishController);
        NpcJobManager.ExecuteNpcJobFinishController(npcJobFinishController);

        base.OnBCMFuelChangeAction(bcm);
    }

    /// <summary>
    /// Acts only on the server and only when power has become invalid. NPCs affected by the power
    /// loss are gathered into the server's finish controller before the base handler runs.
    /// </summary>
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        if (!NTSettings.IsServer() || BCM.IsPowerValid())
        {
            return;
        }

        NpcJobFinishController npcJobFinishController = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.GetAllNpcsAffectedByPowerEmpty(this, npcJobFinishController);

        base.OnBCMPowerChangeAction(timeStamp);
    }

    public void SetIsWFSV(bool isWaiting)
    {
        isWFSV = isWaiting;
    }
    public bool IsWFSV()
    {
        return isWFSV;
    }

    /// <summary>
    /// For butchers with a matching item already in a slot, the name comes from that slot's unit,
    /// so the actual creature or item is shown. Otherwise it is the name of the current job's craft
    /// item, which requires a current job.
    /// </summary>
    public string GetCraftItemName()
    {
        if (ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            ItemUnitResource itemUnit = GetValidItemUnitButcher();
            if (!itemUnit.IsNull())
            {
                return ItemUnitResource.GetNameOfItemUnit(itemUnit);
            }
        }

        return ItemUnitResource.GetNameOfItemUnit(CraftInfo.CurrentCraftJob.CraftItem.ItemUnit);
    }

    public ITEMTARGET_RETURN_TYPE GetRequiredItemContainerTerrainZoneTarget(Npc npc, int itemIndex, ref ItemContainerTerrainZoneTarget iCTT, ref ItemUnitResource itemUnit)
    {
        return GetRequiredItemContainerTerrainZoneTargetCraft(npc, itemIndex, ref iCTT, ref itemUnit);
    }

    /// <summary>
    /// True when a job is selected but its inputs are not yet complete, so an NPC should bring
    /// items. With NPCIsCraftValid it splits every selected job into either bringing items or
    /// crafting.
    /// </summary>
    public bool NPCIsTransportToValid()
    {
        if (!IsCraftJobSelected())
        {
            return false;
        }

        return !IsCraftValid();
    }
    /// <summary>
    /// True only when a job is selected and IsCraftValid confirms every required input is in the
    /// slots.
    /// </summary>
    public bool NPCIsCraftValid()
    {
        if (!IsCraftJobSelected())
        {
            return false;
        }

        return IsCraftValid();
    }
    /// <summary>
    /// True whenever any job is selected, whatever the slot contents.
    /// </summary>
    public bool NPCIsCraftSwitchValid()
    {
        if (!IsCraftJobSelected())
        {
            return false;
        }

        return true;
    }

    public bool JVFIsTransportFromValid()
    {
        return true;
    }

    /// <summary>
    /// Checks the slots against the current job. Kitchen and animal feed: for each cook info, some
    /// slot must hold an item of its food types with a count of at least RequiredCount, and one
    /// slot may satisfy several cook infos. Butcher ANIMAL, INSECT and COLONIST: some slot must
    /// hold one matching item, and other butcher types pass. Upgrade: two separate slots must hold
    /// the first craft unit. Otherwise every craft unit must be matched by some slot with enough
    /// count and an in-range quality.
    /// </summary>
    private bool IsCraftValid()
    {
        if (CraftInfo.CurrentCraftJob == null)
        {
            return false;
        }
        if (ComponentType == COMPONENT_TYPE.KITCHEN || ComponentType == COMPONENT_TYPE.ANIMALFEED)
        {
            // The cast assumes the current craft item of a kitchen or animal-feed component is an
            // ItemFood.
            List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
            foreach (PSIFoodCookInfo psiFoodCookInfo in psiFoodCookInfos)
            {
                List<Item> itemList = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfo.FoodTypes);
                bool isAlreadySet = false;
                for (int i = 0; i < itemList.Count; i++)
                {
                    for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                    {
                        // Any one slot is enough for a cook info. Slots are not used up, so for
                        // example one slot with 4 of an item can satisfy two cook infos that each
                        // ask for 2 of that food type.
                        if (BCI.BCItemSlots[j].ItemUnit.Item == itemList[i] && BCI.BCItemSlots[j].ItemUnit.Count >= psiFoodCookInfo.RequiredCount)
                        {
                            isAlreadySet = true;
                        }
                    }
                }

                if (!isAlreadySet)
                {
                    return false;
                }
            }
        }
        else if (ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            // The cast assumes the current craft item of a butcher component is an ItemButcher.
            ItemButcher itemButcher = (ItemButcher)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item;
            if (itemButcher.PSIButcher.ButcherType == ItemFoodManager.BUTCHER_TYPE.ANIMAL)
            {
                List<Item> itemList = ItemDataBase.GetButcherItemListSL(itemButcher.PSIButcher.ButcherType);
                bool isAlreadySet = false;
                for (int i = 0; i < itemList.Count; i++)
                {
                    for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                    {
                        if (BCI.BCItemSlots[j].ItemUnit.Item == itemList[i] && BCI.BCItemSlots[j].ItemUnit.Count >= 1)
                        {
                            isAlreadySet = true;
                        }
                    }
                }

                if (!isAlreadySet)
                {
                    return false;
                }
            }
            else if (itemButcher.PSIButcher.ButcherType == ItemFoodManager.BUTCHER_TYPE.INSECT)
            {
                List<Item> itemList = ItemDataBase.GetButcherItemListSL(itemButcher.PSIButcher.ButcherType);
                bool isAlreadySet = false;
                for (int i = 0; i < itemList.Count; i++)
                {
                    for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                    {
                        if (BCI.BCItemSlots[j].ItemUnit.Item == itemList[i] && BCI.BCItemSlots[j].ItemUnit.Count >= 1)
                        {
                            isAlreadySet = true;
                        }
                    }
                }

                if (!isAlreadySet)
                {
                    return false;
                }
            }
            else if (itemButcher.PSIButcher.ButcherType == ItemFoodManager.BUTCHER_TYPE.COLONIST)
            {
                // Colonist butchering looks for the single colonist item rather than a type list.
                Item item = ItemDataBase.GetItemColonist();
                bool isAlreadySet = false;
                for (int i = 0; i < BCI.BCItemSlots.Count; i++)
                {
                    if (BCI.BCItemSlots[i].ItemUnit.Item == item && BCI.BCItemSlots[i].ItemUnit.Count >= 1)
                    {
                        isAlreadySet = true;
                    }
                }

                if (!isAlreadySet)
                {
                    return false;
                }
            }
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
        {
            // Counts slots, not items. Two slots that each hold the required count at a quality
            // allowed by CurrentQualitySearch pass, while one slot holding twice the count gives
            // count 1 and fails.
            int count = 0;
            ItemUnitResource iu = CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[0];
            for (int j = 0; j < BCI.BCItemSlots.Count; j++)
            {
                if (BCI.BCItemSlots[j].ItemUnit.Item == iu.Item && BCI.BCItemSlots[j].ItemUnit.Count >= iu.Count && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[j].ItemUnit, CraftInfo.CurrentCraftJob.CurrentQualitySearch))
                {
                    count++;
                }
            }

            if (count < 2)
            {
                return false;
            }
        }
        else
        {
            // Each craft unit needs its own matching slot with at least the required count and a
            // quality inside QualityRange. For example, a unit asking for 3 fails when the only
            // slot with that item holds 2.
            for (int i = 0; i < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; i++)
            {
                bool isAlreadySet = false;
                for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                {
                    if (BCI.BCItemSlots[j].ItemUnit.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[i].Item)
                    {
                        if (BCI.BCItemSlots[j].ItemUnit.Count >= CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[i].Count && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[j].ItemUnit, CraftInfo.CurrentCraftJob.QualityRange))
                        {
                            isAlreadySet = true;
                        }
                    }
                }
                if (!isAlreadySet)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Cancelling is refused when no job is selected or when the current job is the first in the
    /// queue.
    /// </summary>
    public bool IsCancelValid()
    {
        if (!IsCraftJobSelected())
        {
            return false;
        }

        return !CraftInfo.IsCurrentJobFirst();
    }

    public bool IsCraftJobSelected()
    {
        return CraftInfo.CurrentCraftJob != null;
    }

    /// <summary>
    /// Falls back to CRAFT when nothing is selected, so callers always get a type.
    /// </summary>
    public CRAFT_TYPE GetCraftType()
    {
        if (CraftInfo.CurrentCraftJob == null)
        {
            return CRAFT_TYPE.CRAFT;
        }
        return CraftInfo.CurrentCraftJob.CraftItem.CraftType;
    }


    /// <summary>
    /// Runs the finish on the server in a fixed order. Skill gain is computed from the current
    /// job's skill value before the job is finished. Creatures are butchered and surplus inputs are
    /// spawned while the slots still hold them. The shared finishing step then runs, and the same
    /// message goes to clients last.
    /// </summary>
    public void NTFinishCraftJobServer(Npc npc)
    {
        NTS_BuildComponentCraftFinishCraftJob nTS = new NTS_BuildComponentCraftFinishCraftJob();
        nTS.TimeStamp = NTTimeManager.NTTimeGame;
        nTS.NTIdentityIDBuildComponent = NTIdentity.ID;
        // Must read CurrentCraftJob before NTFinishCraftJob calls FinishCurrentJob, which may
        // change the current job.
        nTS.NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_CraftingServer(npc, CraftInfo.CurrentCraftJob.GetSkillValue());

        // The server butchers here, which is why NTFinishCraftJob only butchers on clients.
        DismantleCreatures(NTTimeManager.NTTimeGame);
        ClearFromOverItems();

        NTFinishCraftJob(nTS);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftFinishCraftJob(nTS);
    }
        /// <summary>
        /// Applies the server's skill result first, then repeats the same slot and queue changes
        /// using the server's timestamp.
        /// </summary>
        public void NTFinishCraftJobClient(NTS_BuildComponentCraftFinishCraftJob nts)
    {
        NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
        NTFinishCraftJob(nts);
    }
    /// <summary>
    /// Shared by server and clients. Every slot is emptied and the outputs are placed, starting at
    /// SpawnItemSlotIndexOffSet (0 when the item is not an ItemBuildComponentCraft). The slot list
    /// must be long enough for the offset plus every output.
    /// </summary>
    private void NTFinishCraftJob(NTS_BuildComponentCraftFinishCraftJob nts)
    {
        // On the server DismantleCreatures already ran in NTFinishCraftJobServer, so it runs here
        // only on clients.
        if (!NTSettings.IsServer())
        {
            DismantleCreatures(nts.TimeStamp);
        }

        foreach (BCItemSlot slot in BCI.BCItemSlots)
        {
            slot.SetNull();
        }

        ItemBuildComponentCraft itemBuildComponentCraft = ItemBuildComponent as ItemBuildComponentCraft;

        int spawnSlot = itemBuildComponentCraft == null ? 0 : itemBuildComponentCraft.PSIBuildCraftInfo.SpawnItemSlotIndexOffSet;
        if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.CRAFT)
        {
            BCI.BCItemSlots[spawnSlot].AddAndSet(CraftInfo.CurrentCraftJob.CraftItem.ItemUnit, BuildComponentTransparentConroller.IsVisible);
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
        {
            ItemUnitResource iu = CraftInfo.CurrentCraftJob.CraftItem.ItemUnit;
            iu.Status.Quality = (byte)(CraftInfo.CurrentCraftJob.CurrentQualitySearch + 1);
            BCI.BCItemSlots[spawnSlot].AddAndSet(iu, BuildComponentTransparentConroller.IsVisible);
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.COOK)
        {
            BCI.BCItemSlots[spawnSlot].AddAndSet(CraftInfo.CurrentCraftJob.CraftItem.ItemUnit, BuildComponentTransparentConroller.IsVisible);
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.BUTCHER)
        {
            // Butcher outputs fill consecutive slots from the offset. For example, offset 1 with
            // three dismantle units fills slots 1, 2 and 3.
            for (int i = 0; i < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle.Count; i++)
            {
                BCI.BCItemSlots[i + spawnSlot].AddAndSet(CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle[i], BuildComponentTransparentConroller.IsVisible);
            }
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.DISMANTLE)
        {
            // Dismantle outputs always start at slot 0, whatever the offset.
            for (int i = 0; i < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle.Count; i++)
            {
                BCI.BCItemSlots[i].AddAndSet(CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle[i], BuildComponentTransparentConroller.IsVisible);
            }
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.ANIMALFEED)
        {
            BCI.BCItemSlots[spawnSlot].AddAndSet(CraftInfo.CurrentCraftJob.CraftItem.ItemUnit, BuildComponentTransparentConroller.IsVisible);
        }

        // The job is finished only after the outputs were read from it, since finishing may change
        // the current job.
        CraftInfo.FinishCurrentJob();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
        // Clears the in-use state, which also restores kitchen item visuals and removes the pans.
        SetInUseColonist(false, nts.TimeStamp);
    }

    /// <summary>
    /// Only butcher jobs act here. Each occupied slot whose referenced object is a Creature but not
    /// a CreatureCriminal has its body armour unequipped, a statistic recorded for whoever holds
    /// the progress lock, its mood effects checked and the creature destroyed, and then the slot is
    /// cleared. Criminal creatures stay in their slots until the general clearing loop empties
    /// them.
    /// </summary>
    private void DismantleCreatures(long timeStamp)
    {
        if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.BUTCHER)
        {
            foreach (BCItemSlot bcItemSlot in BCI.BCItemSlots)
            {
                if (!bcItemSlot.IsNull())
                {
                    if (bcItemSlot.ItemUnit.ReferencedObject is Creature && !(bcItemSlot.ItemUnit.ReferencedObject is CreatureCriminal))
                    {
                        MainManager.ItemContainerManager.TryUnEquipBodyArmorServer((Creature)bcItemSlot.ItemUnit.ReferencedObject as Npc, NTIdentity.OwnerID);
                        AIStatisticsManager.AddAIPlayerStatisticCreatureFromObject(ProgressLockInNpcProgress.GetReferencedObject(), bcItemSlot.ItemUnit.Item.PSIItem.ID, 1, 0);
                        MoodFunctions.CheckNpcDestroyed((Creature)bcItemSlot.ItemUnit.ReferencedObject, GetLockedObject(), transform.position, timeStamp, MoodFunctions.NPC_DESTROY_TYPE.BUTCHERED);
                        MainManager.NpcManager.DestroyCreature((Creature)bcItemSlot.ItemUnit.ReferencedObject, timeStamp, AINpcManager.DESPAWN_TYPE.NULL);
                        bcItemSlot.SetNull();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The server rejected a pending request. Clearing the flag lets the next request be sent.
    /// </summary>
    public void InValidFromNTS(NTS_BuildComponentCraftJobActionInvalid nts)
    {
        SetIsWFSV(false);
        Log.Writeln(Log.NTERR, "BuildComponentCraft - JobAction Invalid");
    }

    /// <summary>
    /// Returns the first slot unit whose item is in the butcher list for the job's butcher type,
    /// checking items in list order before slot order. It returns a null unit when no job is
    /// selected or the craft item is not an ItemButcher.
    /// </summary>
    public ItemUnitResource GetValidItemUnitButcher()
    {
        if (CraftInfo.CurrentCraftJob == null || !(CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item is ItemButcher))
        {
            return ItemUnitResource.Null();
        }

        ItemButcher itemButcher = (ItemButcher)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item;
        List<Item> itemList = ItemDataBase.GetButcherItemListSL(itemButcher.PSIButcher.ButcherType);
        foreach (Item item in itemList)
        {
            for (int i = 0; i < BCI.BCItemSlots.Count; i++)
            {
                if (BCI.BCItemSlots[i].ItemUnit.Item == item)
                {
                    return BCI.BCItemSlots[i].ItemUnit;
                }
            }
        }
        return ItemUnitResource.Null();
    }

    /// <summary>
    /// Runs on the server before the slots are emptied. Needed slots keep only their required
    /// amount and the rest is split off with IF.GetPartOfItemUnit. Slots that are not needed are
    /// removed whole. Everything collected is spawned at the component's spawn block. For a kitchen
    /// example, a slot of 5 with RequiredCount 2 keeps 2 and 3 are spawned.
    /// </summary>
    private void ClearFromOverItems()
    {
        itemUnits.Clear();

        if (CraftInfo.CurrentCraftJob == null)
        {
            return;
        }

        int count = 0;
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (BCI.BCItemSlots[i].IsNull())
            {
                continue;
            }

            bool isNeededItem = false;
            if (ComponentType == COMPONENT_TYPE.KITCHEN || ComponentType == COMPONENT_TYPE.ANIMALFEED)
            {
                List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
                foreach (PSIFoodCookInfo psiFoodCookInfo in psiFoodCookInfos)
                {
                    List<Item> itemList = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfo.FoodTypes);
                    for (int j = 0; j < itemList.Count; j++)
                    {
                        if (BCI.BCItemSlots[i].ItemUnit.Item == itemList[j])
                        {
                            isNeededItem = true;

                            int rest = BCI.BCItemSlots[i].ItemUnit.Count - psiFoodCookInfo.RequiredCount;
                            if (rest > 0)
                            {
                                ItemUnitResource iu = IF.GetPartOfItemUnit(ref BCI.BCItemSlots[i].ItemUnit, rest);
                                itemUnits.Add(iu);
                            }
                        }
                    }
                }
            }
            else
            {
                // For upgrades, the first two matching slots in range are kept whole, without
                // splitting, and later matching slots count as not needed.
                if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
                {
                    if (BCI.BCItemSlots[i].ItemUnit.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[0].Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, CraftInfo.CurrentCraftJob.CurrentQualitySearch) && count < 2)
                    {
                        count++;
                        isNeededItem = true;
                    }
                }
                else  if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.DISMANTLE)
                {
                    // For dismantle, only the first matching slot is kept (count stays below 1),
                    // and its surplus above the unit count is split off.
                    for (int j = 0; j < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                    {
                        if (count < 1)
                        {
                            if (BCI.BCItemSlots[i].ItemUnit.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, CraftInfo.CurrentCraftJob.QualityRange))
                            {
                                count++;
                                isNeededItem = true;
                                int rest = BCI.BCItemSlots[i].ItemUnit.Count - CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Count;
                                if (rest > 0)
                                {
                                    ItemUnitResource iu = IF.GetPartOfItemUnit(ref BCI.BCItemSlots[i].ItemUnit, rest);
                                    itemUnits.Add(iu);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Plain crafting keeps every slot matching any craft unit at an allowed
                    // quality, splitting off what exceeds that unit's count.
                    for (int j = 0; j < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                    {
                        if (BCI.BCItemSlots[i].ItemUnit.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, CraftInfo.CurrentCraftJob.QualityRange))
                        {
                            isNeededItem = true;
                            int rest = BCI.BCItemSlots[i].ItemUnit.Count - CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Count;
                            if (rest > 0)
                            {
                                ItemUnitResource iu = IF.GetPartOfItemUnit(ref BCI.BCItemSlots[i].ItemUnit, rest);
                                itemUnits.Add(iu);
                            }
                        }
                    }
                }
            }

            // Slots that matched nothing are moved whole into the spawn list and emptied.
            if (!isNeededItem)
            {
                ItemUnitResource iu = BCI.BCItemSlots[i].ItemUnit;
                itemUnits.Add(iu);
                BCI.BCItemSlots[i].SetNull();
            }
        }

        // Called even when the list is empty.
        ItemCreator.TrySpawnItemUnitServer(itemUnits, GetTerrainBlockItemSpawn(), NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
    }


    /// <summary>
    /// Dropped while another request is pending. The message is built by CraftInfo, so the job
    /// being added must already be set up there.
    /// </summary>
    public void SendAddCraftJob()
    {
        if (IsWFSV())
        {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentCraftAddCraftJob nts = CraftInfo.CreateNTSAddCraftJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftAddCraftJob(nts);
    }

    /// <summary>
    /// The server handler and the client handler do the same work, both through AddCraftJob.
    /// </summary>
    public void SetAddCraftJobServer(ref NTS_BuildComponentCraftAddCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.AddCraftJobFromNTS(nts);
        AddCraftJob(nts);
    }
    public void SetAddCraftJobClient(NTS_BuildComponentCraftAddCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.AddCraftJobFromNTS(nts);
        AddCraftJob(nts);
    }
    /// <summary>
    /// Picks the next current job, then refreshes the player's panel. For butchers whose newly
    /// added job became current, the first occupied, non-zero slot whose item ID appears in the
    /// job's ItemInfos re-initialises the job from that slot, so progress time and outputs match
    /// what is already loaded.
    /// </summary>
    private void AddCraftJob(NTS_BuildComponentCraftAddCraftJob nts)
    {
        CraftInfo.SelectNextCraftJob();


        if (CraftInfo.CurrentCraftJob != null && ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            if (CraftInfo.CurrentCraftJob.ID == nts.CraftJobID)
            {
                bool success = false;
                for (int i = 0; i < BCI.BCItemSlots.Count; i++)
                {
                    if (BCI.BCItemSlots[i].IsNull() || BCI.BCItemSlots[i].IsZero())
                    {
                        continue;
                    }

                    foreach (CraftInfo.CraftItemInfo itemInfo in CraftInfo.CurrentCraftJob.ItemInfos)
                    {
                        if (itemInfo.ItemID == BCI.BCItemSlots[i].ItemUnit.Item.PSIItem.ID)
                        {
                            TryReInitItemButcher(BCI.BCItemSlots[i].ItemUnit);
                            success = true;
                            break;
                        }
                    }

                    if (success)
                    {
                        break;
                    }
                }
            }
        }

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }



    /// <summary>
    /// Dropped while another request is pending, which also covers a second delete click before the
    /// reply arrives.
    /// </summary>
    public void SendDeleteCraftJob(CraftInfo.CraftJob craftJob)
    {
        if (IsWFSV())
        {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentCraftDeleteCraftJob nts = CraftInfo.CreateNTSDeleteCraftJob(craftJob);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftDeleteCraftJob(nts);
    }
    /// <summary>
    /// Whether the job was current is read before deleting it, because the deletion changes the
    /// answer. A failed delete returns false and leaves the flag set. When the deleted job was
    /// current, NPCs working on this component's job are finished with the cancel reason.
    /// </summary>
    public bool SetDeleteCraftJobServer(ref NTS_BuildComponentCraftDeleteCraftJob nts)
    {
        // check npc crafting, craftJob was cancled
        bool isWasCurrent = CraftInfo.IsCraftJobCurrentCraftJob(nts.CraftJobID);

        if (!CraftInfo.DeleteCraftJobFromNTS(nts))
        {
            return false;
        }

        SetIsWFSV(false);

        CraftInfo.SelectNextCraftJob();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);

        if (isWasCurrent)
        {
            List<Creature> npcs = MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentCraftJob(this);
            NpcJobManager.FinishJobsServer(npcs, JobBase.JOB_FINISHREASON_CRAFTJOB_CANCEL);
        }

        return true;
    }

    /// <summary>
    /// Clients apply the delete without checking the result and without touching NPC jobs, since
    /// those are finished on the server.
    /// </summary>
    public void SetDeleteCraftJobClient(NTS_BuildComponentCraftDeleteCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.DeleteCraftJobFromNTS(nts);

        CraftInfo.SelectNextCraftJob();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }


    /// <summary>
    /// Dropped while another request is pending. The edit data comes from CraftInfo's own state.
    /// </summary>
    public void SendEditCraftJob()
    {
        if (IsWFSV())
        {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentCraftEditCraftJob nts = CraftInfo.CreateNTSEditCraftJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftEditCraftJob(nts);
    }
    /// <summary>
    /// A failed edit returns false and leaves the flag set. On success only the panel is refreshed;
    /// NPC jobs are checked separately by CheckNpcJobValidAfterEditServer.
    /// </summary>
    public bool SetEditCraftJobServer(ref NTS_BuildComponentCraftEditCraftJob nts)
    {
        bool isWasCurrent = CraftInfo.IsCraftJobCurrentCraftJob(nts.CraftJobID);

        if (!CraftInfo.EditCraftJobFromNTS(nts))
        {
            return false;
        }

        SetIsWFSV(false);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);

        return true;
    }

    /// <summary>
    /// Only DISMANTLE and UPGRADE jobs are checked, and only for the Npc that holds the progress
    /// lock. If it is carrying an item here, that item must still match the edited job. If it is
    /// working at the component, the slots must still satisfy it. Otherwise its job is finished as
    /// invalid.
    /// </summary>
    public void CheckNpcJobValidAfterEditServer()
    {
        if (CraftInfo.CurrentCraftJob == null)
        {
            return;
        }

        Npc npc = ProgressLockInNpcProgress.GetReferencedObject() as Npc;
        if (npc == null)
        {
            return;
        }

        if (CraftInfo.CurrentCraftJob.CraftItem.CraftType != CRAFT_TYPE.DISMANTLE && CraftInfo.CurrentCraftJob.CraftItem.CraftType != CRAFT_TYPE.UPGRADE)
        {
            return;
        }

        if (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent)
        {
            // A transport job with no item unit is left alone.
            ItemUnitResource iu = ((NpcJobTransportItemToBuildComponent)npc.NpcJobController.CurrentJob).GetItemUnitTransport();
            if (iu.IsNull())
            {
                return;
            }

            if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.DISMANTLE)
            {
                bool isAlreadySet = false;
                // The carried unit must match one craft unit by item, count and QualityRange. For
                // example, carrying 2 when the unit now asks for 3 ends the job.
                for (int i = 0; i < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; i++)
                {
                    if (iu.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[i].Item)
                    {
                        if (iu.Count >= CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[i].Count && !ItemQualityManager.IsQualityItemInRangeINVALID(iu, CraftInfo.CurrentCraftJob.QualityRange))
                        {
                            isAlreadySet = true;
                        }
                    }
                }
                if (!isAlreadySet)
                {
                    NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
                    return;
                }
            }
            else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
            {
                // For upgrades only the carried quality is checked against CurrentQualitySearch.
                if (ItemQualityManager.IsQualityItemInRangeINVALID(iu, CraftInfo.CurrentCraftJob.CurrentQualitySearch))
                {
                    NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
                    return;
                }
            }
        }
        else if (npc.NpcJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.DISMANTLE)
            {
                // Each craft unit needs a slot that still satisfies it; the first unmatched unit
                // ends the NPC's job.
                for (int j = 0; j < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
                {
                    bool isAlreadySet = false;
                    for (int i = 0; i < BCI.BCItemSlots.Count; i++)
                    {
                        if (!BCI.BCItemSlots[i].IsNull())
                        {
                            if (BCI.BCItemSlots[i].ItemUnit.Item == CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Item)
                            {
                                if (BCI.BCItemSlots[i].ItemUnit.Count >= CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Count && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, CraftInfo.CurrentCraftJob.QualityRange))
                                {
                                    isAlreadySet = true;
                                }
                            }
                        }
                    }
                    if (!isAlreadySet)
                    {
                        NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
                        return;
                    }
                }
            }
            else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
            {
                // As in IsCraftValid, two separate matching slots are required, or the job is
                // ended.
                int count = 0;
                ItemUnitResource iu = CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[0];
                for (int j = 0; j < BCI.BCItemSlots.Count; j++)
                {
                    if (!BCI.BCItemSlots[j].IsNull() && BCI.BCItemSlots[j].ItemUnit.Item == iu.Item && BCI.BCItemSlots[j].ItemUnit.Count >= iu.Count && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[j].ItemUnit, CraftInfo.CurrentCraftJob.CurrentQualitySearch))
                    {
                        count++;
                    }
                }

                if (count < 2)
                {
                    NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_JOBINVALID);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clients apply the edit without checking the result.
    /// </summary>
    public void SetEditCraftJobClient(NTS_BuildComponentCraftEditCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.EditCraftJobFromNTS(nts);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }

    /// <summary>
    /// Finds the neighbouring job in the chosen direction. When there is none (the job is at that
    /// end of the queue), nothing is sent and the flag stays clear.
    /// </summary>
    public void SendSwapCraftJob(CraftInfo.CraftJob craftJob0, bool isUp)
    {
        CraftInfo.CraftJob craftJob1 = CraftInfo.GetCraftJobUpDown(craftJob0, isUp);

        if (craftJob1 == null)
        {
            return;
        }

        if (IsWFSV())
        {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentCraftSwapCraftJob nts = CraftInfo.CreateNTSSwapCraftJob(craftJob0.ID, craftJob1.ID);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftSwapCraftJob(nts);
    }
    /// <summary>
    /// A failed swap returns false and leaves the flag set.
    /// </summary>
    public bool SetSwapCraftJobServer(ref NTS_BuildComponentCraftSwapCraftJob nts)
    {
        if (!CraftInfo.SwapCraftJobFromNTS(nts))
        {
            return false;
        }
        SetIsWFSV(false);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);

        return true;
    }
    /// <summary>
    /// Clients apply the swap without checking the result.
    /// </summary>
    public void SetSwapCraftJobClient(NTS_BuildComponentCraftSwapCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.SwapCraftJobFromNTS(nts);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }

    /// <summary>
    /// Needs a selected job, and is dropped while another request is pending.
    /// </summary>
    public void SendCancelCraftJob()
    {
        if (!IsCraftJobSelected())
        {
            return;
        }

        if (IsWFSV())
        {
            return;
        }
        SetIsWFSV(true);

        NTS_BuildComponentCraftCancelCraftJob nts = CraftInfo.CreateNTSCancelCraftJob();
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftCancelCraftJob(nts);
    }
    /// <summary>
    /// After a successful cancel, every NPC working on this component's job is finished with the
    /// cancel reason before the panel is refreshed.
    /// </summary>
    public bool SetCancelCraftJobServer(ref NTS_BuildComponentCraftCancelCraftJob nts)
    {
        if (!CraftInfo.CancelCraftJobFromNTS(nts))
        {
            return false;
        }
        SetIsWFSV(false);

        List<Creature> npcs = MainManager.NpcJobManager.GetAllNpcsAffectedByBuildComponentCraftJob(this);
        NpcJobManager.FinishJobsServer(npcs, JobBase.JOB_FINISHREASON_CRAFTJOB_CANCEL);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
        return true;
    }
    public void SetCancelCraftJobClient(NTS_BuildComponentCraftCancelCraftJob nts)
    {
        SetIsWFSV(false);
        CraftInfo.CancelCraftJobFromNTS(nts);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }

    /// <summary>
    /// For butchers, a newly added item re-initialises the current job from that item's dismantle
    /// data.
    /// </summary>
    public override void OnAddItem(ItemUnitResource itemUnit)
    {
        base.OnAddItem(itemUnit);
        if (ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            TryReInitItemButcher(itemUnit);
        }
    }

    /// <summary>
    /// Requires a current job. Progress time, skill value and spawned outputs are copied from the
    /// item's dismantle data into the current craft item, replacing the previous outputs, and then
    /// progress restarts with the new time.
    /// </summary>
    private void TryReInitItemButcher(ItemUnitResource itemUnit)
    {
        CraftInfo.CurrentCraftJob.CraftItem.ProgressTime = itemUnit.Item.PSIDismantle.ProgressTime;
        CraftInfo.CurrentCraftJob.CraftItem.SkillValue = itemUnit.Item.PSIDismantle.SkillValue;
        CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle.Clear();

        foreach (PSIItemUnit psiItemUnit in itemUnit.Item.PSIDismantle.PropertyStructItemUnitsSpawned)
        {
            CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsDismantle.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(psiItemUnit.IDItem), psiItemUnit.Count));
        }

        NTProgressController.ReInit(CraftInfo.CurrentCraftJob.CraftItem.ProgressTime);
    }



    /// <summary>
    /// Applies the switch locally first and then broadcasts the same message, so the sender and the
    /// receivers end in the same state.
    /// </summary>
    public void SendSwitchCurrentCraftJobServer(CraftInfo.CraftJob craftJob)
    {
        NTS_BuildComponentCraftSwitchCurrentJob nts = new NTS_BuildComponentCraftSwitchCurrentJob();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.CraftJobID = craftJob.ID;
        SwitchCurrentCraftJobServer(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftSwitchCurrentJob(nts);
        Log.Writeln("AutoSwitch sent : CRAFT");
    }
    /// <summary>
    /// Receiving side; runs the same selection as the sender.
    /// </summary>
    public void SwitchCurrentCraftJobServerClient(NTS_BuildComponentCraftSwitchCurrentJob nts)
    {
        SwitchCurrentCraftJobServer(nts);
    }
    /// <summary>
    /// Shared by sender and receivers: selects the job by ID and refreshes the panel.
    /// </summary>
    private void SwitchCurrentCraftJobServer(NTS_BuildComponentCraftSwitchCurrentJob nts)
    {
        CraftInfo.SelectSpecificCraftJob(nts.CraftJobID);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }

    /// <summary>
    /// Same pattern as the job switch, but it sets the quality that an upgrade job searches for.
    /// </summary>
    public void SendSwitchCurrentUpgradeJobQualityServer(CraftInfo.CraftJob craftJob, byte currentQualitySearch)
    {
        NTS_BuildComponentCraftSwitchUpgradeJob nts = new NTS_BuildComponentCraftSwitchUpgradeJob();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.CraftJobID = craftJob.ID;
        nts.CurrentQualitySearch = currentQualitySearch;
        SwitchCurrentUpgradeJobServer(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentCraftSwitchUpgradeJob(nts);
        Log.Writeln("Set upgrade quality sent : " + currentQualitySearch);
    }
    public void SwitchCurrentUpgradeJobServerClient(NTS_BuildComponentCraftSwitchUpgradeJob nts)
    {
        SwitchCurrentUpgradeJobServer(nts);
    }
    /// <summary>
    /// Shared by sender and receivers. The quality set here is what IsCraftValid and the upgrade
    /// slot checks compare slots against.
    /// </summary>
    private void SwitchCurrentUpgradeJobServer(NTS_BuildComponentCraftSwitchUpgradeJob nts)
    {
        CraftInfo.SelectUpgradeJobCurrentQualitySearch(nts.CraftJobID, nts.CurrentQualitySearch);

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }


    /// <summary>
    /// Toggles locally and then sends the new value.
    /// </summary>
    public void ChangeAutoSwitchClient()
    {
        IsAutoSwitch = !IsAutoSwitch;
        SendNTStateUpdateClient();
    }

    /// <summary>
    /// Applies the value locally through the same handler receivers use, then queues a state update
    /// keyed by this component's identity ID.
    /// </summary>
    public void SendNTStateUpdateClient()
    {
        NTS_StateUpdateBuildComponentCraft nts = new NTS_StateUpdateBuildComponentCraft();
        nts.NTIdentityIDBuildComponent = NTIdentity.ID;
        nts.IsAutoSwitch = IsAutoSwitch;
        NTStateUpdateFromNTS(nts);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentCraft.AddStateUpdate(NTIdentity.ID, nts);
    }
    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentCraft nts)
    {
        IsAutoSwitch = nts.IsAutoSwitch;

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentCraft(this);
    }


    /// <summary>
    /// Packs the component for a move. IDs0[0] holds the current job ID, or -1 when none is
    /// selected. IDs0[1] holds JobIDCounter and Bools0[0] holds IsAutoSwitch. Only as many jobs as
    /// fit the byte estimate are packed, counted from the front of the queue.
    /// </summary>
    public void CreateForMove(ref NTS_MoveBuildComponentInfo nts)
    {
        nts.IDs0 = new int[2];
        nts.IDs0[0] = CraftInfo.CurrentCraftJob == null ? -1 : CraftInfo.CurrentCraftJob.ID;
        nts.IDs0[1] = JobIDCounter;

        nts.Bools0 = new bool[1];
        nts.Bools0[0] = IsAutoSwitch;

        int maxJobs = CalculateMaxJobsByBytes();

        nts.NTS_MoveCraftInfos = new NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo[maxJobs];
        for (int i = 0; i < maxJobs; i++)
        {
            CraftInfo.CraftJob craftJob = CraftInfo.CraftJobs[i];

            NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo nts_mci = new NTS_MoveBuildComponentInfo.NTS_MoveCraftInfo();
            nts_mci.CraftJobID = craftJob.ID;
            nts_mci.CraftItemID = craftJob.CraftItem.ItemUnit.Item.PSIItem.ID;
            nts_mci.Count = craftJob.Count;
            nts_mci.IsInfinity = craftJob.IsInfinity;
            nts_mci.CraftType = (int)craftJob.CraftItem.CraftType;
            nts_mci.QualityRange = craftJob.QualityRange;
            nts_mci.ItemInfos = craftJob.ItemInfos.ToArray();

            nts.NTS_MoveCraftInfos[i] = nts_mci;
        }
    }

    /// <summary>
    /// Estimates the message size: 100 for the base, plus 20 per job and 5 per item info. It stops
    /// before the job that brings the total to 1150 or more. For example, jobs with 2 item infos
    /// each cost 30, so after 35 jobs the total is 1150 and only 34 are packed.
    /// </summary>
    private int CalculateMaxJobsByBytes()
    {
        int maxJobs = 0;
        int bytes = 100; // reserve for baseclass

        for (int i = 0; i < CraftInfo.CraftJobs.Count; i++)
        {
            CraftInfo.CraftJob craftJob = CraftInfo.CraftJobs[i];

            bytes += 20 + 5 * craftJob.ItemInfos.Count;
            if (bytes >= 1150)
            {
                Log.Writeln("Bytes " + bytes);
                return maxJobs;
            }
            maxJobs++;
        }

        Log.Writeln("Bytes " + bytes);
        return maxJobs;
    }

    /// <summary>
    /// Reads the layout written by CreateForMove. Jobs are added first so that the saved current
    /// job ID can then be selected; with -1 no job is selected.
    /// </summary>
    public void InitFromMove(NTS_MoveBuildComponentInfo nts)
    {
        JobIDCounter = nts.IDs0[1];
        IsAutoSwitch = nts.Bools0[0];

        for (int i = 0; i < nts.NTS_MoveCraftInfos.Length; i++)
        {
            CraftInfo.AddCraftJobFromNTSMove(nts.NTS_MoveCraftInfos[i]);
        }

        if (nts.IDs0[0] != -1)
        {
            CraftInfo.SelectSpecificCraftJob(nts.IDs0[0]);
        }
    }


    // CHECKS

    public ITEMCONTAINER_RETURN_TYPE GetICC_FromDirectJob(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, byte quality, ref ItemContainerCollector iCC, ref int slotIndex, bool isSearchMaxCount = false)
    {
        if (craftJob == null)
        {
            craftJob = CraftInfo.CurrentCraftJob;
        }

        if (ComponentType == COMPONENT_TYPE.KITCHEN || ComponentType == COMPONENT_TYPE.ANIMALFEED)
        {
            return GetICC_CookFromDirectJob(npc, craftJob, itemIndex, typeIndex, ref iCC, ref slotIndex);
        }
        else if (ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            return GetICC_ButcherFromDirectJob(npc, craftJob, itemIndex, typeIndex, ref iCC, ref slotIndex);
        }
        else if (craftJob != null && craftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
        {
            return GetICC_Upgrade(npc, craftJob, itemIndex, quality, ref iCC, ref slotIndex, isSearchMaxCount);
        }
        else
        {
            return GetICC_Craft(npc, craftJob, itemIndex, ref iCC, ref slotIndex, isSearchMaxCount);
        }
    }

    /// <summary>
    /// Builds the container search state for the craft item, then walks qualities from
    /// qualityIteration.x down to qualityIteration.y. For each quality it counts slots holding the
    /// first craft unit's item at exactly that quality. It returns the first quality where two are
    /// already loaded or where the missing ones can be found in reach, and -1 when none works.
    /// Example: with one quality-3 slot loaded, one more is searched for at quality 3 before trying
    /// 2.
    /// </summary>
    public int GetValidQualityLevelUpgrade(Npc npc, CraftInfo.CraftJob craftJob)
    {
        MainManager.ItemContainerManager.TryCreateICC_0();
        ItemContainerManager itemContainerManager = MainManager.ItemContainerManager;
        TerrainBlock terrainBlock = npc.NpcMoveController.GetCurrentTerrainBlock();
        List<Item> items = new List<Item>();
        items.Add(craftJob.CraftItem.ItemUnit.Item);
        itemContainerManager.TryCreateICC_1(terrainBlock, items, npc.NTIdentity.OwnerID, ItemContainerManager.ICValidFunctionAll);

        Vector2Int qualityIteration = ItemQualityManager.GetQualityRangeIterationUpDown(craftJob.QualityRange);
        ItemUnitResource iu = craftJob.CraftItem.ItemUnitsCraft[0];
        for (int quality = qualityIteration.x; quality >= qualityIteration.y; quality--)
        {
            int count = 0;
            for (int i = 0; i < BCI.BCItemSlots.Count; i++)
            {
                if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == iu.Item && BCI.BCItemSlots[i].ItemUnit.Status.Quality == quality)
                {
                    count++;
                }
            }

            if (count == 2)
            {
                return quality;
            }

            int missingCount = 2 - count;
            bool isFound = MainManager.ItemContainerManager.TryCreateICC_2ValidQuality(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, craftJob.CraftItem.ItemUnit.Item, npc.NTIdentity.OwnerID, missingCount, (byte)quality);
            if (isFound)
            {
                return quality;
            }
        }

        return -1;
    }

    /// <summary>
    /// An itemIndex beyond the craft units gives NULL. Otherwise slots already filled are checked
    /// first, and only a NULL result leads to a search for a new slot.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_Upgrade(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte quality, ref ItemContainerCollector iCC, ref int slotIndex, bool isSearchMaxCount)
    {
        ITEMCONTAINER_RETURN_TYPE cr = ITEMCONTAINER_RETURN_TYPE.NULL;
        if (craftJob == null)
        {
            return cr;
        }

        if (craftJob.CraftItem.ItemUnitsCraft.Count <= itemIndex)
        {
            return cr;
        }

        ItemUnitResource itemUnit = craftJob.CraftItem.ItemUnitsCraft[itemIndex];

        cr = CheckUpdateSlotAlreadyExists(npc, itemUnit, itemIndex, quality, ref iCC, ref slotIndex, isSearchMaxCount);
        if (cr != ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return cr;
        }
        cr = SearchNewSlotUpgrade(npc, craftJob, itemUnit, itemIndex, quality, ref iCC, ref slotIndex, isSearchMaxCount);
        return cr;
    }

    /// <summary>
    /// Returns FULL when this index is already covered, where index 0 needs one matching slot at
    /// this quality and index 1 needs two. Otherwise it returns NULL so the caller searches for a
    /// new slot.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE CheckUpdateSlotAlreadyExists(Npc npc, ItemUnitResource itemUnit, int itemIndex, byte quality, ref ItemContainerCollector iCC, ref int itemSlot, bool isSearchMaxCount)
    {
        int c = 0;
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == itemUnit.Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, quality))
            {
                c++;

                if (itemIndex == 0)
                {
                    return ITEMCONTAINER_RETURN_TYPE.FULL;
                }
                else if (itemIndex == 1)
                {
                    if (c == 2)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.FULL;
                    }
                }
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// Takes as the target the first slot that is empty or does not hold a needed item at this
    /// quality. Matching slots are passed over, except that for itemIndex 1 the second matching
    /// slot is taken. The static quality filter is narrowed to this single quality for the
    /// collector search and reset right after, so later searches are not filtered.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE SearchNewSlotUpgrade(Npc npc, CraftInfo.CraftJob craftJob, ItemUnitResource itemUnit, int itemIndex, byte quality, ref ItemContainerCollector iCC, ref int slotIndex, bool isSearchMaxCount)
    {
        int c = 0;
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && IsOfNeededItemUpgrade(craftJob, BCI.BCItemSlots[i].ItemUnit.Item) && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, quality))
            {
                c++;

                if (itemIndex == 0)
                {
                    continue;
                }
                else if (itemIndex == 1 && c == 2)
                {
                    c = 2;
                }
                else
                {
                    continue;
                }
            }

            slotIndex = i;
            ItemContainerManager.ICVALID_QUALITY = new ItemContainerManager.ICValidQuality() { QualityRange = new Vector2Byte(quality, quality) };
            iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, isSearchMaxCount, ItemContainerManager.ICValidFunctionAll, itemUnit.Count, false);
            ItemContainerManager.ICVALID_QUALITY = ItemContainerManager.ICVALIDQUALITYNULL;
            if (iCC == null)
            {
                return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
            }
            return ITEMCONTAINER_RETURN_TYPE.VALID;
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// True when the item is any craft unit's item; quality is not considered here.
    /// </summary>
    private bool IsOfNeededItemUpgrade(CraftInfo.CraftJob craftJob, Item item)
    {
        for (int i = 0; i < craftJob.CraftItem.ItemUnitsCraft.Count; i++)
        {
            if (craftJob.CraftItem.ItemUnitsCraft[i].Item == item)
            {
                return true;
            }
        }
        return false;
    }







    /// <summary>
    /// Matches against the job's ItemInfos by item ID and type byte.
    /// </summary>
    private bool ContainsItem(CraftInfo.CraftJob cj, int id, byte typeIndex)
    {
        return CraftInfo.ContainsItemInfo(cj.ItemInfos, id, typeIndex);
    }
    /// <summary>
    /// The type byte depends on the owner, so the same item can match for one owner and not for
    /// another. A null unit never matches.
    /// </summary>
    private bool IsOfNeededItem(CraftInfo.CraftJob cj, ItemUnitResource itemUnit, int ownerID )
    {
        if (itemUnit.IsNull())
        {
            return false;
        }
        byte t = ItemContainerManager.IsType(itemUnit, ownerID);
        return CraftInfo.ContainsItemInfo(cj.ItemInfos, itemUnit.Item.PSIItem.ID, t);
    }

    /// <summary>
    /// A container is usable for butchering only when a job is selected, no butcher item is in the
    /// slots yet, the container's unit matches the job's ItemInfos for this NPC's owner, and a path
    /// exists from the NPC to the container.
    /// </summary>
    public bool CheckItemContainerValidButcher(Npc npc, ItemContainer itemContainer)
    {
        if (CraftInfo.CurrentCraftJob == null)
        {
            return false;
        }
        if (!GetValidItemUnitButcher().IsNull())
        {
            return false;
        }

        if (!IsOfNeededItem(CraftInfo.CurrentCraftJob, itemContainer.ItemSlot.ItemUnit, npc.NTIdentity.OwnerID))
        {
            return false;
        }

        bool iv = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController.GetCurrentTerrainBlock(), itemContainer.TerrainBlock, npc.NpcMoveController.TPNL);
        return iv;
    }


    /// <summary>
    /// Tries each of the job's ItemInfos types in turn, rebuilding the base search state each time
    /// and reporting through the refs the index and type used. It returns the first VALID result,
    /// or the last result otherwise.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_ButcherFromJobSearch(Npc npc, CraftInfo.CraftJob craftJob, ref ItemContainerCollector iCC, ref int slotIndex, ref int itemIndex, ref byte typeIndex)
    {
        ITEMCONTAINER_RETURN_TYPE cr = ITEMCONTAINER_RETURN_TYPE.NULL;
        if (craftJob == null)
        {
            return cr;
        }

        for (int i = 0; i < craftJob.ItemInfos.Count; i++)
        {
            MainManager.ItemContainerManager.TryCreateICC_0();
            itemIndex = 0;
            typeIndex = craftJob.ItemInfos[i].Type;
            cr = GetICC_Butcher(npc, craftJob, 0, craftJob.ItemInfos[i].Type, ref iCC, ref slotIndex);
            if (cr == ITEMCONTAINER_RETURN_TYPE.VALID)
            {
                return cr;
            }
        }
        return cr;
    }

    /// <summary>
    /// Resets the container search state before running the butcher search.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_ButcherFromDirectJob(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        MainManager.ItemContainerManager.TryCreateICC_0();
        return GetICC_Butcher(npc, craftJob, itemIndex, typeIndex, ref iCC, ref slotIndex);
    }
    /// <summary>
    /// The static type filter is set from the job's ItemInfos at itemIndex only while ICC_1 is
    /// built, then reset. If a slot already holds a butcher item, that result (VALID or FULL) ends
    /// the search. Otherwise each list item whose ID and typeIndex are in the job is tried for an
    /// existing slot and then for a new slot, stopping at the first VALID.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_Butcher(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        ITEMCONTAINER_RETURN_TYPE cr = ITEMCONTAINER_RETURN_TYPE.NULL;
        if (craftJob == null)
        {
            return cr;
        }

        ItemButcher itemButcher = (ItemButcher)craftJob.CraftItem.ItemUnit.Item;
        List<Item> itemList = ItemDataBase.GetButcherItemListSL(itemButcher.PSIButcher.ButcherType);
        ItemContainerManager.ICVALID_ISLOOKINGFORTYPE = new ItemContainerManager.ICValidType() { IsSpecial=false,  Type = craftJob.ItemInfos[itemIndex].Type };
        MainManager.ItemContainerManager.TryCreateICC_1(npc.NpcMoveController.GetCurrentTerrainBlock(), itemList, npc.NTIdentity.OwnerID, ItemContainerManager.ICValidFunctionAll);
        ItemContainerManager.ICVALID_ISLOOKINGFORTYPE = ItemContainerManager.ICVALIDTYPENULL;
        cr = IsItemAlreadyThereICC_Butcher(npc, ref iCC, itemList, 1, ref slotIndex);
        if (cr == ITEMCONTAINER_RETURN_TYPE.VALID || cr == ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return cr;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            if (!ContainsItem(craftJob, itemList[i].PSIItem.ID, typeIndex))
            {
                continue;
            }
            ItemUnitResource i0 = ItemUnitResource.NewItemUnitResource((ItemResource)itemList[i], 1);
            cr = CheckICC_ButcherCraftSlotAlreadyExists(npc, i0, ref iCC, ref slotIndex);
            if (cr != ITEMCONTAINER_RETURN_TYPE.NULL)
            {
                return cr;
            }
            cr = SearchICC_ButcherNewSlot(craftJob, npc, i0, ref iCC, ref slotIndex);
            if (cr == ITEMCONTAINER_RETURN_TYPE.VALID)
            {
                break;
            }
        }
        return cr;
    }

    /// <summary>
    /// Uses the first slot holding the item. It needs the unit's count minus what is there, so
    /// needing 1 with 1 loaded gives FULL. A shortfall with no source gives NO_RES_FOUND.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE CheckICC_ButcherCraftSlotAlreadyExists(Npc npc, ItemUnitResource itemUnit, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == itemUnit.Item)
            {
                slotIndex = i;
                int rest = itemUnit.Count - BCI.BCItemSlots[i].ItemUnit.Count;
                if (rest <= 0)
                {
                    return ITEMCONTAINER_RETURN_TYPE.FULL;
                }
                iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, rest);
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// Targets the first slot that is empty or holds no butcher item for its own type, and searches
    /// for the full unit count.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE SearchICC_ButcherNewSlot(CraftInfo.CraftJob craftJob, Npc npc, ItemUnitResource itemUnit, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (BCI.BCItemSlots[i].IsNull() || !IsOfNeededItemICC_Butcher(BCI.BCItemSlots[i].ItemUnit.Item, craftJob))
            {
                slotIndex = i;
                iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, itemUnit.Count);
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }

    /// <summary>
    /// The job is only checked for null. The list looked up is the one for the item's own butcher
    /// type, so any ItemButcher found in that list counts.
    /// </summary>
    private bool IsOfNeededItemICC_Butcher(Item item, CraftInfo.CraftJob craftJob)
    {
        if (craftJob == null)
        {
            return false;
        }

        if (!(item is ItemButcher))
        {
            return false;
        }

        List<Item> itemList = ItemDataBase.GetButcherItemListSL(((ItemButcher)item).PSIButcher.ButcherType);

        for (int j = 0; j < itemList.Count; j++)
        {
            if (itemList[j] == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks slots first and items second. The first slot holding any listed item decides: FULL
    /// when it already has count or more. Otherwise a collector is built for count, and no
    /// collector gives NULL rather than NO_RES_FOUND.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE IsItemAlreadyThereICC_Butcher(Npc npc, ref ItemContainerCollector iCC, List<Item> items, int count, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            foreach (Item item in items)
            {
                if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == item)
                {
                    slotIndex = i;
                    int rest = count - BCI.BCItemSlots[i].ItemUnit.Count;
                    if (rest <= 0)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.FULL;
                    }
                    iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, (ItemResource)item, npc.NTIdentity.OwnerID, true, count);
                    if (iCC == null)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.NULL;
                    }
                    return ITEMCONTAINER_RETURN_TYPE.VALID;
                }
            }
        }
        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }





    /// <summary>
    /// Resets the container search state before running the cook search.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_CookFromDirectJob(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        MainManager.ItemContainerManager.TryCreateICC_0();
        return GetICC_Cook(npc, craftJob, itemIndex, typeIndex, ref iCC, ref slotIndex);
    }
    /// <summary>
    /// itemIndex selects the cook info, and an index past the end gives NULL. ICC_1 is built from
    /// that cook info's food-type items. A slot already holding one of them decides the result
    /// first. Otherwise list items whose ID and typeIndex appear in the job's ItemInfos are
    /// skipped, and each remaining item is tried for an existing slot and then a new one with
    /// RequiredCount.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_Cook(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, byte typeIndex, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        ITEMCONTAINER_RETURN_TYPE cr = ITEMCONTAINER_RETURN_TYPE.NULL;
        if (craftJob == null)
        {
            return cr;
        }

        List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
        if (psiFoodCookInfos.Count <= itemIndex)
        {
            return cr;
        }
        List<Item> itemList1 = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfos[itemIndex].FoodTypes);
        MainManager.ItemContainerManager.TryCreateICC_1(npc.NpcMoveController.GetCurrentTerrainBlock(), itemList1, npc.NTIdentity.OwnerID, ItemContainerManager.ICValidFunctionAll);

        cr = IsItemAlreadyThereICC_Cook(npc, ref iCC, itemList1, psiFoodCookInfos[itemIndex].RequiredCount, ref slotIndex);
        if (cr == ITEMCONTAINER_RETURN_TYPE.VALID || cr == ITEMCONTAINER_RETURN_TYPE.FULL)
        {
            return cr;
        }

        for (int i = 0; i < itemList1.Count; i++)
        {
            if (ContainsItem(craftJob, itemList1[i].PSIItem.ID, typeIndex))
            {
                continue;
            }

            ItemUnitResource i0 = ItemUnitResource.NewItemUnitResource((ItemResource)itemList1[i], psiFoodCookInfos[itemIndex].RequiredCount);
            cr = CheckICC_CookCraftSlotAlreadyExists(npc, i0, ref iCC, ref slotIndex);
            if (cr != ITEMCONTAINER_RETURN_TYPE.NULL)
            {
                return cr;
            }
            cr = SearchICC_CookNewSlot(craftJob, npc, i0, ref iCC, ref slotIndex);
            if (cr == ITEMCONTAINER_RETURN_TYPE.VALID)
            {
                break;
            }
        }
        return cr;
    }
    /// <summary>
    /// Uses the first slot holding the item. For example, RequiredCount 3 with 1 loaded searches
    /// for 2 more, while 3 or more loaded gives FULL.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE CheckICC_CookCraftSlotAlreadyExists(Npc npc, ItemUnitResource itemUnit, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == itemUnit.Item)
            {
                slotIndex = i;
                int rest = itemUnit.Count - BCI.BCItemSlots[i].ItemUnit.Count;
                if (rest <= 0)
                {
                    return ITEMCONTAINER_RETURN_TYPE.FULL;
                }
                iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, rest);
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// Targets the first slot that is empty or holds no ingredient of the job, and searches for the
    /// full required count.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE SearchICC_CookNewSlot(CraftInfo.CraftJob craftJob, Npc npc, ItemUnitResource itemUnit, ref ItemContainerCollector iCC, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (BCI.BCItemSlots[i].IsNull() || !IsOfNeededItemICC_Cook(BCI.BCItemSlots[i].ItemUnit.Item, craftJob))
            {
                slotIndex = i;
                iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, true, itemUnit.Count);
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }

    /// <summary>
    /// True when the item belongs to the food types of any cook info. The cast assumes the job's
    /// craft item is an ItemFood.
    /// </summary>
    private bool IsOfNeededItemICC_Cook(Item item, CraftInfo.CraftJob craftJob)
    {
        if (craftJob == null)
        {
            return false;
        }

        List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)craftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos; 
        foreach (PSIFoodCookInfo psiFoodCookInfo in psiFoodCookInfos)
        {
            List<Item> itemList1 = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfo.FoodTypes);

            for (int j = 0; j < itemList1.Count; j++)
            {
                if (itemList1[j] == item)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same slot-first walk as the butcher version. Note that the collector is built for the full
    /// count, not for what is missing.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE IsItemAlreadyThereICC_Cook(Npc npc, ref ItemContainerCollector iCC, List<Item> items, int count, ref int slotIndex)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            foreach (Item item in items)
            {
                if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == item)
                {
                    slotIndex = i;
                    int rest = count - BCI.BCItemSlots[i].ItemUnit.Count;
                    if (rest <= 0)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.FULL;
                    }
                    iCC = MainManager.ItemContainerManager.TryCreateICC_2(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, (ItemResource)item, npc.NTIdentity.OwnerID, true, count);
                    if (iCC == null)
                    {
                        return ITEMCONTAINER_RETURN_TYPE.NULL;
                    }
                    return ITEMCONTAINER_RETURN_TYPE.VALID;
                }
            }
        }
        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }






    /// <summary>
    /// An itemIndex beyond the craft units gives NULL. An existing slot with this item in
    /// QualityRange is checked before a new slot is searched for.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE GetICC_Craft(Npc npc, CraftInfo.CraftJob craftJob, int itemIndex, ref ItemContainerCollector iCC, ref int slotIndex, bool isSearchMaxCount)
    {
        ITEMCONTAINER_RETURN_TYPE cr = ITEMCONTAINER_RETURN_TYPE.NULL;
        if (craftJob == null)
        {
            return cr;
        }

        if (craftJob.CraftItem.ItemUnitsCraft.Count <= itemIndex)
        {
            return cr;
        }

        ItemUnitResource itemUnit = craftJob.CraftItem.ItemUnitsCraft[itemIndex];

        cr = CheckCraftSlotAlreadyExists(npc, itemUnit, craftJob.QualityRange, ref iCC, ref slotIndex, isSearchMaxCount);
        if (cr != ITEMCONTAINER_RETURN_TYPE.NULL)
        {
            return cr;
        }
        cr = SearchNewSlot(npc, craftJob, itemUnit, craftJob.QualityRange, ref iCC, ref slotIndex, isSearchMaxCount);
        return cr;
    }
    /// <summary>
    /// The first slot holding the item at an allowed quality is used. What is missing (for example
    /// 5 needed, 2 loaded: 3) is searched for with the static quality filter set, and the filter is
    /// reset immediately afterwards.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE CheckCraftSlotAlreadyExists(Npc npc, ItemUnitResource itemUnit, Vector2Byte qualityRange, ref ItemContainerCollector iCC, ref int itemSlot, bool isSearchMaxCount)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (!BCI.BCItemSlots[i].IsNull() && BCI.BCItemSlots[i].ItemUnit.Item == itemUnit.Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, qualityRange))
            {
                itemSlot = i;
                int rest = itemUnit.Count - BCI.BCItemSlots[i].ItemUnit.Count;
                if (rest <= 0)
                {
                    return ITEMCONTAINER_RETURN_TYPE.FULL;
                }
                ItemContainerManager.ICVALID_QUALITY = new ItemContainerManager.ICValidQuality() { QualityRange = qualityRange };
                iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, isSearchMaxCount, ItemContainerManager.ICValidFunctionAll, rest, false);
                ItemContainerManager.ICVALID_QUALITY = ItemContainerManager.ICVALIDQUALITYNULL;
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// Targets the first slot that is empty or does not hold a needed item at an allowed quality.
    /// The search is for the full unit count, with the quality filter applied only around that one
    /// call.
    /// </summary>
    private ITEMCONTAINER_RETURN_TYPE SearchNewSlot(Npc npc, CraftInfo.CraftJob craftJob, ItemUnitResource itemUnit, Vector2Byte qualityRange, ref ItemContainerCollector iCC, ref int itemSlot, bool isSearchMaxCount)
    {
        for (int i = 0; i < BCI.BCItemSlots.Count; i++)
        {
            if (BCI.BCItemSlots[i].IsNull() || !(IsOfNeededItem(craftJob, BCI.BCItemSlots[i].ItemUnit.Item) && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[i].ItemUnit, qualityRange)))
            {
                itemSlot = i;
                ItemContainerManager.ICVALID_QUALITY = new ItemContainerManager.ICValidQuality() { QualityRange = qualityRange };
                iCC = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit.Item, npc.NTIdentity.OwnerID, isSearchMaxCount, ItemContainerManager.ICValidFunctionAll, itemUnit.Count, false);
                ItemContainerManager.ICVALID_QUALITY = ItemContainerManager.ICVALIDQUALITYNULL;
                if (iCC == null)
                {
                    return ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND;
                }
                return ITEMCONTAINER_RETURN_TYPE.VALID;
            }
        }

        return ITEMCONTAINER_RETURN_TYPE.NULL;
    }
    /// <summary>
    /// Compares by item only, without owner or quality.
    /// </summary>
    private bool IsOfNeededItem(CraftInfo.CraftJob craftJob, Item item)
    {
        for (int i = 0; i < craftJob.CraftItem.ItemUnitsCraft.Count; i++)
        {
            if (craftJob.CraftItem.ItemUnitsCraft[i].Item == item)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Finds where surplus in one slot can be carried. With no job selected, the whole stack counts
    /// as surplus. Otherwise the surplus is the count beyond what the job needs from that slot, and
    /// a slot that matches nothing keeps its full count as surplus. For example, a requirement of 4
    /// with 6 loaded sends 2. No surplus gives NULL. On success itemUnit is the slot's unit with
    /// Count set to the surplus.
    /// </summary>
    private ITEMTARGET_RETURN_TYPE GetRequiredItemContainerTerrainZoneTargetCraft(Npc npc, int slotIndex, ref ItemContainerTerrainZoneTarget iCTT, ref ItemUnitResource itemUnit)
    {
        if (BCI.BCItemSlots[slotIndex].IsNull())
        {
            return ITEMTARGET_RETURN_TYPE.NULL;
        }

        if (CraftInfo.CurrentCraftJob == null)
        {
            iCTT = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, BCI.BCItemSlots[slotIndex].ItemUnit, BCI.BCItemSlots[slotIndex].ItemUnit.Count, npc.NTIdentity.OwnerID);
            if (iCTT != null)
            {
                itemUnit = ItemUnitResource.NewItemUnitResource(BCI.BCItemSlots[slotIndex].ItemUnit.Item, BCI.BCItemSlots[slotIndex].ItemUnit.Count);
                return ITEMTARGET_RETURN_TYPE.VALID;
            }

            return ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND;
        }

        int rest = BCI.BCItemSlots[slotIndex].ItemUnit.Count;
        if (ComponentType == COMPONENT_TYPE.KITCHEN || ComponentType == COMPONENT_TYPE.ANIMALFEED)
        {
            List<PSIFoodCookInfo> psiFoodCookInfos = ((ItemFood)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item).PSIFood.PSIFoodCookInfos;
            foreach (PSIFoodCookInfo psiFoodCookInfo in psiFoodCookInfos)
            {
                List<Item> itemList1 = ItemDataBase.GetFoodTypeItemListSL(psiFoodCookInfo.FoodTypes);
                bool found = false;
                for (int j = 0; j < itemList1.Count; j++)
                {
                    if (itemList1[j] == BCI.BCItemSlots[slotIndex].ItemUnit.Item)
                    {
                        // Only the first cook info whose food types include the item sets the
                        // surplus.
                        rest = BCI.BCItemSlots[slotIndex].ItemUnit.Count - psiFoodCookInfo.RequiredCount;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }
        else if (ComponentType == COMPONENT_TYPE.BUTCHER)
        {
            ItemButcher itemButcher = (ItemButcher)CraftInfo.CurrentCraftJob.CraftItem.ItemUnit.Item;
            List<Item> itemList = ItemDataBase.GetButcherItemListSL(itemButcher.PSIButcher.ButcherType);

            foreach (Item item in itemList)
            {
                if (item == BCI.BCItemSlots[slotIndex].ItemUnit.Item)
                {
                    // Butcher slots need exactly one, so everything above one is surplus.
                    rest = BCI.BCItemSlots[slotIndex].ItemUnit.Count - 1;
                    break;
                }
            }
        }
        else if (CraftInfo.CurrentCraftJob.CraftItem.CraftType == CRAFT_TYPE.UPGRADE)
        {
            ItemUnitResource iu = CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[0];
            // Upgrade slots keep the first craft unit's count only when the quality is allowed by
            // CurrentQualitySearch.
            if (BCI.BCItemSlots[slotIndex].ItemUnit.Item == iu.Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[slotIndex].ItemUnit, CraftInfo.CurrentCraftJob.CurrentQualitySearch))
            {
                rest = BCI.BCItemSlots[slotIndex].ItemUnit.Count - iu.Count;
            }
        }
        else
        {
            for (int j = 0; j < CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft.Count; j++)
            {
                if (!BCI.BCItemSlots[slotIndex].IsNull())
                {
                    if (CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Item == BCI.BCItemSlots[slotIndex].ItemUnit.Item && !ItemQualityManager.IsQualityItemInRangeINVALID(BCI.BCItemSlots[slotIndex].ItemUnit, CraftInfo.CurrentCraftJob.QualityRange))
                    {
                        rest = BCI.BCItemSlots[slotIndex].ItemUnit.Count - CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[j].Count;
                        break;
                    }
                }
            }
        }

        if (rest <= 0)
        {
            return ITEMTARGET_RETURN_TYPE.NULL;
        }

        iCTT = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, BCI.BCItemSlots[slotIndex].ItemUnit, rest, npc.NTIdentity.OwnerID);
        if (iCTT != null)
        {
            itemUnit = BCI.BCItemSlots[slotIndex].ItemUnit;
            itemUnit.Count = rest;

            return ITEMTARGET_RETURN_TYPE.VALID;
        }

        return ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND;
    }



    /// <summary>
    /// Assumes a job is selected; compares its ID with the one a job was created for.
    /// </summary>
    public bool JVFCheckCraftJobID(int id)
    {
        return CraftInfo.CurrentCraftJob.ID == id;
    }
    /// <summary>
    /// Removal is valid only when the slot holds exactly this item and exactly this count, so any
    /// change to the slot since the job was planned rejects it.
    /// </summary>
    public bool JVFCheckCraftJobRemoveValid(int slotIndex, Item item, int count)
    {
        if (BCI.BCItemSlots[slotIndex].IsNull())
        {
            return false;
        }
        if (BCI.BCItemSlots[slotIndex].ItemUnit.Item != item || BCI.BCItemSlots[slotIndex].ItemUnit.Count != count)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses slotIndex as an index into the current job's craft units, so slot i is checked against
    /// ingredient i; a job must be selected.
    /// </summary>
    public bool JVFCheckCraftSlotValid(int slotIndex, Item item)
    {
        if (CraftInfo.CurrentCraftJob.CraftItem.ItemUnitsCraft[slotIndex].Item == item)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Workstation kinds. They decide which validity and search rules apply, before the craft type
    /// is looked at.
    /// </summary>
    public enum COMPONENT_TYPE
    {
        CRAFT, KITCHEN, BUTCHER, ANIMALFEED
    }
    /// <summary>
    /// Job kinds, read from the current job's craft item. They decide how outputs are placed and
    /// how inputs are counted.
    /// </summary>
    public enum CRAFT_TYPE
    {
        CRAFT, DISMANTLE, COOK, BUTCHER, UPGRADE, ANIMALFEED
    }
    /// <summary>
    /// Slot search results: NULL means no decision or no slot, VALID means a slot and a collector
    /// were found, FULL means nothing more is needed, and NO_RES_FOUND means a slot was chosen but
    /// no source was reachable.
    /// </summary>
    public enum ITEMCONTAINER_RETURN_TYPE
    {
        NULL, VALID, FULL, NO_RES_FOUND
    }
    /// <summary>
    /// Surplus target results: NULL means nothing to carry, VALID means a target was found, and
    /// NO_TARGET_FOUND means surplus exists but no place was found.
    /// </summary>
    public enum ITEMTARGET_RETURN_TYPE
    {
        NULL, VALID, NO_TARGET_FOUND
    }
}
