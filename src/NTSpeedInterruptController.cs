/*
 * Tracks timed interrupts built from NTMS_SpeedInterruptUpdate messages, each tied to a
 * BuildComponent that NTIdentityManager resolves from an identity ID. Entries are added and
 * removed by ID, and while any entry remains the controller reports itself active and blocks fast
 * mode. The entry with the least shown time left is the one picked to present. Entries persist
 * through SaveNTSpeedChangeInterrupEntry, which stores the build component as an identity ID
 * rather than as a reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NTSpeedInterruptController
    {
    public int ID;
	public List<NTSpeedChangeInterruptEntry> NTSpeedChangeInterruptEntrys = new List<NTSpeedChangeInterruptEntry>();
    public void AddEntry(NTMS_SpeedInterruptUpdate nts)
    {
		NTSpeedChangeInterruptEntry nTSpeedChangeInterruptEntry = new NTSpeedChangeInterruptEntry()
		{
			ID = nts.ID,
			Type = (TYPE)nts.Type,
			TimeStamp = nts.TimeStamp,
			BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDReferencedObject),
		};

		// Durations arrive in seconds and are scaled to milliseconds, so a TimeShown of 2.5 gives
		// 2500; the cast drops any fraction below a millisecond. Both timers start from the
		// message TimeStamp, measured against the current game time.
		nTSpeedChangeInterruptEntry.nTTimerCoolDownShown.ReInit(nts.TimeStamp, NTTimeManager.NTTimeGame, (long)(nts.TimeShown * 1000));
		nTSpeedChangeInterruptEntry.nTTimerCoolDownRemove.ReInit(nts.TimeStamp, NTTimeManager.NTTimeGame, (long)(nts.TimeRemove * 1000));

        NTSpeedChangeInterruptEntrys.Add(nTSpeedChangeInterruptEntry);
    }
    /// <summary>
    /// Removes only the first entry with a matching ID; an unknown ID leaves the list unchanged.
    /// </summary>
    public void RemoveEntry(int id)
    {
        for (int i = 0; i < NTSpeedChangeInterruptEntrys.Count; i++)
        {
            if (NTSpeedChangeInterruptEntrys[i].ID == id)
            {
                NTSpeedChangeInterruptEntrys.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Returns the first entry whose BuildComponent equals b, or null when no entry matches.
    /// </summary>
    public NTSpeedChangeInterruptEntry IsEntryExisting(BuildComponent b)
    {
        foreach (NTSpeedChangeInterruptEntry item in NTSpeedChangeInterruptEntrys)
        {
            if(item.BuildComponent == b)
            {
                return item;
            }
        }
        return null;
    }
    public bool IsActive()
    {
        return NTSpeedChangeInterruptEntrys.Count != 0;
    }
	public bool IsBlockFastMode()
	{

		return IsActive();
	}

    /// <summary>
    /// Picks the entry with the smallest shown time left; on a tie the earlier entry is kept, and
    /// an empty list gives null.
    /// </summary>
    public NTSpeedChangeInterruptEntry GetMostImportantEntry()
    {
		float value = float.MaxValue;
        NTSpeedChangeInterruptEntry result = null;
        foreach (NTSpeedChangeInterruptEntry item in NTSpeedChangeInterruptEntrys)
        {
            if(item.nTTimerCoolDownShown.GetTimeLeftFloat() < value)
            {
                value = item.nTTimerCoolDownShown.GetTimeLeftFloat();
                result = item;
            }
        }
        return result;
    }
    public void Clear()
    {
        NTSpeedChangeInterruptEntrys.Clear();
    }
    public class NTSpeedChangeInterruptEntry
    {
        public TYPE Type;
        public long TimeStamp;
        public int ID;
        public BuildComponent BuildComponent;
        public NTTimerCoolDown nTTimerCoolDownShown = new NTTimerCoolDown(1000);
        public NTTimerCoolDown nTTimerCoolDownRemove = new NTTimerCoolDown(1000);
        public bool IsShownFinished()
        {
            return nTTimerCoolDownShown.Check();
        }
        public void Load(SaveNTSpeedChangeInterrupEntry save)
        {
            Type = save.Type;
            TimeStamp = save.TimeStamp;
            ID = save.ID;
            nTTimerCoolDownShown.Load(save.nTTimerCoolDownShown);
			nTTimerCoolDownRemove.Load(save.nTTimerCoolDownRemove);

            BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponent);
        }
        /// <summary>
        /// Sets IsInit to true and saves the build component by its identity ID, so Load can
        /// resolve it back to an object.
        /// </summary>
        public SaveNTSpeedChangeInterrupEntry Save()
        {
            SaveNTSpeedChangeInterrupEntry sn = new SaveNTSpeedChangeInterrupEntry()
            {
                IsInit = true,
                Type = Type,
                TimeStamp = TimeStamp,
                ID = ID,
                nTTimerCoolDownShown = nTTimerCoolDownShown.Save(),
                nTTimerCoolDownRemove = nTTimerCoolDownRemove.Save(),

                BuildComponent = NTIdentityManager.GetIDOfObject(BuildComponent),
            };
            return sn;
        }
    }
    public enum TYPE
    {
        TEST,
        MELTDOWN,
        SPACE_PROGRAM_LAUNCH,
    }
}
/// <summary>
/// Saved form of one entry; both of its timer fields start as new instances.
/// </summary>
public class SaveNTSpeedChangeInterrupEntry
{
    public bool IsInit;
    public NTSpeedInterruptController.TYPE Type;
    public long TimeStamp;
    public int ID;
    public int BuildComponent;
    public SaveNTTimerCoolDown nTTimerCoolDownShown = new SaveNTTimerCoolDown();
    public SaveNTTimerCoolDown nTTimerCoolDownRemove = new SaveNTTimerCoolDown();
}
