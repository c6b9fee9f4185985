/*
 * Turns colony events and creature needs into mood entries (SMs) on status controllers. The global
 * defence checks each rebuild one part of an owner's shared GlobalDefenceInfo (colonists, powered
 * turrets, tamed pets) and then call CheckGlobalDefence, which combines the parts into one clamped
 * mood and writes it to each colonist of that owner. The need checks (tired, hungry, hurt,
 * cannibal) store the last applied state so the SM list changes only when the state changes. The
 * event handlers (deaths, destruction, recruiting, refusals, AI events, poisoning) add expiring or
 * temporary moods through MoodManager to every affected living colonist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stateless helpers except for the three public safety constants, which are mutable statics read
/// on every defence recalculation.
/// </summary>
public static class MoodFunctions
{
    //################################
    // Global Defence
    //################################
    
    public static void RecalcualteFullGlobalDefence()
    {
        // Passes full:true so the scene-loaded guard is bypassed. Each of the three calls ends in
        // CheckGlobalDefence, so the combined value is recomputed three times per owner and only
        // the last pass sees all three parts updated.
        foreach (KeyValuePair<int, GlobalDefenceInfo> globalDefenceInfo in MoodManager.GlobalDefenceInfos)
        {
            CheckGlobalDefenceColonists(globalDefenceInfo.Key, full:true);
            CheckGlobalDefenceBuildComponents(globalDefenceInfo.Key, null, full:true);
            CheckGlobalDefencePets(globalDefenceInfo.Key, full:true);
        }
    }

    /// <summary>
    /// Rebuilds the colonist part of the defence and the "want" value, which grows with every
    /// living colonist. Without full, it does nothing until the scene is loaded.
    /// </summary>
    public static void CheckGlobalDefenceColonists(int ownerID, bool full=false)
    {
        if (!NTSettings.IS_SCENE_LOADED && !full)
            return;
        
        if (!MoodManager.GlobalDefenceInfos.ContainsKey(ownerID))
            return;
        
        GlobalDefenceInfo globalDefenceInfo = MoodManager.GlobalDefenceInfos[ownerID];

        // Both sums are reset before the loop, so the result never depends on earlier calls.
        // FinalWantValue is reset only here, so the other two checks reuse the last value this
        // method computed.
        globalDefenceInfo.NpcDefenceValue = 0;
        globalDefenceInfo.FinalWantValue = 0;
        int npcTypeCounter = 0;
        foreach (Npc npc in NpcManager.Npcs)
        {
            if (npc.NTIdentity.OwnerID == ownerID && !npc.NpcStatusController.IsDead())
            {
                globalDefenceInfo.NpcDefenceValue += NpcAttributeManager.GetFinalNpcAttributeInfosValue((Creature)npc, NpcAttributeManager.ATT_MOD.GLOBAL_DEFENCE);
                // Each extra colonist wants more safety. With NPC_SAFETY_MOOD_START 4 and
                // MULTIPLIER 0.6, three living colonists want 4 + 4.6 + 5.2 = 13.8.
                globalDefenceInfo.FinalWantValue += NPC_SAFETY_MOOD_START + NPC_SAFETY_MOOD_MULTIPLIER * npcTypeCounter;
                ++npcTypeCounter;
            }
        }
        
        CheckGlobalDefence(ownerID);
    }

    /// <summary>
    /// buildComponent is used only to skip the recount when the component that triggered the call
    /// has no defence attribute infos. Passing null always recounts.
    /// </summary>
    public static void CheckGlobalDefenceBuildComponents(int ownerID, BuildComponent buildComponent, bool full=false)
    {
        if (!NTSettings.IS_SCENE_LOADED && !full)
            return;
        
        // Because && binds tighter than ||, the method returns when the owner is unknown, or when
        // a non-null component has an empty NpcAttributeInfos list.
        if (!MoodManager.GlobalDefenceInfos.ContainsKey(ownerID) || buildComponent != null && buildComponent.ItemBuildComponent.PSIBuildDefenceInfo.NpcAttributeInfos.Count == 0)
            return;
        
        GlobalDefenceInfo globalDefenceInfo = MoodManager.GlobalDefenceInfos[ownerID];

        globalDefenceInfo.BuildComponentsDefenceValue = 0;
        foreach (BuildComponentTurret buildComponentTurret in MainManager.BuildingManager.BuildComponentsTurret)
        {
            if (buildComponentTurret.NTIdentity.OwnerID != ownerID)
                continue;
            // Turrets that need power count only while their power is valid. An unpowered turret
            // adds nothing until this check runs again.
            if (buildComponentTurret.ItemBuildComponent.PSIBuildDefenceInfo.IsRequirePower && !buildComponentTurret.BCM.IsPowerValid())
                continue;
            if (buildComponentTurret.NTIdentity.OwnerID == ownerID && buildComponentTurret)
            {
                globalDefenceInfo.BuildComponentsDefenceValue += NpcAttributeManager.GetFinalNpcAttributeInfosValue((BuildComponent)buildComponentTurret, NpcAttributeManager.ATT_MOD.GLOBAL_DEFENCE);
            }
        }
        
        CheckGlobalDefence(ownerID);
    }

    /// <summary>
    /// Sums the ColonyDefence of the owner's living pets from their current trust info toward that
    /// owner. Pets without trust info add nothing, and each value is truncated to int before it is
    /// added.
    /// </summary>
    public static void CheckGlobalDefencePets(int ownerID, bool full=false)
    {
        if (!NTSettings.IS_SCENE_LOADED && !full)
            return;
        
        if (!MoodManager.GlobalDefenceInfos.ContainsKey(ownerID))
            return;
        
        GlobalDefenceInfo globalDefenceInfo = MoodManager.GlobalDefenceInfos[ownerID];
        globalDefenceInfo.PetDefenceValue = 0;
        List<Animal> animals = NpcManager.GetAllAlivePetsOfOwner(ownerID);
        foreach (Animal animal in animals)
        {
            NpcTrustInfo npcTrustInfo = AITameManager.GetCurrentNpcTrustInfo(animal, ownerID);
            if (npcTrustInfo != null)
                globalDefenceInfo.PetDefenceValue += (int)npcTrustInfo.ColonyDefence;
        }
        
        CheckGlobalDefence(ownerID);
    }

    /// <summary>
    /// Combines the three parts, subtracts the want value, and turns the difference into a mood. It
    /// then applies that mood to the owner's colonists and refreshes the top-panel defence slot for
    /// the main owner.
    /// </summary>
    static void CheckGlobalDefence(int ownerID)
    {
        if (!MoodManager.GlobalDefenceInfos.ContainsKey(ownerID))
            return;
        
        GlobalDefenceInfo globalDefenceInfo = MoodManager.GlobalDefenceInfos[ownerID];
        
        // The mood bounds come from the SM item with ID 13, which is cast to ItemSMSpecial to read
        // MoodSpan.
        ItemSMSpecial itemSMDefence = (ItemSMSpecial) ItemDataBase.GetItemSMByID(13);
        globalDefenceInfo.CombinedDefenceValue = globalDefenceInfo.NpcDefenceValue + globalDefenceInfo.BuildComponentsDefenceValue + globalDefenceInfo.PetDefenceValue;
        globalDefenceInfo.FinalDefenceValue = globalDefenceInfo.CombinedDefenceValue - globalDefenceInfo.FinalWantValue;
        // The difference is divided by NPC_SAFETY_MOOD_FACTOR and truncated toward zero before
        // clamping. Example: combined 21.8 minus want 13.8 gives 8, and 8 / 4 = 2. A difference of
        // -3 gives -0.75, which truncates to 0, and a mood of 0 removes the SM below.
        globalDefenceInfo.FinalMoodValue = Mathf.Clamp((int)((globalDefenceInfo.CombinedDefenceValue - globalDefenceInfo.FinalWantValue) / NPC_SAFETY_MOOD_FACTOR), itemSMDefence.MoodSpan.y, itemSMDefence.MoodSpan.x);
        
        
        foreach (Npc npc in NpcManager.Npcs)
        {
            if (npc.NTIdentity.OwnerID == ownerID)
            {
                // The value is written to the shared SMDefence object even when it ends up
                // removed, so re-adding it later reuses the same instance.
                npc.NpcStatusController.SMDefence.MoodValue = globalDefenceInfo.FinalMoodValue;
                
                // A mood of exactly 0 removes the SM with server ID 4. Any other value adds
                // SMDefence once, and the ContainsSMByServerID check prevents duplicates.
                if (globalDefenceInfo.FinalMoodValue == 0)
                    npc.NpcStatusController.TryRemoveSMByServerID(4);
                else if (!npc.NpcStatusController.ContainsSMByServerID(4))
                    npc.NpcStatusController.SMs.Add(npc.NpcStatusController.SMDefence);
            }
        }
        
        if (ownerID == NTSettings.MAIN_OWNER_ID)
        {
            MainManager.UIManager.UITopMainPanelScript.UITopSlotDefencePanelScript.ReInit();
        }
    }

    //################################
    // States
    //################################
    
    public static void CheckNpcDied(Creature creature, long timeStamp)
    {
        // Only Npc deaths affect mood, so other creatures return at once.
        if (!(creature is Npc))
            return;
        
        Npc pickerNpc = (Npc) creature;

        // Grief goes to every other living member of the dead npc's owner group. Members with mood
        // 209 excluded are skipped, as is a KILLER-trait member who dealt the last hit.
        List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwnerGroup(creature);
        foreach (Npc npc in npcs)
        {
            if (npc == creature)
                continue;
            if (npc.NpcAttributeController.IsMoodIDExcluded(209))
                continue;
            if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.KILLER) && pickerNpc.NpcStatusController.NTIdentityIDLastHit == npc.NTIdentity.ID)
                continue;

            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(npc);
            MoodManager.TryADDSMSelf(csc, 209, timeStamp);
        }
        
        // A living love partner also gets mood 213. The partner may be in another group, so this
        // is done outside the loop.
        if (pickerNpc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            MoodManager.TryADDSMSelf(pickerNpc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc.NpcStatusController, 213, timeStamp);
        }
    }
    
    /// <summary>
    /// Applies one mood per destroy type to the living members of the creature's owner group. For
    /// butchering and the RB type it also records a relationship entry against referencedKiller,
    /// which is cast to Npc and must therefore be an Npc in those two cases.
    /// </summary>
    public static void CheckNpcDestroyed(Creature creature, object referencedKiller, Vector3 position, long timeStamp, NPC_DESTROY_TYPE type)
    {
        List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwnerGroup(creature);
        foreach (Npc npc in npcs)
        {
            // Each type maps to one mood ID (117, 118, 119, 120), and each is skipped for members
            // that exclude that ID.
            if (type == NPC_DESTROY_TYPE.BURRIED_CHEAP)
            {
                if (!npc.NpcAttributeController.IsMoodIDExcluded(117))
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 117, timeStamp);
            }
            else if (type == NPC_DESTROY_TYPE.BURRIED_ACCEPTABLE)
            {
                if (!npc.NpcAttributeController.IsMoodIDExcluded(118))
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 118, timeStamp);
            }
            else if (type == NPC_DESTROY_TYPE.BUTCHERED)
            {
                if (!npc.NpcAttributeController.IsMoodIDExcluded(119))
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 119, timeStamp);
                AIRelationShipManager.NTAddSRExpireSelf(npc, (Npc)referencedKiller, AIRelationShipManager.ID_COLONIST_BUTCHERED_MEMBER, timeStamp);
            }
            else if (type == NPC_DESTROY_TYPE.RB)
            {
                if (!npc.NpcAttributeController.IsMoodIDExcluded(120))
                    MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 120, timeStamp);
                AIRelationShipManager.NTAddSRExpireSelf(npc, (Npc)referencedKiller, AIRelationShipManager.ID_COLONIST_BURNED_MEMBER, timeStamp);
            }
        }

        // Log messages go only to the main owner. Both burial types share one text, and the other
        // two types use red highlighting.
        if (creature.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            if (type == NPC_DESTROY_TYPE.BURRIED_CHEAP)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_buried", new LMColorMsg(creature.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW)), position);
            }
            else if (type == NPC_DESTROY_TYPE.BURRIED_ACCEPTABLE)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_buried", new LMColorMsg(creature.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_YELLOW)), position);
            }
            else if (type == NPC_DESTROY_TYPE.BUTCHERED)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_own_destroyed_butcher", new LMColorMsg(creature.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), position);
            }
            else if (type == NPC_DESTROY_TYPE.RB)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_own_destroyed_rb", new LMColorMsg(creature.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED)), position);
            }
        }
        
        // The tame effects run for every destroy type and every owner, after the moods and log
        // messages.
        AITameManager.CheckCreatureDestroyEffect(creature, timeStamp, type);
    }
    
    /// <summary>
    /// Only item 121 has an effect here, and only for the main owner: it posts a log message linked
    /// to the object found by causeObjectID. The causeObjectType parameter is not read.
    /// </summary>
    public static void TryApplyMoodFromStatusManager(CreatureStatusController sController, ItemSM item, SMBase.CAUSEOBJECTTYPE causeObjectType, int causeObjectID)
    {
        if (sController == null)
            return;
        
        if ((item.ID == 121) && sController.GetNTIdentity().OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_rotting_smell", sController.GetName(), MainManager.Constants.COLOR_LM_YELLOW, MainManager.Constants.COLOR_LM_RED), NTIdentityManager.GetObjectAs<object>(causeObjectID));
        }
    }
    
    /// <summary>
    /// Works out a tiredness state from 0 to 3 from the two sleep values. Each later test overrides
    /// the earlier ones, so the deepest deficit wins.
    /// </summary>
    public static void CheckTiredFactor(CreatureStatusController statusController)
    {
        if (!statusController.IsMoodUpdate())
            return;
        
        float rightMappedValue = statusController.StatusSleepController.GetRightMappedValue01();
        float sleepEnergyValue = statusController.StatusSleepController.GetUnderSleepValue01();

        // Example: rightMapped 0.1 and sleepEnergy 1 give state 1, and sleepEnergy 0.9 gives 2.
        // sleepEnergy 0.7 gives 3 whatever rightMapped is.
        int tireState = 0;
        if (rightMappedValue < 0.2f)
            tireState = 1;
        if (sleepEnergyValue < 1f)
            tireState = 2;
        if (sleepEnergyValue < 0.8f)
            tireState = 3;
        
        // The SM is changed only when the state differs from LastChangeStateSM. Later calls with
        // the same state do nothing, even if MoodValues changed in between.
        if (tireState == statusController.StatusSleepController.LastChangeStateSM)
            return;
        statusController.StatusSleepController.LastChangeStateSM = tireState;
        
        if (tireState != 0)
        {
            if (!statusController.ContainsSMByServerID(2))
                statusController.SMs.Add(statusController.SMTired);
            
            ItemSMSpecial item = (ItemSMSpecial)statusController.SMTired.Item;
            // States 1 to 3 map to indexes 0 to 2, so the SMTired item needs at least three
            // MoodValues.
            statusController.SMTired.State = tireState - 1;
            statusController.SMTired.MoodValue = item.MoodValues[tireState - 1];
        }
        else
        {
            statusController.TryRemoveSMByServerID(2);
        }
    }

    /// <summary>
    /// Oversleep adds nothing below 0.2. Above that, both the mood and its expiry time scale with a
    /// factor mapped over the 0.2 to 1 range.
    /// </summary>
    public static void CheckOverSleep(CreatureStatusController statusController, long timeStamp)
    {
        if (!statusController.IsMoodUpdate())
            return;
        
        float overSleepValue = statusController.StatusSleepController.GetOverSleepValue01();

        if (overSleepValue < 0.2f)
            return;
            
        
        float factor = MathFunctions.Map0To1(overSleepValue, 0.2f, 1f);
        
        ItemSMExpire item = (ItemSMExpire)ItemDataBase.GetItemSMByID(106);
        // Mathf.Lerp clamps the factor to [0,1], so the mood runs from 1 at factor 0 to the item's
        // MoodValue at factor 1. The expire time scales linearly and is 0 at factor 0.
        MoodManager.NTAddSMExpireSelf(statusController, item, timeStamp, moodValue:(int)Mathf.Lerp(1,item.MoodValue,factor), time:item.TimeExpire * factor);
    }
    
    /// <summary>
    /// Always adds mood 105. Npcs then also get every mood their group behaviour lists for sleeping
    /// on the ground, and an npc without group behaviour info gets only the base mood.
    /// </summary>
    public static void CheckSleptNotInBed(CreatureStatusController statusController, long timeStamp)
    {
        if (!statusController.IsMoodUpdate())
            return;

        ItemSMExpire item = (ItemSMExpire)ItemDataBase.GetItemSMByID(105);
        MoodManager.NTAddSMExpireSelf(statusController, item, timeStamp);
        
        if (statusController.ReferencedObject is Npc)
        {
            AINpcGroupBehaviorInfo npcGroupBehaviorInfo = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(statusController.ReferencedObject as Npc);
            
            if (npcGroupBehaviorInfo == null)
                return;
            
            foreach (int sMIDsSleptOnGround in npcGroupBehaviorInfo.SMIDsSleptOnGround)
            {
                MoodManager.NTAddSMExpireSelf(statusController, sMIDsSleptOnGround, timeStamp);
            }
        }
    }

    /// <summary>
    /// type 1 is the cheap-bed list and type 2 the normal-bed list; any other value adds no bed
    /// moods. A burned bed adds mood 144 even when the group behaviour info is missing.
    /// </summary>
    public static void CheckSleptInBed(CreatureStatusController statusController, long timeStamp, byte type, bool isBurned)
    {
        if (!statusController.IsMoodUpdate())
            return;

        if (statusController.ReferencedObject is Npc)
        {
            if (isBurned)
            {
                MoodManager.NTAddSMExpireSelf(statusController, 144, timeStamp);
            }
            
            AINpcGroupBehaviorInfo npcGroupBehaviorInfo = AINpcCreateManager.GetAINpcGroupBehaviorInfoOfNpc(statusController.ReferencedObject as Npc);
            
            if (npcGroupBehaviorInfo == null)
                return;
            
            if (type == (byte)1)
            {
                foreach (int sMIDsSleptOnGround in npcGroupBehaviorInfo.SMIDsSleptInCheapBed)
                {
                    MoodManager.NTAddSMExpireSelf(statusController, sMIDsSleptOnGround, timeStamp);
                }
            }
            else if (type == (byte)2)
            {
                foreach (int sMIDsSleptOnGround in npcGroupBehaviorInfo.SMIDsSleptInNormalBed)
                {
                    MoodManager.NTAddSMExpireSelf(statusController, sMIDsSleptOnGround, timeStamp);
                }
            }
        }
    }
    
    /// <summary>
    /// Same pattern as CheckTiredFactor, with food thresholds. Example: rightMapped 0.3 gives 1,
    /// 0.1 gives 2, and foodEnergy below 1 gives 3 whatever rightMapped is.
    /// </summary>
    public static void CheckHungryFactor(CreatureStatusController statusController)
    {
        if (!statusController.IsMoodUpdate())
            return;
        
        float rightMappedValue = statusController.StatusFoodController.GetRightMappedValue01();
        float foodEnergyValue = statusController.StatusFoodController.GetUnderFoodValue01();

        int hungryState = 0;
        if (rightMappedValue < 0.435f)
            hungryState = 1;
        if (rightMappedValue < 0.2f)
            hungryState = 2;
        if (foodEnergyValue < 1f)
            hungryState = 3;
        
        // LastChangeStateSM on the food controller is separate from the sleep one, so the two
        // states change independently.
        if (hungryState == statusController.StatusFoodController.LastChangeStateSM)
            return;
        statusController.StatusFoodController.LastChangeStateSM = hungryState;
        
        // 0 Full Food
        // 1 Almost Hungry
        // 2 Hungry
        // 3: Starvation
        if (hungryState != 0)
        {
            if (!statusController.ContainsSMByServerID(1))
                statusController.SMs.Add(statusController.SMHungry);
            
            ItemSMSpecial item = (ItemSMSpecial)statusController.SMHungry.Item;
            statusController.SMHungry.State = hungryState - 1;
            // States 1 to 3 index MoodValues 0 to 2 of the SMHungry item.
            statusController.SMHungry.MoodValue = item.MoodValues[hungryState - 1];
        }
        else
        {
            statusController.TryRemoveSMByServerID(1);
        }
    }
    
    /// <summary>
    /// Only cannibals are checked. The SM with server ID 6 is toggled on each change of
    /// IsWantCannibal, tracked in LastSMStateCannibal.
    /// </summary>
    public static void CheckCannibalFactor(NpcStatusController statusController)
    {
        if (statusController == null)
            return;
        
        if (!statusController.IsMoodUpdate())
            return;

        if (!statusController.IsCannibal())
            return;
        
        float cannibalLastTime = statusController.GetTimeLeftCannibal();
        bool wantCannibal = statusController.IsWantCannibal();

        if (statusController.LastSMStateCannibal == wantCannibal)
            return;
        
        statusController.LastSMStateCannibal = wantCannibal;
        
        if (wantCannibal)
        {
            if (!statusController.ContainsSMByServerID(6))
                statusController.SMs.Add(statusController.SMCannibal);
        }
        else
        {
            statusController.TryRemoveSMByServerID(6);
        }
    }
    
    /// <summary>
    /// Unlike the other need checks, this keeps no last state. It rewrites State and MoodValue on
    /// every mood update while hurtFactor is above 0.1.
    /// </summary>
    public static void CheckHurtFactor(CreatureStatusController statusController)
    {
        if (!statusController.IsMoodUpdate())
            return;
        
        float hurtFactor = statusController.StatusAttributeController.SEInjuryHurtFactor;

        if (hurtFactor > 0.1f)
        {
            if (!statusController.ContainsSMByServerID(3))
                statusController.SMs.Add(statusController.SMHurt);
            
            ItemSMSpecial item = (ItemSMSpecial)statusController.SMHurt.Item;
                
            // The state is the hurt factor scaled by the title count and clamped to a valid index.
            // With 4 titles, 0.5 gives 2 and 1.0 gives 4, clamped to 3.
            statusController.SMHurt.State = Mathf.Clamp((int)(hurtFactor * item.Titles.Count), 0, item.Titles.Count - 1);
            // Mathf.Lerp clamps the factor, so the mood stays within MoodSpan. At 0.5 it is the
            // midpoint, truncated toward zero.
            statusController.SMHurt.MoodValue = (int)Mathf.Lerp(item.MoodSpan.x, item.MoodSpan.y, hurtFactor);
        }
        else
        {
            statusController.TryRemoveSMByServerID(3);
        }
    }

    /// <summary>
    /// The recruited npc gets a mood chosen by assignType. Every other living npc of
    /// aiPlayerIDOthers gets a matching mood, and NULL or unlisted types do nothing.
    /// </summary>
    public static void AddNewColonistRequestAnswerMood(Npc npc, int aiPlayerIDOthers, AINpcManager.ASSIGN_TYPE assignType, long timeStamp)
    {
        if (assignType == AINpcManager.ASSIGN_TYPE.NULL)
            return;
        
        if (assignType == AINpcManager.ASSIGN_TYPE.NEW_MEMBER)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 111, timeStamp);
        
            List<Npc> npcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOthers);
            foreach (Npc singleNpc in npcsOfOwner)
            {
                if (singleNpc == npc)
                    continue;

                // Count 2 means a list of exactly two; if the new npc is in it, there is one
                // existing companion, who gets 113 instead of 114. The same rule holds for
                // prisoner (136/137) and quest (140/141) members.
                if (npcsOfOwner.Count == 2) 
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 113, timeStamp);
                }
                else
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 114, timeStamp);
                }
            }
        }
        else if (assignType == AINpcManager.ASSIGN_TYPE.BUY)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 127, timeStamp);
        
            List<Npc> npcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOthers);
            foreach (Npc singleNpc in npcsOfOwner)
            {
                if (singleNpc == npc)
                    continue;
                
                MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 128, timeStamp);
            }
        }
        else if (assignType == AINpcManager.ASSIGN_TYPE.SELL)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 129, timeStamp);
        
            List<Npc> npcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOthers);
            foreach (Npc singleNpc in npcsOfOwner)
            {
                if (singleNpc == npc)
                    continue;
                
                MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 130, timeStamp);
            }
        }
        else if (assignType == AINpcManager.ASSIGN_TYPE.PRISONER_MEMBER)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 135, timeStamp);
        
            List<Npc> npcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOthers);
            foreach (Npc singleNpc in npcsOfOwner)
            {
                if (singleNpc == npc)
                    continue;

                if (npcsOfOwner.Count == 2) 
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 136, timeStamp);
                }
                else
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 137, timeStamp);
                }
            }
        }
        else if (assignType == AINpcManager.ASSIGN_TYPE.QUEST_MEMBER)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 139, timeStamp);
        
            List<Npc> npcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(aiPlayerIDOthers);
            foreach (Npc singleNpc in npcsOfOwner)
            {
                if (singleNpc == npc)
                    continue;

                if (npcsOfOwner.Count == 2) 
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 140, timeStamp);
                }
                else
                {
                    MoodManager.NTAddSMExpireSelf(singleNpc.NpcStatusController, 141, timeStamp);
                }
            }
        }
    }

    /// <summary>
    /// Only NEW_MEMBER spawns add a mood (115). Other spawn types are ignored.
    /// </summary>
    public static void AddNewColonistSpawnMood(Npc npc, AINpcManager.SPAWN_TYPE spawnType, long timeStamp)
    {
        if (spawnType == AINpcManager.SPAWN_TYPE.NULL)
            return;
        if (spawnType == AINpcManager.SPAWN_TYPE.NEW_MEMBER)
        {
            MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 115, timeStamp);
        }
    }
    
    /// <summary>
    /// Why a colonist request ended without acceptance. NULL means no mood is applied.
    /// </summary>
    public enum CR_DENIEDTYPEE
    {
        NULL,
        DENIED,
        TIMEOUT
    }
    
    /// <summary>
    /// Runs only on the server and sends the expiring mood to clients through
    /// NTSendAddSMExpireServer. An empty npcs list sends nothing.
    /// </summary>
    public static void AddColonistRequestDeniedMoodServer(List<Npc> npcs, CR_DENIEDTYPEE type)
    {
        if (!NTSettings.IsServer())
            return;

        if (type == CR_DENIEDTYPEE.NULL)
            return;

        if (type == CR_DENIEDTYPEE.DENIED)
        {
            foreach (Npc npc in npcs)
                MoodManager.NTSendAddSMExpireServer(npc.NpcStatusController, 112);
        }
        else if (type == CR_DENIEDTYPEE.TIMEOUT)
        {
            foreach (Npc npc in npcs)
                MoodManager.NTSendAddSMExpireServer(npc.NpcStatusController, 116);
        }
    }
    
    
    //################################
    // SE Influences
    //################################

    public static void UpdateSEInfluences(CreatureStatusController statusController)
    {
        // Only SEPoisoning effects change mood here; other status effects are ignored.
        foreach (KeyValuePair<int,SEBase> seBase in statusController.SEs)
        {
            if (seBase.Value is SEPoisoning)
            {
                SEPoisoning sePoisoning = (SEPoisoning) seBase.Value;
                CheckSEPoisoningMoodInfluence(statusController, sePoisoning);
            }
        }
    }
    
    /// <summary>
    /// Maps the poisoning's current value through each influence range and sets the listed moods to
    /// match. It removes them when the value falls outside the range, when the mapped mood is 0,
    /// when the effect stands, or when the effect is being destroyed.
    /// </summary>
    public static void CheckSEPoisoningMoodInfluence(CreatureStatusController statusController, SEPoisoning se, bool isDestroy=false)
    {
        ItemSEPoisoning itemSEPoisoning = (ItemSEPoisoning) se.Item;
        if (itemSEPoisoning.ItemSEMoodInfluenceInfos.Count == 0)
            return;
        float currentTime = se.GetCurrentValue(NTTimeManager.NTTimeGame);
        
        foreach (ItemSEMoodInfluenceInfo itemSeMoodInfo in itemSEPoisoning.ItemSEMoodInfluenceInfos)
        {
            float factor = MathFunctions.Map0To1(currentTime, itemSeMoodInfo.Range.x, itemSeMoodInfo.Range.y);
            
            foreach (int smID in itemSeMoodInfo.SMIDs)
            {
                // Unknown SM IDs are skipped, so a bad ID in the item data does not stop the
                // remaining IDs.
                ItemSM itemSM = ItemDataBase.GetItemSMByID(smID);
                if (itemSM == null)
                    continue;

                int moodValue = MapMoodFactorWithLastPercent(itemSM.MoodSpan, factor);
                
                // factor 0 is tested on its own because MapMoodFactorWithLastPercent returns
                // moodSpan.x at factor 0, which may be non-zero.
                if (moodValue == 0 || factor == 0 || isDestroy || se.IsStand)
                {
                    statusController.TryRemoveSMByClientID(smID);
                    continue;
                }
                
                // The SM ID is used as the client ID, so each ID gets at most one temporary SM per
                // controller. Later calls only change its MoodValue.
                if (!statusController.ContainsSMByClientID(smID))
                    MoodManager.NTAddSMTemporarySelfWithID(statusController, smID, smID, NTTimeManager.NTTimeGame, SMBase.CAUSEOBJECTTYPE.SE, se.ID, moodValue);
                else
                {
                    SMBase sm = statusController.GetSMByClientID(smID);
                    sm.MoodValue = moodValue;
                }
            }
        }
    }
    
    
    /// <summary>
    /// Spreads the factor over the span with one extra step, so the last value is reached before
    /// factor 1. For (0,10): between = 11, factor 0.5 gives 5, and any factor from 10/11 upward
    /// gives 10 after clamping.
    /// </summary>
    public static int MapMoodFactorWithLastPercent(Vector2Int moodSpan, float factor)
    {
        if (factor == 0)
            return moodSpan.x;
        
        // A descending span counts down. For (0,-10): between = -11, and factor 0.5 gives
        // (int)-5.5 = -5, because truncation goes toward zero.
        bool isPositive = moodSpan.y >= moodSpan.x;
        
        int between = moodSpan.y - moodSpan.x + (isPositive ? 1 : -1);
        int final = moodSpan.x + (int)(between * factor);
        
        // Clamping keeps factor 1, which would reach x + between, inside the span.
        if (isPositive)
            return Mathf.Clamp(final, moodSpan.x, moodSpan.y);
        else
            return Mathf.Clamp(final, moodSpan.y, moodSpan.x);
    }
    
    //################################
    // AI Events
    //################################
    
    public static void TryAddMoodsAfterAIEvent(AIEvent aiEvent, long timeStamp, AIEvent.REMOVE_REASON removeReason)
    {
        // Returns early for a missing event or item, and when no success moods are defined, so
        // failures never add moods here.
        if (aiEvent == null || aiEvent.ItemAIEvent == null)
            return;
        if (aiEvent.ItemAIEvent.AIEventMoodInfo.MoodIDsSuccessPlayer.Count == 0)
            return;
        
        // Only the two success reasons add moods. Each living npc of the target owner gets every
        // ID in MoodIDsSuccessPlayer.
        if (removeReason == AIEvent.REMOVE_REASON.SUCCESSES || removeReason == AIEvent.REMOVE_REASON.SUCCESSES_WA)
        {
            if (aiEvent is AIEventEnemyAttack)
            {
                AIEventEnemyAttack aiEventEnemyAttack = (AIEventEnemyAttack) aiEvent;
                if (aiEventEnemyAttack.AIController == null || aiEventEnemyAttack.AIController.AIPlayerTarget == null)
                    return;
                    
                List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwner(aiEventEnemyAttack.AIController.AIPlayerTarget.OwnerID);
                foreach (Npc npc in npcs)
                {
                    foreach (int mood in aiEvent.ItemAIEvent.AIEventMoodInfo.MoodIDsSuccessPlayer)
                        MoodManager.TryADDSMSelf(npc.NpcStatusController, mood, timeStamp);
                }
            }
            else if (aiEvent is AIEventAnimalNest)
            {
                // Nest events find the target owner through GetAIPlayerDefaultTarget, while
                // attacks use AIPlayerTarget. Any other event type adds nothing.
                AIEventAnimalNest AIEventAnimalNest = (AIEventAnimalNest) aiEvent;
                if (AIEventAnimalNest.AIController == null || AIEventAnimalNest.AIController.GetAIPlayerDefaultTarget() == null)
                    return;
                    
                List<Npc> npcs = NpcManager.GetAllAliveNpcsOfOwner(AIEventAnimalNest.AIController.GetAIPlayerDefaultTarget().OwnerID);
                foreach (Npc npc in npcs)
                {
                    foreach (int mood in aiEvent.ItemAIEvent.AIEventMoodInfo.MoodIDsSuccessPlayer)
                        MoodManager.TryADDSMSelf(npc.NpcStatusController, mood, timeStamp);
                }
            }
        }
    }

    //################################
    //New Mood Calculation (Global Defence)
    //################################
    
    public static float NPC_SAFETY_MOOD_START = 4f;
    /// <summary>
    /// With NPC_SAFETY_MOOD_START above, these set the want value: the nth living colonist
    /// (0-based) adds START + MULTIPLIER * n. FACTOR divides the surplus of defence over want
    /// before it is clamped into a mood.
    /// </summary>
    public static float NPC_SAFETY_MOOD_MULTIPLIER = 0.6f;
    public static float NPC_SAFETY_MOOD_FACTOR = 4f;
    
    /// <summary>
    /// Per-owner cache kept in MoodManager.GlobalDefenceInfos. Each Check method overwrites one
    /// part, and CheckGlobalDefence derives the rest from those parts.
    /// </summary>
    public class GlobalDefenceInfo
    {
        public int OwnerID;
        public float NpcDefenceValue;
        public float PetDefenceValue;
        public float BuildComponentsDefenceValue;
        public float CombinedDefenceValue;
        /// <summary>
        /// Combined minus want. It is stored for readers, and FinalMoodValue repeats the same
        /// subtraction before dividing.
        /// </summary>
        public float FinalDefenceValue;
        public float FinalWantValue;
        public int FinalMoodValue;
    }
    
    /// <summary>
    /// Selects the grief mood, the log text and any killer relationship in CheckNpcDestroyed.
    /// </summary>
    public enum NPC_DESTROY_TYPE
    {
        BURRIED_CHEAP,
        BURRIED_ACCEPTABLE,
        BUTCHERED,
        RB
    }
}
