/*
 * Runs an NPC job that walks to an item container and either equips a weapon, armor, ammo or throw
 * item from it, or takes body armor from a dead NPC referenced by that container. Static factories
 * check a candidate container and return a JobSelectInfo carrying an NTS_NpcJobEquipInit. For a
 * player command the result is valid or invalid with a reason; for an AI search it is valid or
 * null. On the server, CheckNTSValidServer checks that NTS by TYPE and rebuilds it, and
 * CreateFromNTS swaps it in as the NPC's running job. While running, the job keeps its
 * ItemContainerCollector locked for the NPC's owner from ReInit or Load until FinishJob.
 * UpdateJobServer steps ProgressState from collecting to equipping to finished, and Save and Load
 * persist that state.
 */
using System;
using UnityEngine;

public class NpcJobEquip : CreatureJob {	
	/*Static Part*/
	public static JobInfo NpcJobInfo = new JobInfo() {
		TypeJob = typeof(NpcJobEquip),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.EQUIP,
	};
	/// <summary>
	/// Job info with the unequip icon, used only by CreateJobSelectInfoUnequipBodyArmor; it still
	/// names this class as the job type, so the same job runs either way.
	/// </summary>
	public static JobInfo NpcJobInfoUnEquip = new JobInfo() {
		TypeJob = typeof(NpcJobEquip),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.UNEQUIP,
	};

	/*Properties*/
	public ItemContainerCollector ItemContainerCollector;
	/// <summary>
	/// Selects the action. Its byte value goes into the NTS and the save data and is passed to
	/// EquipItemContainerWeaponServer, so the order of the enum values matters.
	/// </summary>
	public TYPE Type;
	/// <summary>
	/// Picks the description text and its color. The AI search factories set STEAL or QUESTMARKED,
	/// and the other factories set NORMAL.
	/// </summary>
	public JOB_TYPE JobType;
    /// <summary>
    /// Current step of the server state machine. A newly built job starts at
    /// ITEMCONTAINER_COLLECTOR because that is the enum's zero value and ReInit never assigns this
    /// field; Load restores the saved step instead.
    /// </summary>
    public PROGESSSTATE ProgressState;

	/// <summary>
	/// Empty constructor; a usable job needs ReInit (through CreateFromNTS) or Load afterwards,
	/// since both build and lock the collector.
	/// </summary>
	public NpcJobEquip() : base() {
	}

    
	/// <summary>
	/// Sets up a new job from network init data and is called by CreateFromNTS after the NPC's
	/// previous job is cleared. base.ReInit receives NpcJobInfo for every TYPE, UNEQUIP_BODYARMOR
	/// included.
	/// </summary>
	protected void ReInit(Npc npc, NTS_NpcJobEquipInit nts) {
		base.ReInit(npc, NpcJobInfo);

        // Applies the NPC part of the NTS, including the path that CreateNTS derived from the
        // collector's path points.
        this.InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		// Reset so the job does not start as if an item had already been picked up.
		this.IsItemPickUp = false;
		
        // Built from the collector part of the NTS, which CreateNTS filled from a collector
        // through CreateNTS.
        this.ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        // Locking must come after base.ReInit, which sets CurrentNpc. The owner ID used here is
        // the same one FinishJob passes when it unlocks.
        this.ItemContainerCollector.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
        // The bytes from the NTS are cast straight to the enums with no range check.
        Type = (TYPE)nts.Type;
		JobType = (JOB_TYPE)nts.JobType;
	}

	/// <summary>
	/// Restores a saved job. CurrentNpc must already be set, because the re-lock reads its
	/// identity. ProgressState comes from the save, so a job saved midway resumes at the same step.
	/// </summary>
	public void Load(SaveNpcJobEquip save) {
		this.ProgressState = save.ProgressState;

		this.IsItemPickUp = false;
		
		// Starts from an empty collector, fills it from the save data, and then locks it the same
		// way ReInit does.
		this.ItemContainerCollector = new ItemContainerCollector();
		this.ItemContainerCollector.Load(save.SaveItemContainerCollector);
        this.ItemContainerCollector.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
        Type = (TYPE)save.Type;
		JobType = (JOB_TYPE)save.JobType;
	}

