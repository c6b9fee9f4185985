using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds an Npc's job settings: main sections and the doctor and prison guard sub-sections. It
/// saves, loads and replicates them as state updates, and on the server it picks the Npc's next job
/// on each tick from its needs and those settings.
/// </summary>
public class NpcJobController : CreatureJobController
{
    /// <summary>
    /// Init resets this to BY_IS_ON. Load and NTChangeJobSelectionTypeStateUpdate overwrite it, and
    /// NTChangeJobSelectionType flips it between BY_IS_ON and BY_PRIORITY.
    /// </summary>
    public NpcJobManager.JOB_SELECTION_TYPE JobSelectionType;

    /// <summary>
    /// Entries are matched by index with the save arrays and with the state update arrays read in
    /// NTOnStateUpdateJobSections. The order built by CreateNpcJobSectionsList has to be the same
    /// wherever these lists are filled.
    /// </summary>
    public List<NpcJobManager.NpcJobSection> NpcJobSections = new List<NpcJobManager.NpcJobSection>();
    public List<NpcJobManager.NpcJobSubSection> NpcJobSubSectionsDoctor = new List<NpcJobManager.NpcJobSubSection>();
    public List<NpcJobManager.NpcJobSubSection> NpcJobSubSectionsPrisonGuard = new List<NpcJobManager.NpcJobSubSection>();

    /// <summary>
    /// Gates the search steps of the server tick and of SearchUpdateAiController: they run only
    /// when Check passes after Update. Init calls SetMax, and a failed job search calls SetMin.
    /// </summary>
    public SyncTimerCoolDown syncTimerInvalidWait = new SyncTimerCoolDown(3.0f);

    /// <summary>
    /// While this timer is not finished, IsPlayerCommandActive returns true and CheckWantJob
    /// returns early, so needs cannot replace a job during a player command window. It is written
    /// by Save and restored by Load.
    /// </summary>
    public NTTimerExpire NTTimerExpirePlayerCommand = new NTTimerExpire();
	public NTTimerExpire NTTimerExpireLayedAroundInBed = new NTTimerExpire(10000);

    public Npc Npc { get; private set; }

    /// <summary>
    /// Builds the section lists that Load and the state updates later write into by index, so this
    /// must run before Load.
    /// </summary>
    public override void Init(Creature creature)
    {
        base.Init(creature);

        JobSelectionType = NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON;
        Npc = (Npc)creature;
        NpcJobManager.CreateNpcJobSectionsList(NpcJobSections);
        NpcJobManager.CreateNpcJobSubSectionsDoctorList(NpcJobSubSectionsDoctor);
        NpcJobManager.CreateNpcJobSubSectionsPrisonGuardList(NpcJobSubSectionsPrisonGuard);

        syncTimerInvalidWait.SetMax();
    }

