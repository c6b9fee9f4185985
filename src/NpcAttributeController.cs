/*
 * Keeps one NPC's work and combat attributes: a skill object per skill type, a speed module per
 * job, item-spawn controllers for three jobs, weapon and view multipliers, and trait, expectation
 * and entertainment sub-controllers. Init must run first, because it binds the Npc and creates the
 * SkillValues entries that later methods index. After it, either ReInitFromNpcInitInfo (fresh
 * data) or Load (saved data) fills skills and traits. Both add trait values onto the trait and
 * expectation controllers, register attribute infos with NpcAttributeManager and end with
 * IntiFinishNpc. Save packs skills, trait IDs, expectation containers and module states into the
 * SaveNpcAttributeController that Load reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcAttributeController : CreatureAttributeController
{
	/// <summary>
	/// Written only by SetIsWFSV and read only by IS_WFSV; Save and Load do not touch it.
	/// </summary>
	private bool isWFSV;

	/// <summary>
	/// Init fills this with one NpcSkill per SKILL_TYPE value. ReInitFromNpcInitInfo and Load look
	/// entries up by casting an array position to SKILL_TYPE, so position i in the incoming arrays
	/// must match enum value i, and every such value must already be a key.
	/// </summary>
	public Dictionary<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill> SkillValues = new Dictionary<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill>();

	/// <summary>
	/// One speed module per job, each ticked by UpdateAttributeController and saved and loaded
	/// under a matching key; the Medicate module uses the SaveNpcAttributeSpeedDoctor slot.
	/// </summary>
	public NpcAttributeSpeedModule NpcAttributeSpeedModuleForester = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleMiner = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleFarmer = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleConstruction = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleCrafting = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleCooking = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleScience = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleScienceCOF = new NpcAttributeSpeedModule();

	public NpcAttributeSpeedModule NpcAttributeSpeedModuleMedicate = new NpcAttributeSpeedModule();

	/// <summary>
	/// Item-spawn controllers for three jobs; this class only saves and loads them and never ticks
	/// them.
	/// </summary>
	public NpcAttributeItemSpawnController NpcAttributeItemSpawnControllerForester = new NpcAttributeItemSpawnController();

	public NpcAttributeItemSpawnController NpcAttributeItemSpawnControllerMiner = new NpcAttributeItemSpawnController();

	public NpcAttributeItemSpawnController NpcAttributeItemSpawnControllerFarmer = new NpcAttributeItemSpawnController();

	/// <summary>
	/// Weapon and charisma multipliers start at the neutral 1 and are copied straight into and out
	/// of the save.
	/// </summary>
	public float AttributeMeleeWeaponSpeed = 1f;

	public float AttributeRangeWeaponSpeed = 1f;

	public float AttributeRangeWeaponAccuracy = 1f;

	public float AttributeCharismModifier = 1f;

	public float AttributeMeleeWeaponDefence = 1f;

	public float AttributeRangeWeaponDefence = 1f;

	/// <summary>
	/// Read by GetViewRange; unlike the multipliers above, Save and Load do not include it.
	/// </summary>
	public float AttributeViewRangeModifier = 1f;

	public NpcTraitController NpcTraitController = new NpcTraitController();

	/// <summary>
	/// Copied to and from the save as-is; GetNpcExpectationInfoByID matches against each
	/// container's own EXPID, not this field.
	/// </summary>
	public int EXPID = 10;

	public NpcExpectationController NpcExpectationController = new NpcExpectationController();

	public NpcEntertainmentController NpcEntertainmentController = new NpcEntertainmentController();

	public bool IS_WFSV()
	{
		return this.isWFSV;
	}

	/// <summary>
	/// Set by Init; the other methods dereference it, so calling them before Init fails.
	/// </summary>
	public Npc Npc { get; private set; }

	public void Init(Npc npc)
	{
		// Base setup runs before Npc is assigned and before the sub-controllers are initialised
		// with the same npc.
		base.InitBase(npc);
		this.Npc = npc;
		this.NpcTraitController.Init(npc);
		this.NpcExpectationController.Init(npc);
		this.NpcEntertainmentController.Init(npc);
		// Enum.GetValues yields each skill type once, so SkillValues gets one entry per type; a
		// second Init call would pass an existing key to Dictionary.Add and throw.
		foreach (NpcAttributeManager.SKILL_TYPE skillType in Enum.GetValues(typeof(NpcAttributeManager.SKILL_TYPE)))
		{
			NpcAttributeController.NpcSkill npcSkill = new NpcAttributeController.NpcSkill
			{
				SkillType = skillType
			};
			// SkillType must be set before Init, which uses it to pick the title and the skill
			// info whose attribute infos are copied.
			npcSkill.Init();
			this.SkillValues.Add(skillType, npcSkill);
			foreach (NpcAttributeInfo npcAttributeInfo in npcSkill.NpcAttributeInfos)
			{
				// Each stored attribute info of the skill is registered on the npc at the current
				// game time.
				NpcAttributeManager.AddNpcAttributeInfoWeapon(this.Npc, npcAttributeInfo, NTTimeManager.NTTimeGame);
			}
		}
	}

	public void ReInitFromNpcInitInfo(NpcInitInfo npcInitInfo, long timeStamp)
	{
		// Skill i of the init info goes to the skill keyed by enum value i; the loop runs over the
		// init info's length, so skills past it keep their Init state.
		for (int i = 0; i < npcInitInfo.SkillValues.Length; i++)
		{
			this.SkillValues[(NpcAttributeManager.SKILL_TYPE)i].InitFromInitInfo(npcInitInfo, i);
		}
		for (int j = 0; j < npcInitInfo.Traits.Count; j++)
		{
			int index = npcInitInfo.Traits[j];
			// -1 marks an empty trait slot and is skipped; other values index the global
			// NpcTraitManager.NpcTraitInfos table.
			if (index != -1)
			{
				base.NpcTraitInfos.Add(NpcTraitManager.NpcTraitInfos[index]);
			}
		}
		// Trait values are added onto the controllers' current totals, so running this again for
		// the same NPC adds them a second time.
		foreach (NpcTraitInfo npcTraitInfo in base.NpcTraitInfos)
		{
			this.NpcTraitController.MAX_CONSTRUCTIONS_FR_PER_BUILD += npcTraitInfo.NpcTraitConstructionInfo.MultiFRValue;
			this.NpcTraitController.PLANT_GROWTIME_MULTIPLIER += npcTraitInfo.NpcTraitFarmerInfo.PlantGrowTimeMultiplier;
			this.NpcTraitController.TRAIT_DAYTIME_SPEED += npcTraitInfo.NpcTraitDayNightInfo.DayWorkSpeedValue;
			this.NpcTraitController.TRAIT_NIGHTTIME_SPEED += npcTraitInfo.NpcTraitDayNightInfo.NightWorkSpeedValue;
			this.NpcTraitController.TRAIT_RAINON_SPEED += npcTraitInfo.NpcTraitDayNightInfo.RainOnWorkSpeedValue;
			this.NpcTraitController.TRAIT_RAINOFF_SPEED += npcTraitInfo.NpcTraitDayNightInfo.RainOffWorkSpeedValue;
			this.NpcExpectationController.WantedRoomSize += npcTraitInfo.NpcTraitRoomInfo.WantedSize;
			this.NpcExpectationController.WantedRoomBeautyFactor += npcTraitInfo.NpcTraitRoomInfo.WantedBeautyFactor;
			// All of a trait's attribute infos are registered here; for a SHORTSIGHTED trait,
			// RecheckNpcAttributeInfosSpecial later removes them and adds back at most one.
			foreach (NpcAttributeInfo npcAttributeInfo in npcTraitInfo.NpcAttributeInfos)
			{
				NpcAttributeManager.AddNpcAttributeInfoWeapon(this.Npc, npcAttributeInfo, NTTimeManager.NTTimeGame);
			}
			// Diet traits override FoodFocus in list order: with both MEATEATER and VEGETARIAN
			// present, whichever comes later decides the value.
			if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.MEATEATER)
			{
				this.Npc.NpcStatusController.FoodFocus = 0;
			}
			else if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.VEGETARIAN)
			{
				this.Npc.NpcStatusController.FoodFocus = 1;
			}
			// Cannibal setup always runs here, whereas Load runs it only when cannibalism is not
			// already active.
			if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.CANNIBAL)
			{
				this.Npc.NpcStatusController.InitFromTraitCannibal(timeStamp);
			}
		}
		// Must follow the trait loop, because it removes and re-adds the shortsighted infos the
		// loop has just registered.
		this.RecheckNpcAttributeInfosSpecial();
		// Every container receives the same NpcTraitInfos list reference, so later changes to that
		// list are visible through all of them.
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in base.NpcExpectationInfos)
		{
			npcExpectationInfoContainer.npcTraitInfos = base.NpcTraitInfos;
		}
		// Finishing comes after all attribute infos are registered, and the skill relation
		// recalculation then works on the finished state.
		NpcAttributeManager.IntiFinishNpc(this.Npc);
		this.TryReInitSkillRelations();
	}

	public void TryReInitSkillRelations()
	{
		// Skill relations are recomputed first so that the UI panel, when one exists, rebuilds its
		// job buttons from current values; with no panel only the recalculation happens.
		NpcJobManager.RecaluclateSkillRelationValues(this.Npc);
		if (this.Npc.UITopNpcSectionMainPanelScript != null)
		{
			this.Npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();
		}
	}

	public SaveNpcAttributeController Save()
	{
		// Arrays are sized from the current collection counts, so each loop below fills every slot
		// exactly once.
		SaveNpcAttributeController saveNpcAttributeController = new SaveNpcAttributeController
		{
			SaveNpcSkillValues = new SaveNpcAttributeController.SaveNpcSkillValue[this.SkillValues.Count],
			SaveNpcTraits = new SaveNpcAttributeController.SaveNpcTrait[base.NpcTraitInfos.Count],
			EXPID = this.EXPID,
			SaveNpcExpectations = new SaveNpcAttributeController.SaveNpcExpectationContainer[base.NpcExpectationInfos.Count],
			SaveNpcAttributeSpeedModuleRunSpeed = this.NpcAttributeSpeedModuleRunSpeed.Save(),
			SaveNpcAttributeSpeedConsume = this.NpcAttributeSpeedConsume.Save(),
			SaveNpcAttributeSpeedModuleForester = this.NpcAttributeSpeedModuleForester.Save(),
			SaveNpcAttributeSpeedModuleMiner = this.NpcAttributeSpeedModuleMiner.Save(),
			SaveNpcAttributeSpeedModuleFarmer = this.NpcAttributeSpeedModuleFarmer.Save(),
			SaveNpcAttributeSpeedModuleConstruction = this.NpcAttributeSpeedModuleConstruction.Save(),
			SaveNpcAttributeSpeedModuleCrafting = this.NpcAttributeSpeedModuleCrafting.Save(),
			SaveNpcAttributeSpeedModuleCooking = this.NpcAttributeSpeedModuleCooking.Save(),
			SaveNpcAttributeSpeedModuleScience = this.NpcAttributeSpeedModuleScience.Save(),
			SaveNpcAttributeSpeedModuleScienceCOF = this.NpcAttributeSpeedModuleScienceCOF.Save(),
			SaveNpcAttributeSpeedDoctor = this.NpcAttributeSpeedModuleMedicate.Save(),
			SaveNpcAttributeItemSpawnControllerForester = this.NpcAttributeItemSpawnControllerForester.Save(),
			SaveNpcAttributeItemSpawnControllerMiner = this.NpcAttributeItemSpawnControllerMiner.Save(),
			SaveNpcAttributeItemSpawnControllerFarmer = this.NpcAttributeItemSpawnControllerFarmer.Save(),
			AttributeMeleeWeaponSpeed = this.AttributeMeleeWeaponSpeed,
			AttributeRangeWeaponSpeed = this.AttributeRangeWeaponSpeed,
			AttributeRangeWeaponAccuracy = this.AttributeRangeWeaponAccuracy,
			AttributeCharismModifier = this.AttributeCharismModifier,
			AttributeMeleeWeaponDefence = this.AttributeMeleeWeaponDefence,
			AttributeRangeWeaponDefence = this.AttributeRangeWeaponDefence,
			SaveNpcTraitController = this.NpcTraitController.Save(),
			SaveNpcExpectationController = this.NpcExpectationController.Save(),
			SaveNpcEntertainmentController = this.NpcEntertainmentController.Save()
		};
		// One counter is reset before each loop; skills are written in the dictionary's
		// enumeration order, and Load reads them back by position, taking position i as enum value
		// i.
		int index = 0;
		foreach (KeyValuePair<NpcAttributeManager.SKILL_TYPE, NpcAttributeController.NpcSkill> keyValuePair in this.SkillValues)
		{
			saveNpcAttributeController.SaveNpcSkillValues[index++] = keyValuePair.Value.Save();
		}
		index = 0;
		foreach (NpcTraitInfo npcTraitInfo in base.NpcTraitInfos)
		{
			// Only the trait ID is stored; Load resolves it back through
			// NpcTraitManager.NpcTraitInfos.
			saveNpcAttributeController.SaveNpcTraits[index++] = new SaveNpcAttributeController.SaveNpcTrait
			{
				ID = npcTraitInfo.ID
			};
		}
		index = 0;
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in base.NpcExpectationInfos)
		{
			saveNpcAttributeController.SaveNpcExpectations[index++] = npcExpectationInfoContainer.Save();
		}
		return saveNpcAttributeController;
	}

	public void Load(SaveNpcAttributeController save, long timeStamp)
	{
		// Module states and scalar attributes are restored first, then the sub-controllers, then
		// skills, traits and expectations, whose sums are added on top of the loaded controller
		// values.
		this.NpcAttributeSpeedModuleRunSpeed.Load(save.SaveNpcAttributeSpeedModuleRunSpeed);
		this.NpcAttributeSpeedConsume.Load(save.SaveNpcAttributeSpeedConsume);
		this.NpcAttributeSpeedModuleForester.Load(save.SaveNpcAttributeSpeedModuleForester);
		this.NpcAttributeSpeedModuleMiner.Load(save.SaveNpcAttributeSpeedModuleMiner);
		this.NpcAttributeSpeedModuleFarmer.Load(save.SaveNpcAttributeSpeedModuleFarmer);
		this.NpcAttributeSpeedModuleConstruction.Load(save.SaveNpcAttributeSpeedModuleConstruction);
		this.NpcAttributeSpeedModuleCrafting.Load(save.SaveNpcAttributeSpeedModuleCrafting);
		this.NpcAttributeSpeedModuleCooking.Load(save.SaveNpcAttributeSpeedModuleCooking);
		this.NpcAttributeSpeedModuleScience.Load(save.SaveNpcAttributeSpeedModuleScience);
		this.NpcAttributeSpeedModuleScienceCOF.Load(save.SaveNpcAttributeSpeedModuleScienceCOF);
		this.NpcAttributeSpeedModuleMedicate.Load(save.SaveNpcAttributeSpeedDoctor);
		this.NpcAttributeItemSpawnControllerForester.Load(save.SaveNpcAttributeItemSpawnControllerForester);
		this.NpcAttributeItemSpawnControllerMiner.Load(save.SaveNpcAttributeItemSpawnControllerMiner);
		this.NpcAttributeItemSpawnControllerFarmer.Load(save.SaveNpcAttributeItemSpawnControllerFarmer);
		this.AttributeMeleeWeaponSpeed = save.AttributeMeleeWeaponSpeed;
		this.AttributeRangeWeaponSpeed = save.AttributeRangeWeaponSpeed;
		this.AttributeRangeWeaponAccuracy = save.AttributeRangeWeaponAccuracy;
		this.AttributeCharismModifier = save.AttributeCharismModifier;
		this.AttributeMeleeWeaponDefence = save.AttributeMeleeWeaponDefence;
		this.AttributeRangeWeaponDefence = save.AttributeRangeWeaponDefence;
		this.NpcTraitController.Load(save.SaveNpcTraitController);
		this.NpcExpectationController.Load(save.SaveNpcExpectationController);
		this.NpcEntertainmentController.Load(save.SaveNpcEntertainmentController);
		// Relies on Init having created every SkillValues key; position i is read as enum value i.
		for (int i = 0; i < save.SaveNpcSkillValues.Length; i++)
		{
			this.SkillValues[(NpcAttributeManager.SKILL_TYPE)i].Load(save.SaveNpcSkillValues[i]);
		}
		for (int j = 0; j < save.SaveNpcTraits.Length; j++)
		{
			// Unlike ReInitFromNpcInitInfo, there is no -1 check here; each saved ID indexes the
			// trait table directly and is appended to any traits already in the list.
			base.NpcTraitInfos.Add(NpcTraitManager.NpcTraitInfos[save.SaveNpcTraits[j].ID]);
		}
		this.EXPID = save.EXPID;
		// Each saved container is rebuilt, and its room, community room and hospital room wants
		// are added onto the values that NpcExpectationController.Load restored above.
		for (int k = 0; k < save.SaveNpcExpectations.Length; k++)
		{
			NpcExpectationInfoContainer npcExpectationInfoContainer = new NpcExpectationInfoContainer();
			npcExpectationInfoContainer.Load(save.SaveNpcExpectations[k]);
			base.NpcExpectationInfos.Add(npcExpectationInfoContainer);
			this.NpcExpectationController.WantedRoomSize += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationRoomInfo.WantedSize;
			this.NpcExpectationController.WantedRoomBeautyFactor += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationRoomInfo.WantedBeautyFactor;
			this.NpcExpectationController.WantedCommunityRoomSize += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedSize;
			this.NpcExpectationController.WantedCommunityRoomBeautyFactor += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedBeautyFactor;
			this.NpcExpectationController.WantedHospitalRoomSize += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.WantedSize;
			this.NpcExpectationController.WantedHospitalRoomBeautyFactor += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.WantedBeautyFactor;
		}
		foreach (NpcTraitInfo npcTraitInfo in base.NpcTraitInfos)
		{
			this.NpcTraitController.MAX_CONSTRUCTIONS_FR_PER_BUILD += npcTraitInfo.NpcTraitConstructionInfo.MultiFRValue;
			this.NpcTraitController.PLANT_GROWTIME_MULTIPLIER += npcTraitInfo.NpcTraitFarmerInfo.PlantGrowTimeMultiplier;
			this.NpcTraitController.TRAIT_DAYTIME_SPEED += npcTraitInfo.NpcTraitDayNightInfo.DayWorkSpeedValue;
			this.NpcTraitController.TRAIT_NIGHTTIME_SPEED += npcTraitInfo.NpcTraitDayNightInfo.NightWorkSpeedValue;
			this.NpcTraitController.TRAIT_RAINON_SPEED += npcTraitInfo.NpcTraitDayNightInfo.RainOnWorkSpeedValue;
			this.NpcTraitController.TRAIT_RAINOFF_SPEED += npcTraitInfo.NpcTraitDayNightInfo.RainOffWorkSpeedValue;
			this.NpcExpectationController.WantedRoomSize += npcTraitInfo.NpcTraitRoomInfo.WantedSize;
			this.NpcExpectationController.WantedRoomBeautyFactor += npcTraitInfo.NpcTraitRoomInfo.WantedBeautyFactor;
			foreach (NpcAttributeInfo npcAttributeInfo in npcTraitInfo.NpcAttributeInfos)
			{
				NpcAttributeManager.AddNpcAttributeInfoWeapon(this.Npc, npcAttributeInfo, NTTimeManager.NTTimeGame);
			}
			// FoodFocus is reset and re-derived only while it equals 10. Example: with traits [A,
			// VEGETARIAN], where A is neither a diet nor a cannibal trait, and a starting value of
			// 10, A resets it to 0; VEGETARIAN then fails the check, and the value stays 0.
			if (this.Npc.NpcStatusController.FoodFocus == 10)
			{
				this.Npc.NpcStatusController.FoodFocus = 0;
				if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.MEATEATER)
				{
					this.Npc.NpcStatusController.FoodFocus = 0;
				}
				else if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.VEGETARIAN)
				{
					this.Npc.NpcStatusController.FoodFocus = 1;
				}
			}
			// Cannibal setup is skipped when the status controller already reports it active.
			if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.CANNIBAL && !this.Npc.NpcStatusController.IsCannibalActive)
			{
				this.Npc.NpcStatusController.InitFromTraitCannibal(timeStamp);
			}
		}
		// Runs after all trait infos are registered, so the shortsighted infos match the current
		// glasses state.
		this.RecheckNpcAttributeInfosSpecial();
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in base.NpcExpectationInfos)
		{
			npcExpectationInfoContainer.npcTraitInfos = base.NpcTraitInfos;
		}
		NpcAttributeManager.IntiFinishNpc(this.Npc);
		// Expectations are rechecked at the current game time after the NPC is finished.
		NpcExpectationManager.RecheckExpectationsAfterLoad(this.Npc, NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// A step separate from Load that only rechecks own-room expectations at the current game time.
	/// </summary>
	public void LoadAfter()
	{
		NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(this.Npc, NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Makes two passes over the traits. The first removes every attribute info of each
	/// SHORTSIGHTED trait. The second adds back info 0 when the NPC has no glasses, or info 1 when
	/// it has them. Infos past index 1 are removed and never re-added, and a trait with only one
	/// info adds nothing back while glasses are worn.
	/// </summary>
	public void RecheckNpcAttributeInfosSpecial()
	{
		using (List<NpcTraitInfo>.Enumerator enumerator = base.NpcTraitInfos.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NpcTraitInfo npcTraitInfo = enumerator.Current;
				if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED)
				{
					int i = 0;
					int count = npcTraitInfo.NpcAttributeInfos.Count;
					while (i < count)
					{
						NpcAttributeInfo info = npcTraitInfo.NpcAttributeInfos[i];
						NpcAttributeManager.RemoveNpcAttributeInfoWeapon(this.Npc, info, NTTimeManager.NTTimeGame);
						i++;
					}
				}
			}
		}
		using (List<NpcTraitInfo>.Enumerator enumerator = base.NpcTraitInfos.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NpcTraitInfo npcTraitInfo = enumerator.Current;
				if (npcTraitInfo.TraitType == NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED)
				{
					bool hasGlasses = this.Npc.NpcLookController.IsHaveGlasses();
					for (int j = 0; j < npcTraitInfo.NpcAttributeInfos.Count; j++)
					{
						NpcAttributeInfo info = npcTraitInfo.NpcAttributeInfos[j];
						if (j == 0 && !hasGlasses)
						{
							NpcAttributeManager.AddNpcAttributeInfoWeapon(this.Npc, info, NTTimeManager.NTTimeGame);
						}
						if (j == 1 && hasGlasses)
						{
							NpcAttributeManager.AddNpcAttributeInfoWeapon(this.Npc, info, NTTimeManager.NTTimeGame);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The base update runs first, then each of the nine job speed modules is updated at the
	/// current game time; the item-spawn controllers are not updated here.
	/// </summary>
	public override void UpdateAttributeController()
	{
		base.UpdateAttributeController();
		this.NpcAttributeSpeedModuleForester.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleMiner.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleFarmer.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleConstruction.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleCrafting.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleCooking.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleScience.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleScienceCOF.UpdateController(NTTimeManager.NTTimeGame);
		this.NpcAttributeSpeedModuleMedicate.UpdateController(NTTimeManager.NTTimeGame);
	}

	public NpcAttributeController.NpcSkill GetSkill(NpcAttributeManager.SKILL_TYPE type)
	{
		// Throws KeyNotFoundException when the type has no entry, which happens before Init has
		// run.
		return this.SkillValues[type];
	}

	public NpcExpectationInfoContainer GetNpcExpectationInfoByID(int id)
	{
		// Linear search that returns the first container whose EXPID equals id, or null when none
		// matches.
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in base.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.EXPID == id)
			{
				return npcExpectationInfoContainer;
			}
		}
		return null;
	}

	public void SetIsWFSV(bool value)
	{
		this.isWFSV = value;
	}

	public override float GetViewRange(float value, bool isUseAttributeLonger)
	{
		if (!isUseAttributeLonger)
		{
			// Without the longer flag, the modifier is capped at 1 so that it can only shorten the
			// range; with the flag, it applies in full. Example: value 10 with modifier 1.5 gives
			// 10 or 15; with modifier 0.2 it gives 2 either way, which is then raised to the floor
			// of 3.
			value *= ((this.AttributeViewRangeModifier <= 1f) ? this.AttributeViewRangeModifier : 1f);
		}
		else
		{
			value *= this.AttributeViewRangeModifier;
		}
		return (value < 3f) ? 3f : value;
	}

	/// <summary>
	/// One skill of the NPC: raw points in Value, a Level derived from them, active skill
	/// attributes as byte IDs in Types, and attribute infos whose values follow Level.
	/// </summary>
	public class NpcSkill
	{
		public int Value { get; private set; }

		public int Level { get; private set; }

		public void Init()
		{
			// Title and skill info come from SkillType, which the caller sets first; the skill
			// info's attribute infos are stored as GetCopy results, which RecaluclateAttribtes
			// later rewrites.
			this.Title = NpcAttributeManager.GetNameOfSkillType(this.SkillType);
			this.NpcSkillInfo = NpcAttributeManager.GetSkillInfoOfSkillType(this.SkillType);
			foreach (NpcAttributeInfo item in this.NpcSkillInfo.NpcAttributeInfos)
			{
				this.NpcAttributeInfos.Add(item.GetCopy());
			}
		}

		public void Load(SaveNpcAttributeController.SaveNpcSkillValue save)
		{
			// Level is restored directly rather than re-derived from Value; Types are appended to,
			// then the attribute infos are recomputed for the loaded level.
			this.SkillType = save.SkillType;
			this.Value = save.Value;
			this.Level = save.Level;
			this.TalentLevel = save.TalentLevel;
			for (int i = 0; i < save.SkillAttributes.Length; i++)
			{
				this.Types.Add(save.SkillAttributes[i]);
			}
			this.RecaluclateAttribtes();
		}

		public SaveNpcAttributeController.SaveNpcSkillValue Save()
		{
			SaveNpcAttributeController.SaveNpcSkillValue result = new SaveNpcAttributeController.SaveNpcSkillValue
			{
				SkillType = this.SkillType,
				Value = this.Value,
				Level = this.Level,
				TalentLevel = this.TalentLevel,
				SkillAttributes = this.Types.ToArray()
			};
			return result;
		}

		public void InitFromInitInfo(NpcInitInfo npcInitInfo, int index)
		{
			this.Value = npcInitInfo.SkillValues[index].Value;
			// Level is derived from the value instead of being taken from the init info, and
			// SetNewLevel then recomputes the attribute infos.
			this.Level = NpcAttributeManager.GetSkillLevelFromValue(this.Value);
			this.TalentLevel = npcInitInfo.SkillValues[index].TalentLevel;
			for (int i = 0; i < npcInitInfo.SkillValues[index].Types.Length; i++)
			{
				this.Types.Add(npcInitInfo.SkillValues[index].Types[i]);
			}
			this.SetNewLevel(this.Level, 0L);
		}

		public void SetNewLevel(int level, long timeStamp)
		{
			this.Level = level;
			this.RecaluclateAttribtes();
		}

		private void RecaluclateAttribtes()
		{
			// For SCIENCE, each SCIENCE_COF_GENERAL info gets (10 - Level), clamped to 0..10,
			// times 0.01: level 3 gives 0.07, and level 10 or higher gives 0.
			if (this.SkillType == NpcAttributeManager.SKILL_TYPE.SCIENCE)
			{
				for (int i = 0; i < this.NpcAttributeInfos.Count; i++)
				{
					if (this.NpcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL)
					{
						this.NpcAttributeInfos[i].Value = Mathf.Clamp(10 - this.Level, 0, 10) * 0.01f;
					}
				}
			}
			// Other infos change only above Settings.MIN_SKILL_LEVEL_FOR_GENERAL_ATTRIBUTES,
			// taking (Level - that minimum) times their SkillMultiplier; with a minimum of 2,
			// level 5 and multiplier 0.1 give 0.3. At or below the minimum, their values are left
			// as they were rather than reset.
			if (this.Level > Settings.MIN_SKILL_LEVEL_FOR_GENERAL_ATTRIBUTES)
			{
				for (int j = 0; j < this.NpcAttributeInfos.Count; j++)
				{
					if (this.NpcAttributeInfos[j].AttrType != NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL)
					{
						NpcAttributeInfo value = this.NpcAttributeInfos[j];
						value.Value = (float)(this.Level - Settings.MIN_SKILL_LEVEL_FOR_GENERAL_ATTRIBUTES) * this.NpcAttributeInfos[j].SkillMultiplier;
						this.NpcAttributeInfos[j] = value;
					}
				}
			}
		}

		public bool SetNewValueServer(int value, ref int level)
		{
			// Compares the level of the old value with that of the new one and reports the new
			// level through level. The Level property itself is left unchanged, so a caller that
			// wants it updated must call SetNewLevel.
			int skillLevelFromValue = NpcAttributeManager.GetSkillLevelFromValue(this.Value);
			this.Value = value;
			int newSkillLevel = NpcAttributeManager.GetSkillLevelFromValue(this.Value);
			level = newSkillLevel;
			return skillLevelFromValue != newSkillLevel;
		}

		public void SetNewValueClient(int value)
		{
			// Only Value changes; Level and the attribute infos stay as they were.
			this.Value = value;
		}

		public int GetRemainingSkillPoints()
		{
			// Points left for activating attributes are Level minus the cost of all active ones.
			// Example: Level 10 with active attributes costing 3 and 4 leaves 3; the result can be
			// negative.
			int allActiveAttributeSkillPoints = this.GetAllActiveAttributeSkillPoints();
			return this.Level - allActiveAttributeSkillPoints;
		}

		public int GetSkillPointsOfAttribute(byte type)
		{
			// IDs that the skill info does not know cost 50 points.
			NpcSkillInfoAttribute npcSkillInfoAttributeByID = this.NpcSkillInfo.GetNpcSkillInfoAttributeByID(type);
			if (npcSkillInfoAttributeByID != null)
			{
				return npcSkillInfoAttributeByID.RequiredPoints;
			}
			return 50;
		}

		private int GetAllActiveAttributeSkillPoints()
		{
			int activePoints = 0;
			// Walks the skill info's attributes, so each active one counts once even if its ID
			// appears twice in Types, and IDs in Types that the skill info lacks add nothing.
			for (int i = 0; i < this.NpcSkillInfo.NpcSkillInfoAttributes.Count; i++)
			{
				if (this.Types.Contains(this.NpcSkillInfo.NpcSkillInfoAttributes[i].ID))
				{
					activePoints += this.NpcSkillInfo.NpcSkillInfoAttributes[i].RequiredPoints;
				}
			}
			return activePoints;
		}

		public bool IsSkillAtributeActive(byte type)
		{
			return this.Types.Contains(type);
		}

		public bool IsSkillAttributeValidRequiredAttributes(byte type)
		{
			// Expects type to exist in the skill info, since the lookup result is used without a
			// null check. An attribute with no prerequisites is always valid; otherwise every
			// listed prerequisite must be active.
			NpcSkillInfoAttribute npcSkillInfoAttributeByID = this.NpcSkillInfo.GetNpcSkillInfoAttributeByID(type);
			if (npcSkillInfoAttributeByID.RequiredNpcSkillInfos.Length == 0)
			{
				return true;
			}
			for (byte b = 0; b < npcSkillInfoAttributeByID.RequiredNpcSkillInfos.Length; b += 1)
			{
				if (!this.Types.Contains(npcSkillInfoAttributeByID.RequiredNpcSkillInfos[(int)b]))
				{
					return false;
				}
			}
			return true;
		}

		public bool IsSkillAttributeValidPoints(byte type)
		{
			// Valid when the attribute's cost fits in the remaining points: 3 remaining allows a
			// cost of 3 but not 4.
			int remainingSkillPoints = this.GetRemainingSkillPoints();
			int skillPointsOfAttribute = this.GetSkillPointsOfAttribute(type);
			return remainingSkillPoints - skillPointsOfAttribute >= 0;
		}

		public NpcAttributeManager.SKILL_TYPE SkillType;

		public NpcSkillInfo NpcSkillInfo;

		/// <summary>
		/// Per-NPC entries filled in Init; RecaluclateAttribtes writes their values.
		/// </summary>
		public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();

		public string Title;

		/// <summary>
		/// IDs of the active skill attributes; saved as an array, and appended to by Load and
		/// InitFromInitInfo.
		/// </summary>
		public List<byte> Types = new List<byte>();

		/// <summary>
		/// Saved, loaded and set from init info, but no calculation here reads it.
		/// </summary>
		public int TalentLevel;
	}
}