	/// <summary>
	/// Builds the status text shown for the job. It returns null for an invalid client. It falls
	/// back to the base text when no branch returns, which happens for EQUIP_THROW, for
	/// UNEQUIP_BODYARMOR with a non-NORMAL job type, and for ammo jobs whose NPC holds no weapon.
	/// </summary>
	public override string GetDescriptionFromJob() {		
		if(this.IsClientInvalid) {
			return null;
		}

		bool isQuestMarked = (this.ItemContainerCollector != null && this.ItemContainerCollector.IsIgnoreForbid);

		// Weapon texts fill one placeholder with the collected item's quality string. The steal
		// and quest variants also recolor the entry, using the invalid color for stealing and the
		// key color for quest-marked items.
		if(Type == TYPE.EQUIP_WEAPON) {
			if(this.JobType == JOB_TYPE.NORMAL) {
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_equip_weapon"), new string[]{this.ItemContainerCollector.GetMsgStrQuality(true)});
			}else if(this.JobType == JOB_TYPE.STEAL) {
				return LanguageManager.ReplaceValuesJob(LanguageManager.ReplaceColors(LanguageManager.GetEntry("colonist_doing_equip_weapon_steal"), true, new Color[]{MainManager.Constants.COLOR_TEXT_GENERAL_INVALID}), new string[]{this.ItemContainerCollector.GetMsgStrQuality(true)});

			}else if(this.JobType == JOB_TYPE.QUESTMARKED) {
				return LanguageManager.ReplaceValuesJob(LanguageManager.ReplaceColors(LanguageManager.GetEntry("colonist_doing_equip_weapon_questmarked"), true, new Color[]{MainManager.Constants.COLOR_KEY_TEXT}), new string[]{this.ItemContainerCollector.GetMsgStrQuality(true)});
				
			}
		}else if(Type == TYPE.EQUIP_AMMO) {
			if(this.JobType == JOB_TYPE.NORMAL) {
				if(this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) {
					return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_equip_ammo"), new string[]{this.ItemContainerCollector.Item.PSIItem.Title, this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.Item.PSIItem.Title});
				}
			}else if(this.JobType == JOB_TYPE.STEAL) {
				if(this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) {
					return LanguageManager.ReplaceValuesJob(LanguageManager.ReplaceColors(LanguageManager.GetEntry("colonist_doing_equip_ammo_steal"), true, new Color[]{MainManager.Constants.COLOR_TEXT_GENERAL_INVALID}), new string[]{this.ItemContainerCollector.Item.PSIItem.Title, this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.Item.PSIItem.Title});
				}
			}else if(this.JobType == JOB_TYPE.QUESTMARKED) {
				if(this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) {
					return LanguageManager.ReplaceValuesJob(LanguageManager.ReplaceColors(LanguageManager.GetEntry("colonist_doing_equip_ammo_questmarked"), true, new Color[]{MainManager.Constants.COLOR_KEY_TEXT}), new string[]{this.ItemContainerCollector.Item.PSIItem.Title, this.CurrentNpc.NpcItemUseController.ItemUnitWeapon.Item.PSIItem.Title});
				}
			}
		}else if(Type == TYPE.UNEQUIP_BODYARMOR) {
			if(this.JobType == JOB_TYPE.NORMAL) {
				// The container must still reference an NPC that wears body armor. If it does not,
				// the text is Settings.UNKNOWN rather than the base description.
				ItemContainer ic = this.ItemContainerCollector.GetCurrentItemContainer();
				if(ic == null) {
					return Settings.UNKNOWN;
				}
				Npc npcInIC = ic.ItemSlot.ItemUnit.ReferencedObject as Npc;
				if(npcInIC == null || npcInIC.NpcItemUseController.ItemUnitBodyArmor.IsNull()) {
					return Settings.UNKNOWN;
				}
				return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_unequip_weapon"), new string[]{npcInIC.NpcItemUseController.ItemUnitBodyArmor.GetMsgStringQuality(true, -1)});
			}
		}
		return base.GetDescriptionFromJob();
	}

   
    /// <summary>
    /// Advances the job on each server tick. The states fall through within one call: as soon as
    /// the collector reports IS_READY, the equip or unequip runs and FinishJobServer is called in
    /// that same tick. IS_INVALID ends the tick with no state change. Any other status keeps the
    /// job in the collector step until the next tick.
    /// </summary>
    public override void UpdateJobServer() {
        base.UpdateJobServer();
		
        if(this.ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            STATUS_PROGRESSSTATE statusItemContainerCollector = UpdateNpcJobItemContainerCollectorServer(this.ItemContainerCollector, false, 1);
            if(statusItemContainerCollector == STATUS_PROGRESSSTATE.IS_INVALID) {
                return;
            }
            if(statusItemContainerCollector == STATUS_PROGRESSSTATE.IS_READY) {
                this.ProgressState = PROGESSSTATE.EQUIP_UP_ITEM;
            }
        }
        // Reached either in the same tick as IS_READY or right after Load restored this step.
        if(this.ProgressState == PROGESSSTATE.EQUIP_UP_ITEM) {
			//Equip
			if(this.Type == TYPE.EQUIP_WEAPON || this.Type == TYPE.EQUIP_AMMO || this.Type == TYPE.EQUIP_THROW) {
				// Weapon, ammo and throw jobs share one server call. Type is passed as its byte so
				// the manager can tell them apart, together with the collector's RemoveCount as
				// the amount.
				MainManager.ItemContainerManager.EquipItemContainerWeaponServer(this.CurrentNpc, this.ItemContainerCollector.GetCurrentItemContainer(), (byte)this.Type, this.ItemContainerCollector.RemoveCount, true);
			}else if(this.Type == TYPE.UNEQUIP_BODYARMOR) {//Unequip
				// The container's unit refers to the dead NPC whose armor is taken. The armor goes
				// to the job NPC's owner ID, and if the victim has an AI controller it records
				// that owner as the one who took the equipment.
				Npc npcInIC = this.ItemContainerCollector.GetCurrentItemContainer().ItemSlot.ItemUnit.ReferencedObject as Npc;
				if(npcInIC != null) {
					MainManager.ItemContainerManager.TryUnEquipBodyArmorServer(npcInIC, this.CurrentNpc.NTIdentity.OwnerID);
					if(npcInIC.AIController != null) {
						npcInIC.AIController.AddTookEquipementInfoCreatue(this.CurrentNpc.NTIdentity.OwnerID);
					}
				}
			}
			// Set even when no NPC is referenced, so the job finishes whether or not anything was
			// unequipped.
			this.ProgressState = PROGESSSTATE.FINISHED;
        }
        if(this.ProgressState == PROGESSSTATE.FINISHED) {
            NpcJobManager.FinishJobServer(this.CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }
    /// <summary>
    /// Client mirror of UpdateJobServer. It runs the same collector step so the client's
    /// ProgressState follows the server's, but the equip and finish steps are empty here because
    /// the server applies the item change and ends the job.
    /// </summary>
    public override void UpdateJobClient() {
        base.UpdateJobClient();
        if(this.CheckClientInvalid()) {
			return;
		}
		
        if(this.ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            STATUS_PROGRESSSTATE statusItemContainerCollector = UpdateNpcJobItemContainerCollectorClient(this.ItemContainerCollector, false, 1);
            if(statusItemContainerCollector == STATUS_PROGRESSSTATE.IS_INVALID) {
                return;
            }
            if(statusItemContainerCollector == STATUS_PROGRESSSTATE.IS_READY) {
                this.ProgressState = PROGESSSTATE.EQUIP_UP_ITEM;
            }
        }
        if(this.ProgressState == PROGESSSTATE.EQUIP_UP_ITEM) {
        }
        if(this.ProgressState == PROGESSSTATE.FINISHED) {
            
        }
    }


    /// <summary>
    /// Answers true at once from the cached IsClientInvalid flag and otherwise defers to the base
    /// class check.
    /// </summary>
    protected override bool CheckClientInvalid() {
        if(this.IsClientInvalid) {
			return true;
		}
		return base.CheckClientInvalid();
	}

    /// <summary>
    /// Polled on the server, where a non-null reason ends the job. When the collector's
    /// CheckServerAlreadyValid returns true, the reason is item container destroyed; null lets the
    /// job continue.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer() {
		if(this.ItemContainerCollector.CheckServerAlreadyValid()) {
			return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;
		}
		return null;
	}
    
    /// <summary>
    /// After the base cleanup, releases the lock taken in ReInit or Load, with the same NPC and
    /// owner ID.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob) {
        base.FinishJob(npcJobFinishReason, nextJob);
        this.ItemContainerCollector.SetLockedNT(this.CurrentNpc, false, this.CurrentNpc.NTIdentity.OwnerID);
        //Unlock
    }
    