    /// <summary>
    /// Copies saved settings by index. The loop stops at the shorter of the saved array and the
    /// live list, so extra entries on either side are left alone.
    /// </summary>
    public void Load(SaveNpcJobController save)
    {
        JobSelectionType = save.JobSelectionType;
        // Counts the default sections inserted so far; it shifts the live index that each later
        // saved entry is written to.
        int count = 0;
        for (int i = 0; i < save.SaveNpcJobSections.Length && i < NpcJobSections.Count; i++)
        {
            // With an 11-entry save, at i = 1 live index 1 gets default values and count becomes
            // 1, so saved entry 1 goes to index 2. At i = 5 count becomes 2, so saved entry 5 goes
            // to index 7. A 12-entry save gets one insertion, at i = 6.
            if (save.SaveNpcJobSections.Length == 11 && i == 1) // old save
            {
                NpcJobSections[i + count].Priority = 1;
                NpcJobSections[i + count].IsOn = true;
                NpcJobSections[i + count].TalentLevel = 0;
                NpcJobSections[i + count].SkillRelationValue = 0;
                count++;
            }

            if (save.SaveNpcJobSections.Length == 11 && i == 5) // old save
            {
                NpcJobSections[i + count].Priority = 1;
                NpcJobSections[i + count].IsOn = true;
                NpcJobSections[i + count].TalentLevel = 0;
                NpcJobSections[i + count].SkillRelationValue = 0;
                count++;
            }

            if (save.SaveNpcJobSections.Length == 12 && i == 6) // old save
            {
                NpcJobSections[i + count].Priority = 1;
                NpcJobSections[i + count].IsOn = true;
                NpcJobSections[i + count].TalentLevel = 0;
                NpcJobSections[i + count].SkillRelationValue = 0;
                count++;
            }

            // Writes saved entry i to the shifted slot i + count, after any default slot inserted
            // just above.
            NpcJobSections[i + count].Priority = save.SaveNpcJobSections[i].Priority;
            NpcJobSections[i + count].IsOn = save.SaveNpcJobSections[i].IsOn;
            NpcJobSections[i + count].TalentLevel = save.SaveNpcJobSections[i].TalentLevel;
            NpcJobSections[i + count].SkillRelationValue = save.SaveNpcJobSections[i].SkillRelationValue;
        }

        // The panel can be null, so the job buttons are refreshed only when it exists.
        if (Npc.UITopNpcSectionMainPanelScript != null)
        {
            Npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();
        }


        // An empty saved list falls back to the manager's default doctor list. Otherwise only
        // Priority and IsOn are copied, index by index, up to the shorter length.
        if (save.SaveNpcSubJobSectionsDoctor.Count == 0)
        {
            NpcJobManager.CreateNpcJobSubSectionsDoctorList(NpcJobSubSectionsDoctor);
        }
        else
        {
            for (int i = 0; i < save.SaveNpcSubJobSectionsDoctor.Count && i < NpcJobSubSectionsDoctor.Count; i++)
            {
                NpcJobSubSectionsDoctor[i].Priority = save.SaveNpcSubJobSectionsDoctor[i].Priority;
                NpcJobSubSectionsDoctor[i].IsOn = save.SaveNpcSubJobSectionsDoctor[i].IsOn;
            }
        }

        // Same fallback and index copy as the doctor list, for the prison guard sub-sections.
        if (save.SaveNpcSubJobSectionsPrisonGuard.Count == 0)
        {
            NpcJobManager.CreateNpcJobSubSectionsPrisonGuardList(NpcJobSubSectionsPrisonGuard);
        }
        else
        {
            for (int i = 0; i < save.SaveNpcSubJobSectionsPrisonGuard.Count && i < NpcJobSubSectionsPrisonGuard.Count; i++)
            {
                NpcJobSubSectionsPrisonGuard[i].Priority = save.SaveNpcSubJobSectionsPrisonGuard[i].Priority;
                NpcJobSubSectionsPrisonGuard[i].IsOn = save.SaveNpcSubJobSectionsPrisonGuard[i].IsOn;
            }
        }

        // Restores the player command window, so a command that was running when saved still
        // blocks CheckWantJob after loading.
        NTTimerExpirePlayerCommand.Load(save.NTTimerExpirePlayerCommand);
    }

    /// <summary>
    /// Mirrors Load: the main sections go into an array sized to the live count, and the
    /// sub-sections are appended to the save's own lists. Only Priority and IsOn are kept for
    /// sub-sections.
    /// </summary>
    public SaveNpcJobController Save()
    {
        SaveNpcJobController save = new SaveNpcJobController();

        save.JobSelectionType = JobSelectionType;
        save.SaveNpcJobSections = new SaveNpcJobController.SaveNpcJobSection[NpcJobSections.Count];
        for (int i = 0; i < NpcJobSections.Count; i++)
        {
            // TalentLevel is stored as a byte, so only its low 8 bits are kept in the save.
            save.SaveNpcJobSections[i] = new SaveNpcJobController.SaveNpcJobSection()
            {
                Priority = NpcJobSections[i].Priority,
                IsOn = NpcJobSections[i].IsOn,
                TalentLevel = (byte)NpcJobSections[i].TalentLevel,
                SkillRelationValue = NpcJobSections[i].SkillRelationValue,
            };
        }

        for (int i = 0; i < NpcJobSubSectionsDoctor.Count; i++)
        {
            save.SaveNpcSubJobSectionsDoctor.Add(new SaveNpcJobController.SaveNpcSubJobSection()
            {
                Priority = NpcJobSubSectionsDoctor[i].Priority,
                IsOn = NpcJobSubSectionsDoctor[i].IsOn,
            });
        }

        for (int i = 0; i < NpcJobSubSectionsPrisonGuard.Count; i++)
        {
            save.SaveNpcSubJobSectionsPrisonGuard.Add(new SaveNpcJobController.SaveNpcSubJobSection()
            {
                Priority = NpcJobSubSectionsPrisonGuard[i].Priority,
                IsOn = NpcJobSubSectionsPrisonGuard[i].IsOn,
            });
        }

        save.NTTimerExpirePlayerCommand = NTTimerExpirePlayerCommand.Save();

        return save;
    }

