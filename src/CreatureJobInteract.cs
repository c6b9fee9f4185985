/*
 * Runs a creature job in which an NPC or an animal walks to a target and then carries out one kind
 * of interaction. The target is another NPC, an animal or a market table, and the interaction is
 * talking, a relationship request, a prisoner action, petting, feeding from a supply bag, or
 * market-table trading. The static selector methods check the situation and build a JobSelectInfo
 * holding an init packet made by CreateNTS. CheckNTSValidServer checks that packet on the server
 * and sends it to a per-type validator, which may rebuild it. CreateFromNTS then turns the packet
 * into a running job, either a new one or, in the table cases, the job the creature already has.
 * Each tick, UpdateJobServer and UpdateJobClient move ProgressState from GO_TO_OBJECT to INTERACT.
 * The locks and flags taken in ReInit or Load are released again in FinishJob, and Save and Load
 * carry the state across sessions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreatureJobInteract : CreatureJob {
	/// <summary>
	/// Phase of the job; it starts at GO_TO_OBJECT, the enum's first value. Path arrival or a
	/// packet with IsInteract set moves it to INTERACT, and on the server FINISHED ends the job
	/// with the normal finished reason.
	/// </summary>
	public CreatureJobInteract.PROGESSSTATE ProgressState;

	/// <summary>
	/// Selects the branch taken in almost every method below. It is sent over the network as a
	/// byte, so its numeric value must match on server and clients.
	/// </summary>
	public CreatureJobInteract.TYPE Type = CreatureJobInteract.TYPE.TALK;

	/// <summary>
	/// Qualifies Type; the shown code reads it only for RELATIONSHIP and PRISONER, and all other
	/// selectors pass SUB_TYPE.NULL.
	/// </summary>
	public CreatureJobInteract.SUB_TYPE SubType;

	/// <summary>
	/// Filled from the same identity ID as CreatureInteract, so an NPC target can appear in both
	/// fields at once. ReInitBackTableInteraction and FinishJob set it back to null for market
	/// tables.
	/// </summary>
	public Npc NpcInteract;

	/// <summary>
	/// Target as a plain creature. It is locked to the performer while the job runs, and the hunt
	/// controller, rotation and pet animation read its status and transform.
	/// </summary>
	public Creature CreatureInteract;

	/// <summary>
	/// Follows the target's movement so that UpdateHuntingControllerServer can plan a new path when
	/// the target walks away. ReInit, ReInitTableInteraction and Load prime it with the target's
	/// status controller.
	/// </summary>
	public CombatHuntController CombatHuntController = new CombatHuntController();

	/// <summary>
	/// Interaction event ID, which stays -1 until a packet or save supplies one. The progress bars
	/// and the TryStop and TryRemove calls in FinishJob look the event up by this ID.
	/// </summary>
	public int EventID = -1;

	/// <summary>
	/// Tells which side of a paired interaction this job is. When true, the server also requires
	/// the partner's IsInteractionAllowed for the performer's owner, and ReInitTableInteraction
	/// skips locking the partner.
	/// </summary>
	public bool IsInteractor;

	/// <summary>
	/// Table used by the MARKETTABLE_TRADER and MARKETTABLE_YOU types. The job locks the table's
	/// slots for its whole life and checks every tick that the table is neither destroyed nor
	/// burned.
	/// </summary>
	public BuildComponentInteraction BuildComponentInteraction;

	/// <summary>
	/// Default job info, returned by GetRightJobInfo for every type except PET_ANIMAL and
	/// FEED_ANIMAL_SUPPLYBAG. The forced selectors also use it.
	/// </summary>
	public static JobInfo JobInfo = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.INTERACT_TALK
	};

	/// <summary>
	/// Uses the same talk icon as JobInfo but is a separate instance; both market-table selectors
	/// build their JobSelectInfo from it.
	/// </summary>
	public static JobInfo NpcJobInfoTrader = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.INTERACT_TALK
	};

	/// <summary>
	/// The relationship and prisoner infos differ only in icon and are used just to build the
	/// selection entries. The running job takes its icon from GetRightJobInfo, which maps these
	/// types to JobInfo.
	/// </summary>
	public static JobInfo NpcJobInfoRSPartner = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.RS_PARTNER
	};

	public static JobInfo NpcJobInfoRSMarriage = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.RS_MARRIAGE
	};

	public static JobInfo NpcJobInfoRSBreakUp = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.RS_BREAKUP
	};

	public static JobInfo NpcJobInfoPrisonerJoin = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_JOIN
	};

	public static JobInfo NpcJobInfoPrisonerLetFree = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_LETFREE
	};

	public static JobInfo NpcJobInfoPrisonerBreakWill = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.INTERACT_PRISONER_BREAKWILL
	};

	/// <summary>
	/// Returned by GetRightJobInfo for PET_ANIMAL and used by the pet selector, so the pet icon
	/// appears both in the selection and on the running job's progress panel.
	/// </summary>
	public static JobInfo NpcJobInfoPetAnimal = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.TAME_ANIMAL
	};

	public static JobInfo NpcJobInfoFeedAnimalSupplyBag = new JobInfo {
	  TypeJob = typeof(CreatureJobInteract),
	  NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.SUPPLYBAG
	};

	/// <summary>
	/// One list shared by every call of CreateJobSelectInfosPrisoner and cleared at the start of
	/// each call. A caller that keeps the returned list must copy it before the next call
	/// overwrites it.
	/// </summary>
	private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

	/// <summary>
	/// Sets up a fresh job from a validated packet. base.ReInit and InitNTSAndPath run first
	/// because the steps below read CurrentCreature and CurrentNpc, which this method never assigns
	/// itself.
	/// </summary>
	protected void ReInit(Creature creature, NTS_CreatureJobInteractInit nts) {
		base.ReInit(creature, CreatureJobInteract.GetRightJobInfo((CreatureJobInteract.TYPE)nts.Type));
		this.InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		this.Type = (CreatureJobInteract.TYPE)nts.Type;
		this.SubType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		this.EventID = nts.EventID;
		this.IsInteractor = nts.IsInteractor;
		// Both target fields are resolved from the same packet ID, so whichever type the object
		// has decides which field is set.
		this.BuildComponentInteraction = NTIdentityManager.GetObjectAs<BuildComponentInteraction>(nts.NTIdentityIDBuildComponentInteract);
		this.NpcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		this.CreatureInteract = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDObjectInteract);
		// Only an NPC performer has a progress panel; the icon comes from GetRightJobInfo, so pet
		// and feed jobs get their own icons and every other type gets the talk icon.
		if (this.CurrentNpc != null) {
			JobInfo job = CreatureJobInteract.GetRightJobInfo(this.Type);
			this.CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteInvalid);
    }

    // Locks the target to this performer and its owner, which makes the selectors show it as used
    // by someone else. FinishJob releases this same lock.
    if (this.CreatureInteract != null) {
      this.CreatureInteract.LinkedCreatureInteractController.LockInteraction(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
			this.CombatHuntController.ReInit(this.CreatureInteract.LinkedCreatureStatusController);
		}

		// A trader locks both the table and the table's trader slot. A customer (MARKETTABLE_YOU)
		// locks only the customer slot. Every other type instead raises IsOnWayToInteraction on
		// the performer, the same flag the selectors test on a target before offering it.
		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
				this.BuildComponentInteraction.TProgressLockInteractionTrader.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
			}
		} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.TProgressLockInteractionYou.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
			}
		} else {
      this.CurrentCreature.LinkedCreatureInteractController.IsOnWayToInteraction = true;
    }

		// A packet with IsInteract set, as from the forced selectors, starts the job directly in
		// INTERACT and skips the walk. Player-owned NPCs get their progress panel reset to zero.
		if (nts.IsInteract) {
			this.ProgressState = CreatureJobInteract.PROGESSSTATE.INTERACT;
			if (this.CurrentNpc != null && AIPlayerManager.IsPlayer(this.CurrentNpc.NTIdentity.OwnerID)) {
				this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
			}

			this.CurrentCreature.LinkedCreatureInteractController.IsInteracting = true;
			// Supply-bag feeding starts the bag effect from the NPC's colonist item right away,
			// and FinishJob stops it. The cast expects the NPC's item to be an ItemColonist.
			if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG && this.CurrentNpc != null) {
				ItemColonist iteminfo = (ItemColonist)(object) this.CurrentNpc.ItemCreature;
				this.CurrentNpc.NpcEffectController.Play(iteminfo.PSIToolEffectInfoSupplyBag, null);
			}
		}
	}

	/// <summary>
	/// Maps an interaction type to the job info whose icon the running job shows. For example
	/// PET_ANIMAL returns NpcJobInfoPetAnimal, while TALK, RELATIONSHIP and PRISONER all fall
	/// through to JobInfo.
	/// </summary>
	public static JobInfo GetRightJobInfo(CreatureJobInteract.TYPE type) {
		if (type == CreatureJobInteract.TYPE.PET_ANIMAL) {
			return CreatureJobInteract.NpcJobInfoPetAnimal;
		}
		if (type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
			return CreatureJobInteract.NpcJobInfoFeedAnimalSupplyBag;
		}
		return CreatureJobInteract.JobInfo;
	}

	/// <summary>
	/// Updates the creature's current market-table job in place instead of replacing it;
	/// CreateFromNTS calls it for interacting table packets. Only the non-interactor side resolves
	/// and locks the partner NPC. The hunt controller is then primed with NpcInteract's status, so
	/// NpcInteract must already be set when IsInteractor is true.
	/// </summary>
	public void ReInitTableInteraction(Creature creature, NTS_CreatureJobInteractInit nts) {
		this.EventID = nts.EventID;
		this.IsInteractor = nts.IsInteractor;
		if (!nts.IsInteractor) {
			this.NpcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
			this.NpcInteract.NpcInteractController.LockInteraction(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
		}

		this.CombatHuntController.ReInit(this.NpcInteract.NpcStatusController);
	}

	/// <summary>
	/// Returns a trader to waiting at its table. It unlocks the current partner and clears
	/// NpcInteract, so GetDescriptionFromJob falls back to the no-partner text. If the table still
	/// exists, the trader registers on it again.
	/// </summary>
	public void ReInitBackTableInteraction(Creature creature, NTS_CreatureJobInteractInit nts) {
		this.NpcInteract.NpcInteractController.LockInteraction(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
		this.NpcInteract = null;
		if (!BMF.IsBCDestroyed(this.BuildComponentInteraction)) {
			this.BuildComponentInteraction.SetUpFromNpcTrader(this.CurrentNpc);
		}

		Log.Writeln(Log.INFO, "Back to default Interaction | " + this.CurrentNpc.CreatureControlInfo.FirstName);
	}

	/// <summary>
	/// Restores a saved job. It takes the same locks as ReInit so that FinishJob's releases stay
	/// balanced after a load, and it reads CurrentCreature, so that must already be set.
	/// </summary>
	public void Load(SaveCreatureJobInteract save) {
		this.ProgressState = save.ProgressState;
		this.Type = save.Type;
		this.SubType = save.SubType;
		this.EventID = save.EventID;
		this.IsInteractor = save.IsInteractor;
		// As in ReInit, one saved ID fills both target fields, whichever type the object turns out
		// to be.
		this.BuildComponentInteraction = NTIdentityManager.GetObjectAs<BuildComponentInteraction>(save.BuildComponentInteractionID);
		this.NpcInteract = NTIdentityManager.GetObjectAs<Npc>(save.InteractObject);
		this.CreatureInteract = NTIdentityManager.GetObjectAs<Creature>(save.InteractObject);
		if (this.CreatureInteract != null) {
			this.CreatureInteract.LinkedCreatureInteractController.LockInteraction(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
		}

		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
				this.BuildComponentInteraction.TProgressLockInteractionTrader.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
			}

			// A trader saved while already interacting registers on the table again. This line
			// runs even when the null check above skipped the locks, so BuildComponentInteraction
			// is expected to resolve here.
			if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT) {
				this.BuildComponentInteraction.SetUpFromNpcTrader(this.CurrentNpc);
				if (AIPlayerManager.IsPlayer(this.CurrentNpc.NTIdentity.OwnerID)) {
					this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
				}
			}
		} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.TProgressLockInteractionYou.SetLockedNT(this.CurrentCreature, true, this.CurrentCreature.NTIdentity.OwnerID);
			}

			// For a customer, as for the trader above, CurrentNpc is read without a null check, so
			// market-table jobs are expected to belong to NPCs.
			if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT && AIPlayerManager.IsPlayer(this.CurrentNpc.NTIdentity.OwnerID)) {
				this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
			}
		} else if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT && this.CurrentNpc != null && AIPlayerManager.IsPlayer(this.CurrentNpc.NTIdentity.OwnerID)) {
			this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(0f);
		}

		// Load restores the progress panel icon only for pet and feed jobs; other types keep
		// whatever icon the panel already shows.
		if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL && this.CurrentNpc != null) {
			JobInfo job = CreatureJobInteract.GetRightJobInfo(this.Type);
			this.CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteInvalid);
		}

		if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG && this.CurrentNpc != null) {
			JobInfo job = CreatureJobInteract.GetRightJobInfo(this.Type);
			this.CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(job.NpcJobIconType).SpriteInvalid);
		}

		// The hunt controller state comes from the save rather than from a ReInit on the target.
		this.CombatHuntController.Load(save.SaveCombatHuntController);
	}

  /// <summary>
  /// Turns a validated packet into the job on the creature named by the packet. An interacting
  /// market-table packet reuses the current job through ReInitTableInteraction, and a back-to-table
  /// packet reuses it through ReInitBackTableInteraction. Any other packet ends the current job and
  /// installs a new one. For example, a MARKETTABLE_YOU packet with IsInteract set never creates a
  /// new object.
  /// </summary>
  public static CreatureJobInteract CreateFromNTS(NTS_CreatureJobInteractInit nts) {
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		if (nts.IsInteract) {
			CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
			if (type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER || type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
				// The as-cast gives null if the current job is not a CreatureJobInteract, so these
				// table packets may only arrive while the creature runs an interact job.
				CreatureJobInteract creatureJobInteract1 = creature.LinkedCreatureJobController.CurrentJob as CreatureJobInteract;
				creatureJobInteract1.ReInitTableInteraction(creature, nts);
				return creatureJobInteract1;
			}
		}

    if (nts.IsBackToTable) {
      CreatureJobInteract currentJob = creature.LinkedCreatureJobController.CurrentJob as CreatureJobInteract;
			currentJob.ReInitBackTableInteraction(creature, nts);
			return currentJob;
		}
		// The old job is finished first, with the finish reason carried in the packet, so its
		// FinishJob releases its locks before the new job takes its own.
		creature.LinkedCreatureJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
		CreatureJobInteract creatureJobInteract = new CreatureJobInteract();
		creatureJobInteract.ReInit(creature, nts);
		creature.LinkedCreatureJobController.SetNewNpcJob(creatureJobInteract, null);
		return creatureJobInteract;
	}

	/// <summary>
	/// Picks a localized status line from ProgressState, then Type, then SubType. NPC types insert
	/// NpcInteract's first name and animal types insert CreatureInteract's. A null CurrentNpc means
	/// an animal is the performer, so the creature-variant keys are used. Any combination without a
	/// case, such as the INTERACT type or the FINISHED state, falls back to the base description.
	/// </summary>
	public override string GetDescriptionFromJob() {
		if (this.IsClientInvalid) {
			return null;
		}

		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.GO_TO_OBJECT) {
			if (this.Type == CreatureJobInteract.TYPE.TALK) {
				return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_talk00", new string[] {
				  this.NpcInteract.CreatureControlInfo.FirstName
				});
			}
			// A trader walking to its table has no partner yet, so its key takes no values.
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
				return LanguageManager.GetEntryAndReplaceValuesJob("colonist_doing_bcinteraction_tader00", new string[0]);
			}
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
				// A customer walking to a market table uses the plain talk text with the trader's
				// name.
				return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_talk00", new string[] {
				  this.NpcInteract.CreatureControlInfo.FirstName
				});
			}
			if (this.Type == CreatureJobInteract.TYPE.RELATIONSHIP) {
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_PARTNER) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_partner_00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_MARRIAGE) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_marriage_00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_BREAKUP) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_breakup_00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_letfree00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_join00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_breakwill00", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
			} else {
				if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
					if (this.CurrentNpc != null) {
						return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_pet_animal00", new string[] {
						  this.CreatureInteract.CreatureControlInfo.FirstName
						});
					}
					// An animal petting or being fed while still walking uses the same
					// creature-variant key as the INTERACT state below.
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_pet_creature_animal01", new string[] {
					  this.CreatureInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
					if (this.CurrentNpc != null) {
						return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_feed_animal_supplybag00", new string[] {
						  this.CreatureInteract.CreatureControlInfo.FirstName
						});
					}
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_feed_creature_animal_supplybag01", new string[] {
					  this.CreatureInteract.CreatureControlInfo.FirstName
					});
				}
			}
		} else if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT) {
			if (this.Type == CreatureJobInteract.TYPE.TALK) {
				return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_talk01", new string[] {
				  this.NpcInteract.CreatureControlInfo.FirstName
				});
			}
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
				// NpcInteract is null while the trader waits for a customer, for example right
				// after ReInitBackTableInteraction, and the partner-less key is used then.
				if (this.NpcInteract == null) {
					return LanguageManager.GetEntryAndReplaceValuesJob("colonist_doing_bcinteraction_tader01", new string[0]);
				}
				return LanguageManager.GetEntryAndReplaceValuesJob("colonist_doing_bcinteraction_tader02", new string[] {
				  this.NpcInteract.CreatureControlInfo.FirstName
				});
			}
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
				if (this.NpcInteract == null) {
					return LanguageManager.GetEntryAndReplaceValuesJob("colonist_doing_bcinteraction_tader01", new string[0]);
				}
				return LanguageManager.GetEntryAndReplaceValuesJob("colonist_doing_bcinteraction_tader02", new string[] {
				  this.NpcInteract.CreatureControlInfo.FirstName
				});
			}
			if (this.Type == CreatureJobInteract.TYPE.RELATIONSHIP) {
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_PARTNER) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_partner_01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_MARRIAGE) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_marriage_01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.RS_BREAKUP) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_relationship_breakup_01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_letfree01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_join01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.SubType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_prisoner_breakwill01", new string[] {
					  this.NpcInteract.CreatureControlInfo.FirstName
					});
				}
			} else {
				if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
					if (this.CurrentNpc != null) {
						return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_pet_animal01", new string[] {
						  this.CreatureInteract.CreatureControlInfo.FirstName
						});
					}
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_pet_creature_animal01", new string[] {
					  this.CreatureInteract.CreatureControlInfo.FirstName
					});
				}
				if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
					if (this.CurrentNpc != null) {
						return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_feed_animal_supplybag01", new string[] {
						  this.CreatureInteract.CreatureControlInfo.FirstName
						});
					}
					return LanguageManager.GetEntryAndReplaceValuesJob("creature_doing_interact_feed_creature_animal_supplybag01", new string[] {
					  this.CreatureInteract.CreatureControlInfo.FirstName
					});
				}
			}
		}
		return base.GetDescriptionFromJob();
	}

	/// <summary>
	/// Server tick. The base update runs first, then CheckValidServer, which finishes the job
	/// itself before returning false, so nothing below runs on a job that has just ended.
	/// </summary>
	public override void UpdateJobServer() {
		base.UpdateJobServer();
		if (!this.CheckValidServer()) {
			return;
		}

		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.GO_TO_OBJECT) {
			// Advances the path. IS_INVALID stops this tick, and IS_READY means the target block
			// has been reached.
			JobBase.STATUS_PROGRESSSTATE lastPathStatus = this.UpdateNpcJobGoingToTerrainBlock();
			if (lastPathStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) {
				return;
			}

			if (lastPathStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY) {
				// On arrival a trader registers at the table and enters INTERACT at once. A
				// customer enters INTERACT and asks InteractionManager to start trading with
				// whichever NPC holds the table's trader lock; if that fails, the job ends as an
				// invalid interaction.
				if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
					this.BuildComponentInteraction.SetUpFromNpcTrader(this.CurrentNpc);
					this.ProgressState = CreatureJobInteract.PROGESSSTATE.INTERACT;
				} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
					this.ProgressState = CreatureJobInteract.PROGESSSTATE.INTERACT;
					bool sucess = InteractionManager.TryForceNpcInteractionMarketTableServer(this.CurrentNpc, this.BuildComponentInteraction.TProgressLockInteractionTrader.GetReferencedObject() as Npc, this.BuildComponentInteraction, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath);
					if (!sucess) {
						NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
						return;
					}
				} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {

				}
			}

			// This block runs on every tick spent in GO_TO_OBJECT, not only on arrival. For the
			// non-market types the hunt controller may re-path toward a moving target, and
			// InteractionManager is asked each tick to start the interaction at the path's target
			// block.
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {

			} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {

			} else if (this.Type == CreatureJobInteract.TYPE.RELATIONSHIP) {
				// UpdateHuntingControllerServer reads CreatureInteract even for NPC partners,
				// which works because both target fields come from the same ID.
				this.UpdateHuntingControllerServer();
				InteractionManager.TryForceNpcInteractionRelationShipServer(this.CurrentNpc, this.NpcInteract, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, this.Type, this.SubType);
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				this.UpdateHuntingControllerServer();
				InteractionManager.TryForceNpcInteractionPrisonerServer(this.CurrentNpc, this.NpcInteract, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, this.Type, this.SubType);
			} else if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
				this.UpdateHuntingControllerServer();
				InteractionManager.TryForceNpcInteractionPetAnimalServer(this.CurrentCreature, this.CreatureInteract, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, this.Type, this.SubType);
			} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
				this.UpdateHuntingControllerServer();
				InteractionManager.TryForceNpcInteractionPetAnimalServer(this.CurrentCreature, this.CreatureInteract, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, this.Type, this.SubType);
			} else {
				this.UpdateHuntingControllerServer();
				InteractionManager.TryForceNpcInteractionServer(this.CurrentNpc, this.NpcInteract, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, this.Type, this.SubType);
			}
		}

		// While interacting, pet and feed jobs fill the NPC's progress bar from the tame event and
		// prisoner jobs from the prison event, both looked up by EventID. All non-market types
		// keep turning the performer toward the target.
		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT) {
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {

			} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {

			} else if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
				if (this.CurrentNpc != null) {
					this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AITameManager.GetProgressValueOfAIInteractionTame(this.EventID));
				}

				this.CalculateRotation();
				this.CheckTriggerPetAnimation();
			} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
				if (this.CurrentNpc != null) {
					this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AITameManager.GetProgressValueOfAIInteractionTame(this.EventID));
				}

				this.CalculateRotation();
				this.CheckTriggerPetAnimation();
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AIPrisonManager.GetProgressValueOfAIInteractionPrisoner(this.EventID));
				this.CalculateRotation();
			} else {
				this.CalculateRotation();
			}
		}

		// Only the server ends the job for FINISHED; the client update merely returns in that
		// state.
		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.FINISHED) {
			NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
			return;
		}
	}

  /// <summary>
  /// Per-tick validity check on the server. Each false return first finishes the job with a
  /// matching reason. A table is checked for destruction before burning, so a destroyed and burned
  /// table reports BUILDCOMPONENT_DESTROYED. RELATIONSHIP, PRISONER and TALK return from their own
  /// blocks and never reach the generic target checks at the end.
  /// </summary>
  private bool CheckValidServer() {
		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER || this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (BMF.IsBCDestroyed(this.BuildComponentInteraction)) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
				return false;
			}
			if (BMF.IsBCBurned(this.BuildComponentInteraction)) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_BURNING);
				return false;
			}
    }

    if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {

		} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			// A customer's job stays valid only while the table's trader slot still references the
			// partner it came to meet. If another NPC takes over the slot, the job ends as
			// invalid.
			if (this.BuildComponentInteraction.TProgressLockInteractionTrader.GetReferencedObject() != (object)this.NpcInteract) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
			if (this.BuildComponentInteraction.NpcTrader == null || this.BuildComponentInteraction.NpcTrader.AIController == null) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
			// The trader's current AI target player has to equal the dialog interaction ID
			// computed for this customer and trader, or the customer's job ends.
			int actualplayerID_Trader = this.BuildComponentInteraction.NpcTrader.AIController.GetAIPlayerIDTarget();
			int playerID_ShouldBe_Trader = AIDF.GetRightDialogInteractionID(this.CurrentNpc, this.BuildComponentInteraction.NpcTrader);

			if (actualplayerID_Trader != playerID_ShouldBe_Trader) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
		} else {

			if (this.Type == CreatureJobInteract.TYPE.RELATIONSHIP) {
				if (this.NpcInteract.CreatureCombatController.IsInCombatState) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				if (this.NpcInteract.CreatureCombatController.IsInMeleeCombat) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				return true;
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				if (this.NpcInteract.CreatureCombatController.IsInCombatState) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				if (this.NpcInteract.CreatureCombatController.IsInMeleeCombat) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				return true;
			} else if (this.Type == CreatureJobInteract.TYPE.TALK) {
				if (this.NpcInteract.CreatureCombatController.IsInCombatState) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				if (this.NpcInteract.CreatureCombatController.IsInMeleeCombat) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				// TALK alone also ends when the partner reports IsInteractionBlocked, besides the
				// combat checks it shares with relationship and prisoner jobs.
				if (this.IsInteractor && !this.NpcInteract.NpcInteractController.IsInteractionAllowed(this.CurrentNpc.NTIdentity.OwnerID)) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				if (this.NpcInteract.IsInteractionBlocked()) {
					NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
					return false;
				}
				return true;
			}
		}

		// The generic checks cover the remaining types: INTERACT, MARKETTABLE_TRADER, PET_ANIMAL
		// and FEED_ANIMAL_SUPPLYBAG. An NPC partner in combat or refusing this owner ends the job.
		if (this.NpcInteract != null) {
			if (this.NpcInteract.CreatureCombatController.IsInCombatState) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
			if (this.NpcInteract.CreatureCombatController.IsInMeleeCombat) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}

			if (this.IsInteractor && !this.NpcInteract.NpcInteractController.IsInteractionAllowed(this.CurrentNpc.NTIdentity.OwnerID)) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
		}

		if (this.CreatureInteract != null) {
			if (this.CreatureInteract.LinkedCreatureCombatController.IsInCombatState) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
			if (this.CreatureInteract.LinkedCreatureCombatController.IsInMeleeCombat) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
			// An animal or creature target that starts a jump also cancels the interaction,
			// besides the combat checks.
			if (this.CreatureInteract.LinkedCreatureStatusController.IsInActiveJump()) {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_INTERACTION_INVALID);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// When UpdateMelee returns true, a new melee-range block around the target is computed,
	/// starting from the last path target. The controller is primed again with the target's status.
	/// Then the path update is either broadcast or, if no block is found, the job ends with NOPATH.
	/// </summary>
	private void UpdateHuntingControllerServer() {
    if (this.CombatHuntController.UpdateMelee(this.CurrentCreature.LinkedCreatureStatusController, this.CreatureInteract.LinkedCreatureStatusController)) {
			TerrainBlock terrainBlockTarget = CombatManager.CaluclateRangeHuntingPositionMelee(this.CurrentCreature.LinkedCreatureStatusController, this.CreatureInteract.LinkedCreatureStatusController, this.TerrainPathNavigator.LastTerrainBlockTargetAIPath, CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
			this.CombatHuntController.ReInit(this.CreatureInteract.LinkedCreatureStatusController);
			if (terrainBlockTarget != null) {
				this.SendPathUpdateServer(terrainBlockTarget);
			} else {
				NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_NOPATH);
			}
		}
	}

	/// <summary>
	/// An NPC performer also tilts its head between its own aim point and the target's. The end
	/// rotation is the yaw toward the target: a target 5 units along +Z gives a direction of
	/// (0,0,1) and euler angles (0,0,0), while one along +X gives a yaw of 90.
	/// </summary>
	private void CalculateRotation() {
		if (this.CurrentNpc != null) {
			this.CurrentNpc.NpcAnimationController.CalculateHeadAngleXToTarget(this.CurrentNpc.LinkedCreatureStatusController.GetAimMiddlePosition(), this.CreatureInteract.LinkedCreatureStatusController.GetAimMiddlePosition());
		}
		this.TerrainPathNavigator.SetEndRotation(Quaternion.LookRotation((this.CreatureInteract.transform.position - this.CurrentCreature.transform.position).normalized, Vector3.up).eulerAngles);
	}

	/// <summary>
	/// Starts the pet animation only once both the performer and the target report that they have
	/// reached their end rotation; NPC and animal performers are checked separately.
	/// </summary>
	private void CheckTriggerPetAnimation() {
		if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL || this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
			if (this.CurrentNpc != null && this.CurrentNpc.LinkedMoveController.EndRotationReached && this.CreatureInteract.LinkedMoveController.EndRotationReached) {
				this.TrySetAnimalPetAnimationState(true);
			}
			if (this.CurrentAnimal != null && this.CurrentAnimal.LinkedMoveController.EndRotationReached && this.CreatureInteract.LinkedMoveController.EndRotationReached) {
				this.TrySetAnimalPetAnimationState(true);
			}
		}
	}

	/// <summary>
	/// Turns the pet animation on or off for the performer. With value true it returns early when
	/// the animation is already running, so calls from every tick do not restart it. That return
	/// leaves the whole method, so the NPC branch is skipped as well. FinishJob calls it with false
	/// to clear the state.
	/// </summary>
	private void TrySetAnimalPetAnimationState(bool value) {
		if (this.CurrentAnimal != null) {
			if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL || this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
				if (value && this.CurrentAnimal.LinkedCreatureStatusController.IsInPetAnimation()) {
					return;
				}
				// Applies the animal's first pet animation index, read from its ItemAnimal
				// animation info, before the status flag and look controller are reset.
				this.CurrentAnimal.AnimalAnimationContoller.SetPetIndex(((ItemAnimal)(object)this.CurrentAnimal.ItemCreature).PSIAnimalAnimationInfo.IndexPet0, value);
				this.CurrentAnimal.LinkedCreatureStatusController.SetInPetAnimation(value);
				this.CurrentAnimal.AnimalLookController.ResetLookController();
			}
		}
		if (this.CurrentNpc != null) {
			if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL || this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
				if (value && this.CurrentNpc.LinkedCreatureStatusController.IsInPetAnimation()) {
					return;
				}
				this.CurrentNpc.LinkedCreatureStatusController.SetInPetAnimation(value);
				this.CurrentNpc.NpcLookController.ResetLookController();
			}
		}
	}

	/// <summary>
	/// Applies a new path locally before broadcasting it, so the server's job and the sent update
	/// agree. The -1 passed as the end rotation argument matches the value the selectors pass for
	/// the same slot.
	/// </summary>
	private void SendPathUpdateServer(TerrainBlock terrainBlockTarget) {
		NTS_NpcJobCombatMeleePathUpdate nts = new NTS_NpcJobCombatMeleePathUpdate {
			Type = NTS_NpcJobCombatMeleePathUpdate.TYPE.INTERACT,
			NTS_CreatureJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(this.CurrentCreature, terrainBlockTarget, -1f)
		};
		this.NTSPathUpdateAction(nts);
		MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatMeleePathUpdateServer(nts);
	}

	/// <summary>
	/// Reinitialises the path from the update and clears the reached-target markers. It then sets
	/// the job back to GO_TO_OBJECT, so the arrival logic in the update methods runs again at the
	/// new block.
	/// </summary>
	public void NTSPathUpdateAction(NTS_NpcJobCombatMeleePathUpdate nts) {
		this.ReInitPath(nts.NTS_CreatureJobNpcInit);
		this.ResetReachedTerrainPathTargets();
		this.ProgressState = CreatureJobInteract.PROGESSSTATE.GO_TO_OBJECT;
	}

	/// <summary>
	/// Client tick that mirrors the server without validity finishing; CheckClientInvalid only
	/// marks the job. Unlike the server, the client moves every type to INTERACT on arrival. A
	/// trader returns early while interacting.
	/// </summary>
	public override void UpdateJobClient() {
		base.UpdateJobClient();
		if (this.CheckClientInvalid()) {
			return;
		}

		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.GO_TO_OBJECT) {
			JobBase.STATUS_PROGRESSSTATE lastPathStatus = this.UpdateNpcJobGoingToTerrainBlock();
			if (lastPathStatus == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) {
				return;
			}

			if (lastPathStatus == JobBase.STATUS_PROGRESSSTATE.IS_READY) {
				if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
					this.BuildComponentInteraction.SetUpFromNpcTrader(this.CurrentNpc);
				} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {

				}
				this.ProgressState = CreatureJobInteract.PROGESSSTATE.INTERACT;
			}
		}

		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT) {
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
				return;
			}
			if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			} else if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
				if (this.CurrentNpc != null) {
					this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AITameManager.GetProgressValueOfAIInteractionTame(this.EventID));
				}

				this.CalculateRotation();
				this.CheckTriggerPetAnimation();
			} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
				if (this.CurrentNpc != null) {
					this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AITameManager.GetProgressValueOfAIInteractionTame(this.EventID));
				}

				this.CalculateRotation();
				this.CheckTriggerPetAnimation();
			} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
				this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(AIPrisonManager.GetProgressValueOfAIInteractionPrisoner(this.EventID));
				this.CalculateRotation();
			} else {
				this.CalculateRotation();
			}
		}

		if (this.ProgressState == CreatureJobInteract.PROGESSSTATE.FINISHED) {
			return;
		}
	}

	/// <summary>
	/// Marks the job invalid on the client when its market table is destroyed or burned, then lets
	/// the base decide. Once IsClientInvalid is set, it stays true and later checks return at once.
	/// </summary>
	protected override bool CheckClientInvalid() {
		if (this.IsClientInvalid) {
			return true;
		}
		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER || this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (BMF.IsBCDestroyed(this.BuildComponentInteraction)) {
				base.SetIsClientInvalid();
			}
			if (BMF.IsBCBurned(this.BuildComponentInteraction)) {
				base.SetIsClientInvalid();
			}
		}
		return base.CheckClientInvalid();
	}

#region IMPLEMENTED_ABSTRACT_METHODS

	/// <summary>
	/// Pre-start check before the job runs: it returns a finish reason for a destroyed or burned
	/// table, or null when the job may run.
	/// </summary>
	public override JobFinishReason CheckIfJobAlreadyValidServer() {
		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER || this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (BMF.IsBCDestroyed(this.BuildComponentInteraction)) {
				return JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
			}
			if (BMF.IsBCBurned(this.BuildComponentInteraction)) {
				return JobBase.JOB_FINISHREASON_BURNING;
			}
		}
		return null;
	}

	/// <summary>
	/// Undoes what ReInit and Load set up. The base finishes first, then the progress panel and
	/// interaction flags are cleared. Next the creature target is unlocked and its interaction
	/// stopped, the market-table slots and registrations are released, and finally the event is
	/// stopped for the job's type.
	/// </summary>
	public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob) {
		Log.Writeln("FINISH JOB " + this.CurrentCreature + " " + this.Type);

		base.FinishJob(npcJobFinishReason, nextJob);

		if (this.CurrentNpc != null) {
			this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
		}

		this.CurrentCreature.LinkedCreatureInteractController.IsOnWayToInteraction = false;
    this.CurrentCreature.LinkedCreatureInteractController.IsInteracting = false;

		Log.Writeln(this.CreatureInteract + " yep finiash");

		if (this.CreatureInteract != null) {
			this.CreatureInteract.LinkedCreatureInteractController.LockInteraction(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
			InteractionManager.TryStopNpcInteractionServer(this.CurrentCreature, this.CreatureInteract);
    }

		if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.SetUpFromNpcTrader(null);
				this.BuildComponentInteraction.SetLockedNT(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
				this.BuildComponentInteraction.TProgressLockInteractionTrader.SetLockedNT(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
			}

			// The partner's lock is released only if it still references this creature, so a lock
			// another creature has taken in the meantime is left alone.
			if (this.NpcInteract != null && this.NpcInteract.NpcInteractController.IsLocked() && this.NpcInteract.NpcInteractController.TProgressLockInteract.GetReferencedObject() == (object)this.CurrentCreature) {
				this.NpcInteract.NpcInteractController.LockInteraction(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
				this.NpcInteract = null;
			}
		} else if (this.Type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			if (this.BuildComponentInteraction != null) {
				this.BuildComponentInteraction.TProgressLockInteractionYou.SetLockedNT(this.CurrentCreature, false, this.CurrentCreature.NTIdentity.OwnerID);
			}
		}

		// Relationship, prisoner, pet and feed jobs each stop their own interaction with EventID.
		// Every other type, including TALK and both market types, removes the AI interaction event
		// instead, even when EventID is still -1.
		if (this.Type == CreatureJobInteract.TYPE.RELATIONSHIP) {
			InteractionManager.TryStopNpcInteractionReleationShipServer(this.CurrentNpc, this.NpcInteract, this.EventID);
		} else if (this.Type == CreatureJobInteract.TYPE.PRISONER) {
			InteractionManager.TryStopNpcInteractionPrisonerServer(this.CurrentNpc, this.NpcInteract, this.EventID);
		} else if (this.Type == CreatureJobInteract.TYPE.PET_ANIMAL) {
			this.TrySetAnimalPetAnimationState(false);
			InteractionManager.TryStopNpcInteractionTameServer(this.CurrentCreature, this.CreatureInteract, this.EventID);
		} else if (this.Type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
			this.TrySetAnimalPetAnimationState(false);
			InteractionManager.TryStopNpcInteractionTameServer(this.CurrentCreature, this.CreatureInteract, this.EventID);
			if (this.CurrentNpc != null) {
				this.CurrentNpc.NpcEffectController.Stop();
			}
		} else {
			AIEventManager.TryRemoveAIEventInteractionServer(this.EventID);
		}
	}
#endregion

#region static methods

	/// <summary>
	/// Server entry point for packet validation, dispatching on the packet's Type byte. INTERACT
	/// and any value outside the listed types return false. A validator may replace nts with a
	/// rebuilt packet.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		if (type == CreatureJobInteract.TYPE.TALK) {
			return CreatureJobInteract.CheckNTSValidServerDefault(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.RELATIONSHIP) {
			return CreatureJobInteract.CheckNTSValidServerRelationShip(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
			return CreatureJobInteract.CheckNTSValidServerMarketTableTrader(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.MARKETTABLE_YOU) {
			return CreatureJobInteract.CheckNTSValidServerMarketTableYou(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.PRISONER) {
			return CreatureJobInteract.CheckNTSValidServerPrisoner(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.PET_ANIMAL) {
			return CreatureJobInteract.CheckNTSValidServerPetAnimal(ref nts, ref invalid, ownerID);
		}
		if (type == CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG) {
			return CreatureJobInteract.CheckNTSValidServerFeedAnimalSupplyBag(ref nts, ref invalid, ownerID);
		}
		return false;
	}

	/// <summary>
	/// Validates the performer, the partner NPC and the path, then rebuilds the packet from the
	/// resolved objects and the converted target block. IsForced is dropped, because CreateNTS
	/// leaves it at its default.
	/// </summary>
	public static bool CheckNTSValidServerDefault(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Npc npcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		BuildComponent buildComponentInteract = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponentInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckNpcInteractValid(npcInteract, npc, nts.IsInteract, nts.IsInteractor, false, ref invalid)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
		nts = CreateNTS(npc, npcInteract, buildComponentInteract, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, subType, nts.EventID, nts.IsInteract, nts.IsInteractor, nts.IsBackToTable, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Prisoner validation checks the performer, the path and then the prisoner interaction, and
	/// keeps the packet as received without rebuilding it.
	/// </summary>
	public static bool CheckNTSValidServerPrisoner(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Npc npcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE) {
			if (!JVF.CheckInteractionPrisonerLetFreeValid(npc, npcInteract, ref invalid)) {
				return false;
			}
		} else if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
			if (!JVF.CheckInteractionPrisonerLetFreeValid(npc, npcInteract, ref invalid)) {
				return false;
			}
		} else if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
			if (!JVF.CheckInteractionPrisonerLetFreeValid(npc, npcInteract, ref invalid)) {
				return false;
			}
    }
    return true;
	}

	/// <summary>
	/// The IsForced flag chooses between CreateNTSForced and CreateNTS when rebuilding, so a forced
	/// relationship request stays forced after validation.
	/// </summary>
	public static bool CheckNTSValidServerRelationShip(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Npc npcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		BuildComponent buildComponentInteract = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponentInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckNpcInteractRelationShipValid(npcInteract, npc, nts.IsInteract, nts.IsInteractor, nts.IsForced, subType, ref invalid)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
		if (nts.IsForced) {
			nts = CreateNTSForced(npc, npcInteract, buildComponentInteract, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, subType, nts.EventID, nts.IsInteract, nts.IsInteractor, nts.IsBackToTable, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		} else {
			nts = CreateNTS(npc, npcInteract, buildComponentInteract, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, subType, nts.EventID, nts.IsInteract, nts.IsInteractor, nts.IsBackToTable, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		}
		return true;
	}

	/// <summary>
	/// The last argument is true unless the packet continues an existing trader session. A fresh
	/// walk request, with IsInteract and IsBackToTable both false, passes true; a back-to-table
	/// packet passes false. Since dispatch only sends MARKETTABLE_TRADER here, the type test never
	/// changes the result.
	/// </summary>
	private static bool CheckNTSValidServerMarketTableTrader(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Npc npcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		BuildComponent buildComponentInteract = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponentInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckBuildComponentInteractionMarketTableTraderValid(npc, buildComponentInteract, ref invalid, !(nts.IsInteract || nts.IsBackToTable) || type != CreatureJobInteract.TYPE.MARKETTABLE_TRADER)) {
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponentInteract, ref invalid)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
		nts = CreateNTS(npc, npcInteract, buildComponentInteract, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, subType, nts.EventID, nts.IsInteract, nts.IsInteractor, nts.IsBackToTable, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Same pattern for the customer, where only IsInteract marks a continuing session. The table's
	/// burn state is checked after the customer-specific table check.
	/// </summary>
	private static bool CheckNTSValidServerMarketTableYou(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Npc npcInteract = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDObjectInteract);
		BuildComponent buildComponentInteract = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponentInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckBuildComponentInteractionMarketTableYouValid(npc, buildComponentInteract, ref invalid, !nts.IsInteract || type != CreatureJobInteract.TYPE.MARKETTABLE_YOU)) {
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponentInteract, ref invalid)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) {
			return false;
		}
		nts = CreateNTS(npc, npcInteract, buildComponentInteract, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), type, subType, nts.EventID, nts.IsInteract, nts.IsInteractor, nts.IsBackToTable, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Builds a packet with no partner, event 0 and IsBackToTable set, so CreateFromNTS routes it
	/// to ReInitBackTableInteraction on the trader's current job.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoForcedBackToMarketTableTrader(Creature creature, BuildComponentInteraction buildComponent, TerrainBlock terrainBlockTarget, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.JobInfo);
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, null, buildComponent, terrainBlockTarget, type, subType, 0, false, false, true, -1f);
		return jobSelectInfo.RetValidWithMsg(string.Empty);
	}

	/// <summary>
	/// Forced packets set IsInteract, so ReInit starts the job directly in INTERACT.
	/// CreateNTSForced also makes CheckNTSValidServerRelationShip keep the forced flag.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoForcedInteraction(Creature creature, Creature creatureTarget, TerrainBlock terrainBlockTarget, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType, bool isInteractor, int eventID) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.JobInfo);
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTSForced(creature, creatureTarget, null, terrainBlockTarget, type, subType, eventID, true, isInteractor, false, -1f);
		return jobSelectInfo.RetValidWithMsg(string.Empty);
	}

	/// <summary>
	/// IsInteract is set and the type is a market-table type, so CreateFromNTS reuses the current
	/// job through ReInitTableInteraction instead of creating one.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoForcedMarketTableInteraction(Creature creature, Creature creatureTarget, BuildComponentInteraction buildComponent, TerrainBlock terrainBlockTarget, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType, bool isInteractor, int eventID) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.JobInfo);
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, creatureTarget, buildComponent, terrainBlockTarget, type, subType, eventID, true, isInteractor, false, -1f);
		return jobSelectInfo.RetValidWithMsg(string.Empty);
	}

	/// <summary>
	/// Talk selector. Cases where talking does not apply return a null result. Cases where it
	/// applies but is blocked return an invalid result whose message is the talk text plus a
	/// reason. The checks run in a fixed order, so combat is reported before being on the way,
	/// busy, locked or having no path.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfo(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.JobInfo);
		if (!(statusControllerTarget is NpcStatusController)) {
			return jobSelectInfo.RetNull();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interact_talk", new string[] {
		  statusControllerTarget.GetName()
		});
		CreatureStatusController sCTarget = Creature.TryGetStatusControllerOfCreature(creature);
		Npc npcClient = creature as Npc;
		Npc npcServer = statusControllerTarget.ReferencedObject as Npc;
		if (npcClient == null || npcServer == null) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.IsInteractionBlocked() || npcServer.IsInteractionBlocked()) {
			return jobSelectInfo.RetNull();
		}
		CreatureJobInteract interactJob = npcServer.NpcJobController.CurrentJob as CreatureJobInteract;
		// If the target is a trader at a market table, talking to it turns into a MARKETTABLE_YOU
		// selection for that table, with the from-trader message variant.
		if (interactJob != null && interactJob.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
			return CreatureJobInteract.CreateJobSelectInfoMarketTableYou(creature as Npc, interactJob.BuildComponentInteraction, true);
		}
		if (!npcServer.NpcInteractController.IsInteractionAllowed(creature.NTIdentity.OwnerID)) {
			return jobSelectInfo.RetNull();
		}
		if (npcServer.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (npcServer.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (npcServer.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(npcServer.NpcInteractController.GetLockObject()));
		}
		// The destination is a melee-range block around the target, searched from the performer's
		// own block; if none is found, the option is shown as having no path.
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(sCTarget, statusControllerTarget, sCTarget.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}

		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, npcServer, null, destinationblock, CreatureJobInteract.TYPE.TALK, CreatureJobInteract.SUB_TYPE.NULL, -1, false, false, false, -1f);
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

	/// <summary>
	/// Supply-bag feeding can arrive with either role order. If the performer is an NPC, the target
	/// must be the animal; otherwise the performer is taken as the animal and the target as the
	/// NPC. For example, an animal performer with an NPC target gives npc = target and animal =
	/// performer. The packet is not rebuilt.
	/// </summary>
	public static bool CheckNTSValidServerFeedAnimalSupplyBag(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Creature creatureInteract = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDObjectInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, creature.LinkedMoveController.TPNL, ref invalid)) {
			return false;
		}
		Npc npc = creature is Npc ? creature as Npc : creatureInteract as Npc;
		Animal animal = creature is Npc ? creatureInteract as Animal : creature as Animal;
		if (npc == null || animal == null) {
			return false;
		}
		// Both sides must still have feed units, the bag's units above zero and the animal's
		// wanted units not zero, when the server checks the packet.
		if (npc.NpcItemUseController.SupplyBagController.UnitsAnimalFeed <= 0) {
			return false;
		}
		if (animal.AnimalStatusController.StatusTameController.GetWantAnimalFeedUnits() == 0) {
			return false;
		}
		if (animal.CreatureCombatController.IsInAnyCombat()) {
			return false;
		}
		if (npc.NTIdentity.OwnerID != animal.NTIdentity.OwnerID) {
			return false;
		}
		if (AICF.AICF_IsCreatureBusy(animal)) {
			return false;
		}
		if (!JVF.CheckNpcInteractTameAnimalValid(animal, npc, nts.IsInteract, nts.IsInteractor, false, ref invalid)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Tries the animals the NPC most recently fed as owner, in list order, and returns the first
	/// result that is not invalid. The squared distance is compared with 225, so with range
	/// checking on, animals farther than 15 units are skipped.
	/// </summary>
	public static JobSelectInfo SearchNpcJobFeedAnimalSupplyBag(Npc npc, bool isWithRange = true) {
		List<Animal> animalsLastTame = npc.NpcStatusController.StatusTameController.GetAnimalsLastFeedAnimalOwner();
		foreach (Animal animal in animalsLastTame) {
			if (isWithRange) {
				float dis = Vector3.SqrMagnitude(npc.transform.position - animal.transform.position);
				if (dis > 225f) {
					continue;
				}
			}
			JobSelectInfo data = CreatureJobInteract.CreateJobSelectInfoFeedSupplyBagAnimal(npc, animal.LinkedCreatureStatusController);
			if (!data.IsInvalid()) {
				return data;
			}
		}

		return JobSelectInfo.Null();
	}

	/// <summary>
	/// Feed selector. Every refusal returns a plain JobSelectInfo.Null() without a message, unlike
	/// the pet selector, which explains why it refuses.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoFeedSupplyBagAnimal(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoFeedAnimalSupplyBag);
		if (!(statusControllerTarget is AnimalStatusController)) {
			return JobSelectInfo.Null();
		}
		Npc npcClient = creature as Npc;
		Animal animalServer = statusControllerTarget.ReferencedObject as Animal;
		if (npcClient == null || animalServer == null) {
			return JobSelectInfo.Null();
		}
		if (npcClient.NpcItemUseController.SupplyBagController.UnitsAnimalFeed <= 0) {
			return JobSelectInfo.Null();
		}
		if (animalServer.AnimalStatusController.StatusTameController.GetWantAnimalFeedUnits() == 0) {
			return JobSelectInfo.Null();
		}
		if (npcClient.IsInteractionBlocked() || animalServer.IsInteractionBlocked()) {
			return JobSelectInfo.Null();
		}
		if (animalServer.CreatureCombatController.IsInAnyCombat()) {
			return JobSelectInfo.Null();
		}
		if (npcClient.NTIdentity.OwnerID != animalServer.NTIdentity.OwnerID) {
			return JobSelectInfo.Null();
		}
		if (animalServer.AnimalInteractController.IsOnWayToInteraction) {
			return JobSelectInfo.Null();
		}
		if (AICF.AICF_IsCreatureBusy(animalServer)) {
			return JobSelectInfo.Null();
		}
		if (animalServer.AnimalInteractController.IsLocked()) {
			return JobSelectInfo.Null();
		}
		// The search starts from the NPC's current block and looks for a melee-range block next to
		// the animal; with no such block the feed option is dropped.
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(npcClient.NpcStatusController, statusControllerTarget, npcClient.NpcStatusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return JobSelectInfo.Null();
		}
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, animalServer, null, destinationblock, CreatureJobInteract.TYPE.FEED_ANIMAL_SUPPLYBAG, CreatureJobInteract.SUB_TYPE.NULL, -1, false, false, false, -1f);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// Pet validation resolves the NPC and animal roles the same way as feeding. It then checks pet
	/// validity, blocking, the tame cooldown, busy state, the JVF tame check, job search, sleep,
	/// consume jobs and combat. Any failure returns false without a message.
	/// </summary>
	public static bool CheckNTSValidServerPetAnimal(ref NTS_CreatureJobInteractInit nts, ref JVF.INVALID invalid, int ownerID) {
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		Creature creatureInteract = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDObjectInteract);
		CreatureJobInteract.TYPE type = (CreatureJobInteract.TYPE)nts.Type;
		CreatureJobInteract.SUB_TYPE subType = (CreatureJobInteract.SUB_TYPE)nts.SubType;
		if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false)) {
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, creature.LinkedMoveController.TPNL, ref invalid)) {
			return false;
		}
		Npc npc = (creature is Npc) ? (creature as Npc) : (creatureInteract as Npc);
		Animal animal = (creature is Npc) ? (creatureInteract as Animal) : (creature as Animal);
		if (npc == null || animal == null) {
			return false;
		}
		if (!AITameManager.IsPetAnimalValid(animal)) {
			return false;
		}
		if (npc.IsInteractionBlocked() || animal.IsInteractionBlocked()) {
			return false;
		}
		if (!animal.AnimalStatusController.IsNextTameInteractinValid()) {
			return false;
		}
		if (AICF.AICF_IsCreatureBusy(animal)) {
			return false;
		}
		if (!JVF.CheckNpcInteractTameAnimalValid(animal, npc, nts.IsInteract, nts.IsInteractor, false, ref invalid)) {
			return false;
		}

		if (!AICF.AICF_IsJobSearchValid(animal)) {
			return false;
		}
		if (animal.LinkedCreatureStatusController.IsSleeping()) {
			return false;
		}
		if (NpcJobManager.IsInConsumeJob(animal)) {
			return false;
		}
		if (animal.LinkedCreatureCombatController.IsInAnyCombat()) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same search as feeding, with two differences: animals whose auto-tame block timer has not
	/// finished are skipped, and the range is a squared distance of 144, which is 12 units.
	/// </summary>
	public static JobSelectInfo SearchNpcJobPetAnimal(Npc npc, bool isWithRange = true) {
		List<Animal> animalsLastTame = npc.NpcStatusController.StatusTameController.GetAnimalsLastPetAnimalOwner();
		foreach (Animal animal in animalsLastTame) {
			if (!animal.AnimalStatusController.StatusTameController.NTTimerExpireAutoTameBlockServerNotSaved.IsFinished()) {
				continue;
			}
			if (isWithRange) {
				float dis = Vector3.SqrMagnitude(npc.transform.position - animal.transform.position);
				if (dis > 144f) {
					continue;
				}
			}
			JobSelectInfo data = CreatureJobInteract.CreateJobSelectInfoPetAnimal(npc, animal.LinkedCreatureStatusController);
			if (!data.IsInvalid()) {
				return data;
			}
		}

		return JobSelectInfo.Null();
	}

	/// <summary>
	/// Pet selector. Once the owners match, each refusal carries the pet command text plus a
	/// reason. A timer refusal shows the time left until the next tame interaction.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoPetAnimal(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoPetAnimal);
		if (!(statusControllerTarget is AnimalStatusController)) {
			return JobSelectInfo.Null();
		}
		Npc npcClient = creature as Npc;
		Animal animalServer = statusControllerTarget.ReferencedObject as Animal;
		if (npcClient == null || animalServer == null) {
			return JobSelectInfo.Null();
		}
		if (!AITameManager.IsPetAnimalValid(animalServer)) {
			return JobSelectInfo.Null();
		}
		if (npcClient.IsInteractionBlocked() || animalServer.IsInteractionBlocked()) {
			return JobSelectInfo.Null();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interaction_petanimal_command", new string[] {
		  statusControllerTarget.GetName()
		});
		if (npcClient.NTIdentity.OwnerID != animalServer.NTIdentity.OwnerID) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOMAIN);
		}
		if (!animalServer.AnimalStatusController.IsNextTameInteractinValid()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(animalServer.AnimalStatusController.GetNextTameInteractionTimeLeft()));
		}
		if (animalServer.AnimalInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(animalServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (animalServer.AnimalInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(animalServer.AnimalInteractController.GetLockObject()));
		}
		if (!AICF.AICF_IsJobSearchValid(animalServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (animalServer.LinkedCreatureStatusController.IsSleeping()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (NpcJobManager.IsInConsumeJob(animalServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		// Both the combat-state flag and any-combat state refuse the pet option with the combat
		// message.
		if (animalServer.LinkedCreatureCombatController.IsInCombatState || animalServer.LinkedCreatureCombatController.IsInAnyCombat()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(npcClient.NpcStatusController, statusControllerTarget, npcClient.NpcStatusController.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}
		// A valid pet option appends the trust range AITameManager expects for this NPC and
		// animal, given as x and y.
		Vector2 valuerange = AITameManager.GetPetTrustValueRange(npcClient, animalServer);
		startInfo += JobSelectInfo.MSG_PLUS_TRUSTVALUE(valuerange.x, valuerange.y, true);
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, animalServer, null, destinationblock, CreatureJobInteract.TYPE.PET_ANIMAL, CreatureJobInteract.SUB_TYPE.NULL, -1, false, false, false, -1f);
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

	/// <summary>
	/// Builds the prisoner options in the order join, break will, let free, leaving out null
	/// results. The returned list is the shared static list.
	/// </summary>
	public static List<JobSelectInfo> CreateJobSelectInfosPrisoner(Creature creature, StatusController statusControllerTarget) {
		jobSelectInfos.Clear();
		JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(creature, statusControllerTarget, CreatureJobInteract.SUB_TYPE.PRISONER_JOIN);
		if (!jobSelectInfo.IsNull) {
			jobSelectInfos.Add(jobSelectInfo);
		}
		jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(creature, statusControllerTarget, CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL);
		if (!jobSelectInfo.IsNull) {
			jobSelectInfos.Add(jobSelectInfo);
		}
		jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoPrisoner(creature, statusControllerTarget, CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE);
		if (!jobSelectInfo.IsNull) {
			jobSelectInfos.Add(jobSelectInfo);
		}
		return jobSelectInfos;
	}

	/// <summary>
	/// Starts with the let-free info and swaps in the join or break-will info to match subType, so
	/// any other subType is treated like let free for the icon and text.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoPrisoner(Creature creature, StatusController statusControllerTarget, CreatureJobInteract.SUB_TYPE subType) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoPrisonerLetFree);
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
			jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoPrisonerJoin);
		}
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
			jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoPrisonerBreakWill);
		}
		if (!(statusControllerTarget is NpcStatusController)) {
			return jobSelectInfo.RetNull();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interaction_prisoner_letfree_command", new string[] {
		  statusControllerTarget.GetName()
		});
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
			startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interaction_prisoner_join_command", new string[] {
			  statusControllerTarget.GetName()
			});
		}
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
			startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interaction_prisoner_breakwill_command", new string[] {
			  statusControllerTarget.GetName()
			});
		}
		CreatureStatusController sCTarget = Creature.TryGetStatusControllerOfCreature(creature);
		Npc npcClient = creature as Npc;
		Npc npcServer = statusControllerTarget.ReferencedObject as Npc;
    if (npcClient == null || npcServer == null) {
      return jobSelectInfo.RetNull();
		}
		if (!npcServer.NpcPrisonerController.IsNpcImprisoned()) {
			return jobSelectInfo.RetNull();
		}
		// A prisoner whose will is broken only keeps the let-free option; join and break-will
		// return null.
		if (npcServer.NpcPrisonerController.IsWillBroken() && (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN || subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL)) {
			return jobSelectInfo.RetNull();
		}
		if (!AIPrisonManager.IsNpcCaptiveOf(npcServer, npcClient.NTIdentity.OwnerID)) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.IsInteractionBlocked() || npcServer.IsInteractionBlocked()) {
			return jobSelectInfo.RetNull();
		}
		// Break will is refused with the partner message when the prisoner is the performer's
		// partner.
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL && !JVF.CheckIsNotPartner(npcClient, npcServer, ref JVF.DEAD_INVALID)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_IS_PARTNER);
		}
		// The prisoner's interaction timer blocks join and break will but never let free.
		if (!npcServer.NpcPrisonerController.IsInteractionValid() && subType != CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE) {
			return jobSelectInfo.RetInvalidWithMsg(string.Concat(new string[] {
			  startInfo,
			  JobSelectInfo.MSG_TIMER(npcServer.NpcPrisonerController.GetTimeLeftNextInteraction())
			}));
		}
		if (npcServer.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (npcServer.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (npcServer.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(npcServer.NpcInteractController.GetLockObject()));
		}
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(sCTarget, statusControllerTarget, sCTarget.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}
		// Holds the success chance from AIPrisonManager for join or break will. It stays 0 for let
		// free, which shows no chance.
		decimal duration = new decimal(0);
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_JOIN) {
			duration = AIPrisonManager.CalculateChanceJoin(npcServer, npcClient, true);
		}
		if (subType == CreatureJobInteract.SUB_TYPE.PRISONER_BREAKWILL) {
			duration = AIPrisonManager.CalculateChanceBreakWill(npcServer, npcClient, true);
		}
		if (subType != CreatureJobInteract.SUB_TYPE.PRISONER_LETFREE) {
			startInfo += JobSelectInfo.MSG_CHANCE_PERCENT_1D(duration);

      // The persuade value, plus the partner bonus when the prisoner is the performer's partner,
      // is shown as a whole percent. For example 0.25 shows 25, and 0.125 is cut to 12 by the int
      // cast. A total of 0 adds nothing.
      float value = npcClient.NpcAttributeController.GetFullPrisonerPeruadeValue();
			if (!JVF.CheckIsNotPartner(npcClient, npcServer, ref JVF.DEAD_INVALID)) {
				value += AIPrisonManager.JOIN_INFLUENCE_PARTNER;
      }

      if (value != 0f) {
				startInfo += JobSelectInfo.MSG_PLUS_PERCENTVALUE((int) (value * 100f));
      }
    }
    jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, npcServer, null, destinationblock, CreatureJobInteract.TYPE.PRISONER, subType, -1, false, false, false, -1f);
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

  /// <summary>
  /// Partner selector. Not allowed, already partners or out of request range return null. Being in
  /// a love relationship on either side, a break-up cooldown or a command cooldown each give an
  /// invalid result with the matching message. The success chance is appended only to a valid
  /// result.
  /// </summary>
  public static JobSelectInfo CreateJobSelectInfoRelationShipPartner(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoRSPartner);
		if (!(statusControllerTarget is NpcStatusController)) {
			return jobSelectInfo.RetNull();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interact_releationship_partner", new string[] {
		  statusControllerTarget.GetName()
		});
		CreatureStatusController sCTarget = Creature.TryGetStatusControllerOfCreature(creature);
		Npc npcClient = creature as Npc;
		Npc npcServer = statusControllerTarget.ReferencedObject as Npc;
		if (npcClient == null || npcServer == null) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.IsInteractionBlocked() || npcServer.IsInteractionBlocked()) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipPartnerAllowed(npcClient, npcServer, true)) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipPartnerPlayerCommandInRequestRange(npcClient, npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_RS_PARTNER_THIS);
		}
		if (npcServer.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_RS_PARTNER_OTHER(npcServer));
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcClient)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcClient)));
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcServer)));
		}
		if (!AIRelationShipManager.IsReleationShipPartnerPlayerCommandValid(npcClient, npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetReleationShipPartnerPlayerCommandTime(npcClient, npcServer)));
		}
		if (npcServer.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (npcServer.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (npcServer.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(npcServer.NpcInteractController.GetLockObject()));
		}
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(sCTarget, statusControllerTarget, sCTarget.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}

		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, npcServer, null, destinationblock, CreatureJobInteract.TYPE.RELATIONSHIP, CreatureJobInteract.SUB_TYPE.RS_PARTNER, -1, false, false, false, -1f);
		startInfo += JobSelectInfo.MSG_CHANCE_PERCENT_1D(AIRelationShipManager.GetRelationShipPartnerChance(npcClient, npcServer));
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

	/// <summary>
	/// Marriage selector. It applies only to an existing partner who is not yet married and whose
	/// partnership allows marriage; after that it runs the same cooldown, combat, busy, lock and
	/// path refusals as the partner selector.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoRelationShipMarriage(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoRSMarriage);
		if (!(statusControllerTarget is NpcStatusController)) {
			return jobSelectInfo.RetNull();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interact_releationship_marriage", new string[] {
		  statusControllerTarget.GetName()
		});
		CreatureStatusController sCTarget = Creature.TryGetStatusControllerOfCreature(creature);
		Npc npcClient = creature as Npc;
		Npc npcServer = statusControllerTarget.ReferencedObject as Npc;
		if (npcClient == null || npcServer == null) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.IsInteractionBlocked() || npcServer.IsInteractionBlocked()) {
			return jobSelectInfo.RetNull();
		}
		if (!npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsMarried()) {
			return jobSelectInfo.RetNull();
		}
		if (!npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsMarriageAfterPartnerAllowed()) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipMarriageAllowed(npcClient, npcServer, true)) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipMarriagePlayerCommandInRequestRange(npcClient, npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcClient)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcClient)));
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcServer)));
		}
		if (!AIRelationShipManager.IsReleationShipMarriagePlayerCommandValid(npcClient, npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetReleationShipMarriagePlayerCommandTime(npcClient, npcServer)));
		}
		if (npcServer.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (npcServer.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (npcServer.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(npcServer.NpcInteractController.GetLockObject()));
		}
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(sCTarget, statusControllerTarget, sCTarget.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}

		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, npcServer, null, destinationblock, CreatureJobInteract.TYPE.RELATIONSHIP, CreatureJobInteract.SUB_TYPE.RS_MARRIAGE, -1, false, false, false, -1f);
		startInfo += JobSelectInfo.MSG_CHANCE_PERCENT_1D(AIRelationShipManager.GetRelationShipMarriageChance(npcClient, npcServer));
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

	/// <summary>
	/// Break-up selector. It requires an existing partner within request range and an allowed
	/// break-up, then runs the shared refusals and appends the break-up chance.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoRelationShipBreakUp(Creature creature, StatusController statusControllerTarget) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoRSBreakUp);
		if (!(statusControllerTarget is NpcStatusController)) {
			return jobSelectInfo.RetNull();
		}
		string startInfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interact_releationship_breakup", new string[] {
		  statusControllerTarget.GetName()
		});
		CreatureStatusController sCTarget = Creature.TryGetStatusControllerOfCreature(creature);
		Npc npcClient = creature as Npc;
		Npc npcServer = statusControllerTarget.ReferencedObject as Npc;
		if (npcClient == null || npcServer == null) {
			return jobSelectInfo.RetNull();
		}
		if (npcClient.IsInteractionBlocked() || npcServer.IsInteractionBlocked()) {
			return jobSelectInfo.RetNull();
		}
		if (!npcClient.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipBreakUpPlayerCommandInRequestRange(npcClient, npcServer)) {
			return jobSelectInfo.RetNull();
		}
		if (!AIRelationShipManager.IsReleationShipBreakUpAllowed(npcClient, npcServer, true)) {
			return jobSelectInfo.RetNull();
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcClient)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcClient)));
		}
		if (AIRelationShipManager.IsNpcInBreakUp(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetNpcInBreakUpTime(npcServer)));
		}
		if (!AIRelationShipManager.IsReleationShipBreakUpPlayerCommandValid(npcClient, npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_TIMER(AIRelationShipManager.GetReleationShipBreakUpPlayerCommandTime(npcClient, npcServer)));
		}
		if (npcServer.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (npcServer.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (AICF.AICF_IsCreatureBusy(npcServer)) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_BUSY);
		}
		if (npcServer.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_USED(npcServer.NpcInteractController.GetLockObject()));
		}
		TerrainBlock destinationblock = CombatManager.CaluclateRangeHuntingPositionMelee(sCTarget, statusControllerTarget, sCTarget.GetTerrainBlockOfStatusController(), CombatManager.HUNT_POSITION_SEARCH_MODE.ALL);
		if (destinationblock == null) {
			return jobSelectInfo.RetInvalidWithMsg(startInfo + JobSelectInfo.MSG_NOPATH);
		}

		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, npcServer, null, destinationblock, CreatureJobInteract.TYPE.RELATIONSHIP, CreatureJobInteract.SUB_TYPE.RS_BREAKUP, -1, false, false, false, -1f);
		startInfo += JobSelectInfo.MSG_CHANCE_PERCENT_1D(AIRelationShipManager.GetRelationShipBreakUpChance(npcClient, npcServer));
		return jobSelectInfo.RetValidWithMsg(startInfo);
	}

	/// <summary>
	/// Offers a trader walk only to a market table owned by the given AI player that is not locked,
	/// burning or burned. The table chooses the destination block and writes a wait time, which is
	/// passed on as CreateNTS's last argument.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoMarketTableTrader(Creature creature, BuildComponent buildComponent, int aiPlayerTargetID) {

		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoTrader);
		BuildComponentInteraction bcInteraction = buildComponent as BuildComponentInteraction;
		if (bcInteraction == null || bcInteraction.TableType != BuildComponentInteraction.TABLE_TYPE.MARKET) {
			return jobSelectInfo.RetNull();
		}

		if (bcInteraction.NTIdentity.OwnerID != aiPlayerTargetID) {
			return jobSelectInfo.RetNull();
		}

		if (buildComponent.IsLocked()) {
			return jobSelectInfo.RetNull();
		}
		if (buildComponent.BCM.BCMBurnController.IsBurning()) {
			return jobSelectInfo.RetNull();
		}
		if (buildComponent.BCM.BCMBurnController.IsBurned()) {
			return jobSelectInfo.RetNull();
		}

    float waitTime = -1f;
		TerrainBlock destinationblock = bcInteraction.GetValidTerrainBlockForNpcJobActionMarketTableTrader(Creature.TryGetMoveControllerOfCreature(creature), ref waitTime);
		// An unreachable destination drops the option silently instead of showing a no-path
		// message.
		bool reachable = TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), destinationblock);
    if (!reachable) {
			return jobSelectInfo.RetNull();
    }
    jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(creature, null, buildComponent, destinationblock, CreatureJobInteract.TYPE.MARKETTABLE_TRADER, CreatureJobInteract.SUB_TYPE.NULL, -1, false, false, false, waitTime);
		return jobSelectInfo.RetValid();
	}

	/// <summary>
	/// Customer selector. With no trader or no trader AI at the table, the invalid message says the
	/// NPC is on the way to the table when called from a trader search, and that there is no
	/// partner otherwise.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoMarketTableYou(Npc npc, BuildComponent buildComponent, bool isSearchFromTrader = false) {
		JobSelectInfo jobSelectInfo = new JobSelectInfo(CreatureJobInteract.NpcJobInfoTrader);
		BuildComponentInteraction bcInteraction = buildComponent as BuildComponentInteraction;
		
		if (bcInteraction == null || bcInteraction.TableType != BuildComponentInteraction.TABLE_TYPE.MARKET) {
			return jobSelectInfo.RetNull();
		}

		if (bcInteraction.NpcTrader == null || bcInteraction.NpcTrader.AIController == null) {
			if (isSearchFromTrader) {
				return jobSelectInfo.RetInvalidWithMsg(LanguageManager.GetEntry("colonist_job_interact_talk_invalid") + JobSelectInfo.MSG_ONWAYTO_MARKETTABLE);
        }
			return jobSelectInfo.RetInvalidWithMsg(LanguageManager.GetEntry("colonist_job_interact_talk_invalid") + JobSelectInfo.MSG_NO_INTERACTPARTNER);
    }

    string startinfo = LanguageManager.GetEntryAndReplaceValues("colonist_job_interact_talk", new string[] {
		  bcInteraction.NpcTrader.CreatureControlInfo.FirstName
		});
		if (bcInteraction.NpcTrader.CreatureCombatController.IsInCombatState) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_COMBATSTATE);
		}
		if (bcInteraction.NpcTrader.NpcInteractController.IsOnWayToInteraction) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_INTERACTING);
		}
		if (bcInteraction.NpcTrader.NpcInteractController.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_USED(bcInteraction.NpcTrader.NpcInteractController.GetLockObject()));
		}
		if (bcInteraction.TProgressLockInteractionYou.IsLocked()) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_USED(bcInteraction.TProgressLockInteractionYou.GetReferencedObject()));
		}
		if (buildComponent.BCM.BCMBurnController.IsBurning()) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_IS_BURNING);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurned()) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
		}
		// The trader's current AI target must equal the dialog interaction ID for this customer;
		// otherwise the table is reported as deactivated by the player.
		int actualplayerID_Trader = bcInteraction.NpcTrader.AIController.GetAIPlayerIDTarget();
		int playerID_ShouldBe_Trader = AIDF.GetRightDialogInteractionID(npc, bcInteraction.NpcTrader);

		if (actualplayerID_Trader != playerID_ShouldBe_Trader) {
			return jobSelectInfo.RetInvalidWithMsg(startinfo + JobSelectInfo.MSG_BC_DEAVTIVATED_BY_NT_PLAYER);
		}

		float waitTime = -1f;
		TerrainBlock destinationblock = bcInteraction.GetValidTerrainBlockForNpcJobActionMarketTableYou(Creature.TryGetMoveControllerOfCreature(npc), ref waitTime);
		bool reachable = TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(npc), destinationblock);
		if (!reachable) {
			return jobSelectInfo.RetNull();
		}
		jobSelectInfo.NTS = CreatureJobInteract.CreateNTS(npc, bcInteraction.NpcTrader, buildComponent, destinationblock, CreatureJobInteract.TYPE.MARKETTABLE_YOU, CreatureJobInteract.SUB_TYPE.NULL, -1, false, false, false, waitTime);
		return jobSelectInfo.RetValidWithMsg(startinfo);
	}

	/// <summary>
	/// Packs the job parameters into the network init packet. Type and subType are stored as bytes,
	/// and the targets as identity IDs. IsForced is not set here, so it keeps the packet's default.
	/// </summary>
	public static NTS_CreatureJobInteractInit CreateNTS(Creature creature, Creature creatureTarget, BuildComponent buildComponentInteraction, TerrainBlock terrainBlockTarget, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType, int eventID, bool isInteract, bool isInteractor, bool isBackToTable, float endRotation) {
		NTS_CreatureJobInteractInit nts = new NTS_CreatureJobInteractInit {
			NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
			Type = (byte)type,
			SubType = (byte)subType,
			NTIdentityIDObjectInteract = NTIdentityManager.GetIDOfObject(creatureTarget),
			NTIdentityIDBuildComponentInteract = NTIdentityManager.GetIDOfObject(buildComponentInteraction),
			IsInteract = isInteract,
			IsInteractor = isInteractor,
			EventID = eventID,
			IsBackToTable = isBackToTable
		};

		return nts;
	}

	/// <summary>
	/// Same as CreateNTS except that IsForced is set to true, which CheckNTSValidServerRelationShip
	/// reads to pick the rebuild method.
	/// </summary>
	public static NTS_CreatureJobInteractInit CreateNTSForced(Creature creature, Creature creatureTarget, BuildComponent buildComponentInteraction, TerrainBlock terrainBlockTarget, CreatureJobInteract.TYPE type, CreatureJobInteract.SUB_TYPE subType, int eventID, bool isInteract, bool isInteractor, bool isBackToTable, float endRotation) {
		NTS_CreatureJobInteractInit nts = new NTS_CreatureJobInteractInit {
			NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
			Type = (byte)type,
			SubType = (byte)subType,
			NTIdentityIDObjectInteract = NTIdentityManager.GetIDOfObject(creatureTarget),
			NTIdentityIDBuildComponentInteract = NTIdentityManager.GetIDOfObject(buildComponentInteraction),
			IsInteract = isInteract,
			IsInteractor = isInteractor,
			EventID = eventID,
			IsBackToTable = isBackToTable,
			IsForced = true
		};

		return nts;
	}

#endregion

	/// <summary>
	/// Saves one target ID, using NpcInteract when set and CreatureInteract otherwise. Load
	/// resolves that ID into both fields again.
	/// </summary>
	public SaveCreatureJobInteract Save() {
		return new SaveCreatureJobInteract {
			ProgressState = this.ProgressState,
			Type = this.Type,
			SubType = this.SubType,
			InteractObject = NTIdentityManager.GetIDOfObject(this.NpcInteract == null ? this.CreatureInteract : this.NpcInteract),
			SaveCombatHuntController = this.CombatHuntController.Save(),
			EventID = this.EventID,
			IsInteractor = this.IsInteractor,
			BuildComponentInteractionID = NTIdentityManager.GetIDOfObject(this.BuildComponentInteraction)
		};
	}

	/// <summary>
	/// Saved directly in SaveCreatureJobInteract, so reordering these values would change the
	/// meaning of existing saves.
	/// </summary>
	public enum PROGESSSTATE {
		GO_TO_OBJECT,
		INTERACT,
		FINISHED
	}

	/// <summary>
	/// Sent as a byte in the init packet and saved, so the order of the values must stay stable.
	/// </summary>
	public enum SUB_TYPE {
		NULL,
		RS_PARTNER,
		RS_MARRIAGE,
		RS_BREAKUP,
		PRISONER_JOIN,
    PRISONER_LETFREE,
		PRISONER_EXECUTE,
		PRISONER_BREAKWILL
	}

	/// <summary>
	/// Sent as a byte in the init packet and saved, so the order of the values must stay stable.
	/// INTERACT has no validator in CheckNTSValidServer, so packets of that type are refused.
	/// </summary>
	public enum TYPE {
		INTERACT,
		TALK,
		MARKETTABLE_TRADER,
		MARKETTABLE_YOU,
		RELATIONSHIP,
		PRISONER,
		PET_ANIMAL,
		FEED_ANIMAL_SUPPLYBAG
	}
}
