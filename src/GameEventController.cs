/*
 * Spawns timed AI events at an entertainment building and blocks the building afterwards. A card
 * game whose slot data has an EventItemID other than -1 enables events. The spawn timer then runs
 * only while at least two npcs are linked, and when it fires on the server, it spawns an event
 * group and blocks the building for EventBlockTime. While the building is blocked, only the block
 * timer runs, and its firing lifts the block.
 */
using System;

[System.Serializable]
public class GameEventController
{
    public bool IsActive;
    public bool IsInit;
    public bool IsBlocked;
    public int EventItemID;
    public float EventBlockTime;

    public NTTimerCoolDown NTTimerSpawnEvent = new NTTimerCoolDown(10000L);
    public NTTimerCoolDown NTTimerBlockedByEvent = new NTTimerCoolDown(10000L);

    public BuildComponent BuildComponent;

    public void Init(BuildComponent buildComponent)
    {
        this.BuildComponent = buildComponent;
        NTTimerSpawnEvent.SetMax();
    }

    public void InitFromCardGame(PSIBuildEntertainmentInfo.PSICardTableSlot psi)
    {
        // An EventItemID of -1 marks a game without events: IsInit goes false, so SetActive and
        // Update skip spawning.
        if (psi.EventItemID == -1)
        {
            IsInit = false;
            EventItemID = -1;
            return;
        }

        IsInit = true;
        EventItemID = psi.EventItemID;
        EventBlockTime = psi.EventAfterBlockedTime;
        // Seconds from the slot data are multiplied by 1000 into long durations, so 12.5 becomes
        // 12500.
        NTTimerSpawnEvent.ReInit((long)(psi.EventTriggerTime * 1000f));
        NTTimerBlockedByEvent.ReInit((long)(psi.EventAfterBlockedTime * 1000f));
        NTTimerBlockedByEvent.SetMax();
    }

    public void SetBlocked(bool isBlocked, float time)
    {
        IsBlocked = isBlocked;
        // Every call, blocking or not, restarts the block timer with the given length.
        NTTimerBlockedByEvent.ReInit((long)(time * 1000f));
    }

    public void Update()
    {
        // Blocking takes priority: the spawn timer does not advance until the block ends.
        if (IsBlocked)
        {
            NTTimerBlockedByEvent.Update();
            if (NTTimerBlockedByEvent.CheckWithReset()) { IsBlocked = false; }
            return;
        }
        if (!IsInit || !IsActive) { return; }

        NTTimerSpawnEvent.Update();
        // Clients run the spawn timer too, but only the server spawns and blocks; the block then
        // reaches clients through the networked setter.
        if (NTTimerSpawnEvent.CheckWithReset() && NTSettings.IsServer())
        {
            AIEventManager.TrySpawnAIEventNpcPlayerGroupServer(BuildComponent as BuildComponentEntertainment, EventItemID);
            (BuildComponent as BuildComponentEntertainment).NTBuildComponentEntertainmentSetBlockedServer(true, EventBlockTime);
        }

    }

    public void Load(BuildComponent buildComponent, SaveBuildComponentEntertainment.SaveGameEventController save)
    {
        this.BuildComponent = buildComponent;

        IsActive = save.IsActive;
        IsInit = save.IsInit;
        IsBlocked = save.IsBlocked;
        EventItemID = save.EventItemID;
        EventBlockTime = save.EventBlockTime;
        NTTimerSpawnEvent.Load(save.NTTimerSpawnEvent);
        NTTimerBlockedByEvent.Load(save.NTTimerBlockedByEvent);
    }

    public SaveBuildComponentEntertainment.SaveGameEventController Save()
    {
        SaveBuildComponentEntertainment.SaveGameEventController save = new SaveBuildComponentEntertainment.SaveGameEventController()
        {
            IsActive = IsActive,
            IsInit = IsInit,
            EventItemID = EventItemID,
            EventBlockTime = EventBlockTime,
            IsBlocked = IsBlocked,
            NTTimerSpawnEvent = NTTimerSpawnEvent.Save(),
            NTTimerBlockedByEvent = NTTimerBlockedByEvent.Save()
        };
        return save;
    }

    public void SetActive(int npcsCount, EntertainmentSlotController e)
    {
        if (!IsInit) { return; }

        // Events need two players: they switch on at two or more linked npcs and off below two,
        // and each change rewinds the spawn timer.
        if (IsActive && npcsCount < 2)
        {
            IsActive = false;
            NTTimerSpawnEvent.SetMin();
        }
        else if (!IsActive && npcsCount >= 2)
        {
            IsActive = true;
            NTTimerSpawnEvent.SetMin();
        }
    }

    public bool IsEntertainmentBlocked()
    {
        return IsBlocked;
    }

    public float GetBlockedTime()
    {
        return NTTimerBlockedByEvent.GetTimeLeftFloat();
    }

}