    /// <summary>
    /// Forwards to the current job so it can finish its own loading. Without a current job it does
    /// nothing.
    /// </summary>
    public void LoadJobAfterStatusItemLink()
    {
        if (CurrentJob != null)
        {
            CurrentJob.LoadAfterStatusItemLink();
        }
    }

    /// <summary>
    /// Converts seconds to milliseconds and starts the window at the current game time. For
    /// example, 2.5f gives a 2500 ms window.
    /// </summary>
    public void StartPlayerCommandTimerServer(float time)
    {
        NTTimerExpirePlayerCommand.ReInit(NTTimeManager.NTTimeGame, (long)(time * 1000f));
    }

    public void StopPlayerCommandTimerServer()
    {
        // Re-initialises the timer with a zero start and a zero duration in place of the running
        // command window.
        NTTimerExpirePlayerCommand.ReInit(0, 0);
    }

    /// <summary>
    /// True while the player command timer has not finished; CheckWantJob uses the same test to
    /// skip need handling.
    /// </summary>
    public bool IsPlayerCommandActive()
    {
        return !NTTimerExpirePlayerCommand.IsFinished();
    }

    /// <summary>
    /// Only the server stops the timer, and only when NpcJobManager.IS_PLAYER_COMMAND_STOP_DISABLED
    /// is false.
    /// </summary>
    public override void StopPlayerCommandTimer()
    {
        if (NTSettings.IsServer() && !NpcJobManager.IS_PLAYER_COMMAND_STOP_DISABLED)
        {
            StopPlayerCommandTimerServer();
        }
    }

    /// <summary>
    /// Computes the opposite selection type: BY_IS_ON becomes BY_PRIORITY, and any other value
    /// becomes BY_IS_ON. It applies it at once to every Npc of the same owner, then queues the same
    /// update keyed by owner id so other peers apply it too.
    /// </summary>
    public void NTChangeJobSelectionType()
    {
        NTS_StateUpdateNpcJobSectionType nts =
            new NTS_StateUpdateNpcJobSectionType() { Value = JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON ? (byte)NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY : (byte)NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON };

        NTChangeJobSelectionTypeStateUpdate(nts, Npc.NTIdentity.OwnerID);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSectionType.AddStateUpdate(Npc.NTIdentity.OwnerID, nts);
    }

    /// <summary>
    /// Writes the value into every Npc whose owner id matches, so the selection type is kept per
    /// owner rather than per Npc. It also refreshes each Npc's job buttons when a panel exists.
    /// </summary>
    public static void NTChangeJobSelectionTypeStateUpdate(NTS_StateUpdateNpcJobSectionType nts, int ownerID)
    {
        foreach (Npc npc in NpcManager.Npcs)
        {
            if (npc.NTIdentity.OwnerID == ownerID)
            {
                npc.NpcJobController.JobSelectionType = (NpcJobManager.JOB_SELECTION_TYPE)nts.Value;

                if (npc.UITopNpcSectionMainPanelScript != null)
                {
                    npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();
                }
            }
        }
    }

    /// <summary>
    /// Flips IsOn and ties Priority to it: on gives 1, off gives 0. Dead Npcs are ignored. A
    /// snapshot of all section lists is queued keyed by the Npc's own id, not the owner id.
    /// </summary>
    public void NTChangeJobSectionIsOnIndex(int index)
    {
        if (Npc.NpcStatusController.IsDead())
        {
            return;
        }

        NpcJobSections[index].IsOn = !NpcJobSections[index].IsOn;
        NpcJobSections[index].Priority = NpcJobSections[index].IsOn ? (byte)1 : (byte)0;
        Npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();

        NTS_StateUpdateNpcJobSections nts =
                 NTS_StateUpdateNpcJobSections.ConvertFrom(this);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.
            AddStateUpdate(Npc.NTIdentity.ID, nts);
    }
    /// <summary>
    /// Adds value to Priority. Lowering at 0 and raising at 6 are refused, so steps of ±1 keep
    /// Priority within 0 to 6. IsOn follows Priority &gt; 0: priority 1 with value -1 gives 0 and
    /// IsOn false, and priority 6 with +1 is ignored.
    /// </summary>
    public void NTChangeJobSectionPriorityAtIndex(int index, int value)
    {
        if (Npc.NpcStatusController.IsDead())
        {
            return;
        }

        if (NpcJobSections[index].Priority == 0 && value < 0)
        {
            return;
        }

        if (NpcJobSections[index].Priority == 6 && value > 0)
        {
            return;
        }

        NpcJobSections[index].Priority = (byte)((int)NpcJobSections[index].Priority + value);
        NpcJobSections[index].IsOn = NpcJobSections[index].Priority == 0 ? false : true;
        Npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();

        NTS_StateUpdateNpcJobSections nts =
                 NTS_StateUpdateNpcJobSections.ConvertFrom(this);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.
            AddStateUpdate(Npc.NTIdentity.ID, nts);
    }