    /// <summary>
    /// Turns a validated NTS into the running job. The NPC is found by its identity ID, and its
    /// current job is cleared using the finish reason index carried in the NTS. Only then is the
    /// new job initialized, which locks its containers, and assigned. An unknown ID leaves npc
    /// null, and the next line then throws.
    /// </summary>
    public static NpcJobEquip CreateFromNTS(NTS_NpcJobEquipInit nts) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobEquip jobEquip = new NpcJobEquip();
        jobEquip.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(jobEquip, null);
		return jobEquip;
	}
	
	/// <summary>
	/// Server dispatch on the TYPE byte. Each validator may replace nts with a rebuilt copy. A type
	/// outside the four handled values returns false without setting invalid.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_NpcJobEquipInit nts, ref JVF.INVALID invalid, int ownerID) {
		TYPE type = (TYPE)nts.Type;
		if(type == TYPE.EQUIP_WEAPON) {
			return NpcJobEquip.CheckNTSValidServerWeapon(ref nts, ref invalid, ownerID);
		}else if(type == TYPE.EQUIP_AMMO) {
			return NpcJobEquip.CheckNTSValidServerAmmo(ref nts, ref invalid, ownerID);
		}else if(type == TYPE.UNEQUIP_BODYARMOR) {
			return NpcJobEquip.CheckNTSValidServerBodyArmor(ref nts, ref invalid, ownerID);
		}else if(type == TYPE.EQUIP_THROW) {
			return NpcJobEquip.CheckNTSValidServerThrow(ref nts, ref invalid, ownerID);
		}
		return false;	
	}
	/// <summary>
	/// Runs the general creature check, then the collector check, then requires the item to be
	/// melee, ranged, block or body armor, and finally checks the path. The item type failure
	/// returns false without setting invalid. On success nts is rebuilt by CreateNTS, which
	/// recomputes path points from the collector and leaves IsIgnoreOwner and IsIgnoreBreakDown at
	/// their false defaults.
	/// </summary>
	private static bool CheckNTSValidServerWeapon(ref NTS_NpcJobEquipInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		// The first container is looked up here but only dereferenced after the collector check
		// has passed.
		ItemContainer ic = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        bool isIgnoreOwner = nts.IsIgnoreOwner;
		
		//General stuff
		if(!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) {
			return false;
		}
		//Query1
		if(!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, !isIgnoreOwner)) {
			return false;
		}
        //Query2
        Item item = ic.ItemSlot.ItemUnit.Item;
        if(item is ItemWeaponMelee == false && item is ItemWeaponRange == false && item is ItemWeaponBlock == false && item is ItemBodyArmor == false) {
            return false;
        }
		//Query3
		if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
        nts = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), (TYPE)nts.Type, (JOB_TYPE)nts.JobType);
		return true;
	}
	/// <summary>
	/// Besides the general checks, the NPC must hold a weapon. When that weapon is an
	/// ItemWeaponRangeAmmo, the container's item must appear in its ammo list, and CheckAmmoFull
	/// then rejects the request if no more ammo fits. Weapons of other classes skip the list check
	/// and go straight to CheckAmmoFull.
	/// </summary>
	private static bool CheckNTSValidServerAmmo(ref NTS_NpcJobEquipInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		ItemContainer ic = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        bool isIgnoreOwner = nts.IsIgnoreOwner;
		
		//General stuff
		if(!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) {
			return false;
		}
		//Query
		if(!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, !isIgnoreOwner)) {
			return false;
		}
		//Query
		if(npc.NpcItemUseController.ItemUnitWeapon.IsNull()) {
			invalid = JVF.INVALID.EQUIP_AMMO_WRONG_WEAPON;
			return false;
		}
		if(npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponRangeAmmo) {
			ItemWeaponRangeAmmo weaponAmmo = (ItemWeaponRangeAmmo)npc.NpcItemUseController.ItemUnitWeapon.Item;
			Item ammoItem = ic.ItemSlot.ItemUnit.Item;
			bool isFound = false;
			// A linear search over the weapon's ammo entries that compares item references; it
			// does not stop at a match.
			for(int i = 0; i < weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems.Count; i++) {
				if(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Item == ammoItem) {
					isFound = true;
				}
			}
			if(isFound == false) {
				invalid = JVF.INVALID.EQUIP_AMMO_AMMO_INVALID;
				return false;
			}
		}
		if(CombatManager.CheckAmmoFull(npc, ic.ItemSlot.ItemUnit.Item)) {
			invalid = JVF.INVALID.AMMO_FULL;
			return false;
		}
		//Query
		if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
        nts = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), (TYPE)nts.Type, (JOB_TYPE)nts.JobType);
		return true;
	}

	/// <summary>
	/// Handles throw weapons. IsIgnoreBreakDown is forwarded to the general check so that an NPC
	/// which broke down can still pass it.
	/// </summary>
	private static bool CheckNTSValidServerThrow(ref NTS_NpcJobEquipInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		ItemContainer ic = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
		bool isIgnoreOwner = nts.IsIgnoreOwner;
		bool isIgnoreBreakDown = nts.IsIgnoreBreakDown;
		
		//General stuff
		if(!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, isIgnoreBreakDown)) {
			return false;
		}
		if(nts.IsIgnoreBreakDown) {
			JVF.IS_IGNORE_BREAKDOWN_SERVER = false;//This stays true after npc broke down.
		}

		//Query
		if(!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, !isIgnoreOwner)) {
			return false;
		}
		//Query
		ItemWeaponRangeThrow throwItem = ic.ItemSlot.ItemUnit.Item as ItemWeaponRangeThrow;
		if(throwItem == null) {
			invalid = JVF.INVALID.EQUIP_AMMO_WRONG_WEAPON;
			return false;
		}
		if(CombatManager.CheckThrowFull(npc, throwItem)) {
			invalid = JVF.INVALID.AMMO_FULL;
			return false;
		}
		
		//Query
		if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
        nts = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), (TYPE)nts.Type, (JOB_TYPE)nts.JobType);
		return true;
	}
	
	/// <summary>
	/// The container must exist and reference an NPC that wears body armor and is not alive. These
	/// three failures return false without setting invalid.
	/// </summary>
	private static bool CheckNTSValidServerBodyArmor(ref NTS_NpcJobEquipInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		ItemContainer ic = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTS_ItemContainerCollector.NTIdentidyIDs[0]);
        bool isIgnoreOwner = nts.IsIgnoreOwner;
		
		//General stuff
		if(!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) {
			return false;
		}
		//Query
		if(!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, !isIgnoreOwner)) {
			return false;
		}
		//Query
		if(ic == null) {
			return false;
		}
		Npc npcIC = ic.ItemSlot.ItemUnit.ReferencedObject as Npc;
		if(npcIC == null || npcIC.NpcItemUseController.ItemUnitBodyArmor.IsNull()) {
			return false;
		}
		if(npcIC.LinkedCreatureStatusController.IsAlive()) {
			return false;
		}
		
		//Query
		if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
        nts = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), (TYPE)nts.Type, (JOB_TYPE)nts.JobType);
		return true;
	}

    /// <summary>
    /// Player command to take armor from a dead NPC's container. Null inputs, a container without a
    /// referenced NPC, an NPC without armor or a living NPC all give a null result. The remaining
    /// checks run in this order: owner, pacifist trait, forbidden, locked, path. The first one that
    /// fails gives an invalid result with its reason appended to the uncolored command text.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoUnequipBodyArmor(Npc npc, ItemContainer itemContainer) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoUnEquip);
		if(npc == null || itemContainer == null) {
			return jsi.RetNull();
		}

		Npc npcIC = itemContainer.ItemSlot.ItemUnit.ReferencedObject as Npc;
		if(npcIC == null || npcIC.NpcItemUseController.ItemUnitBodyArmor.IsNull()) {
			return jsi.RetNull();
		}

		if(npcIC.LinkedCreatureStatusController.IsAlive()) {
			return jsi.RetNull();
		}
		
		// The colored text is used only for the valid result, and the uncolored one is the base
		// for every invalid message.
		string msgCommand = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_unequip_command"), new string[]{npcIC.NpcItemUseController.ItemUnitBodyArmor.GetMsgStringQualityNoCount(true)});
		string msgCommandUncolored = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_unequip_command"), new string[]{npcIC.NpcItemUseController.ItemUnitBodyArmor.GetMsgStringQualityNoCount(false)});

		if(JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID) == false)  {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_NOMAIN);
		}
		if(NpcTraitManager.CheckTraitPacifist(npc)) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
		}
		if(itemContainer.IsNotTransportableForbidden()) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_FORBIDDEN);
		}
		if(itemContainer.IsLocked()) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()));
		}				
		bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
		if(isPathPossibleTPNL == false) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_NOPATH);
		}

		// The NTS keeps IsIgnoreOwner false, so the server validator checks ownership again.
		jsi.NTS = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(itemContainer), NpcJobEquip.TYPE.UNEQUIP_BODYARMOR, NpcJobEquip.JOB_TYPE.NORMAL);
		return jsi.RetValidWithMsg(msgCommand);
	}

	/// <summary>
	/// Tries the three equip kinds in order: plain equipment (throw items excluded), throw weapons,
	/// then ammo. The first non-null result is returned. The ammo result is returned even when it
	/// is null, which tells the caller that no equip kind applies.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfo(Npc npc, ItemContainer itemContainer, bool isIgnoreBreakDown = false) {
		JobSelectInfo equipment = CreateJobSelectInfoEquipment(npc, itemContainer, isIgnoreBreakDown);
        if (!equipment.IsNull) return equipment;
		
		JobSelectInfo throwWeapon = CreateJobSelectInfoThrow(npc, itemContainer, isIgnoreBreakDown);
		if (!throwWeapon.IsNull) return throwWeapon;
		
		JobSelectInfo equipAmmo = CreateJobSelectInfoEquipAmmo(npc, itemContainer, isIgnoreBreakDown);
        if (!equipAmmo.IsNull) return equipAmmo;

        return equipAmmo;
	}

	/// <summary>
	/// Gives a null result for a missing container or a non-throw item, so CreateJobSelectInfo
	/// moves on to ammo. Unlike the equipment path, it does not check the pacifist trait or
	/// forbidden containers.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoThrow(Npc npc, ItemContainer itemContainer, bool isIgnoreBreakDown = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if(itemContainer == null) {
			return jsi.RetNull();
		}
		ItemWeaponRangeThrow throwItem = itemContainer.ItemSlot.ItemUnit.Item as ItemWeaponRangeThrow;
		if(throwItem == null) {
			return jsi.RetNull();
		}
		
		string nameItemThrowWeapon = ItemUnitResource.GetNameOfItemUnit(itemContainer.ItemSlot.ItemUnit);
		string msgCommand =  LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{nameItemThrowWeapon});

		// The amount to pick up is the throw item's MaxEquipCount minus what the NPC already holds
		// of the same item, clamped to the container's count. For example, with a max of 10, 4
		// held and 3 in the container, the result is clamp(6, 0, 3) = 3; with 10 held it is 0,
		// which gives the ammo-full message. If the NPC holds some other weapon, the full max
		// applies, so a max of 10 with 25 in the container gives 10.
		int maxEquipCount = 1;
		if(npc.NpcItemUseController.ItemUnitWeapon.Item == throwItem) {
			maxEquipCount = Mathf.Clamp(throwItem.PSIWeaponThrowInfo.MaxEquipCount - npc.NpcItemUseController.ItemUnitWeapon.Count, 0, itemContainer.ItemSlot.ItemUnit.Count);
		}else {
			maxEquipCount = Mathf.Clamp(throwItem.PSIWeaponThrowInfo.MaxEquipCount, 0, itemContainer.ItemSlot.ItemUnit.Count);
		}
		//Query
		if(maxEquipCount == 0) {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_AMMOFULL);
		}

		//JVF General stuff
		if(JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID) == false)  {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_NOMAIN);
		}
		if(itemContainer.IsLocked()) {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()));
		}				
		//Query 4 path
		bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
		if(!isPathPossibleTPNL) {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_NOPATH);
		}
		
		// The collector is limited to maxEquipCount, and the command text is rebuilt from it so
		// that it names the amount that will be collected.
		ItemContainerCollector icc = new ItemContainerCollector(itemContainer, maxEquipCount, false);
		string msgCommandCollected = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{icc.GetMsgStr()});
		
		// isIgnoreBreakDown is carried in the NTS so that CheckNTSValidServerThrow can pass it to
		// the general check.
		jsi.NTS = NpcJobEquip.CreateNTS(npc, icc, NpcJobEquip.TYPE.EQUIP_THROW, NpcJobEquip.JOB_TYPE.NORMAL, false, isIgnoreBreakDown);
		return jsi.RetValidWithMsg(msgCommandCollected);
	}
	
	/// <summary>
	/// Accepts items that ItemFunctions classes as weapons or armor, but not throw items, which the
	/// throw path handles. Other items give a null result so the caller tries the next kind.
	/// Failures then run in this order: owner, pacifist, forbidden, locked, path, and the first one
	/// found sets the message.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoEquipment(Npc npc, ItemContainer itemContainer, bool isIgnoreBreakDown = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if(itemContainer == null) {
			return jsi.RetNull();
		}
		Item item = itemContainer.ItemSlot.ItemUnit.Item;	
		if(item is ItemWeaponRangeThrow) {
			return jsi.RetNull();
		}
		string nameItem = ItemUnitResource.GetNameOfItemUnit(itemContainer.ItemSlot.ItemUnit);

		if(ItemFunctions.IsItemTypeWeapon(item) == false && ItemFunctions.IsItemTypeEquipmentArmor(item) == false) {
			return jsi.RetNull();
		}
		string msgCommand =  LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{itemContainer.ItemSlot.ItemUnit.GetMsgStringQualityNoCount(true)});
		string msgCommandUncolored = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{itemContainer.ItemSlot.ItemUnit.GetMsgStringQualityNoCount(false)});

		//Examine query chain
		//Query: owner
		if(JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID) == false)  {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_NOMAIN);
		}
		//Query: pacifist
		if(NpcTraitManager.CheckTraitPacifist(npc)) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
		}
		if(itemContainer.IsNotTransportableForbidden()) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_FORBIDDEN);
		}
		if(itemContainer.IsLocked()) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()));
		}
		
		//Query 4 path
		bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
		if(isPathPossibleTPNL == false) {
			return jsi.RetInvalidWithMsg(msgCommandUncolored + JobSelectInfo.MSG_NOPATH);
		}


		jsi.NTS = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(itemContainer), NpcJobEquip.TYPE.EQUIP_WEAPON, NpcJobEquip.JOB_TYPE.NORMAL, false, isIgnoreBreakDown);
		return jsi.RetValidWithMsg(msgCommand);
	}
	
	/// <summary>
	/// Needs a held weapon of the ranged-ammo kind, otherwise the result is null. For an
	/// ItemWeaponRangeAmmo the container's item must be in its ammo list; for other weapons
	/// maxEquipCount stays 1. Unlike the equipment path, there is no pacifist or forbidden check.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoEquipAmmo(Npc npc, ItemContainer itemContainer, bool isIgnoreBreakDown = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if(itemContainer == null) {
			return jsi.RetNull();
		}
		int maxEquipCount = 1;
		if(npc.NpcItemUseController.ItemUnitWeapon.IsNull() || ItemFunctions.IsItemTypeWeaponRangedAmmo(npc.NpcItemUseController.ItemUnitWeapon.Item) == false) {
			return jsi.RetNull();
		}

		string nameItem = ItemUnitResource.GetNameOfItemUnit(itemContainer.ItemSlot.ItemUnit);
		string msgCommand =  LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{nameItem});
		//Query ammo
		if(npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponRangeAmmo) {//Query1 for if is ammo item
			ItemWeaponRangeAmmo weaponAmmo = (ItemWeaponRangeAmmo)npc.NpcItemUseController.ItemUnitWeapon.Item;
			Item ammoItem = itemContainer.ItemSlot.ItemUnit.Item;
			bool isFound = false;
			// Room left for a matching entry. For example, an entry count of 30 with 25 rounds of
			// that ammo loaded and 50 in the container gives clamp(5, 0, 50) = 5. Loaded ammo of a
			// different item gives clamp(30, 0, 50) = 30. Because the loop does not break, the
			// last matching entry sets the value.
			for(int i = 0; i < weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems.Count; i++) {
				if(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Item == ammoItem) {
					if(npc.NpcItemUseController.AmmoUseController.GetAmmoItem() == ammoItem) {
						maxEquipCount = Mathf.Clamp(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count - npc.NpcItemUseController.AmmoUseController.GetCurrentCount(), 0, itemContainer.ItemSlot.ItemUnit.Count);
					}else {
						maxEquipCount = Mathf.Clamp(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count, 0, itemContainer.ItemSlot.ItemUnit.Count);
					}						
					isFound = true;
				}
			}
			if(isFound == false) {
				return jsi.RetNull();
			}
			//Query
			if(maxEquipCount == 0) {
				return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_AMMOFULL);
			}
		
		}
		
		//JVF General stuff
		if(JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID) == false)  {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_NOMAIN);
		}
		if(itemContainer.IsLocked()) {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()));
		}
		
		//Query 4 path
		bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
		if(isPathPossibleTPNL == false) {
			return jsi.RetInvalidWithMsg(msgCommand + JobSelectInfo.MSG_NOPATH);
		}
		
		ItemContainerCollector icc = new ItemContainerCollector(itemContainer, maxEquipCount, false);
		string msgCommandCollected = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_equip_command"), new string[]{icc.GetMsgStr()});
		
		jsi.NTS = NpcJobEquip.CreateNTS(npc, icc, NpcJobEquip.TYPE.EQUIP_AMMO, NpcJobEquip.JOB_TYPE.NORMAL, false, isIgnoreBreakDown);
		return jsi.RetValidWithMsg(msgCommandCollected);
	}
	
	/// <summary>
	/// AI search for quest-marked ammo that fits the held weapon. It walks the weapon's ammo
	/// entries in order. For each entry it works out how much still fits and, if that is not zero,
	/// asks the container manager for a nearby collector of that ammo. The first collector found
	/// ends the loop. The cast to ItemWeaponRangeAmmo assumes that the ranged-ammo type check above
	/// implies that class.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoSearchAmmoQuestMarked(Npc npc, int aiPlayerIDSearch, bool isIgnoreForbid = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);

		if(npc.NpcItemUseController.ItemUnitWeapon.IsNull() || ItemFunctions.IsItemTypeWeaponRangedAmmo(npc.NpcItemUseController.ItemUnitWeapon.Item) == false) {
			return jsi.RetNull();
		}

		int maxEquipCount = 1;
		ItemContainerCollector icc = null;
		ItemWeaponRangeAmmo weaponAmmo = (ItemWeaponRangeAmmo)npc.NpcItemUseController.ItemUnitWeapon.Item;
		for(int i = 0; i < weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems.Count; i++) {
			Item ammoItem = weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Item;
			if(npc.NpcItemUseController.AmmoUseController.GetAmmoItem() == ammoItem) {
				// The upper bound is the entry's own count, so the clamp only cuts negatives to 0.
				// The amount is not limited by any container here; the manager's search receives
				// it as the wanted count.
				maxEquipCount = Mathf.Clamp(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count - npc.NpcItemUseController.AmmoUseController.GetCurrentCount(), 0, weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count);
			}else {
				maxEquipCount = Mathf.Clamp(weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count, 0, weaponAmmo.PSIWeaponAmmoItemsInfo.AmmoItems[i].Count);
			}
			if(maxEquipCount != 0) {
				if(isIgnoreForbid) {
					// This static flag is switched on only around the search call and reset right
					// after it, so other container checks keep honoring forbidden containers.
					ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
				}
				icc = MainManager.ItemContainerManager.TryCreateItemContainerCollectorQuestMarkedItem(npc.NpcMoveController.GetCurrentTerrainBlock(), ammoItem, maxEquipCount, npc.NpcMoveController.TPNL, 1000.0f, aiPlayerIDSearch);
				if(isIgnoreForbid) {
					ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
				}
			}
			
			if(icc != null) {
				break;
			}
		}
		
		if(icc == null) {
			return jsi.RetNull();
		}

		icc.IsIgnoreForbid = isIgnoreForbid;
		// Requires a path target near the first found container. If there is none, the plain null
		// info is returned.
		TerrainBlock tb = AIPathManager.SearchNewTargetTerrainPath(icc.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4, null) as TerrainBlock;
		if(tb == null) {
			return JobSelectInfo.Null();
		}

		// IsIgnoreOwner is true, so the server validator skips the owner part of its collector
		// check for this AI job.
		jsi.NTS = NpcJobEquip.CreateNTS(npc, icc, NpcJobEquip.TYPE.EQUIP_AMMO, NpcJobEquip.JOB_TYPE.QUESTMARKED, true);
		return jsi.RetValid();
	}

	/// <summary>
	/// AI entry point; it currently forwards to the weapon-only equipment check.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoAI(Npc npc, ItemContainer itemContainer) {
		JobSelectInfo jsi = CreateJobSelectInfoEquipmentAI(npc, itemContainer);
		return jsi;
	}
	
	/// <summary>
	/// AI variant of the equipment check. It accepts weapons only and skips the owner, pacifist and
	/// forbidden checks. A locked or unreachable container gives a null result rather than an
	/// invalid one, and the NTS ignores ownership.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoEquipmentAI(Npc npc, ItemContainer itemContainer) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if(itemContainer == null) {
			return jsi.RetNull();
		}
		Item item = itemContainer.ItemSlot.ItemUnit.Item;	
		string nameItem = ItemUnitResource.GetNameOfItemUnit(itemContainer.ItemSlot.ItemUnit);

		if(ItemFunctions.IsItemTypeWeapon(item) == false) {
			return jsi.RetNull();
		}
		if(itemContainer.IsLocked()) {
			return jsi.RetNull();
		}				
		
		//Query 4 path
		bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
		if(isPathPossibleTPNL == false) {
			return jsi.RetNull();
		}

		jsi.NTS = NpcJobEquip.CreateNTS(npc, new ItemContainerCollector(itemContainer), NpcJobEquip.TYPE.EQUIP_WEAPON, NpcJobEquip.JOB_TYPE.NORMAL, true);
		return jsi.RetValid();
	}

	/// <summary>
	/// AI search for a quest-marked weapon of the given search type. When isIgnoreForbid is set,
	/// the static flag is raised only for the duration of the manager call. The flag is also stored
	/// on the collector before the path check.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoSearchQuestMarked(Npc npc, int aiPlayerIDSearch, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType, bool isIgnoreForbid = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);				
		if(isIgnoreForbid) {
			ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
		}		
		ItemContainerCollector icc = MainManager.ItemContainerManager.TryCreateItemContainerCollectorQuestMarkedWeapon(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, 1000.0f, aiPlayerIDSearch, weaponSearchType);
		if(isIgnoreForbid) {
			ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
		}		
		if(icc == null) {
			return jsi.RetNull();
		}
		icc.IsIgnoreForbid = isIgnoreForbid;
		TerrainBlock tb = AIPathManager.SearchNewTargetTerrainPath(icc.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4, null) as TerrainBlock;
		if(tb == null) {
			return JobSelectInfo.Null();
		}
		jsi.NTS = NpcJobEquip.CreateNTS(npc, icc, NpcJobEquip.TYPE.EQUIP_WEAPON, NpcJobEquip.JOB_TYPE.QUESTMARKED, true);
		return jsi.RetValid();
	}
	/// <summary>
	/// Like the quest-marked search, but it looks for any weapon within the caller's maxSearchDist
	/// and marks the job as STEAL. Forbidden containers are ignored by default.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoSearchSteal(Npc npc, int aiPlayerIDSearch, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType, float maxSearchDist, bool isIgnoreForbid = true) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);			
		if(isIgnoreForbid) {
			ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
		}		
		ItemContainerCollector icc = MainManager.ItemContainerManager.TryCreateItemContainerCollectorWeapon(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, maxSearchDist, aiPlayerIDSearch, weaponSearchType);
		if(isIgnoreForbid) {
			ItemContainerManager.IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;
		}		
		if(icc == null) {
			return jsi.RetNull();
		}
		icc.IsIgnoreForbid = isIgnoreForbid;
		TerrainBlock tb = AIPathManager.SearchNewTargetTerrainPath(icc.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4, null) as TerrainBlock;
		if(tb == null) {
			return JobSelectInfo.Null();
		}
		jsi.NTS = NpcJobEquip.CreateNTS(npc, icc, NpcJobEquip.TYPE.EQUIP_WEAPON, NpcJobEquip.JOB_TYPE.STEAL, true);
		return jsi.RetValid();
	}	
    /// <summary>
    /// Steal job for a known container with a count of 1. Each failure here returns an invalid
    /// result rather than null. The container must pass both the terrain path check and the AI path
    /// target search.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoSearchSteal(Npc npc, ItemContainer itemContainer, bool isIgnoreForbid) {    
        JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);

        if(itemContainer == null) {
            return jsi.RetInvalid();
        }

        ItemContainerCollector icc = new ItemContainerCollector(itemContainer, 1, false);
        icc.IsIgnoreForbid = isIgnoreForbid;
        bool isPathPossibleTPNL = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, icc.ItemContainers[0].TerrainBlock);
        if(!isPathPossibleTPNL) {
            return jsi.RetInvalid();
        }
        
        TerrainBlock tb = AIPathManager.SearchNewTargetTerrainPath(icc.ItemContainers[0].TerrainBlock, npc.NpcMoveController.TPNL, 4, null) as TerrainBlock;
        if(tb == null) {
            return jsi.RetInvalid();
        }
        jsi.NTS = NpcJobEquip.CreateNTS(npc, icc , NpcJobEquip.TYPE.EQUIP_WEAPON, NpcJobEquip.JOB_TYPE.STEAL, true);
        return jsi.RetValid();
    }

	/// <summary>
	/// Packs what a job needs on both sides: NPC init data with path points taken from the
	/// collector, the collector's own NTS, the type and job type as bytes, and the two ignore
	/// flags. Callers that omit the flags get false for both.
	/// </summary>
	public static NTS_NpcJobEquipInit CreateNTS(Npc npc, ItemContainerCollector itemContainerCollector, TYPE type, JOB_TYPE jobType, bool isIgnoreOwner = false, bool isIgnoreBreakDown = false) {
		NTS_NpcJobEquipInit nts = new NTS_NpcJobEquipInit();
		nts.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPoints());
		nts.NTS_ItemContainerCollector = itemContainerCollector.CreateNTS();
		nts.Type = (byte)type;
		nts.JobType = (byte)jobType;
		nts.IsIgnoreOwner = isIgnoreOwner;
		nts.IsIgnoreBreakDown = isIgnoreBreakDown;
		return nts;
	}
	
    /// <summary>
    /// Locks or unlocks the containers described by an NTS without needing a job instance, using
    /// the NPC's owner ID as ReInit does.
    /// </summary>
    public static void LockNTS(NTS_NpcJobEquipInit nts, bool isLock) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
    }

    /*SAVE PART*/
    public SaveNpcJobEquip Save() {
        // Writes the same four fields that Load reads back. The enums are stored as bytes except
        // ProgressState, which is stored as its enum value.
        SaveNpcJobEquip save = new SaveNpcJobEquip();
        save.ProgressState = this.ProgressState;
        save.SaveItemContainerCollector = this.ItemContainerCollector.Save();
		save.Type = (byte)this.Type;
		save.JobType = (byte)this.JobType;
        return save;
    }

	/// <summary>
	/// Cast to byte for the NTS, the save data and the server equip call, so reordering these
	/// values changes the meaning of data already stored or sent.
	/// </summary>
	public enum TYPE
	{
		EQUIP_WEAPON,
		EQUIP_AMMO,
        UNEQUIP_BODYARMOR,
        EQUIP_THROW
	}

	/// <summary>
	/// Stored as a byte like TYPE. It only affects the description text and which factory created
	/// the job.
	/// </summary>
	public enum JOB_TYPE {
		NORMAL,
		STEAL,
		QUESTMARKED
	}
		
	/// <summary>
	/// Order of the server state machine: collector, then equip, then finished. Its zero value is
	/// the starting step.
	/// </summary>
	public enum PROGESSSTATE {
        ITEMCONTAINER_COLLECTOR,
        EQUIP_UP_ITEM,
        FINISHED
    }
}
