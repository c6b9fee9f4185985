/*
 * Tracks a lightning strike on a creature, build components, the ground or a tree. The hit objects
 * are held in AIEventBCEffectInfos, and Position is used for ground and tree hits. AfterInit sets
 * the timer length, and Save and Load round-trip the type, effect infos and position. A client
 * REMOVE flags the event and removes it. The event finishes when all clients agree. After the
 * timer, a creature strike finishes, while other strikes stay only while one of their components
 * is over-powered.
 */
using UnityEngine;

public class AIEventLightingStrike : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        REMOVE = 1,
    }

    public enum TYPE
    {
        NULL = 0,
        CREATURE = 1,
        COMPONENTS = 2,
        COMPONENTS_LP = 3,
        GROUND = 4,
        POINT = 5,
        SHORT_CIRCUIT = 6,
        TERRAIN_TREE = 7,
    }

    public TYPE Type;

    public Vector3 Position;

    public AIEventEffectInfos AIEventBCEffectInfos = new AIEventEffectInfos();

    private BuildComponent buildComponentLastFound;

    public AIEventLightingStrike()
        : base()
    {

    }

    public void Load(SaveAIEventLightingStrike save)
    {
        base.LoadBase(save);

        Type = save.Type;

        AIEventBCEffectInfos.Load(save.SaveAIEventBCEffectInfos);

        Position = save.Position;
    }

    public void AfterInit(float time, long timeStamp)
    {
        // The time is multiplied by 1000 and truncated, so 2.5 gives 2500.
        NTTimerMinTime.ReInit(timeStamp, (long)(time * 1000f));
    }

    public SaveAIEventLightingStrike Save()
    {
        SaveAIEventLightingStrike save = new SaveAIEventLightingStrike();

        base.SaveBase(save);

        save.Type = Type;
        save.SaveAIEventBCEffectInfos = AIEventBCEffectInfos.Save();
        save.Position = Position;

        return save;
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        if (type == (int)COMMAND_TYPE.REMOVE)
        {
            // The isWFSV flag is set before Remove is called.
            isWFSV = true;

            Remove();

            return true;
        }

        return false;
    }

    public override bool IsUISlotRemovedStart()
    {
        // The slot starts removing once the main owner has sent REMOVE or the main player is no
        // longer affected.
        return CheckStateMainOwner((byte)COMMAND_TYPE.REMOVE) || !IsAffectedByMainPlayer();
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        // Ends once every client has sent REMOVE.
        if (AllClientsSameState((byte)COMMAND_TYPE.REMOVE))
        {
            return REMOVE_REASON.FINISHED;
        }

        if (!NTTimerMinTime.IsFinished())
        {
            return REMOVE_REASON.NULL;
        }

        if (Type == TYPE.CREATURE)
        {
            return REMOVE_REASON.FINISHED;
        }

        // Starts as failed; any referenced build component whose BCM reports over-powered keeps
        // the event alive with NULL. With no such component, including an empty info list, the
        // result is FAILED.
        bool failed = true;

        foreach (AIEventEffectInfo info in AIEventBCEffectInfos.Infos)
        {
            if (info.ReferencedObject != null)
                if (info.ReferencedObject is BuildComponent)
                    if ((info.ReferencedObject as BuildComponent).BCM.IsOverPowered())
                    {
                        failed = false;
                        break;
                    }
        }

        return failed ? REMOVE_REASON.FAILED : REMOVE_REASON.NULL;
    }

    public override string TimeLeft()
    {
        return NTTimeManager.ConvertToCoolMappedValue(NTTimerMinTime.GetTimeLeftFloat());
    }

    public override bool TryGoToLocation(int ownerID)
    {
        // Creature strikes jump to the first info's object and report true without checking that
        // object.
        if (Type == TYPE.CREATURE)
        {
            LogInfo.TryGoToTargetPositionFromObject(AIEventBCEffectInfos.Infos[0].ReferencedObject);

            return true;
        }
        else if (Type == TYPE.COMPONENTS || Type == TYPE.COMPONENTS_LP || Type == TYPE.SHORT_CIRCUIT)
        {
            // Component strikes first jump to the first hit object, then cycle through the built
            // component list from the last one found; the result is true only if a component was
            // found.
            LogInfo.TryGoToTargetPositionFromObject(AIEventBCEffectInfos.Infos[0].ReferencedObject);

            buildComponentLastFound = AIEventManager.FindRightBuildComponent<BuildComponent>(AIEventBCEffectInfos.TryCreateBuildComponentList(), ref this.buildComponentLastFound);

            LogInfo.TryGoToTargetPositionFromObject(buildComponentLastFound);

            return buildComponentLastFound != null;
        }
        else if (Type == TYPE.TERRAIN_TREE)
        {
            LogInfo.TryGoToTargetPositionFromObject(Position);

            return true;
        }
        else if (Type == TYPE.GROUND)
        {
            LogInfo.TryGoToTargetPositionFromObject(Position);

            return true;
        }

        // POINT and NULL have no target and return false.
        return false;
    }
}