    /// <summary>
    /// Same bounds and IsOn rule as the main sections, without a button refresh. After queuing the
    /// snapshot, it asks AIMedicalManager to rebuild its components for the owner so the new doctor
    /// priorities take effect.
    /// </summary>
    public void NTChangeJobSubSectionDoctorPriorityAtIndex(int index, int value)
    {
        if (Npc.NpcStatusController.IsDead())
        {
            return;
        }

        if (NpcJobSubSectionsDoctor[index].Priority == 0 && value < 0)
        {
            return;
        }

        if (NpcJobSubSectionsDoctor[index].Priority == 6 && value > 0)
        {
            return;
        }

        NpcJobSubSectionsDoctor[index].Priority =
            (byte)((int)NpcJobSubSectionsDoctor[index].Priority + value);
        NpcJobSubSectionsDoctor[index].IsOn = NpcJobSubSectionsDoctor[index].Priority == 0 ? false : true;

        NTS_StateUpdateNpcJobSections nts =
                 NTS_StateUpdateNpcJobSections.ConvertFrom(this);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.
            AddStateUpdate(Npc.NTIdentity.ID, nts);

        AIMedicalManager.TryReInitBuildComponents(Npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Prison guard counterpart of the doctor method; it rebuilds AIPrisonManager components for
    /// the owner after queuing the snapshot.
    /// </summary>
    public void NTChangeJobSubSectionPrisonGuardPriorityAtIndex(int index, int value)
    {
        if (Npc.NpcStatusController.IsDead())
        {
            return;
        }

        if (NpcJobSubSectionsPrisonGuard[index].Priority == 0 && value < 0)
        {
            return;
        }

        if (NpcJobSubSectionsPrisonGuard[index].Priority == 6 && value > 0)
        {
            return;
        }

        NpcJobSubSectionsPrisonGuard[index].Priority =
            (byte)((int)NpcJobSubSectionsPrisonGuard[index].Priority + value);
        NpcJobSubSectionsPrisonGuard[index].IsOn = NpcJobSubSectionsPrisonGuard[index].Priority == 0 ? false : true;

        NTS_StateUpdateNpcJobSections nts =
                 NTS_StateUpdateNpcJobSections.ConvertFrom(this);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcJobSections.
            AddStateUpdate(Npc.NTIdentity.ID, nts);

        AIPrisonManager.TryReInitBuildComponents(Npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Receiving side of the section snapshot. Every list is overwritten by index, so each array in
    /// nts must be at least as long as its list. Both managers are rebuilt because either
    /// sub-section list may have changed.
    /// </summary>
    public void NTOnStateUpdateJobSections(NTS_StateUpdateNpcJobSections nts)
    {
        for (int i = 0; i < NpcJobSections.Count; i++)
        {
            NpcJobSections[i].Priority = nts.Priorities[i];
            NpcJobSections[i].IsOn = nts.IsOn[i];
        }

        for (int i = 0; i < NpcJobSubSectionsDoctor.Count; i++)
        {
            NpcJobSubSectionsDoctor[i].Priority = nts.PrioritiesSubDoctor[i];
            NpcJobSubSectionsDoctor[i].IsOn = nts.IsOnSubDoctor[i];
        }

        for (int i = 0; i < NpcJobSubSectionsPrisonGuard.Count; i++)
        {
            NpcJobSubSectionsPrisonGuard[i].Priority = nts.PrioritiesSubPrisonGuard[i];
            NpcJobSubSectionsPrisonGuard[i].IsOn = nts.IsOnSubPrisonGuard[i];
        }

        AIMedicalManager.TryReInitBuildComponents(Npc.NTIdentity.OwnerID);
        AIPrisonManager.TryReInitBuildComponents(Npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Matches the exact runtime type only, so a job whose class derives from T returns null. It
    /// returns the job itself rather than a bool.
    /// </summary>
    public JobBase HasJobOfType<T>()
    {
        if (CurrentJob == null)
        {
            return null;
        }

        if (CurrentJob.GetType() == typeof(T))
        {
            return CurrentJob;
        }

        return null;
    }

    public override bool IsWFSV()
    {
        return base.IsWFSV();
    }

    public override void Unlock_ISWFSV()
    {
        base.Unlock_ISWFSV();
    }

    public override void Lock_ISWFSV(object nts)
    {
        base.Lock_ISWFSV(nts);
    }

    private void LockNTS(bool isLock)
    {
        if (NTS_WFSV == null)
        {
            return;
        }
    }

    /// <summary>
    /// Client tick: only the current job's client update runs here. All job searching is on the
    /// server.
    /// </summary>
    public void UpdateNpcJobControllerClient()
    {
        if (CurrentJob != null)
        {
            CurrentJob.UpdateJobClient();
        }
    }
    /// <summary>
    /// Server tick. It returns early while the scene is unloaded or the Npc is blocked, dead,
    /// immobilized, destroyed or burning. Otherwise it runs the current job, then decides whether
    /// to search for another.
    /// </summary>
    public void UpdateNpcJobControllerServer()
    {
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        if (Npc.NpcStatusController.IsBlockedAll())
        {
            return;
        }

        if (Npc.NpcStatusController.IsDead() ||
            Npc.NpcStatusController.IsImmobilized() ||
            Npc.NpcStatusController.IsDestroyedd() ||
            Npc.NpcStatusController.IsBurning())
        {
            return;
        }

        // The job update runs between the two identical status checks; the second check stops the
        // search steps when the Npc can no longer act after its job ran.
        if (CurrentJob != null)
        {
            CurrentJob.UpdateJobServer();
        }

        if (Npc.NpcStatusController.IsDead() ||
            Npc.NpcStatusController.IsImmobilized() ||
            Npc.NpcStatusController.IsDestroyedd() ||
            Npc.NpcStatusController.IsBurning())
        {
            return;
        }

        // Without a job, an AI controller takes over the search, and the breakdown controller wins
        // over the normal one. Both branches return, so the steps below run for an idle Npc only
        // when it has no controller. An Npc that already has a job still reaches CheckWantJob.
        if (CurrentJob == null)
        {
            if (Npc.AIControllerMentalBreakDown != null)
            {
                SearchUpdateAiController(Npc.AIControllerMentalBreakDown);

                return;
            }
            if (Npc.AIController != null)
            {
                SearchUpdateAiController(Npc.AIController);

                return;
            }
        }

        // Cooldown gate: the three search steps run only when Check passes.
        syncTimerInvalidWait.Update(true);
        if (!syncTimerInvalidWait.Check())
        {
            return;
        }

        // Order matters. The schedule search can give an idle Npc a need job first, CheckWantJob
        // can then replace the current job for a need, and SearchUpdate fills whatever is still
        // empty.
        SearchUpdateBeforeSchedule();

        CheckWantJob();

        SearchUpdate();
    }

    /// <summary>
    /// Used for controller-driven Npcs, with the same cooldown gate. If the controller leaves the
    /// Npc without a job and it is not destroyed, the search logs a warning and calls SetMin. On a
    /// server-initialised Npc it then moves the current block to a navigable neighbour.
    /// </summary>
    public void SearchUpdateAiController(AIControllerBase aiControllerBase)
    {
        syncTimerInvalidWait.Update(true);
        if (!syncTimerInvalidWait.Check())
        {
            return;
        }

        aiControllerBase.SeachNewJobForServer(Npc);

        if (CurrentJob == null && !Npc.NpcStatusController.IsDestroyed)
        {
            Log.Writeln(Log.WARN, "Npc cannot create any path! : " + Npc.CreatureControlInfo.FirstName);
            syncTimerInvalidWait.SetMin();

            if (!Npc.IsNTInitServer())
            {
                return;
            }

            SetNoPathTerrainBlock();
        }
    }

    /// <summary>
    /// Runs only for an idle Npc out of combat. A food or sleep want counts here only while its
    /// value is not below the threshold passed to IsValueLower; a rest or entertainment want always
    /// counts.
    /// </summary>
    private void SearchUpdateBeforeSchedule()
    {
        if (CurrentJob != null || Npc.CreatureCombatController.IsInCombatState)
        {
            return;
        }

        bool wantFood = Npc.NpcStatusController.StatusWantController.IsWantFood();
        bool wantSleep = Npc.NpcStatusController.StatusWantController.IsWantSleep();
        bool wantRest = Npc.NpcStatusController.StatusWantController.IsWantRest();
        bool wantEntertainment = Npc.NpcStatusController.StatusWantController.IsWantEntertainment();

        if ((wantFood && !Npc.NpcStatusController.StatusFoodController.IsValueLower(Npc.NpcStatusController.StatusFoodController.UnderFoodValue)) ||
           (wantSleep && !Npc.NpcStatusController.StatusSleepController.IsValueLower(Npc.NpcStatusController.StatusSleepController.SleepForceWant)) ||
           wantRest ||
           wantEntertainment)
        {
            // Re-equipping a lost weapon, with a limit of 12, takes precedence over the schedule
            // search and ends this step when it succeeds.
            bool okEquipWeaponRangedMelee =
                AICF.AICF_TryEquipLostWeaponPlayer(Npc, 12);
            
            if (okEquipWeaponRangedMelee)
            {
                return;
            }

            MainManager.NpcJobManager.SearchNpcJobBeforeSchedule(Npc);
        }
    }
    /// <summary>
    /// A cascade in which each step runs only if the earlier ones left CurrentJob null. Most steps
    /// are also skipped in combat. The order is recommendation, weapon re-equip with no practical
    /// limit, the general job search, the pet animal search, then free time outside.
    /// </summary>
    private void SearchUpdate()
    {
        if (CurrentJob == null)
        {
            CreartureJobRecommendationController.TryExecute();
        }

        if (CurrentJob == null && !Npc.CreatureCombatController.IsInCombatState)
        {
            AICF.AICF_TryEquipLostWeaponPlayer(Npc, float.MaxValue);
        }

        if (CurrentJob == null && !Npc.CreatureCombatController.IsInCombatState)
        {
            MainManager.NpcJobManager.SearchNpcJobServer(Npc, false);
        }

        if (CurrentJob == null && !Npc.CreatureCombatController.IsInCombatState)
        {
            MainManager.NpcJobManager.SearchNpcJobPetAnimalOutside(Npc);
        }

        if (CurrentJob == null && !Npc.CreatureCombatController.IsInCombatState)
        {
             MainManager.NpcJobManager.SearchNpcJobFreeTimeOutSide(Npc);
        }

        // Last resort: in combat, a forced go-to-block job with -1 is sent. Otherwise a do-nothing
        // wait job within Creature.MAX_ADDITIONAL_VOLUME_DIF is sent, but only if the select info
        // is valid.
        if (CurrentJob == null)
        {
            if (Npc.CreatureCombatController.IsInCombatState)
            {
                JobSelectInfo jsInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForced(Npc, -1);
                MainManager.NetworkMainManager.NetworkNpcJobManager.
                    SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsInfo.NTS, false);
            }
            else
            {
                JobSelectInfo jsInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(
                    Npc, 0,
                    CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING,
                    Creature.MAX_ADDITIONAL_VOLUME_DIF, null);

                if (!jsInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.
                        SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsInfo.NTS, false);
                }
            }
        }

        // If the Npc is still without a job, the same handling as SearchUpdateAiController
        // applies: a warning, SetMin, and for a server-initialised Npc a move to a navigable
        // neighbouring block.
        if (CurrentJob == null)
        {
            Log.Writeln(Log.WARN, "Npc cannot create any path! : " + Npc.CreatureControlInfo.FirstName);
            syncTimerInvalidWait.SetMin();

            if (!Npc.IsNTInitServer())
            {
                return;
            }

            SetNoPathTerrainBlock();
        }
    }

    /// <summary>
    /// Scans the blocks within a cubic volume of 3 around the current block, in the order TF
    /// returns them. The first block with a TerrainNavLevel becomes current; if none has one, the
    /// position stays unchanged.
    /// </summary>
    private void SetNoPathTerrainBlock()
    {
        List<TerrainBlock> tsNeighbours = TF.GetTerrainBlocksInCubicVolume(Npc.NpcMoveController.GetCurrentTerrainBlock(), 3);
        foreach (TerrainBlock tbn in tsNeighbours)
        {
            if (tbn.TerrainNavLevel != null)
            {
                Npc.NpcMoveController.SetTerrainBlockCurrent(tbn);
                break;
            }
        }
    }

    /// <summary>
    /// True when the Npc is carrying a priority item, or its current job is a zone transport whose
    /// collector holds a priority item; CheckWantJob then leaves that job running.
    /// </summary>
    private bool IsInPriorityTransportJob(Npc npc)
    {
        if (Npc.NpcItemUseController.IsTransportPriorityItem())
        {
            return true;
        }
        else if (Npc.NpcJobController.CurrentJob is NpcJobTransportItemToZone &&
                ((NpcJobTransportItemToZone)Npc.NpcJobController.CurrentJob).ItemContainerCollector.IsPriorityItem())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lets needs interrupt or replace the current job. It skips combat, melee, hunting and
    /// breakdown; medicate, prisoner, interact and equip jobs; priority transport; and an active
    /// player command window. Food is handled first and returns; then sleep, rest and
    /// entertainment.
    /// </summary>
    private void CheckWantJob()
    {
        if (Npc.CreatureCombatController.IsInCombatState ||
            Npc.CreatureCombatController.IsInMeleeCombat ||
            Npc.NpcStatusController.IsInBreakDown() ||
            Npc.CreatureCombatController.IsInHuntingDirectState)
        {
            return;
        }

        if (NpcJobManager.IsInJobMedicate(Npc) || NpcJobManager.IsInJobPrisoner(Npc) ||
            NpcJobManager.IsInInteractJob(Npc) || CurrentJob is NpcJobEquip)
        {
            return;
        }

        if (IsInPriorityTransportJob(Npc))
        {
            return;
        }

        if (!NTTimerExpirePlayerCommand.IsFinished())
        {
            return;
        }

        CreatureJobConsume creatureJobConsume = Npc.NpcJobController.CurrentJob as CreatureJobConsume;
        // Only the two eating types count as eating; other consume types leave isEating false.
        bool isEating = creatureJobConsume == null ? false : (creatureJobConsume.Type == CreatureJobConsume.TYPE.EAT_STANDING || creatureJobConsume.Type == CreatureJobConsume.TYPE.EAT_TABLE);
        bool wantFood = Npc.NpcStatusController.StatusWantController.IsWantFood();
        // Food comes before every other need. When no food job is found, the want is marked as not
        // found. Either way the method returns, so sleep and rest wait until the next pass.
        if (!isEating && wantFood)
        {
            JobSelectInfo consumeFoodJson = CreatureJobConsume.SearchNpcJobServer(Npc);
            if (!consumeFoodJson.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.
                    SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)consumeFoodJson.NTS, false);
            }
            else
            {
                Log.Writeln(Log.WARN, "Npc cannot find food | " + Npc.CreatureControlInfo.FirstName);
                Npc.NpcStatusController.StatusWantController.SetFoodNotFound();
            }

            return;
        }

        // Any eating job blocks the remaining needs for this pass.
        if (isEating)
        {
            return;
        }

        // The sleep and rest state can come from a stay job or an off-state job; with neither,
        // both flags stay false.
        CreatureJobStay creatureJobStay = Npc.NpcJobController.CurrentJob as CreatureJobStay;
        CreatureJobOffState creatureJobOffState = Npc.NpcJobController.CurrentJob as CreatureJobOffState;
        bool isSleeping = false;
        bool isResting = false;
        if (creatureJobStay != null)
        {
            isSleeping = creatureJobStay.IsSleep();
            isResting = creatureJobStay.IsRest();
        }
        else if (creatureJobOffState != null)
        {
            isSleeping = creatureJobOffState.IsSleep();
            isResting = creatureJobOffState.IsRest();
        }

        bool wantSleep = Npc.NpcStatusController.StatusWantController.IsWantSleep();
        bool wantRest = Npc.NpcStatusController.StatusWantController.IsWantRest();
        // On waking: an Npc in bed that still wants rest switches to an instant bed rest. If it
        // wants no rest, it wanders off with a do-nothing wait job limited to 10.
        if (isSleeping && !wantSleep)
        {
            if (CreatureJobOffState.IsInBed(Npc) && wantRest)
            {
                CreatureJobOffState.SendCreateJobInstantServer(Npc, CreatureJobOffState.TYPE.BED_REST);
            }
            else if (!wantRest)
            {
                JobSelectInfo jsInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(
                    Npc, 0,
                    CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING,
                    10, null);

                if (!jsInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.
                        SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsInfo.NTS, false);
                }
            }
        }

        // An Npc already in bed sleeps in place; otherwise a sleep stay job is searched for and
        // sent only if it is valid.
        if (!isSleeping && wantSleep)
        {
            if (CreatureJobOffState.IsInBed(Npc))
            {
                CreatureJobOffState.SendCreateJobInstantServer(Npc, CreatureJobOffState.TYPE.BED_SLEEP);
            }
            else
            {
                JobSelectInfo sleepJsInfo = CreatureJobStay.SearchJobSleepNpc(Npc);
                if (!sleepJsInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.
                        SendCreatureJobStayInit((NTS_CreatureJobStayInit)sleepJsInfo.NTS);
                }
            }
        }

        // An Npc that rests without wanting rest is sent off with the same do-nothing wait job as
        // on waking.
        if (isResting && !wantRest)
        {
            JobSelectInfo jsInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(
                Npc, 0,
                CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING,
                10, null);

            if (!jsInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.
                    SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsInfo.NTS, false);
            }
        }

        // A weapon re-equip or a required doctor job comes before resting. In both cases the rest
        // timer is reset and the method returns. A failed rest search also resets the timer.
        if (!isSleeping && !isResting && wantRest)
        {
            bool okEquipWeaponRangedMelee =
                AICF.AICF_TryEquipLostWeaponPlayer(Npc, 12);
            
            if (okEquipWeaponRangedMelee)
            {
                Npc.NpcStatusController.StatusWantController.ResetRestTimer();
                return;
            }
            else if (NpcJobManager.CheckRestMustCreateDoctorJob(Npc))
            {
                Npc.NpcStatusController.StatusWantController.ResetRestTimer();
                return;
            }

            JobSelectInfo restJsInfo = CreatureJobStay.SearchJobRestNpc(Npc);
            if (!restJsInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.
                    SendCreatureJobStayInit((NTS_CreatureJobStayInit)restJsInfo.NTS);
            }
            else
            {
                Log.Writeln(Log.WARN, "Npc cannot find rest job | " + Npc.CreatureControlInfo.FirstName);
                Npc.NpcStatusController.StatusWantController.ResetRestTimer();
            }
        }

        NpcJobBuildComponentAction npcJobBuildComponentAction = Npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;
        bool isEntertainment = npcJobBuildComponentAction == null ? false : npcJobBuildComponentAction.Type == NpcJobBuildComponentAction.TYPE.ENTERTAINMENT;
        bool wantEntertaiment = Npc.NpcStatusController.StatusWantController.IsWantEntertainment();
        // The entertainment want is marked not found before anything else. A group AI Npc that is
        // not already entertained and wants neither food nor sleep may then start a free time job.
        if (wantEntertaiment)
        {
            Npc.NpcStatusController.StatusWantController.SetEntertainmentNotFound();

            if (!isEntertainment && !wantFood && !wantSleep && Npc.AIController is AIControllerNpcGroup)
            {
                AIControllerNpcGroup aicNpcGroup = Npc.AIController as AIControllerNpcGroup;
                bool okFreeTimeJob = aicNpcGroup.CheckFreeTimeJob(Npc);

                if (okFreeTimeJob)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Null when there is no current job; otherwise the job's own server validity check decides.
    /// </summary>
    public JobFinishReason CheckJobAlreadyValid()
    {
        if (CurrentJob == null)
        {
            return null;
        }

        return CurrentJob.CheckIfJobAlreadyValidServer();
    }

    /// <summary>
    /// Checks validity only when the current job's exact type equals type. Null is returned both
    /// for no job and for a type mismatch.
    /// </summary>
    public JobFinishReason CheckJobAlreadyValid(Type type)
    {
        if (CurrentJob == null)
        {
            return null;
        }


        if (CurrentJob.GetType() == type)
        {
            return CurrentJob.CheckIfJobAlreadyValidServer();
        }

        return null;
    }
}
