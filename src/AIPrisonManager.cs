/*
 * Runs the prison side of AI players: it keeps one AIPlayerPrisonInfo per owner ID, rolls timed
 * escape checks for each listed prisoner, resolves timed prisoner interactions and cell fights,
 * and computes join, break-will and daily morale figures from morale, time held, charisma, traits
 * and the cell. Most state changes follow one pattern: a *Server method builds an NTS_ packet,
 * applies it locally through the same private handler a client uses, then sends it, so host and
 * clients run the same steps. Counters, dictionaries and scratch lists are static and shared, so
 * the reset, Load and Save calls must run in order around a game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class AIPrisonManager
{
    /// <summary>
    /// Range (30 to 45 in the static constructor) passed to TRandom.Range and multiplied by 1000 to
    /// restart a prisoner's weapon-found timer.
    /// </summary>
    public static readonly Vector2 TIME_CHECK_WEAPONFOUND;
    /// <summary>
    /// Range (4320 to 7200) for the break-out check timer, scaled by 1000 the same way as the
    /// weapon-found range.
    /// </summary>
    public static readonly Vector2 TIME_CHECK_BREAKOUT;
    /// <summary>
    /// Range (15 to 20) for the run-away check timer, scaled by 1000.
    /// </summary>
    public static readonly Vector2 TIME_CHECK_RUNAWAY;
    /// <summary>
    /// Range (1296 to 1728) for the delay after a join or break-will attempt, scaled by 1000 and
    /// carried to the prisoner in the result packet.
    /// </summary>
    public static readonly Vector2 TIME_NEXT_INTERACTION;
    /// <summary>
    /// Base break-out probability, 0.025, before CalculateBreakOutProbability adjusts it for morale
    /// and traits.
    /// </summary>
    private static readonly float BOP_START;
    /// <summary>
    /// Added in full at morale 0 and scaled down linearly to nothing at morale 50.
    /// </summary>
    private static readonly float BOP_MOD_MORALE_NEGATIV;
    /// <summary>
    /// Subtracted in full at morale 100 and scaled from nothing at morale 50.
    /// </summary>
    private static readonly float BOP_MOD_MORALE_POSITIVE;
    /// <summary>
    /// Floor for the break-out probability, so even a content prisoner keeps a 0.005 chance on each
    /// check.
    /// </summary>
    private static readonly float BOP_CLAMP_MIN;
    /// <summary>
    /// Three anchor chances for morale 0, 50 and 100 that GetMoraleOnState interpolates between;
    /// the join set rises with morale (0.0005, 0.025, 0.35).
    /// </summary>
    public static readonly float[] MORALE_JOIN_STATE;
    /// <summary>
    /// The same anchors in reverse order, so breaking a will is most likely at low morale and least
    /// likely at high morale.
    /// </summary>
    public static readonly float[] MORALE_BREAKWILL_STATE;
    /// <summary>
    /// Per-day gain, divided by 100 in GetDaysImprisonedChance: 0.5 gives 0.005 of chance per day
    /// held.
    /// </summary>
    public static readonly float MORAL_DAYS_IMPRISONED_FACTOR;
    /// <summary>
    /// Cap on the time-held bonus, 0.2, which the 0.005-per-day rate reaches after 40 days.
    /// </summary>
    public static readonly float MORAL_DAYS_IMPRISONED_MAX;
    /// <summary>
    /// Added to join and break-will chances when the cell is not fully closed; -0.095 in the static
    /// constructor.
    /// </summary>
    private static readonly float CLOSEDROOM_CHANCE_INFLUENCE;
    /// <summary>
    /// Change per cellmate to the join and break-will chances, -0.035 each.
    /// </summary>
    private static readonly float INMATES_CHANCE_INFLUENCE;
    /// <summary>
    /// Chance change per charisma level, 0.001; GetCharismChanceInfluence negates it, so the
    /// prisoner's own charisma lowers its chances and the asker's (negated again) raises them.
    /// </summary>
    private static readonly float CHARISM_CHANCE_INFLUENCE;
    /// <summary>
    /// Length of the window, scaled by 1000, after a capture during which a recaptured npc keeps
    /// its previous morale instead of getting a fresh value.
    /// </summary>
    private static readonly float MORALE_RESET_TIME;
    /// <summary>
    /// Multiplier for the food controller's LastChangeStateSM in GetMoralePerDayFactorHunger.
    /// </summary>
    private static readonly float STARVING_MODIFIER;
    /// <summary>
    /// Per-modifier nutrition amounts summed by GetMoralePerDayFactorNutrition, selected by the
    /// item ID of each status modifier.
    /// </summary>
    private static readonly float NUTRITION_MODIFIER_HUMANMEAT_NEGATIVE;
    private static readonly float NUTRITION_MODIFIER_HUMANMEAT_POSITIVE;
    private static readonly float NUTRITION_MODIFIER_DEFAULT_NEGATIVE;
    private static readonly float NUTRITION_MODIFIER_DEFAULT_POSITIVE;
    /// <summary>
    /// The MIN/MAX/VALUE triples for beauty, size and entertainment describe two bands: values at
    /// or above the UP minimum scale toward the UP value, values below the DOWN minimum scale
    /// toward the DOWN value, and values between the two minimums add nothing.
    /// </summary>
    private static readonly float MIN_MPD_ROOMBEAUTY_UP_LIMIT;
    private static readonly float MAX_MPD_ROOMBEAUTY_UP_LIMIT;
    private static readonly float MPD_ROOMBEAUTY_UP_VALUE;
    private static readonly float MIN_MPD_ROOMBEAUTY_DOWN_LIMIT;
    private static readonly float MAX_MPD_ROOMBEAUTY_DOWN_LIMIT;
    private static readonly float MPD_ROOMBEAUTY_DOWN_VALUE;
    private static readonly float MIN_MPD_ROOMSIZE_UP_LIMIT;
    private static readonly float MAX_MPD_ROOMSIZE_UP_LIMIT;
    private static readonly float MPD_ROOMSIZE_UP_VALUE;
    private static readonly float MIN_MPD_ROOMSIZEY_DOWN_LIMIT;
    private static readonly float MAX_MPD_ROOMSIZE_DOWN_LIMIT;
    private static readonly float MPD_ROOMSIZE_DOWN_VALUE;
    private static readonly float MIN_MPD_ROOMENTERTAINMENT_UP_LIMIT;
    private static readonly float MAX_MPD_ROOMENTERTAINMENT_UP_LIMIT;
    private static readonly float MPD_ROOMENTERTAINMENT_UP_VALUE;
    private static readonly float MIN_MPD_ROOMENTERTAINMENT_DOWN_LIMIT;
    private static readonly float MAX_MPD_ROOMENTERTAINMENT_DOWN_LIMIT;
    private static readonly float MPD_ROOMENTERTAINMENT_DOWN_VALUE;
    /// <summary>
    /// Demoralization has only a lowering band: any value strictly above the minimum of 0 counts.
    /// </summary>
    private static readonly float MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT;
    private static readonly float MAX_MPD_ROOMDEMORALIZATION_DOWN_LIMIT;
    private static readonly float MPD_ROOMDEMORALIZATION_DOWN_VALUE;
    /// <summary>
    /// Mood value set on an npc that joins its captor.
    /// </summary>
    private static readonly float MOOD_WHEN_JOIN;
    /// <summary>
    /// Prison bookkeeping per AI player, keyed by AIPlayer.OwnerID; most lookups below return early
    /// or return a neutral value when a key is missing.
    /// </summary>
    public static Dictionary<int, AIPlayerPrisonInfo> AIPlayerPrisonInfos;
    /// <summary>
    /// Scratch lists reused on every server update so the checks do not allocate per tick; each is
    /// cleared at the start of its check.
    /// </summary>
    private static List<Npc> npcsWeaponFound;
    private static List<Npc> npcsBreakOut;
    private static List<Npc> npcsRunAway;
    /// <summary>
    /// Bonus to the join chance when the prisoner is in a love relationship with the asker (0.05).
    /// </summary>
    public static float JOIN_INFLUENCE_PARTNER;
    /// <summary>
    /// Shared result list of GetAllPrisonersInRoom; the next call clears it, so a caller must
    /// finish with the returned list before calling again.
    /// </summary>
    private static List<Npc> npcsInRoom;
    /// <summary>
    /// Item ID of the weapon given to breaking-out and fighting prisoners (9950).
    /// </summary>
    private static int ITEM_ID_SHARPENED_TOOTHBRUH;
    /// <summary>
    /// Next fight-event ID; it starts at 1024, is handed out and then incremented, and is saved and
    /// restored so IDs stay unique across loads.
    /// </summary>
    private static int AIEVENT_PRISON_ID;
    /// <summary>
    /// Live fight events keyed by prison event ID, kept on both server and clients because both run
    /// NT_AIPrisonEvent.
    /// </summary>
    private static Dictionary<int, AIPrisonerEvent> AIPrisonerEvents;
    private static List<AIPrisonerEvent> aiPrisonersEventsToDelete;
    /// <summary>
    /// Next interaction ID, handed out and saved like AIEVENT_PRISON_ID.
    /// </summary>
    private static int AIINTERACTION_PRISONER_ID;
    /// <summary>
    /// Pending timed interactions (let free, join, break will) keyed by ID;
    /// UpdateAIInteractionsPrisonersServer resolves them.
    /// </summary>
    public static Dictionary<int, AIInteractionPrisoner> AIInteractionPrisoners;
    /// <summary>
    /// Scratch list of interactions whose timers ran out, filled and then worked through in
    /// UpdateAIInteractionsPrisonersServer.
    /// </summary>
    private static List<AIInteractionPrisoner> aiInteractionsPrisonersToExecute;
    /// <summary>
    /// Item IDs of the prison outfit pieces that CheckIfWearingPrisonClothes tests for and
    /// ForceClothesChangePrisoner puts on.
    /// </summary>
    private const int PRISON_CLOTH_C0_ID = 15100;
    private const int PRISON_CLOTH_C1_ID = 15203;
    private const int PRISON_CLOTH_S_ID = 15400;
    /// <summary>
    /// Shared result list of GetAllNpcsPrisonerOfAIPlayer, cleared on every call.
    /// </summary>
    private static List<Npc> npcsOwner;

    public static void Init()
    {
    }

    /// <summary>
    /// Creates an empty prison info for every AI player known to AIPlayerManager, keyed by owner
    /// ID. Dictionary.Add throws when a key already exists, so AIPlayerPrisonInfos has to be empty
    /// first, as ReInitStartBeforeNewGame leaves it.
    /// </summary>
    public static void ReInitStartNewGame()
    {
        foreach (KeyValuePair <int, AIPlayer>  aiPlayer in AIPlayerManager.AIPlayers)
        {
            AIPlayerPrisonInfo aiPlayerPrisonInfo = CreateAIPlayerPrisonInfo(aiPlayer.Value);
            AIPlayerPrisonInfos.Add(aiPlayerPrisonInfo.AIPlayer.OwnerID, aiPlayerPrisonInfo);
        }
    }

    /// <summary>
    /// Wraps the AIPlayer in a new info object; only the AIPlayer field is set here.
    /// </summary>
    private static AIPlayerPrisonInfo CreateAIPlayerPrisonInfo(AIPlayer aiPlayer)
    {
        return new AIPlayerPrisonInfo
        {
            AIPlayer = aiPlayer
        };
    }

    /// <summary>
    /// Restores state from a save. A save whose IsInit is false holds nothing yet and is treated as
    /// a new game; Save always writes IsInit true, so saves written by this class take the restore
    /// path.
    /// </summary>
    public static void Load(SaveAIPrisonManager save)
    {
        if (!save.IsInit)
        {
            AIPrisonManager.ReInitStartNewGame();
            return;
        }
        // The counters come back before anything else, so IDs handed out after loading cannot
        // collide with the restored interactions and events.
        AIPrisonManager.AIINTERACTION_PRISONER_ID = save.AIINTERACTION_PRISONER_ID;
        AIPrisonManager.AIEVENT_PRISON_ID = save.AIEVENT_PRISON_ID;
        foreach (SaveAIPlayerPrisonInfo savePrisonInfo in save.AIPlayerPrisonInfos)
        {
            AIPlayerPrisonInfo prisonInfo = new AIPlayerPrisonInfo();
            prisonInfo.Load(savePrisonInfo);
            // The info is registered in AIPlayerPrisonInfos before LoadAfter runs on it, so
            // LoadAfter can already find it there by owner ID.
            AIPrisonManager.AIPlayerPrisonInfos.Add(prisonInfo.AIPlayer.OwnerID, prisonInfo);
            prisonInfo.LoadAfter();
        }
        foreach (SaveAIInteractionPrisoner saveInteraction in save.AIInteractionPrisoners)
        {
            AIPrisonManager.AIInteractionPrisoner interaction = new AIPrisonManager.AIInteractionPrisoner();
            interaction.Load(saveInteraction);
            // Each interaction resolves its npcs by identity ID inside Load, so those npcs must
            // exist by now for the references to be filled; Add throws if the dictionary already
            // holds the ID.
            AIPrisonManager.AIInteractionPrisoners.Add(interaction.ID, interaction);
        }
        foreach (SaveAIPrisonerEvent saveEvent in save.AIPrisonerEvents)
        {
            AIPrisonManager.AIPrisonerEvent prisonerEvent = new AIPrisonManager.AIPrisonerEvent();
            prisonerEvent.Load(saveEvent);
            // Fight events restore the same way; npcs that cannot be resolved are dropped from
            // their lists in AIPrisonerEvent.Load.
            AIPrisonManager.AIPrisonerEvents.Add(prisonerEvent.ID, prisonerEvent);
        }
    }

    /// <summary>
    /// Writes both counters, every prison info, every pending interaction and every live fight
    /// event; IsInit true marks the save as filled for Load.
    /// </summary>
    public static SaveAIPrisonManager Save()
    {
        SaveAIPrisonManager saveAIPrisonManager = new SaveAIPrisonManager
        {
            IsInit = true,
            AIINTERACTION_PRISONER_ID = AIPrisonManager.AIINTERACTION_PRISONER_ID,
            AIEVENT_PRISON_ID = AIPrisonManager.AIEVENT_PRISON_ID
        };
        foreach (KeyValuePair<int, AIPlayerPrisonInfo> aiPlayerPrisonInfo in AIPrisonManager.AIPlayerPrisonInfos)
        {
            saveAIPrisonManager.AIPlayerPrisonInfos.Add(aiPlayerPrisonInfo.Value.Save());
        }
        foreach (KeyValuePair<int, AIPrisonManager.AIInteractionPrisoner> aiInteractionPrisoner in AIPrisonManager.AIInteractionPrisoners)
        {
            saveAIPrisonManager.AIInteractionPrisoners.Add(aiInteractionPrisoner.Value.Save());
        }
        foreach (KeyValuePair<int, AIPrisonManager.AIPrisonerEvent> aiPrisonerEvent in AIPrisonManager.AIPrisonerEvents)
        {
            saveAIPrisonManager.AIPrisonerEvents.Add(aiPrisonerEvent.Value.Save());
        }
        return saveAIPrisonManager;
    }

    /// <summary>
    /// Resets both ID counters to 1024 and empties the three dictionaries, so ReInitStartNewGame or
    /// Load can add entries without duplicate-key errors. DestroyAll performs the same reset.
    /// </summary>
    public static void ReInitStartBeforeNewGame()
    {
        AIPrisonManager.AIEVENT_PRISON_ID = 1024;
        AIPrisonManager.AIINTERACTION_PRISONER_ID = 1024;
        AIPrisonManager.AIPrisonerEvents.Clear();
        AIPrisonManager.AIPlayerPrisonInfos.Clear();
        AIPrisonManager.AIInteractionPrisoners.Clear();
    }

    public static void DestroyAll()
    {
        AIPrisonManager.AIEVENT_PRISON_ID = 1024;
        AIPrisonManager.AIINTERACTION_PRISONER_ID = 1024;
        AIPrisonManager.AIPrisonerEvents.Clear();
        AIPrisonManager.AIPlayerPrisonInfos.Clear();
        AIPrisonManager.AIInteractionPrisoners.Clear();
    }

    /// <summary>
    /// Server tick. Interactions finish first, then finished fights end, then run-away, break-out
    /// and weapon-found rolls run. Each step gathers candidates first and acts after its loops,
    /// because acting removes entries from the collections being walked.
    /// </summary>
    public static void UpdateAIPrisonManagerServer()
    {
        AIPrisonManager.UpdateAIInteractionsPrisonersServer();
        AIPrisonManager.UpdateAIPrisonEventsServer();
        AIPrisonManager.UpdateAIPrisonersCheckRunAwayServer();
        AIPrisonManager.UpdateAIPrisonersCheckBreakOutServer();
        AIPrisonManager.UpdateAIPrisonersCheckWeaponFoundServer();
    }

    public static void UpdateAIPrisonManagerClient()
    {
    }

    /// <summary>
    /// Rolls a weapon search for every prisoner whose timer has run out. Npcs that pass are acted
    /// on after both loops, because the action removes them from AIPrisonerInfos through
    /// RemovePrisoner.
    /// </summary>
    private static void UpdateAIPrisonersCheckWeaponFoundServer()
    {
        AIPrisonManager.npcsWeaponFound.Clear();
        foreach (KeyValuePair<int, AIPlayerPrisonInfo> aiPlayerPrisonInfo in AIPrisonManager.AIPlayerPrisonInfos)
        {
            foreach (AIPlayerPrisonInfo.AIPrisonerInfo aIPrisonerInfo in aiPlayerPrisonInfo.Value.AIPrisonerInfos)
            {
                // Entries whose npc no longer resolves are skipped, not removed.
                Npc prisoner = NTIdentityManager.GetObjectAs<Npc>(aIPrisonerInfo.NpcID);
                if (prisoner == null)
                {
                    continue;
                }
                if (!prisoner.NpcPrisonerController.NTTimerNextCheckWeaponFound.IsFinished())
                {
                    continue;
                }
                // The timer restarts before the validity test, so an npc that fails waits a full
                // interval instead of being tested again on the next tick.
                AIPrisonManager.ResetNpcPrisonControllerCheckWeaponFoundServer(prisoner, NTTimeManager.NTTimeGame);
                if (!AIPrisonManager.IsWeaponFoundValid(prisoner))
                {
                    continue;
                }
                AIPrisonManager.npcsWeaponFound.Add(prisoner);
            }
        }
        foreach (Npc npc in AIPrisonManager.npcsWeaponFound)
        {
            AIPrisonManager.NT_AINpcPrisonWeaponFoundServer(npc, NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// A weapon search needs an imprisoned npc with an unbroken will, a valid job search, awake,
    /// under a prisoner controller in PRISONER state, with a leave-map terrain block found, and
    /// finally a weapon found by AICF_CheckSearchWeaponValid.
    /// </summary>
    private static bool IsWeaponFoundValid(Npc npc)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return false;
        }
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            return false;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return false;
        }
        if (npc.NpcStatusController.IsSleeping())
        {
            return false;
        }
        AIControllerNpcPrisoner aiControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        if (aiControllerNpcPrisoner == null)
        {
            return false;
        }
        if (aiControllerNpcPrisoner.State != AIControllerNpcPrisoner.STATE.PRISONER)
        {
            return false;
        }
        if (AIMF.GetTerrainBlockLeaveMapCreatureTPNLAll(npc) == null)
        {
            return false;
        }
        // Searches weapons of the default and all AI players within a distance of 10, using
        // navmesh area search.
        bool isWeaponReachable = AICF.AICF_CheckSearchWeaponValid(npc, 10f, AICF.WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_ALL_AIPLAYERS, AICF.WEAPON_AREA_SEARCH_MODE.NAVMESH);
        return isWeaponReachable;
    }

    private static void ResetNpcPrisonControllerCheckWeaponFoundServer(Npc npc, long timeStamp)
    {
        // Draws from TIME_CHECK_WEAPONFOUND and multiplies by 1000: a draw of 40 restarts the
        // timer with 40000 from timeStamp.
        npc.NpcPrisonerController.NTTimerNextCheckWeaponFound.ReInit(timeStamp, (long)(TRandom.Range(AIPrisonManager.TIME_CHECK_WEAPONFOUND) * 1000f));
    }

    /// <summary>
    /// Same gather-then-act pattern as the weapon check, with a probability roll after the validity
    /// test; only npcs whose roll succeeds break out.
    /// </summary>
    private static void UpdateAIPrisonersCheckBreakOutServer()
    {
        AIPrisonManager.npcsBreakOut.Clear();
        foreach (KeyValuePair<int, AIPlayerPrisonInfo> aiPlayerPrisonInfo in AIPrisonManager.AIPlayerPrisonInfos)
        {
            foreach (AIPlayerPrisonInfo.AIPrisonerInfo aIPrisonerInfo in aiPlayerPrisonInfo.Value.AIPrisonerInfos)
            {
                Npc prisoner = NTIdentityManager.GetObjectAs<Npc>(aIPrisonerInfo.NpcID);
                if (prisoner == null)
                {
                    continue;
                }
                if (!prisoner.NpcPrisonerController.NTTimerNextCheckBreakOut.IsFinished())
                {
                    continue;
                }
                AIPrisonManager.ResetNpcPrisonControllerCheckBreakOutServer(prisoner, NTTimeManager.NTTimeGame);
                if (!AIPrisonManager.IsBreakOutValid(prisoner))
                {
                    continue;
                }
                // The probability handed to GetRandomCheck01 always lies in [0.005, 1] because of
                // the clamp in CalculateBreakOutProbability.
                float probability = AIPrisonManager.CalculateBreakOutProbability(prisoner);
                bool isBreakingOut = TRandom.GetRandomCheck01(probability);
                if (!isBreakingOut)
                {
                    continue;
                }
                AIPrisonManager.npcsBreakOut.Add(prisoner);
            }
        }
        foreach (Npc npc in AIPrisonManager.npcsBreakOut)
        {
            AIPrisonManager.NT_AINpcPrisonBreakOutServer(npc, NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// Starts at 0.025, adds up to 0.05 as morale falls below 50 or subtracts up to 0.025 as it
    /// rises above, multiplies by the trait sum, and clamps to [0.005, 1]. With no traits, morale 0
    /// gives 0.075, morale 25 gives 0.05, and morale 100 gives 0, which the clamp raises to 0.005.
    /// </summary>
    public static float CalculateBreakOutProbability(Npc npc)
    {
        float probability = AIPrisonManager.BOP_START;
        // Morale exactly 50 takes this branch with a factor of 0, so the base value stays 0.025.
        if (npc.NpcPrisonerController.CurrentMorale <= 50f)
        {
            float moraleFactor = 1f - npc.NpcPrisonerController.CurrentMorale / 50f;
            probability = probability + AIPrisonManager.BOP_MOD_MORALE_NEGATIV * moraleFactor;
        }
        else
        {
            float moraleFactor = (npc.NpcPrisonerController.CurrentMorale - 50f) / 50f;
            probability = probability - AIPrisonManager.BOP_MOD_MORALE_POSITIVE * moraleFactor;
        }
        // A trait multiplier of 0 or less drives the result to the 0.005 floor.
        float traitMultiplier = AIPrisonManager.GetTraitBreakOutMultiplier(npc);
        probability = probability * traitMultiplier;
        probability = Mathf.Clamp(probability, AIPrisonManager.BOP_CLAMP_MIN, 1f);
        return probability;
    }

    /// <summary>
    /// Starts at 1 and adds each trait's PrisonBreakOutModifer, so modifiers add rather than
    /// multiply: +0.5 and -0.2 give 1.3.
    /// </summary>
    private static float GetTraitBreakOutMultiplier(Npc npc)
    {
        float multiplier = 1f;
        foreach (NpcTraitInfo traitInfo in npc.NpcAttributeController.NpcTraitInfos)
        {
            multiplier = multiplier + traitInfo.NpcPrisonerInfo.PrisonBreakOutModifer;
        }
        return multiplier;
    }

    /// <summary>
    /// Like IsWeaponFoundValid without the sleep and weapon checks, so a sleeping prisoner can
    /// still break out.
    /// </summary>
    private static bool IsBreakOutValid(Npc npc)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return false;
        }
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            return false;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return false;
        }
        AIControllerNpcPrisoner aiController = npc.AIController as AIControllerNpcPrisoner;
        if (aiController == null)
        {
            return false;
        }
        if (aiController.State != AIControllerNpcPrisoner.STATE.PRISONER)
        {
            return false;
        }
        if (AIMF.GetTerrainBlockLeaveMapCreatureTPNLAll(npc) == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Draws from TIME_CHECK_BREAKOUT (4320 to 7200) and multiplies by 1000.
    /// </summary>
    private static void ResetNpcPrisonControllerCheckBreakOutServer(Npc npc, long timeStamp)
    {
        npc.NpcPrisonerController.NTTimerNextCheckBreakOut.ReInit(timeStamp, (long)(TRandom.Range(AIPrisonManager.TIME_CHECK_BREAKOUT) * 1000f));
    }

    /// <summary>
    /// Same gather-then-act pattern; the validity test alone decides, with no probability roll.
    /// </summary>
    private static void UpdateAIPrisonersCheckRunAwayServer()
    {
        AIPrisonManager.npcsRunAway.Clear();
        foreach (KeyValuePair<int, AIPlayerPrisonInfo> aiPlayerPrisonInfo in AIPrisonManager.AIPlayerPrisonInfos)
        {
            foreach (AIPlayerPrisonInfo.AIPrisonerInfo aIPrisonerInfo in aiPlayerPrisonInfo.Value.AIPrisonerInfos)
            {
                Npc prisoner = NTIdentityManager.GetObjectAs<Npc>(aIPrisonerInfo.NpcID);
                if (prisoner == null)
                {
                    continue;
                }
                if (!prisoner.NpcPrisonerController.NTTimerNextCheckRunAway.IsFinished())
                {
                    continue;
                }
                AIPrisonManager.ResetNpcPrisonControllerCheckRunAwayServer(prisoner, NTTimeManager.NTTimeGame);
                if (!AIPrisonManager.TryExecuteRunAwayValid(prisoner))
                {
                    continue;
                }
                AIPrisonManager.npcsRunAway.Add(prisoner);
            }
        }
        foreach (Npc npc in AIPrisonManager.npcsRunAway)
        {
            AIPrisonManager.NT_AINpcPrisonRunAwayServer(npc, NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// Unlike the other checks, a broken will does not block a run-away. A broken-will prisoner
    /// runs when GetTerrainBlockLeaveMapCreature finds a block; any other prisoner also runs
    /// whenever it has no bed linked. A sleeping npc, or one not in PRISONER state, never
    /// qualifies.
    /// </summary>
    private static bool TryExecuteRunAwayValid(Npc npc)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return false;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return false;
        }
        if (npc.NpcStatusController.IsSleeping())
        {
            return false;
        }
        AIControllerNpcPrisoner aiController = npc.AIController as AIControllerNpcPrisoner;
        if (aiController == null)
        {
            return false;
        }
        if (aiController.State != AIControllerNpcPrisoner.STATE.PRISONER)
        {
            return false;
        }
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            if (AIMF.GetTerrainBlockLeaveMapCreature(npc) != null)
            {
                return true;
            }
        }
        else
        {
            // A prisoner with no bed linked runs away without any terrain check.
            if (npc.NpcStatusController.BedNpcSlotLinked == null)
            {
                return true;
            }
            if (AIMF.GetTerrainBlockLeaveMapCreature(npc) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws from TIME_CHECK_RUNAWAY (15 to 20) and multiplies by 1000.
    /// </summary>
    private static void ResetNpcPrisonControllerCheckRunAwayServer(Npc npc, long timeStamp)
    {
        npc.NpcPrisonerController.NTTimerNextCheckRunAway.ReInit(timeStamp, (long)(TRandom.Range(AIPrisonManager.TIME_CHECK_RUNAWAY) * 1000f));
    }

    /// <summary>
    /// Join chance from the prisoner's side only: the morale anchor from MORALE_JOIN_STATE plus
    /// time held, own charisma (negative), traits, the open-cell penalty and the cellmate penalty.
    /// Example: morale 75 gives 0.188 (0.1875 rounded), 10 days add 0.05, charisma 10 subtracts
    /// 0.01, two cellmates subtract 0.07, an open cell subtracts 0.095 and no traits add 0, giving
    /// 0.063.
    /// </summary>
    public static Decimal CalculateChanceJoinSingle(Npc npc, bool isMap = false)
    {
        float currentMorale = npc.NpcPrisonerController.CurrentMorale;
        Decimal moraleOnState = AIPrisonManager.GetMoraleOnState(currentMorale, AIPrisonManager.MORALE_JOIN_STATE);
        Decimal daysImprisonedChance = AIPrisonManager.GetDaysImprisonedChance(npc.NpcPrisonerController.TimeStampImprisoned);
        Decimal charismChanceInfluence = AIPrisonManager.GetCharismChanceInfluence(npc);
        Decimal traitsAsPrisonerInfluence = AIPrisonManager.GetTraitsAsPrisonerInfluence(npc);
        Decimal closedRoomChanceInfluence = AIPrisonManager.GetClosedRoomChanceInfluence(npc);
        Decimal inmatesChanceInfluence = AIPrisonManager.GetInmatesChanceInfluence(npc);
        moraleOnState = moraleOnState + (daysImprisonedChance + charismChanceInfluence + traitsAsPrisonerInfluence + closedRoomChanceInfluence + inmatesChanceInfluence);
        // Only isMap clamps to [0, 1]; the two-npc methods call this with false so the clamp
        // happens once, after the asker's terms are added.
        if (isMap)
        {
            if (moraleOnState < new Decimal(0))
            {
                moraleOnState = new Decimal(0);
            }
            if (moraleOnState > new Decimal(1))
            {
                moraleOnState = new Decimal(1);
            }
        }
        return moraleOnState;
    }

    /// <summary>
    /// Adds the asker's side to CalculateChanceJoinSingle: the asker's charisma counts positively
    /// because this negation undoes the one in GetCharismChanceInfluence, plus the asker's guard
    /// traits and the partner bonus. Continuing the example with asker charisma 20 and a partner:
    /// 0.063 + 0.02 + 0.05 = 0.133. The debug flag returns 1 before any of this.
    /// </summary>
    public static Decimal CalculateChanceJoin(Npc npc, Npc npcAsk, bool isMap = false)
    {
        if (DebugSettings.PERSUADE_PRISONER_INSTANT)
        {
            return new Decimal(1);
        }
        // Called unclamped, so a negative prisoner-side chance can still be lifted by the asker's
        // terms before the final clamp.
        Decimal chanceJoinSingle = AIPrisonManager.CalculateChanceJoinSingle(npc, false);
        Decimal charismChanceInfluence = -AIPrisonManager.GetCharismChanceInfluence(npcAsk);
        Decimal traitsAsPrisonGuardInfluence = AIPrisonManager.GetTraitsAsPrisonGuardInfluence(npcAsk);
        Decimal influenceAsPartner = AIPrisonManager.GetInfluenceAsPartner(npc, npcAsk);
        chanceJoinSingle = chanceJoinSingle + (charismChanceInfluence + traitsAsPrisonGuardInfluence + influenceAsPartner);
        if (isMap)
        {
            if (chanceJoinSingle < new Decimal(0))
            {
                chanceJoinSingle = new Decimal(0);
            }
            if (chanceJoinSingle > new Decimal(1))
            {
                chanceJoinSingle = new Decimal(1);
            }
        }
        return chanceJoinSingle;
    }

    /// <summary>
    /// Mirror of CalculateChanceJoinSingle using MORALE_BREAKWILL_STATE, so low morale raises the
    /// chance: morale 25 gives Lerp(0.35, 0.025, 0.5) = 0.1875, rounded to 0.188, before the other
    /// terms.
    /// </summary>
    public static Decimal CalculateChanceBreakWillSingle(Npc npc, bool isMap = false)
    {
        float currentMorale = npc.NpcPrisonerController.CurrentMorale;
        Decimal moraleOnState = AIPrisonManager.GetMoraleOnState(currentMorale, AIPrisonManager.MORALE_BREAKWILL_STATE);
        Decimal daysImprisonedChance = AIPrisonManager.GetDaysImprisonedChance(npc.NpcPrisonerController.TimeStampImprisoned);
        Decimal charismChanceInfluence = AIPrisonManager.GetCharismChanceInfluence(npc);
        Decimal traitsAsPrisonerInfluence = AIPrisonManager.GetTraitsAsPrisonerInfluence(npc);
        Decimal closedRoomChanceInfluence = AIPrisonManager.GetClosedRoomChanceInfluence(npc);
        Decimal inmatesChanceInfluence = AIPrisonManager.GetInmatesChanceInfluence(npc);
        moraleOnState = moraleOnState + (daysImprisonedChance + charismChanceInfluence + traitsAsPrisonerInfluence + closedRoomChanceInfluence + inmatesChanceInfluence);
        if (isMap)
        {
            if (moraleOnState < new Decimal(0))
            {
                moraleOnState = new Decimal(0);
            }
            if (moraleOnState > new Decimal(1))
            {
                moraleOnState = new Decimal(1);
            }
        }
        return moraleOnState;
    }

    /// <summary>
    /// Like CalculateChanceJoin with the same asker terms except the partner bonus.
    /// </summary>
    public static Decimal CalculateChanceBreakWill(Npc npc, Npc npcAsk, bool isMap = false)
    {
        if (DebugSettings.PERSUADE_PRISONER_INSTANT)
        {
            return new Decimal(1);
        }
        Decimal chanceBreakWillSingle = AIPrisonManager.CalculateChanceBreakWillSingle(npc, false);
        Decimal charismChanceInfluence = -AIPrisonManager.GetCharismChanceInfluence(npcAsk);
        Decimal traitsAsPrisonGuardInfluence = AIPrisonManager.GetTraitsAsPrisonGuardInfluence(npcAsk);
        chanceBreakWillSingle = chanceBreakWillSingle + (charismChanceInfluence + traitsAsPrisonGuardInfluence);
        if (isMap)
        {
            if (chanceBreakWillSingle < new Decimal(0))
            {
                chanceBreakWillSingle = new Decimal(0);
            }
            if (chanceBreakWillSingle > new Decimal(1))
            {
                chanceBreakWillSingle = new Decimal(1);
            }
        }
        return chanceBreakWillSingle;
    }

    /// <summary>
    /// True when the npc's bed slot links to a build component that references a room; the
    /// room-based getters below return a neutral 0 otherwise.
    /// </summary>
    private static bool IsRoomValid(Npc npc)
    {
        if (npc.NpcStatusController.BedNpcSlotLinked == null)
        {
            return false;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
        {
            return false;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts imprisoned npcs other than this one in beds across every room linked to the npc's
    /// room, multiplies by -0.035 and rounds to three places: three inmates give -0.105.
    /// </summary>
    public static Decimal GetInmatesChanceInfluence(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return new Decimal(0);
        }
        int inmates = 0;
        Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
        // A null LinkedRooms leaves the count at 0.
        if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
        {
            foreach (Room linkedRoom in referencedRoom.TotalRoomInfo.LinkedRooms)
            {
                foreach (BuildComponent linkedBuildComponent in linkedRoom.LinkedBuildComponents)
                {
                    if (!(linkedBuildComponent is BuildComponentBed))
                    {
                        continue;
                    }
                    foreach (BedNpcSlot bedSlot in ((BuildComponentBed)linkedBuildComponent).BedSlots)
                    {
                        // Skips empty slots, the npc itself and npcs that are not imprisoned.
                        if (!(bedSlot.ReferencedNpc != null) || !(bedSlot.ReferencedNpc != npc) || !bedSlot.ReferencedNpc.NpcPrisonerController.IsNpcImprisoned())
                        {
                            continue;
                        }
                        inmates++;
                    }
                }
            }
        }
        return Decimal.Round((Decimal)((float)inmates * AIPrisonManager.INMATES_CHANCE_INFLUENCE), 3);
    }

    /// <summary>
    /// Same count as GetInmatesChanceInfluence, returned as a plain number.
    /// </summary>
    public static int GetInmatesCount(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return 0;
        }
        int inmates = 0;
        Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
        if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
        {
            foreach (Room linkedRoom in referencedRoom.TotalRoomInfo.LinkedRooms)
            {
                foreach (BuildComponent linkedBuildComponent in linkedRoom.LinkedBuildComponents)
                {
                    if (!(linkedBuildComponent is BuildComponentBed))
                    {
                        continue;
                    }
                    foreach (BedNpcSlot bedSlot in ((BuildComponentBed)linkedBuildComponent).BedSlots)
                    {
                        if (!(bedSlot.ReferencedNpc != null) || !(bedSlot.ReferencedNpc != npc) || !bedSlot.ReferencedNpc.NpcPrisonerController.IsNpcImprisoned())
                        {
                            continue;
                        }
                        inmates++;
                    }
                }
            }
        }
        return inmates;
    }

    /// <summary>
    /// Returns -0.095 when IsRoomFullyClosed is false, and 0 when the cell is fully closed or no
    /// room is linked.
    /// </summary>
    public static Decimal GetClosedRoomChanceInfluence(Npc npc)
    {
        float influence = 0f;
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return new Decimal(0);
        }
        if (!npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.IsRoomFullyClosed())
        {
            influence = AIPrisonManager.CLOSEDROOM_CHANCE_INFLUENCE;
        }
        return Decimal.Round((Decimal)influence, 3);
    }

    /// <summary>
    /// Charisma level times -0.001, rounded to three places: level 10 gives -0.01, level 0 gives 0.
    /// </summary>
    public static Decimal GetCharismChanceInfluence(Npc npc)
    {
        int level = npc.NpcAttributeController.GetSkill(NpcAttributeManager.SKILL_TYPE.CHARISM).Level;
        float influence = (float)(-level) * AIPrisonManager.CHARISM_CHANCE_INFLUENCE;
        return Decimal.Round((Decimal)influence, 3);
    }

    /// <summary>
    /// Sums each trait's PrisonerInteractionModifier and rounds to three places; an npc with no
    /// traits gives 0.
    /// </summary>
    public static Decimal GetTraitsAsPrisonerInfluence(Npc npc)
    {
        float influence = 0f;
        foreach (NpcTraitInfo traitInfo in npc.NpcAttributeController.NpcTraitInfos)
        {
            influence = influence + traitInfo.NpcPrisonerInfo.PrisonerInteractionModifier;
        }
        float total = influence;
        return Decimal.Round((Decimal)total, 3);
    }

    public static Decimal GetTraitsAsGuardInfluence(Npc npc)
    {
        float influence = 0f;
        foreach (NpcTraitInfo traitInfo in npc.NpcAttributeController.NpcTraitInfos)
        {
            influence = influence + traitInfo.NpcPrisonerInfo.PrisonGuardInteractionModifier;
        }
        float total = influence;
        return Decimal.Round((Decimal)total, 3);
    }

    /// <summary>
    /// Sums the asker's PrisonGuardInteractionModifier values, rounded to three places; both
    /// two-npc chance methods add it.
    /// </summary>
    public static Decimal GetTraitsAsPrisonGuardInfluence(Npc npc)
    {
        float influence = 0f;
        foreach (NpcTraitInfo traitInfo in npc.NpcAttributeController.NpcTraitInfos)
        {
            influence = influence + traitInfo.NpcPrisonerInfo.PrisonGuardInteractionModifier;
        }
        float total = influence;
        return Decimal.Round((Decimal)total, 3);
    }

    /// <summary>
    /// 0.05 when npc0 is in a love relationship with npc1; 0 otherwise, including when either npc
    /// is null.
    /// </summary>
    public static Decimal GetInfluenceAsPartner(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return new Decimal(0);
        }
        if (npc0.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveRelationShipWith(npc1))
        {
            return (Decimal)AIPrisonManager.JOIN_INFLUENCE_PARTNER;
        }
        return new Decimal(0);
    }

    /// <summary>
    /// Days held times 0.5, divided by 100, capped at 0.2 and rounded to three places: 10 days give
    /// 0.05, 40 days or more give 0.2.
    /// </summary>
    public static Decimal GetDaysImprisonedChance(long timeStampImprisoned)
    {
        float chance = AIPrisonManager.GetDaysImprisoned(timeStampImprisoned) * AIPrisonManager.MORAL_DAYS_IMPRISONED_FACTOR / 100f;
        if (chance > AIPrisonManager.MORAL_DAYS_IMPRISONED_MAX)
        {
            chance = AIPrisonManager.MORAL_DAYS_IMPRISONED_MAX;
        }
        return Decimal.Round((Decimal)chance, 3);
    }

    /// <summary>
    /// Game time is divided by 1000 and then by 1440, so one day spans 1,440,000 units: a
    /// difference of 2,880,000 gives 2.0 days.
    /// </summary>
    public static float GetDaysImprisoned(long timeStampImprisoned)
    {
        float days = (float)(NTTimeManager.NTTimeGame - timeStampImprisoned) / 1000f / 1440f;
        return days;
    }

    /// <summary>
    /// Interpolates across three anchors: state[0] at morale 0, state[1] at 50, state[2] at 100.
    /// Morale below 50 uses the first pair, 50 and above the second. Mathf.Lerp clamps its t to [0,
    /// 1], so morale above 100 stays at state[2] and below 0 stays at state[0].
    /// </summary>
    public static Decimal GetMoraleOnState(float morale, float[] state)
    {
        if (morale < 50f)
        {
            return Decimal.Round((Decimal)Mathf.Lerp(state[0], state[1], morale / 50f), 3);
        }
        return Decimal.Round((Decimal)Mathf.Lerp(state[1], state[2], (morale - 50f) / 50f), 3);
    }

    /// <summary>
    /// Sum of the six per-day morale terms, each already rounded to one decimal place.
    /// </summary>
    public static Decimal GetFinalMoralPerDayFactor(Npc npc)
    {
        return AIPrisonManager.GetMoralePerDayFactorByRoomBeauty(npc) + AIPrisonManager.GetMoralePerDayFactorByRoomSize(npc) + AIPrisonManager.GetMoralePerDayFactorByRoomEntertainment(npc) + AIPrisonManager.GetMoralePerDayFactorByRoomDemoralization(npc) + AIPrisonManager.GetMoralePerDayFactorHunger(npc) + AIPrisonManager.GetMoralePerDayFactorNutrition(npc);
    }

    /// <summary>
    /// LastChangeStateSM times -0.4, rounded to one place: a value of 2 gives -0.8, a value of 0
    /// gives 0.
    /// </summary>
    public static Decimal GetMoralePerDayFactorHunger(Npc npc)
    {
        float factor = 0f;
        factor = (float)npc.NpcStatusController.StatusFoodController.LastChangeStateSM * AIPrisonManager.STARVING_MODIFIER;
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Adds a fixed amount for each status modifier whose item matches: ID 108 adds -0.5, 204 adds
    /// 0.5, 201 or 202 add -0.3, 200 or 203 add 0.3, and any other ID adds nothing. Two modifiers
    /// of item 200 give 0.6.
    /// </summary>
    public static Decimal GetMoralePerDayFactorNutrition(Npc npc)
    {
        float factor = 0f;
        foreach (SMBase sM in npc.NpcStatusController.SMs)
        {
            if (sM.Item == null)
            {
                continue;
            }
            if (sM.Item.ID == 108)
            {
                factor = factor + AIPrisonManager.NUTRITION_MODIFIER_HUMANMEAT_NEGATIVE;
            }
            else if (sM.Item.ID == 204)
            {
                factor = factor + AIPrisonManager.NUTRITION_MODIFIER_HUMANMEAT_POSITIVE;
            }
            else if (sM.Item.ID == 201 || sM.Item.ID == 202)
            {
                factor = factor + AIPrisonManager.NUTRITION_MODIFIER_DEFAULT_NEGATIVE;
            }
            else if (sM.Item.ID == 200 || sM.Item.ID == 203)
            {
                factor = factor + AIPrisonManager.NUTRITION_MODIFIER_DEFAULT_POSITIVE;
            }
        }
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Total beauty of the linked room, or 0 without one; 0 lies between the two bands (-5 and 10)
    /// and so adds nothing in GetMoralePerDayFactorByRoomBeauty.
    /// </summary>
    public static float GetRoomBeauty(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return 0f;
        }
        float totalBeatuyValue = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue;
        return totalBeatuyValue;
    }

    /// <summary>
    /// Beauty of 10 or more is mapped between 10 and 100 and scaled by 2.5. Beauty below -5 is
    /// mapped with the limits reversed (-50 then -5), flipped with 1 - mapped and scaled by -1, so
    /// the penalty grows toward -50. Beauty 7 gives 0. The result is rounded to one place.
    /// </summary>
    public static Decimal GetMoralePerDayFactorByRoomBeauty(Npc npc)
    {
        float factor = 0f;
        float roomBeauty = AIPrisonManager.GetRoomBeauty(npc);
        if (roomBeauty >= AIPrisonManager.MIN_MPD_ROOMBEAUTY_UP_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomBeauty, AIPrisonManager.MIN_MPD_ROOMBEAUTY_UP_LIMIT, AIPrisonManager.MAX_MPD_ROOMBEAUTY_UP_LIMIT);
            factor = mapped * AIPrisonManager.MPD_ROOMBEAUTY_UP_VALUE;
        }
        else if (roomBeauty < AIPrisonManager.MIN_MPD_ROOMBEAUTY_DOWN_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomBeauty, AIPrisonManager.MAX_MPD_ROOMBEAUTY_DOWN_LIMIT, AIPrisonManager.MIN_MPD_ROOMBEAUTY_DOWN_LIMIT);
            factor = (1f - mapped) * AIPrisonManager.MPD_ROOMBEAUTY_DOWN_VALUE;
        }
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Floor count of the linked room, or 0 without one; 0 is below 12, so a prisoner without a
    /// cell falls into the small-room band.
    /// </summary>
    public static float GetRoomSize(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return 0f;
        }
        float floorsTotal = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.FloorsTotal;
        return floorsTotal;
    }

    /// <summary>
    /// Sizes from 16 are mapped toward 32 and scaled by 2.5; sizes under 12 are mapped between 6
    /// and 12, flipped and scaled by -0.5. Sizes from 12 up to just under 16, such as 14, add
    /// nothing.
    /// </summary>
    public static Decimal GetMoralePerDayFactorByRoomSize(Npc npc)
    {
        float factor = 0f;
        float roomSize = AIPrisonManager.GetRoomSize(npc);
        if (roomSize >= AIPrisonManager.MIN_MPD_ROOMSIZE_UP_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomSize, AIPrisonManager.MIN_MPD_ROOMSIZE_UP_LIMIT, AIPrisonManager.MAX_MPD_ROOMSIZE_UP_LIMIT);
            factor = mapped * AIPrisonManager.MPD_ROOMSIZE_UP_VALUE;
        }
        else if (roomSize < AIPrisonManager.MIN_MPD_ROOMSIZEY_DOWN_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomSize, AIPrisonManager.MAX_MPD_ROOMSIZE_DOWN_LIMIT, AIPrisonManager.MIN_MPD_ROOMSIZEY_DOWN_LIMIT);
            factor = (1f - mapped) * AIPrisonManager.MPD_ROOMSIZE_DOWN_VALUE;
        }
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Entertainment total from GetTotalEntertainmentValueAIPlayer, called with -5 as its second
    /// argument, or 0 without a room; 0 lies below 10 and so falls into the lowering band.
    /// </summary>
    public static float GetRoomEntertainment(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return 0f;
        }
        float totalEntertainmentValueAIPlayer = Room.RoomTotalInfo.GetTotalEntertainmentValueAIPlayer(npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo, -5);
        return totalEntertainmentValueAIPlayer;
    }

    /// <summary>
    /// Values from 15 are mapped toward 75 and scaled by 1.5; values under 10 are mapped between 0
    /// and 10, flipped and scaled by -0.2. A value of 12 adds nothing.
    /// </summary>
    public static Decimal GetMoralePerDayFactorByRoomEntertainment(Npc npc)
    {
        float factor = 0f;
        float roomEntertainment = AIPrisonManager.GetRoomEntertainment(npc);
        if (roomEntertainment >= AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_UP_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomEntertainment, AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_UP_LIMIT, AIPrisonManager.MAX_MPD_ROOMENTERTAINMENT_UP_LIMIT);
            factor = mapped * AIPrisonManager.MPD_ROOMENTERTAINMENT_UP_VALUE;
        }
        else if (roomEntertainment < AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_DOWN_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomEntertainment, AIPrisonManager.MAX_MPD_ROOMENTERTAINMENT_DOWN_LIMIT, AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_DOWN_LIMIT);
            factor = (1f - mapped) * AIPrisonManager.MPD_ROOMENTERTAINMENT_DOWN_VALUE;
        }
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Total demoralize value of the linked room, or 0 without one.
    /// </summary>
    public static float GetRoomDemoralization(Npc npc)
    {
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return 0f;
        }
        float totaleDemoralizeValue = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.TotaleDemoralizeValue;
        return totaleDemoralizeValue;
    }

    /// <summary>
    /// Only values strictly above 0 count; they are mapped between 0 and 50 and scaled by -4.5. A
    /// value of 0 or below adds nothing.
    /// </summary>
    public static Decimal GetMoralePerDayFactorByRoomDemoralization(Npc npc)
    {
        float factor = 0f;
        float roomDemoralization = AIPrisonManager.GetRoomDemoralization(npc);
        if (roomDemoralization > AIPrisonManager.MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT)
        {
            float mapped = MathFunctions.Map0To1(roomDemoralization, AIPrisonManager.MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT, AIPrisonManager.MAX_MPD_ROOMDEMORALIZATION_DOWN_LIMIT);
            factor = mapped * AIPrisonManager.MPD_ROOMDEMORALIZATION_DOWN_VALUE;
        }
        return Decimal.Round((Decimal)factor, 1);
    }

    /// <summary>
    /// Clears the leaving npc's room moods and cellmate effects, then recalculates each former
    /// inmate so they stop counting it. The inmate list has to be gathered by the caller
    /// beforehand, since the npc's bed link is the path to the room.
    /// </summary>
    private static void RemoveAllPrisonCellMoodImpacts(Npc npc, List<Npc> npcs, long timeStamp)
    {
        if (npc == null)
        {
            return;
        }
        int index = 0;
        npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.ROOMINFO, index);
        AIRelationShipManager.RemoveAllCellMateEffects(npc, timeStamp);
        foreach (Npc inmate in npcs)
        {
            AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingle(inmate, timeStamp);
        }
    }

    /// <summary>
    /// Fills the shared npcsInRoom list with the other imprisoned npcs in beds across the linked
    /// rooms; an npc without a bed, component or room gets an empty list.
    /// </summary>
    private static List<Npc> GetAllPrisonersInRoom(Npc npc)
    {
        AIPrisonManager.npcsInRoom.Clear();
        if (npc.NpcStatusController.BedNpcSlotLinked == null)
        {
            return AIPrisonManager.npcsInRoom;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
        {
            return AIPrisonManager.npcsInRoom;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
        {
            return AIPrisonManager.npcsInRoom;
        }
        Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
        if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
        {
            foreach (Room linkedRoom in referencedRoom.TotalRoomInfo.LinkedRooms)
            {
                foreach (BuildComponent linkedBuildComponent in linkedRoom.LinkedBuildComponents)
                {
                    if (!(linkedBuildComponent is BuildComponentBed))
                    {
                        continue;
                    }
                    foreach (BedNpcSlot bedSlot in ((BuildComponentBed)linkedBuildComponent).BedSlots)
                    {
                        if (!(bedSlot.ReferencedNpc != null) || !(bedSlot.ReferencedNpc != npc) || !bedSlot.ReferencedNpc.NpcPrisonerController.IsNpcImprisoned())
                        {
                            continue;
                        }
                        AIPrisonManager.npcsInRoom.Add(bedSlot.ReferencedNpc);
                    }
                }
            }
        }
        return AIPrisonManager.npcsInRoom;
    }

    /// <summary>
    /// Refreshes the npc and then every other prisoner in its cell, so a new arrival both gains and
    /// gives cellmate moods. ReCalculatePrisonCellMoodImpactsSingle does not touch npcsInRoom, so
    /// the list stays stable while it is walked.
    /// </summary>
    public static void ReCalculatePrisonCellMoodImpactsSingleAll(Npc npc, long timeStamp)
    {
        if (npc == null)
        {
            return;
        }
        AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingle(npc, timeStamp);
        List<Npc> allPrisonersInRoom = AIPrisonManager.GetAllPrisonersInRoom(npc);
        foreach (Npc inmate in allPrisonersInRoom)
        {
            AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingle(inmate, timeStamp);
        }
    }

    /// <summary>
    /// Rebuilds the npc's ROOMINFO expectation moods at index 0 from scratch: old ones and cellmate
    /// effects are removed first, so repeated calls do not stack. Size, beauty and demoralization
    /// bands then add items 543/542, 545/544 and 546 with a value between that item's two
    /// MoodValues, and each cellmate adds item 547 plus a relationship effect.
    /// </summary>
    public static void ReCalculatePrisonCellMoodImpactsSingle(Npc npc, long timeStamp)
    {
        // A freed npc returns here without clearing; RemovePrisoner clears its moods through
        // RemoveAllPrisonCellMoodImpacts instead.
        if (npc == null || !npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        int index = 0;
        npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.ROOMINFO, index);
        AIRelationShipManager.RemoveAllCellMateEffects(npc, timeStamp);
        // Without a bed, component or room the moods stay cleared.
        if (npc.NpcStatusController.BedNpcSlotLinked == null)
        {
            return;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null)
        {
            return;
        }
        if (npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
        {
            return;
        }
        Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
        float roomSize = AIPrisonManager.GetRoomSize(npc);
        if (roomSize >= AIPrisonManager.MIN_MPD_ROOMSIZE_UP_LIMIT)
        {
            ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(543);
            float mapped = MathFunctions.Map0To1(roomSize, AIPrisonManager.MIN_MPD_ROOMSIZE_UP_LIMIT, AIPrisonManager.MAX_MPD_ROOMSIZE_UP_LIMIT);
            // MapIntsBy receives both MoodValues and the mapped position, so the mood strength
            // follows where the size sits in the band.
            int moodValue = MathFunctions.MapIntsBy(itemSM.MoodValues[0], itemSM.MoodValues[1], mapped);
            npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 543, timeStamp, moodValue);
        }
        else if (roomSize < AIPrisonManager.MIN_MPD_ROOMSIZEY_DOWN_LIMIT)
        {
            ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(542);
            // The 1 - mapped flip makes a smaller room move the value the same way the per-day
            // size penalty grows.
            float mapped = 1f - MathFunctions.Map0To1(roomSize, AIPrisonManager.MAX_MPD_ROOMSIZE_DOWN_LIMIT, AIPrisonManager.MIN_MPD_ROOMSIZEY_DOWN_LIMIT);
            int moodValue = MathFunctions.MapIntsBy(itemSM.MoodValues[0], itemSM.MoodValues[1], mapped);
            npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 542, timeStamp, moodValue);
        }
        float roomBeauty = AIPrisonManager.GetRoomBeauty(npc);
        if (roomBeauty >= AIPrisonManager.MIN_MPD_ROOMBEAUTY_UP_LIMIT)
        {
            ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(545);
            float mapped = MathFunctions.Map0To1(roomBeauty, AIPrisonManager.MIN_MPD_ROOMBEAUTY_UP_LIMIT, AIPrisonManager.MAX_MPD_ROOMBEAUTY_UP_LIMIT);
            int moodValue = MathFunctions.MapIntsBy(itemSM.MoodValues[0], itemSM.MoodValues[1], mapped);
            npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 545, timeStamp, moodValue);
        }
        else if (roomBeauty < AIPrisonManager.MIN_MPD_ROOMBEAUTY_DOWN_LIMIT)
        {
            ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(544);
            float mapped = 1f - MathFunctions.Map0To1(roomBeauty, AIPrisonManager.MAX_MPD_ROOMBEAUTY_DOWN_LIMIT, AIPrisonManager.MIN_MPD_ROOMBEAUTY_DOWN_LIMIT);
            int moodValue = MathFunctions.MapIntsBy(itemSM.MoodValues[0], itemSM.MoodValues[1], mapped);
            npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 544, timeStamp, moodValue);
        }
        float roomDemoralization = AIPrisonManager.GetRoomDemoralization(npc);
        if (roomDemoralization > AIPrisonManager.MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT)
        {
            ItemSMTemporary itemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(546);
            float mapped = MathFunctions.Map0To1(roomDemoralization, AIPrisonManager.MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT, AIPrisonManager.MAX_MPD_ROOMDEMORALIZATION_DOWN_LIMIT);
            int moodValue = MathFunctions.MapIntsBy(itemSM.MoodValues[0], itemSM.MoodValues[1], mapped);
            npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 546, timeStamp, moodValue);
        }
        if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
        {
            // Looked up once before the loops; every cellmate adds the same fixed MoodValue.
            ItemSMTemporary cellMateItemSM = ItemDataBase.GetItemSMByID<ItemSMTemporary>(547);
            foreach (Room linkedRoom in referencedRoom.TotalRoomInfo.LinkedRooms)
            {
                foreach (BuildComponent linkedBuildComponent in linkedRoom.LinkedBuildComponents)
                {
                    if (!(linkedBuildComponent is BuildComponentBed))
                    {
                        continue;
                    }
                    foreach (BedNpcSlot bedSlot in ((BuildComponentBed)linkedBuildComponent).BedSlots)
                    {
                        if (!(bedSlot.ReferencedNpc != null) || !(bedSlot.ReferencedNpc != npc) || !bedSlot.ReferencedNpc.NpcPrisonerController.IsNpcImprisoned())
                        {
                            continue;
                        }
                        npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, index, 547, timeStamp, cellMateItemSM.MoodValue);
                        // The relationship effect is added only from this npc's side; the other
                        // npc gets its own when it is recalculated.
                        AIRelationShipManager.AddCellMateEffect(npc, bedSlot.ReferencedNpc, timeStamp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A fight is finished once either team has no member that is both non-null and alive; a team
    /// whose npcs all failed to resolve counts as down.
    /// </summary>
    public static bool CheckAIPrisonerEventFinishedFightInmates(AIPrisonerEvent aiPrisonerEvent)
    {
        bool isTeam0Down = true;
        bool isTeam1Down = true;
        foreach (Npc npc in aiPrisonerEvent.NpcsInvolvedTeam0)
        {
            if (!(npc != null) || !npc.NpcStatusController.IsAlive())
            {
                continue;
            }
            isTeam0Down = false;
        }
        foreach (Npc npc in aiPrisonerEvent.NpcsInvolvedTeam1)
        {
            if (!(npc != null) || !npc.NpcStatusController.IsAlive())
            {
                continue;
            }
            isTeam1Down = false;
        }
        // Equivalent to isTeam0Down || isTeam1Down.
        if (!isTeam0Down)
        {
            return isTeam1Down;
        }
        return true;
    }

    /// <summary>
    /// Returns null for IDs that are not registered.
    /// </summary>
    public static AIPrisonerEvent GetAIPrisonEventByID(int id)
    {
        if (AIPrisonManager.AIPrisonerEvents.ContainsKey(id))
        {
            return AIPrisonManager.AIPrisonerEvents[id];
        }
        return null;
    }

    /// <summary>
    /// Forces a break-out without the probability roll or the PRISONER-state check, but it still
    /// needs imprisonment, a valid job search and a linked room.
    /// </summary>
    public static void TryAddAIEventPrisonBreakOut(Npc npc)
    {
        if (npc == null)
        {
            return;
        }
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return;
        }
        if (!AIPrisonManager.IsRoomValid(npc))
        {
            return;
        }
        AIPrisonManager.NT_AINpcPrisonBreakOutServer(npc, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Forces a run-away with only the imprisonment and job-search checks.
    /// </summary>
    public static void TryAddAIEventPrisonRunAway(Npc npc)
    {
        if (npc == null)
        {
            return;
        }
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return;
        }
        AIPrisonManager.NT_AINpcPrisonRunAwayServer(npc, NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Starts a cell fight: gathers npc0 and every valid cellmate, needs at least two of them with
    /// npc1 among them, splits the rest by relationship, then creates the event locally, sends it
    /// and registers an AI event for every distinct owner involved. Returns null when any
    /// requirement fails.
    /// </summary>
    public static AIPrisonerEvent TryAddAIEventPrisonFightInmates(Npc npc0, Npc npc1)
    {
        if (npc0 == null)
        {
            return null;
        }
        if (!AIPrisonManager.CheckNpcValidForInvolvedInAIPrisonEvent(npc0))
        {
            return null;
        }
        if (!AIPrisonManager.IsRoomValid(npc0))
        {
            return null;
        }
        Room referencedRoom = npc0.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
        List<Npc> npcs = new List<Npc>();
        List<int> aiPlayerIDs = new List<int>();
        npcs.Add(npc0);
        // Owner IDs are kept distinct so each AI player appears once in the list passed to
        // AIEventManager.
        aiPlayerIDs.Add(npc0.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
        if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
        {
            foreach (Room linkedRoom in referencedRoom.TotalRoomInfo.LinkedRooms)
            {
                foreach (BuildComponent linkedBuildComponent in linkedRoom.LinkedBuildComponents)
                {
                    if (!(linkedBuildComponent is BuildComponentBed))
                    {
                        continue;
                    }
                    foreach (BedNpcSlot bedSlot in ((BuildComponentBed)linkedBuildComponent).BedSlots)
                    {
                        if (!(bedSlot.ReferencedNpc != null) || !(bedSlot.ReferencedNpc != npc0) || !AIPrisonManager.CheckNpcValidForInvolvedInAIPrisonEvent(bedSlot.ReferencedNpc))
                        {
                            continue;
                        }
                        npcs.Add(bedSlot.ReferencedNpc);
                        // Every valid cellmate goes into npcs; only the owner list skips repeats.
                        if (aiPlayerIDs.Contains(bedSlot.ReferencedNpc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID()))
                        {
                            continue;
                        }
                        aiPlayerIDs.Add(bedSlot.ReferencedNpc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
                    }
                }
            }
        }
        // Two npcs are needed for a fight.
        if (npcs.Count <= 1)
        {
            return null;
        }
        // A null npc1, or one that is not a valid cellmate, fails here.
        if (!npcs.Contains(npc1))
        {
            return null;
        }
        List<Npc> team0 = new List<Npc>();
        team0.Add(npc0);
        List<Npc> team1 = new List<Npc>();
        team1.Add(npc1);
        npcs.Remove(npc0);
        npcs.Remove(npc1);
        // Each bystander joins the fighter it rates higher; equal values go to team1, and a
        // bystander without a relationship entry toward either fighter stays out. Example:
        // TotalValue 30 toward npc0 and 10 toward npc1 joins team0.
        foreach (Npc npc in npcs)
        {
            NpcRelationShipInfo relationToNpc0 = npc.NpcRelationShipController.GetNpcReleationShipInfo(npc0);
            NpcRelationShipInfo relationToNpc1 = npc.NpcRelationShipController.GetNpcReleationShipInfo(npc1);
            if (relationToNpc0 == null || relationToNpc1 == null)
            {
                continue;
            }
            if (relationToNpc0.TotalValue > relationToNpc1.TotalValue)
            {
                team0.Add(npc);
            }
            else
            {
                team1.Add(npc);
            }
        }
        // Post-increment: this event takes the current counter value and the next one gets the
        // value after it.
        int prisonEventID = AIPrisonManager.AIEVENT_PRISON_ID;
        AIPrisonManager.AIEVENT_PRISON_ID = prisonEventID + 1;
        // Type 0 is EVENT_TYPE.FIGHT_INMATES; the arrays carry each team's network identity IDs
        // for the receivers.
        NTS_AIPrisonEvent nTSAIPrisonEvent = new NTS_AIPrisonEvent()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            PrisonEventID = prisonEventID,
            NTIdentityIdsNpcsInvolvedTeam0 = new int[team0.Count],
            NTIdentityIdsNpcsInvolvedTeam1 = new int[team1.Count],
            Type = 0
        };
        for (int i = 0; i < team0.Count; i++)
        {
            nTSAIPrisonEvent.NTIdentityIdsNpcsInvolvedTeam0[i] = team0[i].NTIdentity.ID;
        }
        for (int j = 0; j < team1.Count; j++)
        {
            nTSAIPrisonEvent.NTIdentityIdsNpcsInvolvedTeam1[j] = team1[j].NTIdentity.ID;
        }
        // Applied locally first, so the returned event is already in AIPrisonerEvents when the
        // packet is sent and the AI event is linked.
        AIPrisonManager.AIPrisonerEvent aIPrisonerEvent = AIPrisonManager.NT_AIPrisonEvent(nTSAIPrisonEvent);
        NetworkAISpawnManager.SendAIPrisonEventServer(nTSAIPrisonEvent);
        AIEventManager.TryAddAIEventPrisonerFightInmatesServer(aiPlayerIDs, aIPrisonerEvent);
        return aIPrisonerEvent;
    }

    /// <summary>
    /// A participant must be imprisoned, keep an unbroken will, pass the job-search check and be in
    /// PRISONER state; npcs already fighting fail the last test.
    /// </summary>
    private static bool CheckNpcValidForInvolvedInAIPrisonEvent(Npc npc)
    {
        if (npc == null)
        {
            return false;
        }
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return false;
        }
        if (npc.NpcPrisonerController.IsWillBroken())
        {
            return false;
        }
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return false;
        }
        AIControllerNpcPrisoner aiController = npc.AIController as AIControllerNpcPrisoner;
        if (aiController == null)
        {
            return false;
        }
        if (aiController.State != AIControllerNpcPrisoner.STATE.PRISONER)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ends every fight whose teams check as finished. The ends are applied after the loop because
    /// finishing removes the event from AIPrisonerEvents.
    /// </summary>
    private static void UpdateAIPrisonEventsServer()
    {
        AIPrisonManager.aiPrisonersEventsToDelete.Clear();
        foreach (KeyValuePair<int, AIPrisonManager.AIPrisonerEvent> aIPrisonerEvent in AIPrisonManager.AIPrisonerEvents)
        {
            AIPrisonManager.AIPrisonerEvent value = aIPrisonerEvent.Value;
            // FIGHT_INMATES is the only event type, so every event reaches the finish check.
            if (value.EventType != AIPrisonManager.EVENT_TYPE.FIGHT_INMATES)
            {
                continue;
            }
            bool isFinished = AIPrisonManager.CheckAIPrisonerEventFinishedFightInmates(value);
            if (!isFinished)
            {
                continue;
            }
            AIPrisonManager.aiPrisonersEventsToDelete.Add(value);
        }
        foreach (AIPrisonManager.AIPrisonerEvent prisonerEvent in AIPrisonManager.aiPrisonersEventsToDelete)
        {
            AIPrisonManager.NTFinishAIPrisonerEventServer(prisonerEvent);
        }
    }

    /// <summary>
    /// The finish packet carries only the ID and type, since the receiver looks the event up by ID.
    /// The linked AI event is removed with ENDED_WA.
    /// </summary>
    private static void NTFinishAIPrisonerEventServer(AIPrisonManager.AIPrisonerEvent aiPrisonerEvent)
    {
        NTS_AIPrisonEvent nTSAIPrisonEvent = new NTS_AIPrisonEvent()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            PrisonEventID = aiPrisonerEvent.ID,
            Type = (byte)aiPrisonerEvent.EventType,
            IsFinished = true
        };
        AIPrisonManager.NT_AIPrisonEvent(nTSAIPrisonEvent);
        NetworkAISpawnManager.SendAIPrisonEventServer(nTSAIPrisonEvent);
        AIEventManager.NT_TryAIEventRemoveServer(aiPrisonerEvent.EventID, AIEvent.REMOVE_REASON.ENDED_WA);
    }

    /// <summary>
    /// Both npcs must pass the relationship fight check. If the fight starts, every involved npc
    /// gets the same randomly drawn fight timer.
    /// </summary>
    public static bool TryCreateRSPrisonersInmatesFight(Npc npc0, Npc npc1)
    {
        if (!AIRelationShipManager.CheckIfValidForRSFight(npc0))
        {
            return false;
        }
        if (!AIRelationShipManager.CheckIfValidForRSFight(npc1))
        {
            return false;
        }
        AIPrisonManager.AIPrisonerEvent aIPrisonerEvent = AIPrisonManager.TryAddAIEventPrisonFightInmates(npc0, npc1);
        if (aIPrisonerEvent == null)
        {
            return false;
        }
        float fightTimer = TRandom.Range(AIRelationShipManager.RS_FIGHT_TIMER);
        foreach (Npc npc in aIPrisonerEvent.NpcsInvolved)
        {
            AIRelationShipManager.ResetTimerAfterStartFight(npc, fightTimer);
        }
        return true;
    }

    public static void NT_AIPrisonEventClient(NTS_AIPrisonEvent nts)
    {
        AIPrisonManager.NT_AIPrisonEvent(nts);
    }

    /// <summary>
    /// Dispatches on type and IsFinished; FIGHT_INMATES is the only type, and anything else returns
    /// null.
    /// </summary>
    private static AIPrisonManager.AIPrisonerEvent NT_AIPrisonEvent(NTS_AIPrisonEvent nts)
    {
        AIPrisonManager.EVENT_TYPE type = (AIPrisonManager.EVENT_TYPE)nts.Type;
        if (!nts.IsFinished)
        {
            if (type == AIPrisonManager.EVENT_TYPE.FIGHT_INMATES)
            {
                return AIPrisonManager.NT_AIPrisonEventFightInmates(nts);
            }
        }
        else if (type == AIPrisonManager.EVENT_TYPE.FIGHT_INMATES)
        {
            return AIPrisonManager.NT_AIPrisonEventFightInmatesFinish(nts);
        }
        return null;
    }

    /// <summary>
    /// Drops the event and returns each participant to PRISONER state with its melee weapon
    /// unequipped at the packet's timestamp.
    /// </summary>
    private static AIPrisonManager.AIPrisonerEvent NT_AIPrisonEventFightInmatesFinish(NTS_AIPrisonEvent nts)
    {
        AIPrisonManager.AIPrisonerEvent prisonerEvent = AIPrisonManager.GetAIPrisonEventByID(nts.PrisonEventID);
        AIPrisonManager.AIPrisonerEvents.Remove(prisonerEvent.ID);
        foreach (Npc npc in prisonerEvent.NpcsInvolved)
        {
            AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
            aIControllerNpcPrisoner.SetStatePrisoner();
            npc.NpcItemUseController.UnEquipWeaponMelee(nts.TimeStamp);
        }
        return prisonerEvent;
    }

    /// <summary>
    /// Registers the event, gives each participant a new instance of the
    /// ITEM_ID_SHARPENED_TOOTHBRUH item and puts its controller into fight state with the event ID.
    /// </summary>
    private static AIPrisonManager.AIPrisonerEvent NT_AIPrisonEventFightInmates(NTS_AIPrisonEvent nts)
    {
        AIPrisonManager.AIPrisonerEvent aIPrisonerEvent = AIPrisonManager.CreateAIPrisonEvent(nts);
        AIPrisonManager.AIPrisonerEvents.Add(aIPrisonerEvent.ID, aIPrisonerEvent);
        foreach (Npc npc in aIPrisonerEvent.NpcsInvolved)
        {
            // A separate item unit is created for each npc, so no two fighters share one.
            ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(AIPrisonManager.ITEM_ID_SHARPENED_TOOTHBRUH), 1, null, new ItemUnitResource.StatusX());
            npc.NpcItemUseController.EquipWeapon(itemUnitResource, nts.TimeStamp);
            AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
            aIControllerNpcPrisoner.SetStateFightInmates(aIPrisonerEvent.ID);
        }
        return aIPrisonerEvent;
    }

    /// <summary>
    /// Rebuilds the team lists from the packet's identity IDs; NpcsInvolved holds team0 followed by
    /// team1.
    /// </summary>
    private static AIPrisonManager.AIPrisonerEvent CreateAIPrisonEvent(NTS_AIPrisonEvent nts)
    {
        AIPrisonManager.AIPrisonerEvent aIPrisonerEvent = new AIPrisonManager.AIPrisonerEvent()
        {
            ID = nts.PrisonEventID,
            EventType = (AIPrisonManager.EVENT_TYPE)nts.Type
        };
        for (int i = 0; i < nts.NTIdentityIdsNpcsInvolvedTeam0.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIdsNpcsInvolvedTeam0[i]);
            aIPrisonerEvent.NpcsInvolvedTeam0.Add(npc);
            aIPrisonerEvent.NpcsInvolved.Add(npc);
        }
        for (int j = 0; j < nts.NTIdentityIdsNpcsInvolvedTeam1.Length; j++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIdsNpcsInvolvedTeam1[j]);
            aIPrisonerEvent.NpcsInvolvedTeam1.Add(npc);
            aIPrisonerEvent.NpcsInvolved.Add(npc);
        }
        return aIPrisonerEvent;
    }

    /// <summary>
    /// True as soon as any slot holds an imprisoned npc.
    /// </summary>
    public static bool IsBedLockedByPrisoner(BuildComponentBed buildComponentBed)
    {
        foreach (BedNpcSlot bedSlot in buildComponentBed.BedSlots)
        {
            if (!(bedSlot.ReferencedNpc != null) || !bedSlot.ReferencedNpc.NpcPrisonerController.IsNpcImprisoned())
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends the jobs of npcs progress-locked on this bed's slots when that job carries items to a
    /// bed build component for a PRISON job.
    /// </summary>
    public static void TryBreakUpNpcJobFromBedTypeSwitch(BuildComponentBed buildComponentBed)
    {
        foreach (BedNpcSlot bedSlot in buildComponentBed.BedSlots)
        {
            Npc referencedObject = bedSlot.ProgressLockNpc.GetReferencedObject() as Npc;
            if (referencedObject == null)
            {
                continue;
            }
            NpcJobTransportItemToBuildComponent currentJob = referencedObject.NpcJobController.CurrentJob as NpcJobTransportItemToBuildComponent;
            if (currentJob == null || currentJob.Type != NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_BED || currentJob.JobType != NpcJobTransportItemToBuildComponent.JOB_TYPE.PRISON)
            {
                continue;
            }
            NpcJobManager.FinishJobServer(referencedObject, JobBase.JOB_FINISHREASON_PRISONBED_INVALID);
        }
    }

    /// <summary>
    /// Removes the item 548 mood from both npcs.
    /// </summary>
    public static void TryMakeBreakUpAction(Npc npc0, Npc npc1)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }
        MoodManager.TryRemoveSMSelfByItemID(npc0.NpcStatusController, 548);
        MoodManager.TryRemoveSMSelfByItemID(npc1.NpcStatusController, 548);
    }

    /// <summary>
    /// Clears item 548 from both, then gives it to the partner of each imprisoned npc: if npc0 is
    /// held, npc1 gets it, and if npc1 is held, npc0 gets it.
    /// </summary>
    public static void TryMakeLoveAction(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }
        MoodManager.TryRemoveSMSelfByItemID(npc0.NpcStatusController, 548);
        MoodManager.TryRemoveSMSelfByItemID(npc1.NpcStatusController, 548);
        if (npc0.NpcPrisonerController.IsNpcImprisoned())
        {
            MoodManager.NTAddSMTemporarySelfWithOwnID(npc1.NpcStatusController, 548, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        }
        if (npc1.NpcPrisonerController.IsNpcImprisoned())
        {
            MoodManager.NTAddSMTemporarySelfWithOwnID(npc0.NpcStatusController, 548, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        }
    }

    /// <summary>
    /// Same steps as TryMakeLoveAction.
    /// </summary>
    public static void TryMakeMarriageAction(Npc npc0, Npc npc1, long timeStamp)
    {
        if (npc0 == null || npc1 == null)
        {
            return;
        }
        MoodManager.TryRemoveSMSelfByItemID(npc0.NpcStatusController, 548);
        MoodManager.TryRemoveSMSelfByItemID(npc1.NpcStatusController, 548);
        if (npc0.NpcPrisonerController.IsNpcImprisoned())
        {
            MoodManager.NTAddSMTemporarySelfWithOwnID(npc1.NpcStatusController, 548, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        }
        if (npc1.NpcPrisonerController.IsNpcImprisoned())
        {
            MoodManager.NTAddSMTemporarySelfWithOwnID(npc0.NpcStatusController, 548, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        }
    }

    /// <summary>
    /// Server only; elsewhere returns -1. Reserves an ID, builds a packet with a 20000 duration
    /// from the current game time, applies it locally and sends it; the returned ID is what
    /// GetProgressValueOfAIInteractionPrisoner takes.
    /// </summary>
    public static int NT_CreateAIInteractionPrisonerServer(Npc npc0, Npc npc1, AIPrisonManager.NTS_PRISONER_TYPE type)
    {
        if (!NTSettings.IsServer())
        {
            return -1;
        }
        int interactionID = AIPrisonManager.AIINTERACTION_PRISONER_ID;
        AIPrisonManager.AIINTERACTION_PRISONER_ID = interactionID + 1;
        NTS_AIPrisonInteraction nTSAIPrisonInteraction = new NTS_AIPrisonInteraction()
        {
            ID = interactionID,
            NTIdentityIDNpc0 = npc0.NTIdentity.ID,
            NTIdentityIDNpc1 = npc1.NTIdentity.ID,
            NTTime = 20000L,
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (byte)type
        };
        AIPrisonManager.NT_CreateAIInteractionPrisoner(nTSAIPrisonInteraction);
        NetworkAISpawnManager.SendAIPrisonInteractionServer(nTSAIPrisonInteraction);
        return nTSAIPrisonInteraction.ID;
    }

    /// <summary>
    /// Server only, and only for known IDs; the removal is applied locally and then sent.
    /// </summary>
    public static void NT_RemoveAIInteractionPrisonerServer(int id)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        if (!AIPrisonManager.AIInteractionPrisoners.ContainsKey(id))
        {
            return;
        }
        NTS_AIPrisonInteraction nTSAIPrisonInteraction = new NTS_AIPrisonInteraction()
        {
            ID = id,
            IsRemove = true
        };
        AIPrisonManager.NT_RemoveAIInteractionPrisoner(nTSAIPrisonInteraction);
        NetworkAISpawnManager.SendAIPrisonInteractionServer(nTSAIPrisonInteraction);
    }

    /// <summary>
    /// One packet type carries both creation and removal, told apart by IsRemove.
    /// </summary>
    public static void NT_CreateAIInteractionPrisonerClient(NTS_AIPrisonInteraction nts)
    {
        if (nts.IsRemove)
        {
            AIPrisonManager.NT_RemoveAIInteractionPrisoner(nts);
        }
        else
        {
            AIPrisonManager.NT_CreateAIInteractionPrisoner(nts);
        }
    }

    /// <summary>
    /// The timer is built with the packet's duration and then restarted from the packet's
    /// timestamp, so every peer starts it from the same game time.
    /// </summary>
    private static void NT_CreateAIInteractionPrisoner(NTS_AIPrisonInteraction nts)
    {
        AIPrisonManager.AIInteractionPrisoner aIInteractionPrisoner = new AIPrisonManager.AIInteractionPrisoner()
        {
            ID = nts.ID,
            Npc0 = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc0),
            Npc1 = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc1),
            NTTimerFinished = new NTTimerExpire(nts.NTTime),
            Type = (AIPrisonManager.NTS_PRISONER_TYPE)nts.Type
        };
        aIInteractionPrisoner.NTTimerFinished.ReInit(nts.TimeStamp, nts.NTTime);
        AIPrisonManager.AIInteractionPrisoners.Add(aIInteractionPrisoner.ID, aIInteractionPrisoner);
    }

    public static void NT_RemoveAIInteractionPrisoner(NTS_AIPrisonInteraction nts)
    {
        if (AIPrisonManager.AIInteractionPrisoners.ContainsKey(nts.ID))
        {
            AIPrisonManager.AIInteractionPrisoners.Remove(nts.ID);
        }
    }

    /// <summary>
    /// Completes each interaction whose timer ran out: both npcs' jobs end, the outcome follows the
    /// type, and the interaction is removed with the removal sent. Npc1 is the prisoner and Npc0
    /// the npc acting on it.
    /// </summary>
    private static void UpdateAIInteractionsPrisonersServer()
    {
        AIPrisonManager.aiInteractionsPrisonersToExecute.Clear();
        foreach (KeyValuePair<int, AIPrisonManager.AIInteractionPrisoner> aIInteractionPrisoner in AIPrisonManager.AIInteractionPrisoners)
        {
            AIPrisonManager.AIInteractionPrisoner value = aIInteractionPrisoner.Value;
            if (!value.NTTimerFinished.IsFinished())
            {
                continue;
            }
            AIPrisonManager.aiInteractionsPrisonersToExecute.Add(value);
        }
        foreach (AIPrisonManager.AIInteractionPrisoner interaction in AIPrisonManager.aiInteractionsPrisonersToExecute)
        {
            NpcJobManager.FinishJobServer(interaction.Npc0, JobBase.JOB_FINISHREASON_FINISHED);
            NpcJobManager.FinishJobServer(interaction.Npc1, JobBase.JOB_FINISHREASON_FINISHED);
            if (interaction.Type == AIPrisonManager.NTS_PRISONER_TYPE.LETFREE)
            {
                Npc prisoner = interaction.Npc1;
                // The captor is read from the prisoner's controller; GetCaptiveOfAIPlayerID gives
                // -2 when the prisoner is no longer in PRISONER or FIGHT_INMATES state.
                int captiveOfAIPlayerID = AIPrisonManager.GetCaptiveOfAIPlayerID(prisoner);
                AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(captiveOfAIPlayerID);
                AIPrisonManager.NT_AINpcPrisonLetFreeServer(aIPlayer, prisoner);
            }
            else if (interaction.Type == AIPrisonManager.NTS_PRISONER_TYPE.JOIN)
            {
                Npc prisoner = interaction.Npc1;
                int captiveOfAIPlayerID = AIPrisonManager.GetCaptiveOfAIPlayerID(prisoner);
                AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(captiveOfAIPlayerID);
                // Clamped chance from the map flag; the join example earlier gives 0.133 here.
                float chance = (float)AIPrisonManager.CalculateChanceJoin(interaction.Npc1, interaction.Npc0, true);
                Log.Writeln(string.Concat("Chance Join ", chance));
                bool isSuccess = TRandom.GetRandomCheck01(chance);
                // The debug flag forces success for both join and break-will attempts.
                if (DebugSettings.PRISONERS_INSTANT_JOIN)
                {
                    isSuccess = true;
                }
                // Failure is passed as !isSuccess; the next-interaction delay is drawn from
                // TIME_NEXT_INTERACTION and multiplied by 1000 in either case.
                AIPrisonManager.NT_AINpcPrisonJoinServer(aIPlayer, interaction.Npc0, interaction.Npc1, !isSuccess, (long)(TRandom.Range(AIPrisonManager.TIME_NEXT_INTERACTION) * 1000f));
            }
            else if (interaction.Type == AIPrisonManager.NTS_PRISONER_TYPE.BREAKWILL)
            {
                Npc prisoner = interaction.Npc1;
                int captiveOfAIPlayerID = AIPrisonManager.GetCaptiveOfAIPlayerID(prisoner);
                AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(captiveOfAIPlayerID);
                float chance = (float)AIPrisonManager.CalculateChanceBreakWill(interaction.Npc1, interaction.Npc0, true);
                Log.Writeln(string.Concat("Chance BreakWill ", chance));
                bool isSuccess = TRandom.GetRandomCheck01(chance);
                if (DebugSettings.PRISONERS_INSTANT_JOIN)
                {
                    isSuccess = true;
                }
                AIPrisonManager.NT_AINpcPrisonBreakWillServer(aIPlayer, interaction.Npc0, interaction.Npc1, !isSuccess, (long)(TRandom.Range(AIPrisonManager.TIME_NEXT_INTERACTION) * 1000f));
            }
            // Removal happens in this second loop, after the outcome, so AIInteractionPrisoners is
            // not changed while it is enumerated.
            AIPrisonManager.NT_RemoveAIInteractionPrisonerServer(interaction.ID);
        }
    }

    /// <summary>
    /// Timer progress as GetValue01 reports it, or 0 when the interaction is gone.
    /// </summary>
    public static float GetProgressValueOfAIInteractionPrisoner(int interactionID)
    {
        if (AIPrisonManager.AIInteractionPrisoners.ContainsKey(interactionID))
        {
            return AIPrisonManager.AIInteractionPrisoners[interactionID].NTTimerFinished.GetValue01();
        }
        return 0f;
    }

    public static void NT_AINpcPrisonClient(NTS_AIPrisonNpc nts)
    {
        AIPrisonManager.NT_AINpcPrison(nts);
    }

    /// <summary>
    /// nts.Type is an NT_PRISONER_TYPE ordinal matching the numbers written by the server methods
    /// (ADD 0 through BREAKWILLOVER 9); any other value does nothing.
    /// </summary>
    private static void NT_AINpcPrison(NTS_AIPrisonNpc nts)
    {
        AIPrisonManager.NT_PRISONER_TYPE type = (AIPrisonManager.NT_PRISONER_TYPE)nts.Type;
        if (type == AIPrisonManager.NT_PRISONER_TYPE.ADD)
        {
            AIPrisonManager.NT_AINpcPrisonAdd(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.LETFREE)
        {
            AIPrisonManager.NT_AINpcPrisonLetFree(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.JOIN)
        {
            AIPrisonManager.NT_AINpcPrisonJoin(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.BREAKWILL)
        {
            AIPrisonManager.NT_AINpcPrisonBreakWill(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.SELL)
        {
            AIPrisonManager.NT_AINpcPrisonSell(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.DIE)
        {
            AIPrisonManager.NT_AINpcPrisonDie(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.BREAKOUT)
        {
            AIPrisonManager.NT_AINpcPrisonBreakOut(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.RUNAWAY)
        {
            AIPrisonManager.NT_AINpcPrisonRunAway(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.WEAPONFOUND)
        {
            AIPrisonManager.NT_AINpcPrisonWeaponFound(nts);
        }
        else if (type == AIPrisonManager.NT_PRISONER_TYPE.BREAKWILLOVER)
        {
            AIPrisonManager.NT_AINpcPrisonBreakWillOver(nts);
        }
    }

    /// <summary>
    /// An npc in a break-out state that gets immobilized has its TPNL reset to the always-hostile
    /// value and its UI refreshed.
    /// </summary>
    public static void OnImmobilizePrisonerAction(Npc npc, long timeStamp)
    {
        if (npc == null)
        {
            return;
        }
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        if (aIControllerNpcPrisoner == null)
        {
            return;
        }
        if (aIControllerNpcPrisoner.IsInAnyBreakOutState())
        {
            npc.NpcMoveController.ResetTPNL(AIPlayerManager.GetTPNLAlwaysHostile());
            npc.UpdateUIReInit();
            npc.UpdateUI();
            PlayerNpcController.TryReInitExistingCreatureS(npc);
        }
    }

    /// <summary>
    /// Despawning in a break-out state is recorded as a flight against the last captor; the log
    /// message appears only when that captor is the main owner.
    /// </summary>
    public static void OnDespawnPrisonerAction(Npc npc)
    {
        if (npc == null)
        {
            return;
        }
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        if (aIControllerNpcPrisoner == null)
        {
            return;
        }
        if (aIControllerNpcPrisoner.IsInAnyBreakOutState())
        {
            if (npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerLastID() == NTSettings.MAIN_OWNER_ID)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_fled", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
            }
            AIFactionManager.AddAIPrisonManagerLeaveMapFledServer(npc, npc.NTIdentity.OwnerID, npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerLastID(), NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// On the server, removes the break-out AI event recorded on this controller with AUDIO_FAILED.
    /// </summary>
    public static void OnDetroyAIPrisonController(AIControllerNpcPrisoner aiController)
    {
        if (NTSettings.IsServer())
        {
            AIEventManager.NT_TryAIEventRemoveServer(aiController.AIEventIDBreakOut, AIEvent.REMOVE_REASON.AUDIO_FAILED);
        }
    }

    /// <summary>
    /// Shared exit path for every prisoner removal: drops the prisoner info, optionally clears
    /// captivity (a sale keeps it), removes the partner's mood 548 and the npc's mood 541, clears
    /// imprisonment while recording the last captor, unlinks the bed and recalculates the cell.
    /// </summary>
    private static void RemovePrisoner(Npc npc, AIPlayer aiPlayer, long timeStamp, bool isSetCativeFalse)
    {
        AIPrisonManager.AIPlayerPrisonInfos[aiPlayer.OwnerID].RemoveAIPrisonerInfo(npc.NTIdentity.ID);
        if (isSetCativeFalse)
        {
            npc.NpcStatusController.SetCaptive(false, timeStamp);
        }
        if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            MoodManager.TryRemoveSMSelfByItemID(npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc.NpcStatusController, 548);
        }
        MoodManager.TryRemoveSMSelfByItemID(npc.NpcStatusController, 541);
        // -2 is the same value this class returns for an npc with no captor.
        npc.NpcPrisonerController.SetImprisoned(false, -2);
        npc.NpcPrisonerController.SetImprisonedLastAIPlayerOwnerID(aiPlayer.OwnerID);
        // Gathered before UnlinkAIPrisoner, while the bed link still leads to the room.
        List<Npc> allPrisonersInRoom = AIPrisonManager.GetAllPrisonersInRoom(npc);
        BuildComponentBed.UnlinkAIPrisoner(npc, timeStamp);
        AIPrisonManager.RemoveAllPrisonCellMoodImpacts(npc, allPrisonersInRoom, timeStamp);
    }

    /// <summary>
    /// Server side of the weapon-found escape: rechecks imprisonment and captor, applies type 8
    /// locally and sends it, then has the controller look for a job outside, records faction
    /// influence and stores the new AI event's ID on the controller, where capture and controller
    /// destruction later remove it.
    /// </summary>
    public static void NT_AINpcPrisonWeaponFoundServer(Npc npc, long timeStamp)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
        if (aIPlayer == null)
        {
            return;
        }
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aIPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 8
        };
        // Applied before the job search so the controller is already in its weapon-found state
        // when it looks for a job.
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SearchNewJobForServerOutside();
        AIFactionManager.AddAIPrisonManagerWeaponFoundServer(npc, npc.NTIdentity.OwnerID, aIPlayer.OwnerID, NTTimeManager.NTTimeGame);
        int aiEventID = AIEventManager.TryAddAIEventPrisonerWeaponFoundServer(npc, aIPlayer.OwnerID);
        if (npc.AIController is AIControllerNpcPrisoner)
        {
            ((AIControllerNpcPrisoner)npc.AIController).AIEventIDBreakOut = aiEventID;
        }
    }

    /// <summary>
    /// Receiver side: removes the prisoner, resets TPNL to the always-hostile value, sets the
    /// weapon-found state and flee relations, refreshes UI and prison boards, and logs for the main
    /// owner.
    /// </summary>
    public static void NT_AINpcPrisonWeaponFound(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
        npc.NpcMoveController.ResetTPNL(AIPlayerManager.GetTPNLAlwaysHostile());
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SetStateWeaponFound();
        AIRelationShipManager.SetNpcRelationPrisonerFlee(npc, nts.TimeStamp, aIPlayer.OwnerID);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_weaponfound", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
        }
    }

    /// <summary>
    /// Run-away counterpart of NT_AINpcPrisonWeaponFoundServer, writing type 7.
    /// </summary>
    public static void NT_AINpcPrisonRunAwayServer(Npc npc, long timeStamp)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
        if (aIPlayer == null)
        {
            return;
        }
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aIPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 7
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SearchNewJobForServerOutside();
        AIFactionManager.AddAIPrisonManagerRunAwayServer(npc, npc.NTIdentity.OwnerID, aIPlayer.OwnerID, NTTimeManager.NTTimeGame);
        int aiEventID = AIEventManager.TryAddAIEventPrisonerRunAwayServer(npc, aIPlayer.OwnerID);
        if (npc.AIController is AIControllerNpcPrisoner)
        {
            ((AIControllerNpcPrisoner)npc.AIController).AIEventIDBreakOut = aiEventID;
        }
    }

    /// <summary>
    /// Run-away receiver; the same steps as weapon found apart from the controller state and the
    /// message key.
    /// </summary>
    public static void NT_AINpcPrisonRunAway(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
        npc.NpcMoveController.ResetTPNL(AIPlayerManager.GetTPNLAlwaysHostile());
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SetStateRunAway();
        AIRelationShipManager.SetNpcRelationPrisonerFlee(npc, nts.TimeStamp, aIPlayer.OwnerID);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_runaway", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
        }
    }

    /// <summary>
    /// Break-out counterpart writing type 6; TryAddAIEventPrisonBreakOut also calls it directly.
    /// </summary>
    public static void NT_AINpcPrisonBreakOutServer(Npc npc, long timeStamp)
    {
        if (!npc.NpcPrisonerController.IsNpcImprisoned())
        {
            return;
        }
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
        if (aIPlayer == null)
        {
            return;
        }
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aIPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 6
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SearchNewJobForServerOutside();
        AIFactionManager.AddAIPrisonManagerBreakOutServer(npc, npc.NTIdentity.OwnerID, aIPlayer.OwnerID, NTTimeManager.NTTimeGame);
        int aiEventID = AIEventManager.TryAddAIEventPrisonerBreakOutServer(npc, aIPlayer.OwnerID);
        if (npc.AIController is AIControllerNpcPrisoner)
        {
            ((AIControllerNpcPrisoner)npc.AIController).AIEventIDBreakOut = aiEventID;
        }
    }

    /// <summary>
    /// Unlike the other escapes, the npc is armed with a new ITEM_ID_SHARPENED_TOOTHBRUH item and
    /// its TPNL is reset to uint.MaxValue rather than the always-hostile value.
    /// </summary>
    public static void NT_AINpcPrisonBreakOut(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
        ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(AIPrisonManager.ITEM_ID_SHARPENED_TOOTHBRUH), 1, null, new ItemUnitResource.StatusX());
        npc.NpcItemUseController.EquipWeapon(itemUnitResource, nts.TimeStamp);
        npc.NpcMoveController.ResetTPNL(uint.MaxValue);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SetStateBreakOut();
        AIRelationShipManager.SetNpcRelationPrisonerFlee(npc, nts.TimeStamp, aIPlayer.OwnerID);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_breakout", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
        }
    }

    /// <summary>
    /// Handles only npcs under a prisoner controller with a captor. A death counts as an execution
    /// when the killer belongs to the captor and the last hit came less than 15 (game time divided
    /// by 1000) before: the captor's npc landing its last hit 10 before gives an execution; at 20,
    /// or with no killer, the death is a plain one.
    /// </summary>
    public static void NT_AINpcPrisonDieServer(Npc npc, long timeStamp, Npc killer)
    {
        if (npc == null)
        {
            return;
        }
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        if (aIControllerNpcPrisoner == null)
        {
            return;
        }
        AIPlayer aIPlayerPrisonerOwner = aIControllerNpcPrisoner.AIPlayerPrisonerOwner;
        if (aIPlayerPrisonerOwner == null)
        {
            return;
        }
        float secondsSinceLastHit = (float)(NTTimeManager.NTTimeGame - npc.NpcStatusController.TimeStampLastHit) / 1000f;
        bool isExecuted = (killer == null || killer.NTIdentity.OwnerID != aIPlayerPrisonerOwner.OwnerID ? false : secondsSinceLastHit < 15f);
        if (isExecuted)
        {
            AIFactionManager.AddAIPrisonManagerExecutedServer(npc, npc.NTIdentity.OwnerID, aIPlayerPrisonerOwner.OwnerID);
        }
        else
        {
            AIFactionManager.AddAIPrisonManageDiedServer(npc, npc.NTIdentity.OwnerID, aIPlayerPrisonerOwner.OwnerID);
        }
        // Type 5 is DIE; IsExecuted tells receivers which message to show.
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aIPlayerPrisonerOwner.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 5,
            IsExecuted = isExecuted
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
    }

    /// <summary>
    /// Removes the prisoner, refreshes UI and boards, picks the executed or died message for the
    /// main owner, and records negative influence for every captor.
    /// </summary>
    public static void NT_AINpcPrisonDie(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            if (nts.IsExecuted)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_executed", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
            }
            else
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_died", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
            }
        }
        AIFactionManager.LogMsgNegativeInfluence(npc.NTIdentity.OwnerID, nts.AIPlayerID);
    }

    /// <summary>
    /// Hands a prisoner to a trader's group: the buyer's job ends and it leaves its controller
    /// before a type 4 packet carries the trader's controller ID and a seed; afterwards the group
    /// finds the npc a job.
    /// </summary>
    public static void NT_AINpcPrisonSellServer(Npc npcTrader, Npc npcBuy, int aiPlayerIDSeller)
    {
        NpcJobManager.FinishJobServer(npcBuy, JobBase.JOB_FINISHREASON_JOBINVALID);
        AINpcManager.TryRemoveNpcFromAIController(npcBuy, NTTimeManager.NTTimeGame);
        AIFactionManager.AddAIPrisonManagerSoldServer(npcBuy, npcBuy.NTIdentity.OwnerID, aiPlayerIDSeller);
        AIFactionManager.AddAIPrisonManagerSoldAll(npcBuy.NTIdentity.OwnerID, aiPlayerIDSeller);
        // The seed travels in the packet, so every peer passes the same value to ReAssignNpcOwner.
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayerIDSeller,
            NTIdentityIDNpc = npcBuy.NTIdentity.ID,
            AIControllerID = npcTrader.AIController.ID,
            Seed = TRandom.GetRandomSeedNetwork(),
            Type = 4
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        AIControllerNpcGroup aIControllerNpcGroup = npcTrader.AIController as AIControllerNpcGroup;
        aIControllerNpcGroup.SearchNewJobForServerOutside(npcBuy);
    }

    /// <summary>
    /// Sale receiver: records influence for the main owner, removes the prisoner while keeping it
    /// captive, adds moods 134 and 532, moves it into the trader's group as a sale member under the
    /// trader's owner, sets its interaction to the captive dialog and gives it a supply bag.
    /// </summary>
    private static void NT_AINpcPrisonSell(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            AIFactionManager.LogMsgNegativeInfluenceMulti(AIFactionManager.GetPrisonerManagerSoldAllAIPlayerIDs(npc.NTIdentity.OwnerID, nts.AIPlayerID), nts.AIPlayerID);
        }
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, false);
        MoodManager.NTAddSMExpireSelf(npc.NpcStatusController, 134, nts.TimeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648, -3.40282347E+38f);
        MoodManager.NTAddSMTemporarySelfWithOwnID(npc.NpcStatusController, 532, nts.TimeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        AIControllerNpcGroup aIControllerAs = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(nts.AIControllerID);
        npc.AIController = aIControllerAs;
        // ReAssignNpcOwner returns the npc to use from here on, so the local is replaced before
        // the remaining calls.
        npc = MainManager.NpcManager.ReAssignNpcOwner(npc, aIControllerAs.AIPlayerThis.OwnerID, nts.Seed, nts.TimeStamp);
        AINpcManager.TryReassignNpcScheduleByController(npc, aIControllerAs, "default");
        npc.NpcMoveController.ResetTPNL(uint.MaxValue);
        npc.NpcInteractController.InteractType = CreatureInteractController.INTERACT_TYPE.TRADE_ITEM;
        aIControllerAs.AddMemberSell(npc);
        npc.NpcPrisonerController.SetSoldToColonistTrader(true, nts.TimeStamp);
        AINpcGroupCreateInfo aInfo = aIControllerAs.GetAIInfo();
        AINpcGroupInteractionInfo aINpcGroupInteractionInfo = AINpcCreateManager.GetAINpcGroupInteractionInfo(aInfo.AINpcGroupInteractionInfoKS);
        npc.NpcInteractController.ResetFromPrisonerSell(aINpcGroupInteractionInfo.AIDialogKeyCaptive, aIPlayer.OwnerID);
        NpcCreator.CreateSupplyBagForNpc(npc, AINpcCreateManager.GetAINpcCreateSupplyBagInfo(aInfo.AINpcCreateSupplyBagInfoKS));
        AIRelationShipManager.SetNpcRelationPrisonerSell(npc, nts.TimeStamp, aIPlayer.OwnerID, aIControllerAs);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
    }

    /// <summary>
    /// Starting morale for a fresh capture: 40 when the npc's controller is hostile to the captor,
    /// 45 otherwise.
    /// </summary>
    private static float CalculateMoraleByDimplomacyStatus(Npc npc, AIPlayer aiPlayer)
    {
        if (AIF.IsAIControllerHostileToAIPlayerID(npc, aiPlayer.OwnerID))
        {
            return 40f;
        }
        return 45f;
    }

    /// <summary>
    /// Imprisons an npc in a bed. Morale is recalculated only when the reset timer has run out,
    /// which also restarts that timer; inside the window a recaptured npc keeps its current morale.
    /// IsImprisonedAgain is true only when the npc came from a prisoner controller whose last
    /// captor is this player.
    /// </summary>
    public static void NT_AINpcPrisonAddServer(AIPlayer aiPlayer, Npc npc, BuildComponentBed buildComponentBed)
    {
        // The old controller is kept so it can be told of the capture after the npc has left it.
        AIControllerBase aIController = npc.AIController;
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        AINpcManager.TryRemoveNpcFromAIController(npc, NTTimeManager.NTTimeGame);
        float morale = 50f;
        if (npc.NpcPrisonerController.NTTimerResetMoral.IsFinished())
        {
            morale = AIPrisonManager.CalculateMoraleByDimplomacyStatus(npc, aiPlayer);
            npc.NpcPrisonerController.NTTimerResetMoral.ReInit(NTTimeManager.NTTimeGame, (long)(AIPrisonManager.MORALE_RESET_TIME * 1000f));
        }
        else
        {
            morale = npc.NpcPrisonerController.CurrentMorale;
        }
        // Type 0 is ADD; Morale carries the value picked above so every peer starts from it.
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            AIControllerID = -1,
            BuildComponentBedID = buildComponentBed.NTIdentity.ID,
            IsImprisonedAgain = (aIControllerNpcPrisoner == null ? false : npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerLastID() == aiPlayer.OwnerID),
            Type = 0,
            Morale = morale
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        // Pending destroy and move jobs on the bed are cancelled so the cell stays in place.
        AIPrisonManager.DestroyAllLinkedPrisonBedRelatedJobsServer(buildComponentBed);
        if (AINpcManager.IsAIControllerStillExisting(aIController))
        {
            aIController.TryMakeImprisonedMemberAction(npc, aiPlayer.OwnerID);
        }
        // A recaptured escapee's break-out AI event ends as a success.
        if (NTSettings.IsServer() && aIControllerNpcPrisoner != null)
        {
            AIEventManager.NT_TryAIEventRemoveServer(aIControllerNpcPrisoner.AIEventIDBreakOut, AIEvent.REMOVE_REASON.AUDIO_SUCCES);
        }
    }

    /// <summary>
    /// Receiver side of a capture: creates a prisoner controller, records the prisoner, links the
    /// bed, sets captive and mood 541, clears the supply bag, sets morale and imprisonment, starts
    /// all three escape timers, loads prisoner schedules, gives a partner mood 548, updates
    /// relations and cell moods, then refreshes UI and boards.
    /// </summary>
    private static void NT_AINpcPrisonAdd(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = AINpcManager.CreateAIControllerPrison(AIMainManager.GetNextAICONTROLLERID(), aIPlayer, npc, nts.TimeStamp);
        AIPrisonManager.AIPlayerPrisonInfos[aIPlayer.OwnerID].AddAIPrisonerInfo(npc.NTIdentity.ID);
        BuildComponentBed buildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(nts.BuildComponentBedID);
        buildComponentBed.LinkAIPrisoner(npc, nts.TimeStamp);
        npc.NpcStatusController.SetCaptive(true, nts.TimeStamp);
        MoodManager.NTAddSMTemporarySelfWithOwnID(npc.NpcStatusController, 541, nts.TimeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        npc.NpcItemUseController.SupplyBagController.SetNull();
        // Morale is set before SetImprisoned, and the escape timers start from the packet
        // timestamp so peers agree on them.
        npc.NpcPrisonerController.SetUpFromSetImprisoned(nts.TimeStamp, nts.Morale);
        npc.NpcPrisonerController.SetImprisoned(true, nts.AIPlayerID);
        AIPrisonManager.ResetNpcPrisonControllerCheckRunAwayServer(npc, nts.TimeStamp);
        AIPrisonManager.ResetNpcPrisonControllerCheckBreakOutServer(npc, nts.TimeStamp);
        AIPrisonManager.ResetNpcPrisonControllerCheckWeaponFoundServer(npc, nts.TimeStamp);
        NpcCreator.CreateSchedulesForNpcFromTrait(npc, "prisoner");
        if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip())
        {
            MoodManager.NTAddSMTemporarySelfWithOwnID(npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveReleationShipInfo().Npc.NpcStatusController, 548, nts.TimeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
        }
        AIRelationShipManager.SetNpcRelationPrisonerAdd(npc, nts.TimeStamp, aIPlayer.OwnerID);
        // Runs after the bed link and SetImprisoned, since the cell calculation reaches the room
        // through the bed and skips npcs that are not imprisoned.
        AIPrisonManager.ReCalculatePrisonCellMoodImpactsSingleAll(npc, nts.TimeStamp);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        npc.NpcMoveController.ResetTPNL(0u);
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        AIFactionManager.AddAIPrisonManagerAddStaticBoth(npc, npc.NTIdentity.OwnerID, aIPlayer.OwnerID, nts.TimeStamp);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            TutorialManager.CheckTutorialSectionTriggeredByFirstPrisoner();
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg((nts.IsImprisonedAgain ? "ui_ingame_logmsg_prison_add_again" : "ui_ingame_logmsg_prison_add"), new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_ORANGE) }), true, new Color[] { MainManager.Constants.COLOR_LM_ORANGE }), npc);
            // The influence message is logged only for a first capture, not a recapture by the
            // same captor.
            if (!nts.IsImprisonedAgain)
            {
                AIFactionManager.LogMsgNegativeInfluence(npc.NTIdentity.OwnerID, aIPlayer.OwnerID);
            }
        }
    }

    /// <summary>
    /// Cancels an existing destroy job and a pending move for the bed, then re-inits the component.
    /// </summary>
    private static void DestroyAllLinkedPrisonBedRelatedJobsServer(BuildComponent buildComponentBed)
    {
        TerrainJobDestroyBuildComponent terrainJobDestroyBuildComponent = TerrainJobManager.CheckIfTerrainJobDestroyBuildComponentAlreadyExists(buildComponentBed);
        BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(buildComponentBed, null);
        if (terrainJobDestroyBuildComponent != null)
        {
            List<TerrainJobBase> terrainJobBases = new List<TerrainJobBase>();
            terrainJobBases.Add(terrainJobDestroyBuildComponent);
            BuildStructureManager.DestroyTerrainJobsServer(terrainJobBases);
        }
        if (buildMoveInfo != null)
        {
            BuildMoveManager.TryCancelBuildComponentMoveServer(buildMoveInfo);
        }
        PlayerBuildComponentController.TryReInitBuildComponent(buildComponentBed);
    }

    /// <summary>
    /// Release: records faction influence, applies and sends a type 1 packet, then the freed npc
    /// looks for a job outside.
    /// </summary>
    public static void NT_AINpcPrisonLetFreeServer(AIPlayer aiPlayer, Npc npc)
    {
        AIFactionManager.AddAIPrisonManagerLetFreeServer(npc, npc.NTIdentity.OwnerID, aiPlayer.OwnerID);
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            AIPlayerID = aiPlayer.OwnerID,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 1
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SearchNewJobForServerOutside();
    }

    /// <summary>
    /// Receiver: removes the prisoner, restarts its interaction timer, resets TPNL to
    /// uint.MaxValue, sets the free state and relations, and refreshes UI and boards.
    /// </summary>
    private static void NT_AINpcPrisonLetFree(NTS_AIPrisonNpc nts)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        AIPrisonManager.AIPlayerPrisonInfos[aIPlayer.OwnerID].RemoveAIPrisonerInfo(npc.NTIdentity.ID);
        AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
        npc.NpcPrisonerController.ReInitInteractionTimer(nts.TimeStamp, nts.TimeNextInteraction);
        npc.NpcMoveController.ResetTPNL(uint.MaxValue);
        AIControllerNpcPrisoner aIControllerNpcPrisoner = npc.AIController as AIControllerNpcPrisoner;
        aIControllerNpcPrisoner.SetStateFree();
        AIRelationShipManager.SetNpcRelationPrisonerLetFree(npc, nts.TimeStamp, aIPlayer.OwnerID);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        PlayerNpcController.TryReInitExistingCreatureS(npc);
        if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_letfree", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_ORANGE) }), true, new Color[] { MainManager.Constants.COLOR_LM_ORANGE }), npc);
        }
    }

    /// <summary>
    /// Failure sends type 2 with IsInteractionFailed and the delay. Success reassigns npc1 to the
    /// captor with npc0 as the acting npc, packs npc0's charisma sync built from that result into
    /// the packet, applies and sends it, then adds a join AI event and adjusts colonist request
    /// timing.
    /// </summary>
    public static void NT_AINpcPrisonJoinServer(AIPlayer aiPlayer, Npc npc0, Npc npc1, bool isInteractionFailed, long timeNextInteraction)
    {
        if (isInteractionFailed)
        {
            NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
            {
                TimeStamp = NTTimeManager.NTTimeGame,
                AIPlayerID = aiPlayer.OwnerID,
                NTIdentityIDNpc = npc1.NTIdentity.ID,
                Type = 2,
                IsInteractionFailed = true,
                TimeNextInteraction = timeNextInteraction
            };
            AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
            NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        }
        else
        {
            AIFactionManager.AddAIPrisonManagerJoinServer(npc1, npc1.NTIdentity.OwnerID, aiPlayer.OwnerID);
            Npc npc = npc0;
            List<Npc> npcs = new List<Npc>();
            npcs.Add(npc1);
            int reassignResult = AINpcManager.NT_AIReAssignNpcsOwnerServer(npc, npcs, aiPlayer.OwnerID, AINpcManager.ASSIGN_TYPE.PRISONER_MEMBER, AINpcManager.SCHEDULE_TYPE.MAIN_PLAYER);
            NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
            {
                TimeStamp = NTTimeManager.NTTimeGame,
                AIPlayerID = aiPlayer.OwnerID,
                NTIdentityIDNpc = npc1.NTIdentity.ID,
                Type = 2,
                NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Charism(npc0, reassignResult)
            };
            AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
            NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
            AIEventManager.TryAddAIEventPrisonerJoinServer(npc1);
            AIEventTriggerColonistRequestManager.ImpactColonistRequestTimeOnJoinPrisoner(npc1.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Failure only restarts the prisoner's interaction timer and informs the main owner. Success
    /// applies the skill sync first, then removes the prisoner, sets mood to MOOD_WHEN_JOIN, runs
    /// trait actions for the new owner and rechecks bed expectations.
    /// </summary>
    private static void NT_AINpcPrisonJoin(NTS_AIPrisonNpc nts)
    {
        if (nts.IsInteractionFailed)
        {
            AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
            npc.NpcPrisonerController.ReInitInteractionTimer(nts.TimeStamp, nts.TimeNextInteraction);
            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_join_failed", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
            }
        }
        else
        {
            NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
            AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
            AIPrisonManager.RemovePrisoner(npc, aIPlayer, nts.TimeStamp, true);
            npc.NpcPrisonerController.ReInitInteractionTimer(nts.TimeStamp, nts.TimeNextInteraction);
            npc.NpcStatusController.StatusMoodController.SetValue(AIPrisonManager.MOOD_WHEN_JOIN);
            NpcTraitManager.MakeNpcTraitActionOnDieOrSpawn(npc.NTIdentity.OwnerID, nts.TimeStamp);
            NpcTraitManager.MakeNpcActionAfterReAssign(npc, nts.TimeStamp);
            NpcExpectationManager.ReCheckNpcExpectationsBed(npc, nts.TimeStamp);
            AIRelationShipManager.SetNpcRelationPrisonerJoin(npc, nts.TimeStamp, aIPlayer.OwnerID);
            npc.UpdateUIReInit();
            npc.UpdateUI();
            AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
        }
    }

    /// <summary>
    /// Same split as joining, with type 3; success carries no skill data and adds a break-will AI
    /// event for npc0's owner.
    /// </summary>
    public static void NT_AINpcPrisonBreakWillServer(AIPlayer aiPlayer, Npc npc0, Npc npc1, bool isInteractionFailed, long timeNextInteraction)
    {
        if (isInteractionFailed)
        {
            NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
            {
                TimeStamp = NTTimeManager.NTTimeGame,
                AIPlayerID = aiPlayer.OwnerID,
                NTIdentityIDNpc = npc1.NTIdentity.ID,
                Type = 3,
                IsInteractionFailed = isInteractionFailed,
                TimeNextInteraction = timeNextInteraction
            };
            AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
            NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
        }
        else
        {
            NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
            {
                TimeStamp = NTTimeManager.NTTimeGame,
                AIPlayerID = aiPlayer.OwnerID,
                NTIdentityIDNpc = npc1.NTIdentity.ID,
                Type = 3
            };
            AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
            NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
            AIEventManager.TryAddAIEventPrisonerBreakWillServer(npc1, npc0.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Success adds mood 133, restarts the interaction timer and marks the will broken. For the
    /// main owner the pending interaction is switched with INTERACT_TYPE.NULL; both branches in
    /// NT_SwitchAIPrisonerIsStuffClient then set NULL, and its broken-will guard lets NULL through.
    /// </summary>
    private static void NT_AINpcPrisonBreakWill(NTS_AIPrisonNpc nts)
    {
        if (nts.IsInteractionFailed)
        {
            AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
            npc.NpcPrisonerController.ReInitInteractionTimer(nts.TimeStamp, nts.TimeNextInteraction);
            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_breakwill_failed", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_RED) }), true, new Color[] { MainManager.Constants.COLOR_LM_RED }), npc);
            }
        }
        else
        {
            AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(nts.AIPlayerID);
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
            MoodManager.TryADDSMSelf(npc.NpcStatusController, 133, nts.TimeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
            npc.NpcPrisonerController.ReInitInteractionTimer(nts.TimeStamp, nts.TimeNextInteraction);
            npc.NpcPrisonerController.SetWillBroken(true, nts.TimeStamp);
            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                AIPrisonManager.NT_SwitchAIPrisonerIsStuffClient(aIPlayer.OwnerID, npc, false, false, true, AIPrisonManager.INTERACT_TYPE.NULL);
            }
            AIRelationShipManager.SetNpcRelationPrisonerBreakWill(npc, nts.TimeStamp, aIPlayer.OwnerID);
            npc.UpdateUIReInit();
            npc.UpdateUI();
            AIPrisonManager.TryReInitBuildComponents(aIPlayer.OwnerID);
            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_breakwill_success", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN) }), true, new Color[] { MainManager.Constants.COLOR_LM_GREEN }), npc);
            }
        }
    }

    /// <summary>
    /// Ends a broken will with a type 9 packet; no captor ID is written into it.
    /// </summary>
    public static void NT_AINpcPrisonBreakWillOverServer(Npc npc, long timeNextInteraction)
    {
        NTS_AIPrisonNpc nTSAIPrisonNpc = new NTS_AIPrisonNpc()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDNpc = npc.NTIdentity.ID,
            Type = 9
        };
        AIPrisonManager.NT_AINpcPrison(nTSAIPrisonNpc);
        NetworkAISpawnManager.SendAIPrisonNpcServer(nTSAIPrisonNpc);
    }

    /// <summary>
    /// Removes mood 133 and clears the broken will; the message appears only when the main owner
    /// holds the prisoner.
    /// </summary>
    private static void NT_AINpcPrisonBreakWillOver(NTS_AIPrisonNpc nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        MoodManager.TryRemoveSMSelfByItemID(npc.NpcStatusController, 133);
        npc.NpcPrisonerController.SetWillBroken(false, nts.TimeStamp);
        npc.UpdateUIReInit();
        npc.UpdateUI();
        AIPrisonManager.TryReInitBuildComponents(-2);
        if (npc.NpcPrisonerController.IsNpcImprisonedBy(NTSettings.MAIN_OWNER_ID))
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.ReplaceColors(LanguageManager.CreateMsg("ui_ingame_logmsg_prison_breakwill_over", new LMColorMsg[] { new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_GREEN) }), true, new Color[] { MainManager.Constants.COLOR_LM_GREEN }), npc);
        }
    }

    /// <summary>
    /// True only for the exact outfit ForceClothesChangePrisoner applies: nothing in
    /// ClothesLookSlotH, item 15100 in ClothesLookSlot0 with colour 11 of the default_clothes set
    /// as R, item 15203 in ClothesLookSlot1 with colours 65 and 11 as R and G, IsC0Out on, and
    /// ClothesLookSlotS holding 15400 with colour 0 for SHORTSIGHTED npcs but empty for every other
    /// npc.
    /// </summary>
    public static bool CheckIfWearingPrisonClothes(Npc npc)
    {
        if (npc.NpcLookController.ClothesLookSlotH.WantItemClothes.CurrentValue != null)
        {
            return false;
        }
        if (npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue == null || npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue.PSIItem.ID != PRISON_CLOTH_C0_ID)
        {
            return false;
        }
        if (!Tools.CompColor32(npc.NpcLookController.ClothesLookSlot0.WantColorR.CurrentValue, NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[11]))
        {
            return false;
        }
        if (npc.NpcLookController.ClothesLookSlot1.WantItemClothes.CurrentValue == null || npc.NpcLookController.ClothesLookSlot1.WantItemClothes.CurrentValue.PSIItem.ID != PRISON_CLOTH_C1_ID)
        {
            return false;
        }
        if (!Tools.CompColor32(npc.NpcLookController.ClothesLookSlot1.WantColorR.CurrentValue, NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[65]))
        {
            return false;
        }
        if (!Tools.CompColor32(npc.NpcLookController.ClothesLookSlot1.WantColorG.CurrentValue, NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[11]))
        {
            return false;
        }
        if (!npc.NpcLookController.WantBoolIsC0Out.CurrentValue)
        {
            return false;
        }
        if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED))
        {
            if (npc.NpcLookController.ClothesLookSlotS.WantItemClothes.CurrentValue == null || npc.NpcLookController.ClothesLookSlotS.WantItemClothes.CurrentValue.PSIItem.ID != PRISON_CLOTH_S_ID)
            {
                return false;
            }
            if (!Tools.CompColor32(npc.NpcLookController.ClothesLookSlotS.WantColorR.CurrentValue, NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[0]))
            {
                return false;
            }
        }
        else if (npc.NpcLookController.ClothesLookSlotS.WantItemClothes.CurrentValue != null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the outfit CheckIfWearingPrisonClothes expects. ClothesLookSlotS is cleared first, so
    /// npcs without SHORTSIGHTED end with it empty; ResetLookPrisoner runs last, after every wanted
    /// value is set.
    /// </summary>
    public static void ForceClothesChangePrisoner(Npc npc)
    {
        npc.NpcLookController.ClothesLookSlotH.WantItemClothes.CurrentValue = null;
        npc.NpcLookController.ClothesLookSlotS.WantItemClothes.CurrentValue = null;
        npc.NpcLookController.ClothesLookSlot0.WantItemClothes.CurrentValue = ItemDataBase.GetItemByID(PRISON_CLOTH_C0_ID);
        npc.NpcLookController.ClothesLookSlot0.WantColorR.CurrentValue = NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[11];
        npc.NpcLookController.ClothesLookSlot1.WantItemClothes.CurrentValue = ItemDataBase.GetItemByID(PRISON_CLOTH_C1_ID);
        npc.NpcLookController.ClothesLookSlot1.WantColorR.CurrentValue = NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[65];
        npc.NpcLookController.ClothesLookSlot1.WantColorG.CurrentValue = NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[11];
        npc.NpcLookController.WantBoolIsC0Out.CurrentValue = true;
        if (npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.SHORTSIGHTED))
        {
            npc.NpcLookController.ClothesLookSlotS.WantItemClothes.CurrentValue = ItemDataBase.GetItemByID(PRISON_CLOTH_S_ID);
            npc.NpcLookController.ClothesLookSlotS.WantColorR.CurrentValue = NpcCustomizationManager.NpcColorSets["default_clothes"].Colors[0];
        }
        npc.NpcLookController.ResetLookPrisoner();
    }

    /// <summary>
    /// True when the creature is an npc under a prisoner controller whose captor has the given ID
    /// and that ID has prison info.
    /// </summary>
    public static bool IsNpcCaptiveOf(Creature creature, int aiPlayerIDPrisonerOwner)
    {
        Npc npc = creature as Npc;
        if (npc == null || !(npc.AIController is AIControllerNpcPrisoner) || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(aiPlayerIDPrisonerOwner))
        {
            return false;
        }
        return ((AIControllerNpcPrisoner)npc.AIController).AIPlayerPrisonerOwner.OwnerID == aiPlayerIDPrisonerOwner;
    }

    /// <summary>
    /// Captor owner ID while the npc is in PRISONER or FIGHT_INMATES state and the captor has
    /// prison info; -2 in every other case, including escape states.
    /// </summary>
    public static int GetCaptiveOfAIPlayerID(Npc npc)
    {
        if (npc == null)
        {
            return -2;
        }
        AIControllerNpcPrisoner aIController = npc.AIController as AIControllerNpcPrisoner;
        if (aIController == null || aIController.State != AIControllerNpcPrisoner.STATE.PRISONER && aIController.State != AIControllerNpcPrisoner.STATE.FIGHT_INMATES || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(aIController.AIPlayerPrisonerOwner.OwnerID))
        {
            return -2;
        }
        return aIController.AIPlayerPrisonerOwner.OwnerID;
    }

    /// <summary>
    /// Captor ID of any prisoner controller regardless of its state; -2 without one.
    /// </summary>
    public static int GetAIPlayerOwnerOfAIController(Npc npc)
    {
        if (npc == null || !(npc.AIController is AIControllerNpcPrisoner))
        {
            return -2;
        }
        return ((AIControllerNpcPrisoner)npc.AIController).AIPlayerPrisonerOwner.OwnerID;
    }

    public static void OnBuildComponentNoticeBoardAddAction(BuildComponentNoticeBoard b)
    {
    }

    public static void OnBuildComponentNoticeBoardRemoveAction(BuildComponentNoticeBoard b)
    {
    }

    /// <summary>
    /// Resolves the owner's prisoner IDs into the shared npcsOwner list, skipping IDs that no
    /// longer resolve; the next call clears the list.
    /// </summary>
    public static List<Npc> GetAllNpcsPrisonerOfAIPlayer(int aiPlayerIDPrisonerOwner)
    {
        AIPrisonManager.npcsOwner.Clear();
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(aiPlayerIDPrisonerOwner))
        {
            return AIPrisonManager.npcsOwner;
        }
        AIPlayerPrisonInfo prisonInfo = AIPrisonManager.AIPlayerPrisonInfos[aiPlayerIDPrisonerOwner];
        foreach (AIPlayerPrisonInfo.AIPrisonerInfo aIPrisonerInfo in prisonInfo.AIPrisonerInfos)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(aIPrisonerInfo.NpcID);
            if (npc == null)
            {
                continue;
            }
            AIPrisonManager.npcsOwner.Add(npc);
        }
        return AIPrisonManager.npcsOwner;
    }

    /// <summary>
    /// First notice board of PRISON type owned by aiPlayerID, or null.
    /// </summary>
    public static BuildComponentNoticeBoard GetPrisonBoard(int aiPlayerID)
    {
        foreach (BuildComponentNoticeBoard buildComponentsNoticeBoard in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            if (buildComponentsNoticeBoard.DefineType != BuildComponentNoticeBoard.DEFINE_TYPE.PRISON || buildComponentsNoticeBoard.NTIdentity.OwnerID != aiPlayerID)
            {
                continue;
            }
            return buildComponentsNoticeBoard;
        }
        return null;
    }

    /// <summary>
    /// Toggles the medication and feeding flags and sets or clears the pending interaction;
    /// choosing the current type again clears it to NULL. A broken-will prisoner refuses JOIN and
    /// BREAKWILL, and only prisoners listed in the owner's info change. The controller's state
    /// update is pushed at the end.
    /// </summary>
    public static void NT_SwitchAIPrisonerIsStuffClient(int aiPlayerIDOwnerPrisoner, Npc npc, bool isSwitchMedicate, bool isSwitchFood, bool isChangeInteract, AIPrisonManager.INTERACT_TYPE interactType)
    {
        if (npc == null || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(aiPlayerIDOwnerPrisoner))
        {
            return;
        }
        if (npc.NpcPrisonerController.IsWillBroken() && (interactType == AIPrisonManager.INTERACT_TYPE.BREAKWILL || interactType == AIPrisonManager.INTERACT_TYPE.JOIN))
        {
            return;
        }
        AIPlayerPrisonInfo.AIPrisonerInfo aIPrisonerInfoByNpcID = AIPrisonManager.AIPlayerPrisonInfos[aiPlayerIDOwnerPrisoner].GetAIPrisonerInfoByNpcID(npc.NTIdentity.ID);
        if (aIPrisonerInfoByNpcID == null)
        {
            return;
        }
        if (isSwitchMedicate)
        {
            npc.NpcPrisonerController.IsToMedicate = !npc.NpcPrisonerController.IsToMedicate;
        }
        if (isSwitchFood)
        {
            npc.NpcPrisonerController.IsToFeed = !npc.NpcPrisonerController.IsToFeed;
        }
        if (isChangeInteract)
        {
            if (interactType == npc.NpcPrisonerController.InteractType)
            {
                npc.NpcPrisonerController.InteractType = AIPrisonManager.INTERACT_TYPE.NULL;
            }
            else
            {
                npc.NpcPrisonerController.InteractType = interactType;
            }
        }
        npc.NpcPrisonerController.NTStateUpdateFromAIPrisonManagerClient();
    }

    public static void NT_SwitchAIPrisonerIsToFeedClient(int aiPlayerIDOwnerPrisoner, Npc npc)
    {
        AIPrisonManager.NTStateUpdateClientGU();
    }

    /// <summary>
    /// Guard lists are looked up by the guard npc's own owner ID.
    /// </summary>
    public static bool IsContainNpcGuard(Npc npc)
    {
        if (npc == null || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(npc.NTIdentity.OwnerID))
        {
            return false;
        }
        return AIPrisonManager.AIPlayerPrisonInfos[npc.NTIdentity.OwnerID].ContainesAIGuardInfo(npc.NTIdentity.ID);
    }

    public static bool IsNpcGuardEnabled(Npc npc)
    {
        if (npc == null || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(npc.NTIdentity.OwnerID))
        {
            return false;
        }
        return AIPrisonManager.AIPlayerPrisonInfos[npc.NTIdentity.OwnerID].IsAIGuardInfoEnabled(npc.NTIdentity.ID);
    }

    /// <summary>
    /// Locks the PRISONGUARD section only when the owner has a prison board and this guard is
    /// enabled.
    /// </summary>
    public static bool IsJobSectionLockedGuard(Npc npc, NpcJobManager.NpcJobSection n)
    {
        if (npc == null || !AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(npc.NTIdentity.OwnerID) || AIPrisonManager.GetPrisonBoard(npc.NTIdentity.OwnerID) == null)
        {
            return false;
        }
        if (n.Type != NpcJobManager.NPCJOB_SECTION.PRISONGUARD)
        {
            return false;
        }
        return AIPrisonManager.AIPlayerPrisonInfos[npc.NTIdentity.OwnerID].IsAIGuardInfoEnabled(npc.NTIdentity.ID);
    }

    /// <summary>
    /// Forced when the guard is enabled and its owner has a prison board.
    /// </summary>
    public static bool IsNpcGuardJobForced(Npc npc)
    {
        return (!AIPrisonManager.IsNpcGuardEnabled(npc) ? false : AIPrisonManager.GetPrisonBoard(npc.NTIdentity.OwnerID) != null);
    }

    /// <summary>
    /// Main owner's living npcs only; a repeated add only logs a warning, and the guard state is
    /// pushed either way.
    /// </summary>
    public static void NT_AddGuardClient(Npc npc)
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) || npc == null || !npc.NTIdentity.IsMainOwner() || npc.NpcStatusController.IsDead())
        {
            return;
        }
        bool isAdded = AIPrisonManager.AIPlayerPrisonInfos[NTSettings.MAIN_OWNER_ID].AddAIGuardInfo(npc.NTIdentity.ID);
        if (!isAdded)
        {
            Log.Writeln(Log.WARN, string.Concat("Guard already added ", npc.CreatureControlInfo.GetFullName()));
        }
        AIPrisonManager.NTStateUpdateClientGU();
        npc.UpdateJobSections();
    }

    /// <summary>
    /// Called on death, so there is no dead check; nothing is pushed when the npc was not a guard.
    /// </summary>
    public static void NT_RemoveGuardOnDie_ONDIE(Npc npc)
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) || npc == null || !npc.NTIdentity.IsMainOwner())
        {
            return;
        }
        bool isRemoved = AIPrisonManager.AIPlayerPrisonInfos[npc.NTIdentity.OwnerID].RemoveAIGuardInfo(npc.NTIdentity.ID);
        if (!isRemoved)
        {
            return;
        }
        AIPrisonManager.NTStateUpdateClientGU();
    }

    /// <summary>
    /// Mirror of NT_AddGuardClient for removal, with the same warning on a repeat.
    /// </summary>
    public static void NT_RemoveGuardClient(Npc npc)
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) || npc == null || !npc.NTIdentity.IsMainOwner() || npc.NpcStatusController.IsDead())
        {
            return;
        }
        bool isRemoved = AIPrisonManager.AIPlayerPrisonInfos[NTSettings.MAIN_OWNER_ID].RemoveAIGuardInfo(npc.NTIdentity.ID);
        if (!isRemoved)
        {
            Log.Writeln(Log.WARN, string.Concat("Guard already removed ", npc.CreatureControlInfo.GetFullName()));
        }
        AIPrisonManager.NTStateUpdateClientGU();
        npc.UpdateJobSections();
    }

    /// <summary>
    /// Toggles the guard's enabled flag; logs a warning when the npc is not a guard.
    /// </summary>
    public static void NT_SetEnabledGuardClient(Npc npc)
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(NTSettings.MAIN_OWNER_ID) || npc == null || !npc.NTIdentity.IsMainOwner() || npc.NpcStatusController.IsDead())
        {
            return;
        }
        bool isSwitched = AIPrisonManager.AIPlayerPrisonInfos[NTSettings.MAIN_OWNER_ID].SetAIGuardInfoSwitchEnabled(npc.NTIdentity.ID);
        if (!isSwitched)
        {
            Log.Writeln(Log.WARN, string.Concat("Guard not existing ", npc.CreatureControlInfo.GetFullName()));
        }
        AIPrisonManager.NTStateUpdateClientGU();
        npc.UpdateJobSections();
    }

    /// <summary>
    /// Pushes the main owner's guard state as a state update in slot 0 and then refreshes the
    /// prison boards.
    /// </summary>
    public static void NTStateUpdateClientGU()
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(NTSettings.MAIN_OWNER_ID))
        {
            return;
        }
        NTS_StateUpdateAIPrisonManagerGU nTSStateUpdateAIPrisonManagerGU = AIPrisonManager.AIPlayerPrisonInfos[NTSettings.MAIN_OWNER_ID].CreateNTS_GU();
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerAIPrisonManagerGU.AddStateUpdate(0, nTSStateUpdateAIPrisonManagerGU);
        AIPrisonManager.TryReInitBuildComponents(-2);
    }

    /// <summary>
    /// Applies a received guard state to the matching owner's info and refreshes the boards.
    /// </summary>
    public static void NTStateUpdateFromNTSGU(NTS_StateUpdateAIPrisonManagerGU nts, int ownerID)
    {
        if (!AIPrisonManager.AIPlayerPrisonInfos.ContainsKey(ownerID))
        {
            return;
        }
        AIPrisonManager.AIPlayerPrisonInfos[ownerID].SetUpFromNTS(nts);
        AIPrisonManager.TryReInitBuildComponents(ownerID);
    }

    /// <summary>
    /// Re-inits every PRISON notice board on the map.
    /// </summary>
    public static void TryReInitBuildComponents(int aiPlayerID = -2)
    {
        foreach (BuildComponentNoticeBoard buildComponentsNoticeBoard in MainManager.BuildingManager.BuildComponentsNoticeBoard)
        {
            if (buildComponentsNoticeBoard.DefineType != BuildComponentNoticeBoard.DEFINE_TYPE.PRISON)
            {
                continue;
            }
            PlayerBuildComponentController.TryReInitBuildComponent(buildComponentsNoticeBoard);
        }
    }

    /// <summary>
    /// Builds a controller update packet with the prisoner's identity and index, applies it locally
    /// and sends it.
    /// </summary>
    public static void NT_AIPrisonNpcPrisonerControllerUpdatServer(Npc npc, Npc npcPrisoner, int index)
    {
        NTS_AIPrisonNpcPrisonerControllerUpdate nTSAIPrisonNpcPrisonerControllerUpdate = new NTS_AIPrisonNpcPrisonerControllerUpdate()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDNpc = npcPrisoner.NTIdentity.ID,
            Index = index
        };
        AIPrisonManager.NT_AIPrisonNpcPrisonerControllerUpdate(nTSAIPrisonNpcPrisonerControllerUpdate);
        NetworkAISpawnManager.SendAIPrisonNpcPrisonerControllerUpdateServer(nTSAIPrisonNpcPrisonerControllerUpdate);
    }

    public static void NT_AIPrisonNpcPrisonerControllerUpdateClient(NTS_AIPrisonNpcPrisonerControllerUpdate nts)
    {
        AIPrisonManager.NT_AIPrisonNpcPrisonerControllerUpdate(nts);
    }

    private static void NT_AIPrisonNpcPrisonerControllerUpdate(NTS_AIPrisonNpcPrisonerControllerUpdate nts)
    {
        NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
    }

    /// <summary>
    /// Static defaults for the tuning values, counters and collections; both counters start at
    /// 1024, the value the two reset methods restore.
    /// </summary>
    static AIPrisonManager()
    {
        AIPrisonManager.TIME_CHECK_WEAPONFOUND = new Vector2(30f, 45f);
        AIPrisonManager.TIME_CHECK_BREAKOUT = new Vector2(4320f, 7200f);
        AIPrisonManager.BOP_START = 0.025f;
        AIPrisonManager.BOP_MOD_MORALE_NEGATIV = 0.05f;
        AIPrisonManager.BOP_MOD_MORALE_POSITIVE = 0.025f;
        AIPrisonManager.BOP_CLAMP_MIN = 0.005f;
        AIPrisonManager.TIME_CHECK_RUNAWAY = new Vector2(15f, 20f);
        AIPrisonManager.TIME_NEXT_INTERACTION = new Vector2(1296f, 1728f);
        AIPrisonManager.MORALE_JOIN_STATE = new float[] { 0.0005f, 0.025f, 0.35f };
        AIPrisonManager.MORALE_BREAKWILL_STATE = new float[] { 0.35f, 0.025f, 0.0005f };
        AIPrisonManager.MORAL_DAYS_IMPRISONED_FACTOR = 0.5f;
        AIPrisonManager.MORAL_DAYS_IMPRISONED_MAX = 0.2f;
        AIPrisonManager.CLOSEDROOM_CHANCE_INFLUENCE = -0.095f;
        AIPrisonManager.INMATES_CHANCE_INFLUENCE = -0.035f;
        AIPrisonManager.CHARISM_CHANCE_INFLUENCE = 0.001f;
        AIPrisonManager.MORALE_RESET_TIME = 10080f;
        AIPrisonManager.STARVING_MODIFIER = -0.4f;
        AIPrisonManager.NUTRITION_MODIFIER_HUMANMEAT_NEGATIVE = -0.5f;
        AIPrisonManager.NUTRITION_MODIFIER_HUMANMEAT_POSITIVE = 0.5f;
        AIPrisonManager.NUTRITION_MODIFIER_DEFAULT_NEGATIVE = -0.3f;
        AIPrisonManager.NUTRITION_MODIFIER_DEFAULT_POSITIVE = 0.3f;
        AIPrisonManager.MIN_MPD_ROOMBEAUTY_UP_LIMIT = 10f;
        AIPrisonManager.MAX_MPD_ROOMBEAUTY_UP_LIMIT = 100f;
        AIPrisonManager.MPD_ROOMBEAUTY_UP_VALUE = 2.5f;
        AIPrisonManager.MIN_MPD_ROOMBEAUTY_DOWN_LIMIT = -5f;
        AIPrisonManager.MAX_MPD_ROOMBEAUTY_DOWN_LIMIT = -50f;
        AIPrisonManager.MPD_ROOMBEAUTY_DOWN_VALUE = -1f;
        AIPrisonManager.MIN_MPD_ROOMSIZE_UP_LIMIT = 16f;
        AIPrisonManager.MAX_MPD_ROOMSIZE_UP_LIMIT = 32f;
        AIPrisonManager.MPD_ROOMSIZE_UP_VALUE = 2.5f;
        AIPrisonManager.MIN_MPD_ROOMSIZEY_DOWN_LIMIT = 12f;
        AIPrisonManager.MAX_MPD_ROOMSIZE_DOWN_LIMIT = 6f;
        AIPrisonManager.MPD_ROOMSIZE_DOWN_VALUE = -0.5f;
        AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_UP_LIMIT = 15f;
        AIPrisonManager.MAX_MPD_ROOMENTERTAINMENT_UP_LIMIT = 75f;
        AIPrisonManager.MPD_ROOMENTERTAINMENT_UP_VALUE = 1.5f;
        AIPrisonManager.MIN_MPD_ROOMENTERTAINMENT_DOWN_LIMIT = 10f;
        AIPrisonManager.MAX_MPD_ROOMENTERTAINMENT_DOWN_LIMIT = 0f;
        AIPrisonManager.MPD_ROOMENTERTAINMENT_DOWN_VALUE = -0.2f;
        AIPrisonManager.MIN_MPD_ROOMDEMORALIZATION_DOWN_LIMIT = 0f;
        AIPrisonManager.MAX_MPD_ROOMDEMORALIZATION_DOWN_LIMIT = 50f;
        AIPrisonManager.MPD_ROOMDEMORALIZATION_DOWN_VALUE = -4.5f;
        AIPrisonManager.MOOD_WHEN_JOIN = 50f;
        AIPrisonManager.AIPlayerPrisonInfos = new Dictionary<int, AIPlayerPrisonInfo>();
        AIPrisonManager.npcsWeaponFound = new List<Npc>();
        AIPrisonManager.npcsBreakOut = new List<Npc>();
        AIPrisonManager.npcsRunAway = new List<Npc>();
        AIPrisonManager.JOIN_INFLUENCE_PARTNER = 0.05f;
        AIPrisonManager.npcsInRoom = new List<Npc>();
        AIPrisonManager.ITEM_ID_SHARPENED_TOOTHBRUH = 9950;
        AIPrisonManager.AIEVENT_PRISON_ID = 1024;
        AIPrisonManager.AIPrisonerEvents = new Dictionary<int, AIPrisonerEvent>();
        AIPrisonManager.aiPrisonersEventsToDelete = new List<AIPrisonerEvent>();
        AIPrisonManager.AIINTERACTION_PRISONER_ID = 1024;
        AIPrisonManager.AIInteractionPrisoners = new Dictionary<int, AIInteractionPrisoner>();
        AIPrisonManager.aiInteractionsPrisonersToExecute = new List<AIInteractionPrisoner>();
        AIPrisonManager.npcsOwner = new List<Npc>();
    }

    /// <summary>
    /// Timed action by Npc0 on prisoner Npc1; UpdateAIInteractionsPrisonersServer resolves it once
    /// NTTimerFinished runs out.
    /// </summary>
    public class AIInteractionPrisoner
    {
        public int ID;

        public Npc Npc0;

        public Npc Npc1;

        public AIPrisonManager.NTS_PRISONER_TYPE Type;

        /// <summary>
        /// Default duration 15000, replaced by the packet's duration on creation and overwritten by
        /// saved timer state on Load.
        /// </summary>
        public NTTimerExpire NTTimerFinished = new NTTimerExpire(15000L);

        public AIInteractionPrisoner()
        {
        }

        /// <summary>
        /// Npc references are resolved by identity ID from the save.
        /// </summary>
        public void Load(SaveAIInteractionPrisoner save)
        {
            this.ID = save.ID;
            this.Npc0 = NTIdentityManager.GetObjectAs<Npc>(save.Npc0);
            this.Npc1 = NTIdentityManager.GetObjectAs<Npc>(save.Npc1);
            this.NTTimerFinished.Load(save.NTTimerFinished);
            this.Type = save.Type;
        }

        public SaveAIInteractionPrisoner Save()
        {
            SaveAIInteractionPrisoner saveAIInteractionPrisoner = new SaveAIInteractionPrisoner()
            {
                ID = this.ID,
                Npc0 = this.Npc0.NTIdentity.ID,
                Npc1 = this.Npc1.NTIdentity.ID,
                NTTimerFinished = this.NTTimerFinished.Save(),
                Type = this.Type
            };
            return saveAIInteractionPrisoner;
        }
    }

    /// <summary>
    /// Cell fight record: ID keys AIPrisonerEvents, EventID names the AI event removed when the
    /// fight ends, and NpcsInvolved holds both teams.
    /// </summary>
    public class AIPrisonerEvent
    {
        public AIPrisonManager.EVENT_TYPE EventType;

        public int ID;

        public int EventID;

        public List<Npc> NpcsInvolved = new List<Npc>();

        public List<Npc> NpcsInvolvedTeam0 = new List<Npc>();

        public List<Npc> NpcsInvolvedTeam1 = new List<Npc>();

        public AIPrisonerEvent()
        {
        }

        /// <summary>
        /// Npcs that no longer resolve are dropped from each list.
        /// </summary>
        public void Load(SaveAIPrisonerEvent save)
        {
            this.EventType = save.EventType;
            this.ID = save.ID;
            this.EventID = save.EventID;
            foreach (int npcID in save.NpcsInvolved)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);
                if (npc == null)
                {
                    continue;
                }
                this.NpcsInvolved.Add(npc);
            }
            foreach (int npcID in save.NpcsInvolvedTeam0)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);
                if (npc == null)
                {
                    continue;
                }
                this.NpcsInvolvedTeam0.Add(npc);
            }
            foreach (int npcID in save.NpcsInvolvedTeam1)
            {
                Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);
                if (npc == null)
                {
                    continue;
                }
                this.NpcsInvolvedTeam1.Add(npc);
            }
        }

        /// <summary>
        /// Null npcs are left out, so saved lists can be shorter than the live ones.
        /// </summary>
        public SaveAIPrisonerEvent Save()
        {
            SaveAIPrisonerEvent saveAIPrisonerEvent = new SaveAIPrisonerEvent()
            {
                EventType = this.EventType,
                ID = this.ID,
                EventID = this.EventID
            };
            foreach (Npc npc in this.NpcsInvolved)
            {
                if (npc == null)
                {
                    continue;
                }
                saveAIPrisonerEvent.NpcsInvolved.Add(npc.NTIdentity.ID);
            }
            foreach (Npc npc in this.NpcsInvolvedTeam0)
            {
                if (npc == null)
                {
                    continue;
                }
                saveAIPrisonerEvent.NpcsInvolvedTeam0.Add(npc.NTIdentity.ID);
            }
            foreach (Npc npc in this.NpcsInvolvedTeam1)
            {
                if (npc == null)
                {
                    continue;
                }
                saveAIPrisonerEvent.NpcsInvolvedTeam1.Add(npc.NTIdentity.ID);
            }
            return saveAIPrisonerEvent;
        }
    }

    /// <summary>
    /// Cast to and from the packet's byte Type; FIGHT_INMATES is 0.
    /// </summary>
    public enum EVENT_TYPE
    {
        FIGHT_INMATES
    }

    /// <summary>
    /// Pending interaction chosen for a prisoner; NULL means none is set.
    /// </summary>
    public enum INTERACT_TYPE
    {
        NULL,
        LETFREE,
        JOIN,
        BREAKWILL,
        EXECUTE
    }

    /// <summary>
    /// Sent as a byte in NTS_AIPrisonInteraction and cast back on receipt, so the order must stay
    /// fixed.
    /// </summary>
    public enum NTS_PRISONER_TYPE
    {
        LETFREE,
        JOIN,
        BREAKWILL
    }

    /// <summary>
    /// Ordinals are the literal Type values the server methods write (ADD 0 through BREAKWILLOVER
    /// 9) and NT_AINpcPrison reads back; reordering the members would send packets to the wrong
    /// handler.
    /// </summary>
    public enum NT_PRISONER_TYPE
    {
        ADD,
        LETFREE,
        JOIN,
        BREAKWILL,
        SELL,
        DIE,
        BREAKOUT,
        RUNAWAY,
        WEAPONFOUND,
        BREAKWILLOVER
    }
}
