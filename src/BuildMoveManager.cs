/*
 * Tracks furniture moves, where each BuildMoveInfo pairs an existing BuildComponent with the
 * BuildComponentPre placed at its destination and is kept in the static BuildMoveInfos list.
 * TryAddMoveInfoFromBuild creates or retargets a pair. Cancel, damage, targeting and unlink calls
 * look pairs up by either side to destroy the pre or end NPC jobs locked on it.
 * CreateNTS_MoveBuildComponentInfo packs type-specific settings plus fuel and priority state into
 * a network struct, and TryUpdateNTS_MoveBuildComponentInfo unpacks it onto a component using the
 * same type codes. Save and Load store pairs as identity IDs, so those identities must be
 * resolvable when Load runs.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BuildMoveManager
{
    /// <summary>
    /// Searched linearly, and the first match wins; TryAddMoveInfoFromBuild retargets an existing
    /// pair instead of adding a second one for the same component.
    /// </summary>
    public static List<BuildMoveInfo> BuildMoveInfos = new List<BuildMoveInfo>();
    /// <summary>
    /// Scale applied to the distance factor in CalculateBuildTimeOnRange.
    /// </summary>
    private static float MAX_MODIFIER_BUILD_TRIME = 0.8f;
    /// <summary>
    /// Upper end of the distance range passed to Map0To1.
    /// </summary>
    private static float MAX_RANGE_BUILD_TIME = 50f;

    private static void AddBuildMoveInfo(BuildComponent b, BuildComponentPre bPre)
    {
        BuildMoveInfo item = new BuildMoveInfo {
            BuildComponent = b,
            BuildComponentPre = bPre
        };
        BuildMoveInfos.Add(item);
    }

    /// <summary>
    /// Runs on the server only and ends the job of any NPC locked into a craft or science station's
    /// progress, because that station is now being moved; clients skip it.
    /// </summary>
    private static void CheckMoveAddNpcJobsServer(BuildComponent b)
    {
        if (NTSettings.IsServer())
        {
            if (b is BuildComponentCraft)
            {
                Npc npcLockedInCraftJob = (b as BuildComponentCraft).ProgressLockInNpcProgress.GetReferencedObject() as Npc;
                if (npcLockedInCraftJob != null)
                {
                    NpcJobManager.FinishJobServer(npcLockedInCraftJob, JobBase.JOB_FINISHREASON_BLOCKED_BY_MOVE);
                }
            }
            else if (b is BuildComponentScience)
            {
                Npc npcLockedInScienceJob = (b as BuildComponentScience).ProgressLockInNpcProgress.GetReferencedObject() as Npc;
                if (npcLockedInScienceJob != null)
                {
                    NpcJobManager.FinishJobServer(npcLockedInScienceJob, JobBase.JOB_FINISHREASON_BLOCKED_BY_MOVE);
                }
            }
        }
    }

    /// <summary>
    /// Scales build time by distance. For example, base 10 and distance 25 give 10 + 0.5*10*0.8 =
    /// 14.
    /// </summary>
    public static float CalculateBuildTimeOnRange(BuildComponent b, Vector3 positionTarget)
    {
        float buildTime = b.ItemBuildComponent.PSIBuildInfo.BuildTime;
        float magnitude = Vector3.Distance(b.transform.position, positionTarget);
        float time = MathFunctions.Map0To1(magnitude, 0f, MAX_RANGE_BUILD_TIME);
        // The extra time is proportional to the base time, so a base build time of 0 stays 0 at
        // any distance.
        buildTime += (time * buildTime) * MAX_MODIFIER_BUILD_TRIME;
        return buildTime;
    }

    public static NTS_MoveBuildComponentInfo CreateNTS_MoveBuildComponentInfo(BuildMoveInfo bMI)
    {
        // Starts as the empty struct, so Type stays 0 (NULL) for component kinds not handled
        // below.
        NTS_MoveBuildComponentInfo nts_mbci = NTS_MoveBuildComponentInfo.Null();
        if (bMI.BuildComponent is BuildComponentBed)
        {
            BuildComponentBed b = bMI.BuildComponent as BuildComponentBed;
            // Codes 1 to 8 follow BMI_NTS_TYPE order (BED through GRAVE) and are decoded in
            // TryUpdateNTS_MoveBuildComponentInfo, so both methods must change together.
            nts_mbci.Type = 1;
            nts_mbci.IDs0 = new int[b.BedSlots.Count];
            for (int i = 0; i < b.BedSlots.Count; i++)
            {
                // One ID per bed slot in slot order, so the receiver can relink each NPC to the
                // same slot index.
                nts_mbci.IDs0[i] = NTIdentityManager.GetIDOfObject(b.BedSlots[i].ReferencedNpc);
            }
        }
        else if (bMI.BuildComponent is BuildComponentEntertainment)
        {
            BuildComponentEntertainment bCE = bMI.BuildComponent as BuildComponentEntertainment;
            nts_mbci.Type = 2;
            nts_mbci.IDs0 = new int[] { bCE.CardGameController.CurrentCardGameIndex };
        }
        else if (bMI.BuildComponent is BuildComponentTurret)
        {
            BuildComponentTurret bCT = bMI.BuildComponent as BuildComponentTurret;
            nts_mbci.Type = 3;
            // Four 0/1 flags in fixed order: main NPCs, hostile NPCs, main animals, hostile
            // animals. The turret's InitFromMove reads the array back.
            nts_mbci.IDs0 = new int[] { bCT.WantBoolShootNpcsMain.CurrentValue ? 1 : 0, bCT.WantBoolShootNpcsHostile.CurrentValue ? 1 : 0, bCT.WantBoolShootAnimalsMain.CurrentValue ? 1 : 0, bCT.WantBoolShootAnimalsHostile.CurrentValue ? 1 : 0 };
        }
        else if (bMI.BuildComponent is BuildComponentOnWall)
        {
            BuildComponentOnWall bCOW = bMI.BuildComponent as BuildComponentOnWall;
            nts_mbci.Type = 4;
            // A null picture key is sent as an empty string.
            nts_mbci.Strings0 = new string[] { (bCOW.PictureController.PictureKey == null) ? string.Empty : bCOW.PictureController.PictureKey };
        }
        else if (bMI.BuildComponent is BuildComponentCraft)
        {
            BuildComponentCraft bCC = bMI.BuildComponent as BuildComponentCraft;
            nts_mbci.Type = 5;
            // The craft component writes its own state into the struct through the ref parameter.
            bCC.CreateForMove(ref nts_mbci);
        }
        else if (bMI.BuildComponent is BuildComponentScience)
        {
            // Science sends only its type code, and the decoder has no science branch, so only
            // fuel and priority state carry over.
            nts_mbci.Type = 6;
        }
        else if (bMI.BuildComponent is BuildComponentFeeder)
        {
            BuildComponentFeeder bCF = bMI.BuildComponent as BuildComponentFeeder;
            nts_mbci.Type = 7;
            // Indexes 0, 1 and 2 hold the food item ID (-1 when none is set), the max count and
            // the refill count, in the order the decoder reads them.
            nts_mbci.IDs0 = new int[] { (bCF.ItemFood == null) ? -1 : bCF.ItemFood.PSIItem.ID, bCF.MaxCount, bCF.RefillCount };
        }
        else if (bMI.BuildComponent is BuildComponentGrave)
        {
            BuildComponentGrave bCG = bMI.BuildComponent as BuildComponentGrave;
            nts_mbci.Type = 8;
            nts_mbci.Bools0 = new bool[] { bCG.IsCreatureBurried };
            // A null burial name is sent as an empty string, next to the burial flag and one NPC
            // ID per grave slot.
            nts_mbci.Strings0 = new string[] { (bCG.NameBurriedCreature == null) ? string.Empty : bCG.NameBurriedCreature };
            nts_mbci.IDs0 = new int[bCG.GraveNpcSlots.Count];
            for (int j = 0; j < bCG.GraveNpcSlots.Count; j++)
            {
                nts_mbci.IDs0[j] = NTIdentityManager.GetIDOfObject(bCG.GraveNpcSlots[j].ReferencedNpc);
            }
        }
        // Fuel and priority state are attached for every component, including those left at type
        // NULL.
        if (bMI.BuildComponent != null)
        {
            // One entry per fuel controller, kept in controller list order.
            nts_mbci.NTS_MoveFuelInfos = new NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo[bMI.BuildComponent.BCM.BCMFuelControllers.Count];
            for (int k = 0; k < bMI.BuildComponent.BCM.BCMFuelControllers.Count; k++)
            {
                nts_mbci.NTS_MoveFuelInfos[k] = CreateMoveFuelInfo(bMI.BuildComponent.BCM.BCMFuelControllers[k]);
            }
            nts_mbci.NTS_MovePriorityInfos = CreateMovePriorityInfo(bMI.BuildComponent);
        }
        return nts_mbci;
    }

    public static NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo CreateMoveFuelInfo(BCMFuelController b)
    {
        return new NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo { CurrentMaxFillCount = b.CurrentMaxFillCount, CurrentRefuelLimitCount = b.CurrentRefuelLimitCount };
    }

    public static NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo CreateMovePriorityInfo(BuildComponent b)
    {
        // A missing priority controller is sent as 0, and a missing forbid controller as false.
        return new NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo { Priority = (b.BCM.BCMPriorityController == null) ? 0 : b.BCM.BCMPriorityController.Priority, IsForbidden = (b.BCM.BCMForbidController == null) ? false : b.BCM.BCMForbidController.IsForbid };
    }

    public static void DestroyAll()
    {
        // Only forgets the pairs; no component or pre is destroyed.
        BuildMoveInfos.Clear();
    }

    public static BuildMoveInfo GetBuildMoveInfo(BuildComponent b, BuildComponentPre bPre)
    {
        // Either argument alone is enough for a match; the first pair whose component or pre
        // equals it is returned.
        foreach (BuildMoveInfo info in BuildMoveInfos)
        {
            if ((info.BuildComponent == b) || (info.BuildComponentPre == bPre))
            {
                return info;
            }
        }
        return null;
    }

    public static BuildMoveInfo GetBuildMoveInfo(BuildComponentBase b)
    {
        foreach (BuildMoveInfo info in BuildMoveInfos)
        {
            // The same reference is compared with both sides, so either a component or a pre can
            // be passed.
            if ((info.BuildComponent == b) || (info.BuildComponentPre == b))
            {
                return info;
            }
        }
        return null;
    }

    public static BuildComponentPre GetBuildMoveBuildComponentPreDestroy(BuildComponentBase b)
    {
        // Returns the destination pre for a movable component or pre that is in a move, and null
        // otherwise.
        if ((b != null) && b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed)
        {
            BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b);
            if (buildMoveInfo != null)
            {
                return buildMoveInfo.BuildComponentPre;
            }
        }
        return null;
    }

    public static void UnlinkBuildComponentPre(BuildComponentPre b)
    {
        if ((b != null) && b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed)
        {
            // The cast selects the single-argument overload, which matches the pre on either side
            // of a pair.
            BuildMoveInfo buildMoveInfo = GetBuildMoveInfo((BuildComponentBase) b);
            if (buildMoveInfo != null)
            {
                // The pair is removed before the refreshes below, so the icon and player
                // controller see the component as no longer moving.
                BuildMoveInfos.Remove(buildMoveInfo);
                TryReInitMoveFurnitureIcon(buildMoveInfo.BuildComponent);
                PlayerBuildComponentController.TryReInitBuildComponent(buildMoveInfo.BuildComponent);
            }
        }
    }

    /// <summary>
    /// The list is set up by its static initializer, so nothing runs here.
    /// </summary>
    public static void Init()
    {
    }

    public static bool IsBuildComponentValidMove(BuildComponent b)
    {
        // A component can be moved only if it is not destroyed, its build data allows moving and
        // it does not report itself blocked.
        return (!BMF.IsBCDestroyed(b) && (b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed && !b.IsMoveComponentBlocked()));
    }

    public static bool IsTurretOnTarget(BuildComponent b)
    {
        // True only for a turret whose combat controller currently has a target.
        return ((b is BuildComponentTurret) && (((BuildComponentTurret) b).BCCombatController.StatusControllerTarget != null));
    }

    public static void Load(SaveBuildMoveManager save)
    {
        foreach (SaveBuildMoveManager.SaveBuildMoveInfo info in save.BuildMoveInfos)
        {
            BuildMoveInfo buildMoveInfo = new BuildMoveInfo();
            buildMoveInfo.Load(info);
            // Pairs whose component or pre ID no longer resolves are dropped rather than kept
            // half-linked.
            if (!buildMoveInfo.IsNull())
            {
                BuildMoveInfos.Add(buildMoveInfo);
                TryReInitMoveFurnitureIcon(buildMoveInfo.BuildComponent);
            }
        }
    }

    public static void OnDamageBuildComponentActionServer(BuildComponent b)
    {
        if ((b != null) && b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed)
        {
            BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b);
            if (buildMoveInfo != null)
            {
                // Damage to the original ends the job of whatever NPC holds the lock on its
                // destination pre.
                if ((buildMoveInfo.BuildComponentPre != null) && (buildMoveInfo.BuildComponentPre.GetLockedObject() is Npc))
                {
                    NpcJobManager.FinishJobServer(buildMoveInfo.BuildComponentPre.GetLockedObject() as Npc, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DAMAGED);
                }
            }
        }
    }

    public static void OnTurretSetTarget(BuildComponent b, StatusController statusControllerTarget)
    {
        // Does nothing for a null target or a null or non-movable component; otherwise it ends the
        // NPC job locked on the pre, as damage does.
        if (!(statusControllerTarget == null) && !((b == null) || !b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed))
        {
            BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b);
            if ((buildMoveInfo != null) && ((buildMoveInfo.BuildComponentPre != null) && (buildMoveInfo.BuildComponentPre.GetLockedObject() is Npc)))
            {
                NpcJobManager.FinishJobServer(buildMoveInfo.BuildComponentPre.GetLockedObject() as Npc, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_SETTARGET);
            }
        }
    }

    public static SaveBuildMoveManager Save()
    {
        SaveBuildMoveManager item = new SaveBuildMoveManager();
        foreach (BuildMoveInfo info in BuildMoveInfos)
        {
            item.BuildMoveInfos.Add(info.Save());
        }
        return item;
    }

    public static void TryAddMoveInfoFromBuild(BuildComponent b, BuildComponentPre bPre, List<BuildComponentPre> buildComponentsPreToDestroy)
    {
        // The pre's item slots are emptied and it is marked full before its progress is reset to
        // the range-scaled build time.
        bPre.BCIB.BCIBSlots.Clear();
        bPre.BCIB.IsFull = true;
        bPre.NTProgressController.ReInit(CalculateBuildTimeOnRange(b, bPre.transform.position));
        BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b, bPre);
        if (buildMoveInfo == null)
        {
            // Retargeting: the old pre goes into buildComponentsPreToDestroy for the caller to
            // remove, and the pair now points at the new pre.
            AddBuildMoveInfo(b, bPre);
        }
        else
        {
            buildComponentsPreToDestroy.Add(buildMoveInfo.BuildComponentPre);
            buildMoveInfo.BuildComponentPre = bPre;
        }
        // The pair must already exist here so the icon refresh sees the move; the server then
        // releases NPCs working the station.
        TryReInitMoveFurnitureIcon(b);
        PlayerBuildComponentController.TryReInitBuildComponent(b);
        CheckMoveAddNpcJobsServer(b);
    }

    public static void TryCancelBuildComponentMoveClient(BuildComponent b)
    {
        BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b);
        // The client sends a cancel request only when a live destination pre exists, and the
        // server checks again on receipt.
        if (((buildMoveInfo != null) && (buildMoveInfo.BuildComponentPre != null)) && !BMF.IsBCDestroyed(buildMoveInfo.BuildComponentPre))
        {
            NTS_MoveBuildComponentAction nts = new NTS_MoveBuildComponentAction {
                NTIdentidyID = b.NTIdentity.ID
            };
            MainManager.NetworkMainManager.NetworkBuildingManager.SendBuildMoveBuildComponentActionClient(nts);
        }
    }

    public static void TryCancelBuildComponentMoveServer(BuildMoveInfo bmi)
    {
        // Wraps the component's identity ID so both server paths share one lookup.
        NTS_MoveBuildComponentAction nts = new NTS_MoveBuildComponentAction {
            NTIdentidyID = bmi.BuildComponent.NTIdentity.ID
        };
        TryCancelBuildComponentMoveServer(nts);
    }

    public static void TryCancelBuildComponentMoveServer(NTS_MoveBuildComponentAction nts)
    {
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentidyID);
        BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(buildComponent);
        if (((buildMoveInfo != null) && (buildMoveInfo.BuildComponentPre != null)) && !BMF.IsBCDestroyed(buildMoveInfo.BuildComponentPre))
        {
            // A move is cancelled by destroying its destination pre on the server.
            BuildStructureManager.DestroyBuildComponentPreServer(buildMoveInfo.BuildComponentPre);
        }
    }

    public static void TryReInitMoveFurnitureIcon(BuildComponent b)
    {
        // Needs a component that has a fuel-required panel and allows moving; the panel then shows
        // the move mark exactly when a pair exists.
        if (((b != null) && (b.BCM != null)) && ((b.BCM.UIIconFuelRequiredPanelScript != null) && b.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed))
        {
            BuildMoveInfo buildMoveInfo = GetBuildMoveInfo(b);
            b.BCM.UIIconFuelRequiredPanelScript.SetIsMoveFurniture(buildMoveInfo != null);
        }
    }

    public static void TryUpdateNTS_MoveBuildComponentInfo(BuildComponent b, NTS_MoveBuildComponentInfo nts, long timeStamp)
    {
        // The integer code selects the cast and fields, and the array layouts must match
        // CreateNTS_MoveBuildComponentInfo.
        BMI_NTS_TYPE type = (BMI_NTS_TYPE) nts.Type;
        if (type == BMI_NTS_TYPE.NULL)
        {
            // Type NULL returns before the fuel and priority block, although the encoder fills
            // that block for every type.
            return;
        }
        if (type == BMI_NTS_TYPE.BED)
        {
            BuildComponentBed beds = b as BuildComponentBed;
            for (int i = 0; i < nts.IDs0.Length; i++)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.IDs0[i]);
                // IDs that no longer resolve are skipped, leaving that slot unlinked while later
                // NPCs keep their slot index.
                if (npc != null)
                {
                    beds.LinkNpcMove(npc, i, timeStamp);
                }
            }
        }
        else if (type == BMI_NTS_TYPE.ENTERTAINMENT)
        {
            BuildComponentEntertainment entertainment = b as BuildComponentEntertainment;
            entertainment.InitFromMove(nts.IDs0[0]);
        }
        else if (type == BMI_NTS_TYPE.TURRET)
        {
            BuildComponentTurret turret = b as BuildComponentTurret;
            turret.InitFromMove(nts.IDs0);
        }
        else if (type == BMI_NTS_TYPE.ON_WALL)
        {
            BuildComponentOnWall on = b as BuildComponentOnWall;
            on.InitFromMove(nts.Strings0[0]);
        }
        else if (type == BMI_NTS_TYPE.CRAFT)
        {
            BuildComponentCraft craft = b as BuildComponentCraft;
            craft.InitFromMove(nts);
        }
        else if (type == BMI_NTS_TYPE.FEEDER)
        {
            BuildComponentFeeder feeder = b as BuildComponentFeeder;
            // Reads the three packed values in order; a food ID of -1 is passed to the lookup
            // unchanged.
            feeder.ItemFood = ItemDataBase.GetItemByID<ItemFood>(nts.IDs0[0]);
            feeder.MaxCount = nts.IDs0[1];
            feeder.RefillCount = nts.IDs0[2];
        }
        else if (type == BMI_NTS_TYPE.GRAVE)
        {
            BuildComponentGrave grave = b as BuildComponentGrave;
            grave.IsCreatureBurried = nts.Bools0[0];
            // The name is applied only when a creature is buried, so an unburied grave keeps its
            // current name.
            if (grave.IsCreatureBurried)
            {
                grave.NameBurriedCreature = nts.Strings0[0];
            }
            for (int j = 0; j < nts.IDs0.Length; j++)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.IDs0[j]);
                if (npc != null)
                {
                    grave.LinkNpcMove(npc, j);
                }
            }
        }
        if (b != null)
        {
            // Fuel settings are applied pairwise up to the shorter list; for example 3 controllers
            // and 2 entries update only the first two.
            for (int k = 0; (k < b.BCM.BCMFuelControllers.Count) && (k < nts.NTS_MoveFuelInfos.Length); k++)
            {
                InitMoveFuelInfo(b.BCM.BCMFuelControllers[k], nts.NTS_MoveFuelInfos[k]);
            }
            InitMovePriorityInfo(b.BCM.BCMPriorityController, b.BCM.BCMForbidController, nts.NTS_MovePriorityInfos);
            // Refreshes the UI panel after fuel, priority and forbid values change.
            b.BCM.RecheckUIShowPanel();
        }
    }

    public static void InitMoveFuelInfo(BCMFuelController b, NTS_MoveBuildComponentInfo.NTS_MoveFuelInfo nts)
    {
        b.CurrentMaxFillCount = nts.CurrentMaxFillCount;
        b.CurrentRefuelLimitCount = nts.CurrentRefuelLimitCount;
    }

    public static void InitMovePriorityInfo(BCMPriorityController bcmP, BCMForbidController bcmF, NTS_MoveBuildComponentInfo.NTS_MovePriorityInfo nts)
    {
        // A null controller leaves its field unapplied.
        if (bcmP != null)
        {
            bcmP.Priority = nts.Priority;
        }
        if (bcmF != null)
        {
            bcmF.IsForbid = nts.IsForbidden;
        }
    }

    /// <summary>
    /// The order must stay fixed, because the Type integer in the network struct is cast straight
    /// to this enum.
    /// </summary>
    public enum BMI_NTS_TYPE
    {
        NULL,
        BED,
        ENTERTAINMENT,
        TURRET,
        ON_WALL,
        CRAFT,
        SCIENCE,
        FEEDER,
        GRAVE
    }

    /// <summary>
    /// One move: the original component and the pre at its destination.
    /// </summary>
    public class BuildMoveInfo
    {
        public BuildComponent BuildComponent;
        public BuildComponentPre BuildComponentPre;

        public void Load(SaveBuildMoveManager.SaveBuildMoveInfo save)
        {
            this.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentID);
            this.BuildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(save.BuildComponentPreID);
        }

        public bool IsNull()
        {
            // A pair counts as null if either side failed to resolve.
            return ((this.BuildComponent == null) || (this.BuildComponentPre == null));
        }

        public SaveBuildMoveManager.SaveBuildMoveInfo Save()
        {
            // Both sides must be non-null here, because each is saved by its identity ID.
            return new SaveBuildMoveManager.SaveBuildMoveInfo { BuildComponentID = this.BuildComponent.NTIdentity.ID, BuildComponentPreID = this.BuildComponentPre.NTIdentity.ID };
        }
    }
}
