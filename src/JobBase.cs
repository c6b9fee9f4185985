/*
 * Provides the shared base for creature jobs and a numbered table of reasons why a job ends.
 * Static initializers give each reason a consecutive integer value in declaration order, and
 * StaticInit must run once before GetJobFinishReasonOfIndex so that a stored index can be turned
 * back into the same reason object. Each job takes a terrain path navigator from
 * TerrainPathManager in Init or Load, shares it with its creature's move controller, counts the
 * path targets it has reached and hands the navigator back in FinishJob. Save and Load persist the
 * navigator and that count, and subclasses override the virtual hooks, whose base versions do
 * nothing or return neutral defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract, so every running job is a subclass instance; IsNextJobOfType relies on this because
/// GetType never returns JobBase itself.
/// </summary>
public abstract class JobBase {
    //: Used to display more information in Job Debugger.
    public static int JOB_FINISH_REASON_INDEX = 0;

    /// <summary>
    /// C# runs static field initializers in textual order, and the post-increment hands out the
    /// counter's current value before bumping it. FINISHED therefore gets 0, PLAYERCOMMAND 1,
    /// TARGET 2, and so on down the list. Inserting or reordering a line shifts the value of every
    /// reason below it, so any index stored earlier would then map to a different reason.
    /// </summary>
    public static readonly JobFinishReason JOB_FINISHREASON_FINISHED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Job finished."};
    public static readonly JobFinishReason JOB_FINISHREASON_PLAYERCOMMAND = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Playercommand" };
    public static readonly JobFinishReason JOB_FINISHREASON_TARGET = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Target" };
    public static readonly JobFinishReason JOB_FINISHREASON_ISDEAD = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Died" };
    public static readonly JobFinishReason JOB_FINISHREASON_ISIMMOBILIZED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Immobilized" };
    public static readonly JobFinishReason JOB_FINISHREASON_JOBINVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Job invalid" };
    /// <summary>
    /// Sixth increment, so this reason's value is 6; that value is what GetIndexOfJobFinishReason
    /// returns for it and what GetJobFinishReasonOfIndex(6) maps back to.
    /// </summary>
    public static readonly JobFinishReason JOB_FINISHREASON_NOPATH = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No path."};
    public static readonly JobFinishReason JOB_FINISHREASON_NOITEMCONTAINER = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No item" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOZONE = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No zone" };
    public static readonly JobFinishReason JOB_FINISHREASON_PLANT_DESTROYED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "PlantDestroyed" };
    public static readonly JobFinishReason JOB_FINISHREASON_PLANTZONE_NULL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "PlantZoneNull" };
    public static readonly JobFinishReason JOB_FINISHREASON_ZONEFULL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Zone full" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOBUILCOMPONENTPRE = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No builcComponentPre" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOPLANTSLOT = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No plantslot" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOBUILCOMPONENT = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No buildComponent" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_NOFUEL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No fuel in buildComponent" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_OVERPOWERED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Overpowered buildComponent" };
    public static readonly JobFinishReason JOB_FINISHREASON_BURNING = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Is burning or burned" };
    public static readonly JobFinishReason JOB_FINISHREASON_SCIENCE_FIELD_FINISHED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Science finished" };
    public static readonly JobFinishReason JOB_FINISHREASON_SCIENCE_POINTS_FINISHED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Science points finished" };
    public static readonly JobFinishReason JOB_FINISHREASON_SCIENCE_POINT_FINISHED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Science point finished" };
    public static readonly JobFinishReason JOB_FINISHREASON_SCIENCE_CHANGED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Science changed" };
    public static readonly JobFinishReason JOB_FINISHREASON_SCIENCE_CANCEL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Science point cancelled," };
    public static readonly JobFinishReason JOB_FINISHREASON_CRAFTJOB_CANCEL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "CraftJob cancelled" };
    public static readonly JobFinishReason JOB_FINISHREASON_RECOURCEBURNJOB_CANCEL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "RBJob cancelled" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_BUILD_FAILED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent failed to build" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent destroyed" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_CHANGED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent changed" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent not stable" };
    public static readonly JobFinishReason JOB_FINISHREASON_TERRAINJOB_CANCELED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "TerrainJob canceled" };
    public static readonly JobFinishReason JOB_FINISHREASON_NO_FUEL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No fuel" };
    public static readonly JobFinishReason JOB_FINISHREASON_NO_POWER = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No power" };
    public static readonly JobFinishReason JOB_FINISHREASON_OVERPOWERED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Overpowered" };
    public static readonly JobFinishReason JOB_FINISHREASON_ITEMCONTAINER_DESTROYED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Item conatiner decayed or destroyed" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_DAMAGED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent damaged" };
    public static readonly JobFinishReason JOB_FINISHREASON_ITEMCONTAINER_CREATURE_NOT_SPOILING = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "ItemContainer creature not spoling anymore" };
    public static readonly JobFinishReason JOB_FINISHREASON_AMMO_EMPTY = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Ammo empty" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOT_TO_MEDICATE = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No medication required anymore" };
    public static readonly JobFinishReason JOB_FINISHREASON_NO_LONGER_TO_KILL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "No longer to kill" };
    public static readonly JobFinishReason JOB_FINISHREASON_FALLING = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Is falling" };
    public static readonly JobFinishReason JOB_FINISHREASON_FALLING_BED = new JobFinishReason(){ ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Falling bed" };
    public static readonly JobFinishReason JOB_FINISHREASON_ENEMY_ATTACK_OVER = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Enemy attack over" };
    public static readonly JobFinishReason JOB_FINISHREASON_CREATURE_DESTROYED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Creature destroyed" };
    public static readonly JobFinishReason JOB_FINISHREASON_TARGET_DIED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Target died" };
    public static readonly JobFinishReason JOB_FINISHREASON_MEDICATE_NOT_IN_BED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Medicate target not in bed anymore" };
    public static readonly JobFinishReason JOB_FINISHREASON_ENEMIES_IN_NEAR = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Enemies in near" };
    public static readonly JobFinishReason JOB_FINISHREASON_INTERACTION_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Interaction invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_SWITCHSTATE_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "SwitchState invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_TOO_HOT = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Too hot" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_TOO_DAMAGED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Too damaged" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_EXPLODED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Exploded" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Repair Invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_DESTROY_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Destroy Invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Spaceprogram Invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_PAUSED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Spaceprogram Paused" };
    public static readonly JobFinishReason JOB_FINISHREASON_BUILDCOMPONENT_SETTARGET = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "BuildComponent SetTarget" };
    public static readonly JobFinishReason JOB_FINISHREASON_ITEMCONTAINER_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "ItemContainer invalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_DEACTIVATED_BY_PLAYER = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Deactivated by player" };
    public static readonly JobFinishReason JOB_FINISHREASON_ISNOTIMMOBOLIZED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Not Immobolized" };
    public static readonly JobFinishReason JOB_FINISHREASON_OBJECTNULL = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "ObjectNull" };
    public static readonly JobFinishReason JOB_FINISHREASON_ENTERTAINMENT_BLOCKED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "EntertainmentBlocked" };
    public static readonly JobFinishReason JOB_FINISHREASON_MAKE_RADIOCALL_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "RadioCallInvalid" };
    public static readonly JobFinishReason JOB_FINISHREASON_NOT_WORKING = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Not working" };
    public static readonly JobFinishReason JOB_FINISHREASON_FORBIDDEN = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Is forbidden" }; 
    public static readonly JobFinishReason JOB_FINISHREASON_ITEMCONTAINER_RESPAWNED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Item conatiner respawned" };
    public static readonly JobFinishReason JOB_FINISHREASON_OBJECT_DESTROYED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Object Destroyed" };  
    public static readonly JobFinishReason JOB_FINISHREASON_INVALID_ON_LOAD = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "InvalidOnLoad" };                                                                
    public static readonly JobFinishReason JOB_FINISHREASON_BLOCKED_BY_MOVE = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Blocked by move" };                                                                
    public static readonly JobFinishReason JOB_FINISHREASON_PRISONBED_INVALID = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Prison bed invalid" };                                                    
    public static readonly JobFinishReason JOB_FINISHREASON_IS_PARTNER = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Is partner" };                                                                
    /// <summary>
    /// Last initializer, so once it has run, JOB_FINISH_REASON_INDEX holds the next unused value,
    /// which equals the number of reasons declared above.
    /// </summary>
    public static readonly JobFinishReason JOB_FINISHREASON_MAX_FIREDAMAGE_REACHED = new JobFinishReason() { ValueFinishReason = JOB_FINISH_REASON_INDEX++, MsgFinishReason = "Max fire damage reached" };                                                                
    
    //: To be filled with above job finish reasons in Static Init below.
    public static Dictionary<int, JobFinishReason> JOB_FINISHREASON_DICT = new Dictionary<int, JobFinishReason>();

    /// <summary>
    /// Read only in FinishJob, where it chooses whether the navigator stays attached to the move
    /// controller and is returned without clearing, or is detached and returned normally. It
    /// defaults to false.
    /// </summary>
    public static bool USE_PATH_FOR_NEXT_JOB = false;

    //: Pathnavigator for the job. Will be overwritten by another job with an existing path.
    public TerrainPathNavigator TerrainPathNavigator;

    //: Creature who executes the job.
    public Creature CurrentCreature;

    //: Processed path targets.
    private int terrainPathTargetsReached;

    //: Used in BuildComponent-Jobs
    protected enum BUILDCOMPONENT_ACTION_TYPE {
        BUILD,          //: Used in Plants / Buildcomponents / Terrain / Recourceburner
        DO              //: Used in Plants
    }

    //: Used in CraftJob-Jobs
    protected enum STATUS_PROGRESSSTATE {
        NULL,           //: When aquiring the data of the job is not yet done (initialization).
        IS_GOING,       //: When aquiring the necessary data has started. Interrupted by other status.
        IS_READY,       //: If the data is aquired and will be reserved.
        IS_INVALID      //: If status may not be progressed or data is not aquirable (it will not be reserved).
    }


    /// <summary>
    /// Static inits
    /// </summary>
    public static void StaticInit() {
        // Registers the reasons in the same order as their declarations, so every reason above is
        // added once under its own value. A new reason must also be added here, or looking up its
        // index falls back to FINISHED. A second call throws, because the dictionary already holds
        // each key.
        AddStaticInit(JOB_FINISHREASON_FINISHED);
        AddStaticInit(JOB_FINISHREASON_PLAYERCOMMAND);
        AddStaticInit(JOB_FINISHREASON_TARGET);
        AddStaticInit(JOB_FINISHREASON_ISDEAD);
        AddStaticInit(JOB_FINISHREASON_ISIMMOBILIZED);
        AddStaticInit(JOB_FINISHREASON_JOBINVALID);
        AddStaticInit(JOB_FINISHREASON_NOPATH);
        AddStaticInit(JOB_FINISHREASON_NOITEMCONTAINER);
        AddStaticInit(JOB_FINISHREASON_NOZONE);
        AddStaticInit(JOB_FINISHREASON_PLANT_DESTROYED);
        AddStaticInit(JOB_FINISHREASON_PLANTZONE_NULL);
        AddStaticInit(JOB_FINISHREASON_ZONEFULL);
        AddStaticInit(JOB_FINISHREASON_NOBUILCOMPONENTPRE);
        AddStaticInit(JOB_FINISHREASON_NOPLANTSLOT);
        AddStaticInit(JOB_FINISHREASON_NOBUILCOMPONENT);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_NOFUEL);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_OVERPOWERED);
        AddStaticInit(JOB_FINISHREASON_BURNING);
        AddStaticInit(JOB_FINISHREASON_SCIENCE_FIELD_FINISHED);
        AddStaticInit(JOB_FINISHREASON_SCIENCE_POINTS_FINISHED);
        AddStaticInit(JOB_FINISHREASON_SCIENCE_POINT_FINISHED);
        AddStaticInit(JOB_FINISHREASON_SCIENCE_CHANGED);
        AddStaticInit(JOB_FINISHREASON_SCIENCE_CANCEL);
        AddStaticInit(JOB_FINISHREASON_CRAFTJOB_CANCEL);
        AddStaticInit(JOB_FINISHREASON_RECOURCEBURNJOB_CANCEL);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_BUILD_FAILED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_CHANGED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_NOT_STABLE);
        AddStaticInit(JOB_FINISHREASON_TERRAINJOB_CANCELED);
        AddStaticInit(JOB_FINISHREASON_NO_FUEL);
        AddStaticInit(JOB_FINISHREASON_NO_POWER);
        AddStaticInit(JOB_FINISHREASON_OVERPOWERED);
        AddStaticInit(JOB_FINISHREASON_ITEMCONTAINER_DESTROYED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_DAMAGED);
        AddStaticInit(JOB_FINISHREASON_ITEMCONTAINER_CREATURE_NOT_SPOILING);
        AddStaticInit(JOB_FINISHREASON_AMMO_EMPTY);
        AddStaticInit(JOB_FINISHREASON_NOT_TO_MEDICATE);
        AddStaticInit(JOB_FINISHREASON_NO_LONGER_TO_KILL);
        AddStaticInit(JOB_FINISHREASON_FALLING);
        AddStaticInit(JOB_FINISHREASON_FALLING_BED);
        AddStaticInit(JOB_FINISHREASON_ENEMY_ATTACK_OVER);
        AddStaticInit(JOB_FINISHREASON_CREATURE_DESTROYED);
        AddStaticInit(JOB_FINISHREASON_TARGET_DIED);
        AddStaticInit(JOB_FINISHREASON_MEDICATE_NOT_IN_BED);
        AddStaticInit(JOB_FINISHREASON_ENEMIES_IN_NEAR);
        AddStaticInit(JOB_FINISHREASON_INTERACTION_INVALID);
        AddStaticInit(JOB_FINISHREASON_SWITCHSTATE_INVALID);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_TOO_HOT);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_TOO_DAMAGED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_EXPLODED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_DESTROY_INVALID);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_INVALID);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_SPACEPROGRAM_PAUSED);
        AddStaticInit(JOB_FINISHREASON_BUILDCOMPONENT_SETTARGET);
        AddStaticInit(JOB_FINISHREASON_ITEMCONTAINER_INVALID);
        AddStaticInit(JOB_FINISHREASON_DEACTIVATED_BY_PLAYER);
        AddStaticInit(JOB_FINISHREASON_ISNOTIMMOBOLIZED);
        AddStaticInit(JOB_FINISHREASON_OBJECTNULL);
        AddStaticInit(JOB_FINISHREASON_ENTERTAINMENT_BLOCKED);
        AddStaticInit(JOB_FINISHREASON_MAKE_RADIOCALL_INVALID);
        AddStaticInit(JOB_FINISHREASON_NOT_WORKING);
        AddStaticInit(JOB_FINISHREASON_FORBIDDEN);
        AddStaticInit(JOB_FINISHREASON_ITEMCONTAINER_RESPAWNED);
        AddStaticInit(JOB_FINISHREASON_OBJECT_DESTROYED);
        AddStaticInit(JOB_FINISHREASON_INVALID_ON_LOAD);
        AddStaticInit(JOB_FINISHREASON_BLOCKED_BY_MOVE);
        AddStaticInit(JOB_FINISHREASON_PRISONBED_INVALID);

        // The two reasons declared last are registered after the rest, which keeps their
        // dictionary keys equal to their sequential values.
        AddStaticInit(JOB_FINISHREASON_IS_PARTNER);
        AddStaticInit(JOB_FINISHREASON_MAX_FIREDAMAGE_REACHED);

    }

    /// <summary>
    /// Adds jobFinishReason to dict.
    /// </summary>
    private static void AddStaticInit(JobFinishReason jobFinishReason) {
        // Dictionary.Add throws ArgumentException on a key that is already present, so two reasons
        // sharing a value, or a repeated StaticInit, stop registration at that point.
        JOB_FINISHREASON_DICT.Add(jobFinishReason.ValueFinishReason, jobFinishReason);
    }

    /// <summary>
    /// Returns index of jobFinishReason.
    /// </summary>
    /// <returns>index</returns>
    public static byte GetIndexOfJobFinishReason(JobFinishReason jobFinishReason) {
        // A null reason maps to 0, the value of FINISHED, so after a round trip through
        // GetJobFinishReasonOfIndex a missing reason comes back as FINISHED.
        if(jobFinishReason == null) {
            // Default, warning it would ahve created new Npc on load.
            return 0;
        }
        // The byte cast keeps the value only while it is at most 255; larger values would wrap,
        // for example 256 would become 0.
        return (byte)jobFinishReason.ValueFinishReason;
    }

    /// <summary>
    /// Gives back jobFinishReason via index
    /// </summary>
    public static JobFinishReason GetJobFinishReasonOfIndex(int index) {
        // Unknown indices fall back to the entry under key 0, which is FINISHED; for example 255
        // returns FINISHED. If StaticInit has not run yet, the dictionary is empty and the
        // fallback throws KeyNotFoundException.
        if(JOB_FINISHREASON_DICT.ContainsKey(index)) {
            return JOB_FINISHREASON_DICT[index];
        }

        // Default, warning it would ahve created new Npc on load.
        return JOB_FINISHREASON_DICT[0];
    }

    //: IsClientInvalid is true if the job has to be replaced by another job because of any reasons (player command, ...).
    public bool IsClientInvalid {
        // Set to false by Init and Load, and to true only through SetIsClientInvalid; the private
        // setter keeps other classes from changing it directly.
        get;
        private set;
    }

    /// <summary>
    /// Base text for jobs that do not override this; subclasses return their own description.
    /// </summary>
    public virtual string GetDescriptionFromJob() {
        return "unknown";
    }

    /// <summary>
    /// Only the creature is stored from the arguments, and jobInfo is not read here.
    /// terrainPathTargetsReached is left untouched, so a job that needs a fresh count calls
    /// ResetReachedTerrainPathTargets.
    /// </summary>
    protected void Init(Creature creature, JobInfo jobInfo) {
        this.CurrentCreature = creature;

        //: Used for all moveable Jobs (Move-, Follow- or SpaceprogramJob).
        TerrainPathNavigator = TerrainPathManager.GetTerrainPathNavigator();

        // A freshly initialized job always starts valid, even if this instance was marked invalid
        // before.
        this.IsClientInvalid = false;
    }

    //: Load a job.
    public virtual void Load(Creature creature, JobInfo jobInfo, SaveJobBase save) {
        // The steps run in order: CurrentCreature must be set before its move controller is looked
        // up, and the new navigator must be filled from the save before LoadFromNavigator reads
        // it. jobInfo is not used by the base version.
        this.terrainPathTargetsReached = save.TerrainPathTargetsReached;

        this.CurrentCreature = creature;

        TerrainPathNavigator = TerrainPathManager.GetTerrainPathNavigator();
        TerrainPathNavigator.Load(save.SaveTerrainPathNavigator);

        this.IsClientInvalid = false;

        // Hands the restored navigator to the creature's move controller so movement resumes along
        // the saved path.
        Creature.TryGetMoveControllerOfCreature(CurrentCreature).LoadFromNavigator(TerrainPathNavigator);
    }

    //: Save a job. Saves current terrain path navigator and terrain path targets reached.
    public virtual void Save(SaveJobBase save) {
        // Requires a navigator from Init or Load; the two values written here are exactly the ones
        // Load reads back.
        save.SaveTerrainPathNavigator = TerrainPathNavigator.Save();
        save.TerrainPathTargetsReached = this.terrainPathTargetsReached;
    }

    //: If a job uses jobstatus-data from the server, here it will be handled after the save file has loaded.
    public virtual void LoadAfterStatusItemLink() {
    }

    /// <summary>
    /// Passes the init data's move-controller and navigator parts, its time value and this job's
    /// navigator to the creature's move controller. The navigator is then told how many targets
    /// were already reached before its next update.
    /// </summary>
    protected void InitNTSAndPath(NTS_CreatureJobNpcInit nts) {
        Creature.TryGetMoveControllerOfCreature(CurrentCreature).SetUpFromNTS(nts.NTS_MoveControllerInit, nts.NTS_PathNavigatorInit, TerrainPathNavigator, nts.NTTimeInit);
        TerrainPathNavigator.TargetPointsReachedBeforeUpdate = nts.NTS_PathNavigatorInit.TargetsReached;
    }

    /// <summary>
    /// Public entry that repeats the same setup as InitNTSAndPath for an existing job, for example
    /// to rebuild the path from new init data.
    /// </summary>
    public void ReInitPath(NTS_CreatureJobNpcInit nts) {
        InitNTSAndPath(nts);
    }

    /// <summary>
    /// nextJob is not used by the base version; subclasses can inspect it, for instance with
    /// IsNextJobOfType.
    /// </summary>
    public virtual void FinishJob(JobFinishReason jobFinishReason, JobBase nextJob) {
        // With the flag set, the navigator goes back to the manager without being cleared and
        // stays registered with the move controller. Otherwise it is first removed from the
        // controller and then returned normally.
        if( USE_PATH_FOR_NEXT_JOB ) {
            TerrainPathManager.GiveBackTerrainPathNavigatorWithoutClear(TerrainPathNavigator);
        } else {
            Creature.TryGetMoveControllerOfCreature(CurrentCreature).RemoveTerrainPathNavigator(TerrainPathNavigator);
            TerrainPathManager.GiveBackTerrainPathNavigator(TerrainPathNavigator);
        }

        // Reasons are compared by reference, which works because each reason is a single static
        // readonly instance. Normal endings (null, FINISHED, PLAYERCOMMAND, TARGET) are not
        // logged; any other reason, for example NOPATH, writes "JobBreakUp : No path. (" plus the
        // creature's name and ")".
        if(jobFinishReason != null && 
            jobFinishReason != JOB_FINISHREASON_FINISHED && 
            jobFinishReason != JOB_FINISHREASON_PLAYERCOMMAND && 
            jobFinishReason != JOB_FINISHREASON_TARGET) {
            Log.Writeln(Log.INFO, "JobBreakUp : " + jobFinishReason.MsgFinishReason + " (" + CurrentCreature.name + ")");
        }
    }

    /// <summary>
    /// Virtual, so a subclass can add its own work when the job is marked for replacement; the base
    /// version only raises the flag.
    /// </summary>
    protected virtual void SetIsClientInvalid() {
        this.IsClientInvalid = true;
    }

    /// <summary>
    /// Base check is just the flag; overrides can add job-specific conditions.
    /// </summary>
    protected virtual bool CheckClientInvalid() {
        return this.IsClientInvalid;
    }

    /// <summary>
    /// Server-side per-update hook; the base version does nothing.
    /// </summary>
    public virtual void UpdateJobServer() {
    }

    /// <summary>
    /// Client-side per-update hook; the base version does nothing.
    /// </summary>
    public virtual void UpdateJobClient() {
    }

    /// <summary>
    /// The base version accepts every loaded job; subclasses return false when their saved targets
    /// no longer hold.
    /// </summary>
    public virtual bool CheckValidAfterLoadServer() {
        return true;
    }

    /// <summary>
    /// A null result means no finish reason applies; overrides return one of the static reasons to
    /// end the job.
    /// </summary>
    public virtual JobFinishReason CheckIfJobAlreadyValidServer() {
        return null;
    }

    /// <summary>
    /// Advances the index of the next path target to check; IsNextTerrainPathTargetReached reads
    /// this count.
    /// </summary>
    protected void NextTerrainPathTarget() {
        terrainPathTargetsReached++;
    }

    /// <summary>
    /// Exposes the count saved by Save, for example 2 after two NextTerrainPathTarget calls since
    /// the last reset.
    /// </summary>
    public int GetReachedTargets() {
        return terrainPathTargetsReached;
    }

    /// <summary>
    /// Asks the creature's move controller whether this job's navigator has reached the target at
    /// the current count. After two calls to NextTerrainPathTarget, for example, it checks with the
    /// value 2.
    /// </summary>
    protected bool IsNextTerrainPathTargetReached() {
        return Creature.TryGetMoveControllerOfCreature(CurrentCreature).IsTerrainPathNavigatorTargetReached(TerrainPathNavigator, terrainPathTargetsReached);
    }

    /// <summary>
    /// Starts counting from zero again; neither Init nor Load does this, since Load restores the
    /// saved count instead.
    /// </summary>
    protected void ResetReachedTerrainPathTargets() {
        terrainPathTargetsReached = 0;
    }

    /// <summary>
    /// Checks time for job to perform - used to determine best job for Npc.
    /// TimeMeter for Job.
    /// </summary>
    public virtual float CheckTimeNeeded() {
        // Returns the largest float, so any job that overrides this with a finite estimate reports
        // a smaller time than a job that does not.
        return float.MaxValue;
    }

    /// <summary>
    /// Checks if nexthob is of type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    protected bool IsNextJobOfType(JobBase nextJob, Type type) {
        // A null next job never matches.
        if(nextJob == null) {
            return false;
        }
        // The match is on the exact runtime type, so a subclass of the given type does not match,
        // and passing typeof(JobBase) never matches because JobBase is abstract.
        if(nextJob.GetType() == type) {
            return true;
        }
        return false;
    }
}
