/*
 * Holds the captivity state of one NPC: medicine and meal permissions, two daily meal slots,
 * morale, several expiry timers, a will-broken flag, a sold flag and the current and previous
 * captor IDs. Init must run first to bind the Npc and build both 24-hour meal tables. Load then
 * overwrites that state from a save, and Save writes the same state back. On the server,
 * UpdateNpcPrisonerControllerServer advances the meal slots by the game hour and reports when a
 * broken will's timer has finished. Each NTStateUpdate setter changes one setting and then queues
 * the full settings snapshot for the network, while NTStateUpdateFromNTS applies an incoming
 * snapshot; both paths refresh the same dependents.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcPrisonerController : MonoBehaviour
{
    /// <summary>
    /// One daily meal window. It holds a 24-entry hour table with one EAT hour and the rest WORK,
    /// plus two flags that cycle: Update raises IsToExecute when the EAT hour arrives, SetExecuted
    /// marks the meal served, and Update clears HasBeenExecuted once the hour has passed so the
    /// next day can trigger again.
    /// </summary>
    public class FoodTimeSlot
    {
        public bool IsToExecute;
        public bool HasBeenExecuted;
        public bool IsEnabled = true;
        /// <summary>
        /// Starts empty with capacity 24. Init must fill it before Update, Load or CreateTimeString
        /// run, because those index entries 0-23 directly.
        /// </summary>
        public List<StatusScheduleController.HOUR_TYPE> HourTypes = new List<StatusScheduleController.HOUR_TYPE>(24);

        public FoodTimeSlot() { }

        /// <summary>
        /// Appends rather than replaces, so each call adds 24 more entries. For example, Init(10)
        /// makes hour 10 EAT and hours 0-9 and 11-23 WORK.
        /// </summary>
        public void Init(int indexMealTime)
        {
            for(int i = 0; i < 24; i++)
            {
                if(i == indexMealTime)
                {
                    HourTypes.Add(StatusScheduleController.HOUR_TYPE.EAT);
                }else
                {
                    HourTypes.Add(StatusScheduleController.HOUR_TYPE.WORK);
                }
            }
        }
        
        /// <summary>
        /// Copies the flags and overwrites hour entries by index. If the save holds fewer than 24
        /// hours, the rest keep their Init values; saved entries beyond 24 are ignored.
        /// </summary>
        public void Load(SaveNpcPrisonerController.SaveFoodTimeSlot save)
        {
            this.IsEnabled = save.IsEnabled;
            this.IsToExecute = save.IsToExecute;
            this.HasBeenExecuted = save.HasBeenExecuted;

            for(int i = 0; i < 24; i++)
            {
                if(i < save.HourTypes.Count)
                {
                    HourTypes[i] = save.HourTypes[i];
                }
            }
        }

        /// <summary>
        /// The save object gets this slot's HourTypes list itself, not a copy, so later edits to
        /// the slot also show in that save object.
        /// </summary>
        public SaveNpcPrisonerController.SaveFoodTimeSlot Save()
        {
            return new SaveNpcPrisonerController.SaveFoodTimeSlot()
            {
                IsEnabled = this.IsEnabled,
                HourTypes = this.HourTypes,
                IsToExecute = this.IsToExecute,
                HasBeenExecuted = this.HasBeenExecuted
            };
        }


        /// <summary>
        /// Determines should food be fed.
        /// </summary>
        public void Update(int hour)
        {
            // hour indexes HourTypes directly, so it must be 0-23. A disabled slot keeps its flags
            // unchanged here; only ResetOnDisable clears them.
            if (!IsEnabled)
            {
                return;
            }

            // A meal is requested once per EAT hour: while a request is pending or already served,
            // further ticks in the same hour do nothing.
            if(!IsToExecute && !HasBeenExecuted)
            {
                if(HourTypes[hour] == StatusScheduleController.HOUR_TYPE.EAT)
                {
                    IsToExecute = true;
                }
            }


            // HasBeenExecuted is cleared only after the EAT hour is over, so a second meal cannot
            // be requested in that hour. For example, with EAT at 10, a meal served at 10 stays
            // marked until Update sees hour 11.
            if (HasBeenExecuted)
            {
                if(HourTypes[hour] != StatusScheduleController.HOUR_TYPE.EAT)
                {
                    HasBeenExecuted = false;
                }
            }
        }

        /// <summary>
        /// Called through SetFoodTimeSlotExecutedServer once the meal is served. It drops the
        /// pending request and blocks a repeat until the EAT hour ends.
        /// </summary>
        public void SetExecuted()
        {
            HasBeenExecuted = true;
            IsToExecute = false;
        }

        /// <summary>
        /// Clears both flags, so a slot enabled again later starts idle and can request a meal at
        /// its next EAT hour.
        /// </summary>
        public void ResetOnDisable()
        {
            HasBeenExecuted = false;
            IsToExecute = false;
        }

        /// <summary>
        /// Returns the first EAT hour, or 0 when no hour is EAT.
        /// </summary>
        public int GetFoodTimeIndex()
        {
            for (int i = 0; i < HourTypes.Count; i++)
            {
                if (HourTypes[i] == StatusScheduleController.HOUR_TYPE.EAT)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Rewrites the whole table so that only foodTimeIndex is EAT. An index outside 0..Count-1
        /// leaves every entry WORK.
        /// </summary>
        public void SetFoodTimeIndex(int foodTimeIndex)
        {
            for (int i = 0; i < HourTypes.Count; i++)
            {
                if (i == foodTimeIndex)
                {
                    HourTypes[i] = StatusScheduleController.HOUR_TYPE.EAT;
                }
                else
                {
                    HourTypes[i] = StatusScheduleController.HOUR_TYPE.WORK;
                }
            }
        }

        /// <summary>
        /// Formats the first EAT hour as a one-hour range: EAT at 9 gives "09 - 10h" and EAT at 23
        /// gives "23 - 24h". It returns "?" when no hour is EAT.
        /// </summary>
        public string CreateTimeString()
        {
            for (int i = 0; i < 24; i++)
            {
                if(HourTypes[i] == StatusScheduleController.HOUR_TYPE.EAT)
                {
                    return i.ToString("00") + " - " + (i + 1).ToString("00") + "h";
                }
            }

            return "?";
        }
    }


    public Npc Npc;
    /// <summary>
    /// Set by SetUpFromSetImprisoned and kept through Save and Load.
    /// </summary>
    public long TimeStampImprisoned;
    public bool IsMedicateRadiation = false;
    public bool MedicinLevelAllowed0 = true;
    public bool MedicinLevelAllowed1 = false;
    public bool MedicinLevelAllowed2 = false;
    public bool MealLevelAllowed0 = true;
    public bool MealLevelAllowed1 = false;
    public bool MealLevelAllowed2 = false;
    /// <summary>
    /// Stored as a byte; NTStateUpdateIsFoodFocus casts its int argument, so values above 255 wrap.
    /// </summary>
    public byte FoodFocus = 0;
    /// <summary>
    /// Init gives slot 0 its meal at hour 10 and slot 1 at hour 21. The index setters keep slot 0
    /// within hours 0-11 and slot 1 within 12-23.
    /// </summary>
    public FoodTimeSlot FoodTimeSlot0 = new FoodTimeSlot();
    public FoodTimeSlot FoodTimeSlot1 = new FoodTimeSlot();
    public bool IsToMedicate = true;
    public bool IsToFeed = true;
    public AIPrisonManager.INTERACT_TYPE InteractType = AIPrisonManager.INTERACT_TYPE.NULL;
    public NTTimerExpire NTTimerExpireNextInteraction = new NTTimerExpire(30000);
    public NTTimerExpire NTTimerNextCheckRunAway = new NTTimerExpire(12000);
    public NTTimerExpire NTTimerNextCheckBreakOut = new NTTimerExpire(3000);
    public NTTimerExpire NTTimerNextCheckWeaponFound = new NTTimerExpire(30000);
    public NTTimerExpire NTTimerResetMoral = new NTTimerExpire(0);
    /// <summary>
    /// Starts at 50 and is replaced by SetUpFromSetImprisoned, SyncCurrentValue and Load.
    /// </summary>
    public float CurrentMorale = 50f;



    private bool isWillBroken = false;
    /// <summary>
    /// SetWillBroken replaces this timer's duration with TimeExpire of item 133, scaled by 1000.
    /// </summary>
    public NTTimerExpire NTTimerExpireWillBroken = new NTTimerExpire(43200);


    private bool isSoldToNpcTraders = false;
    private bool isImprisoned = false;
    /// <summary>
    /// Both owner IDs start at -2, and Init resets the current one to -2. SetImprisoned and
    /// SetImprisonedLastAIPlayerOwnerID overwrite them, and Load passes saved values through
    /// NTSettings.GetLoadMappedOwnerID.
    /// </summary>
    private int aiPlayerOwnerPrisonerID = -2;
    private int aiPlayerOwnerPrisonerLastID = -2;


    /// <summary>
    /// Binds the owning Npc, whose network identity the state updates read, and builds both meal
    /// tables.
    /// </summary>
    public void Init(Npc npc)
    {
        this.Npc = npc;
        aiPlayerOwnerPrisonerID = -2;

        FoodTimeSlot0.Init(10);
        FoodTimeSlot1.Init(21);
    }

    /// <summary>
    /// Meal slots are loaded over the hour tables Init set.
    /// </summary>
    public void Load(SaveNpcPrisonerController save)
    {
        // Timers are restored first, then morale, imprisonment and owner IDs, then the prisoner
        // settings. Each field matches one that Save writes.
        NTTimerExpireNextInteraction.Load(save.NTTimerExpireNextInteraction);
        NTTimerNextCheckRunAway.Load(save.NTTimerExpireCheckRunAway);
        NTTimerNextCheckBreakOut.Load(save.NTTimerExpireCheckBreakOut);
        NTTimerNextCheckWeaponFound.Load(save.NTTimerExpireCheckWeaponFound);      
        NTTimerResetMoral.Load(save.NTTimerExpireResetMorale);

        this.CurrentMorale = save.CurrentMorale;
        this.TimeStampImprisoned = save.TimeStampImprisoned;
        this.isImprisoned = save.IsImprisoned;

        this.aiPlayerOwnerPrisonerID = NTSettings.GetLoadMappedOwnerID(save.AIPlayerOwnerPrisonerID); //mapping property
        this.aiPlayerOwnerPrisonerLastID = NTSettings.GetLoadMappedOwnerID(save.AIPlayerOwnerLastPrisonerID);  //mapping property       

        this.IsMedicateRadiation = save.IsMedicateRadiation;
        this.MedicinLevelAllowed0 = save.MedicinLevelAllowed0;
        this.MedicinLevelAllowed1 = save.MedicinLevelAllowed1;
        this.MedicinLevelAllowed2 = save.MedicinLevelAllowed2;
        this.MealLevelAllowed0 = save.MealLevelAllowed0;
        this.MealLevelAllowed1 = save.MealLevelAllowed1;
        this.MealLevelAllowed2 = save.MealLevelAllowed2;
        this.FoodFocus = save.FoodFocus;
        this.FoodTimeSlot0.Load(save.FoodTimeSlot0);
        this.FoodTimeSlot1.Load(save.FoodTimeSlot1);
        this.IsToMedicate = save.IsToMedicate;
        this.IsToFeed = save.IsToFeed;
        this.InteractType = save.InteractType;
        this.isWillBroken = save.IsWillBroken;
        this.NTTimerExpireWillBroken.Load(save.NTTimerExpireWillBroken);
        this.isSoldToNpcTraders = save.IsSoldToNpcTraders;
    }

    /// <summary>
    /// Mirrors Load field for field. Owner IDs are written as they are; the ID mapping is applied
    /// only when loading.
    /// </summary>
    public SaveNpcPrisonerController Save()
    {      
        SaveNpcPrisonerController save =  new SaveNpcPrisonerController(){
            NTTimerExpireNextInteraction = this.NTTimerExpireNextInteraction.Save(),
            NTTimerExpireCheckRunAway = NTTimerNextCheckRunAway.Save(),
            NTTimerExpireCheckBreakOut = NTTimerNextCheckBreakOut.Save(),
            NTTimerExpireCheckWeaponFound = NTTimerNextCheckWeaponFound.Save(),
            NTTimerExpireResetMorale = NTTimerResetMoral.Save(),

            CurrentMorale = this.CurrentMorale,
            TimeStampImprisoned = this.TimeStampImprisoned,
            IsImprisoned = this.isImprisoned,
            AIPlayerOwnerPrisonerID = this.aiPlayerOwnerPrisonerID,
            AIPlayerOwnerLastPrisonerID = this.aiPlayerOwnerPrisonerLastID,

            NTTimerExpireWillBroken = NTTimerExpireWillBroken.Save()
        };

        save.IsMedicateRadiation = IsMedicateRadiation;
        save.MedicinLevelAllowed0 = MedicinLevelAllowed0;
        save.MedicinLevelAllowed1 = MedicinLevelAllowed1;
        save.MedicinLevelAllowed2 = MedicinLevelAllowed2;
        save.MealLevelAllowed0 = MealLevelAllowed0;
        save.MealLevelAllowed1 = MealLevelAllowed1;
        save.MealLevelAllowed2 = MealLevelAllowed2;
        save.FoodFocus = FoodFocus;
        save.FoodTimeSlot0 = FoodTimeSlot0.Save();
        save.FoodTimeSlot1 = FoodTimeSlot1.Save();
        save.IsToMedicate = IsToMedicate;
        save.IsToFeed = IsToFeed;
        save.InteractType = InteractType;
        save.IsWillBroken = isWillBroken;
        save.IsSoldToNpcTraders = isSoldToNpcTraders;

        return save;
    }



    /// <summary>
    /// Server tick. It first advances the meal slots, then checks whether a broken will's timer has
    /// run out.
    /// </summary>
    public void UpdateNpcPrisonerControllerServer()
    {
        UpdateFoodTimeSlots();
        UpdateWillBrokenServer();
    }

    public void UpdateNpcPrisonerControllerClient()
    {

    }

    private void UpdateWillBrokenServer()
    {
        // The timer is checked only while isWillBroken is set by SetWillBroken or Load.
        if (!IsWillBroken())
        {
            return;
        }

        // When the timer finishes, AIPrisonManager is told the broken will is over. This method
        // itself leaves isWillBroken set.
        if (NTTimerExpireWillBroken.IsFinished())
        {
            AIPrisonManager.NT_AINpcPrisonBreakWillOverServer(Npc, NTTimeManager.NTTimeGame);
        }
    }

    private void UpdateFoodTimeSlots()
    {
        // Meal requests are raised only for an imprisoned NPC whose feeding is turned on. Both
        // slots are handed the same game hour.
        if (!IsNpcImprisoned())
        {
            return;
        }

        if (IsToFeed)
        {
            int hour = NTTimeManager.GetHour();
            FoodTimeSlot0.Update(hour);
            FoodTimeSlot1.Update(hour);
        }
    }

    /// <summary>
    /// Index 0 and 1 select the two slots; any other index does nothing.
    /// </summary>
    public void SetFoodTimeSlotExecutedServer(int index)
    {
        if(index == 0)
        {
            FoodTimeSlot0.SetExecuted();
        }
        if (index == 1)
        {
            FoodTimeSlot1.SetExecuted();
        }
    }

 
    
    /// <summary>
    /// Set timestampImprisoned and update other properties lazily after.
    /// </summary>
    public void SetUpFromSetImprisoned(long timeStampImprisoned, float morale)
    {
        TimeStampImprisoned = timeStampImprisoned;
        CurrentMorale = morale;
    }

    /// <summary>
    /// Leaves aiPlayerOwnerPrisonerLastID unchanged; the previous captor is set only through
    /// SetImprisonedLastAIPlayerOwnerID.
    /// </summary>
    public void SetImprisoned(bool isImprisoned, int aiPlayerOwnerPrisonerID)
    {
        this.isImprisoned = isImprisoned;
        this.aiPlayerOwnerPrisonerID = aiPlayerOwnerPrisonerID;
    }

    public void SetImprisonedLastAIPlayerOwnerID(int id)
    {
        this.aiPlayerOwnerPrisonerLastID = id;
    }



    /// <summary>
    /// Re-arms the will-broken timer from timeStamp even when the flag is being cleared.
    /// </summary>
    public void SetWillBroken(bool isWillBroken, long timeStamp)
    {
        this.isWillBroken = isWillBroken;
        
        // TimeExpire is scaled by 1000 and cast to long, so any fraction below one unit is
        // dropped.
        NTTimerExpireWillBroken.ReInit(timeStamp, (long)(ItemDataBase.GetItemSMByID<ItemSMExpire>(133).TimeExpire * 1000));
    }

    public bool IsWillBroken()
    {
        return isWillBroken;
    }

    public void SetSoldToColonistTrader(bool isSold, long timeStamp)
    {
        // Only the flag is stored. It travels with Save and Load like the rest of the state.
        isSoldToNpcTraders = isSold;
    }

    public bool IsSoldToColonistTraders()
    {
        return isSoldToNpcTraders;
    }

    public float GetTimeLeftWillBroken()
    {
        return NTTimerExpireWillBroken.GetTimeLeftFloat();
    }






    /// <summary>
    /// Decide when to calculate the nextInteraction.
    /// </summary>
    public void ReInitInteractionTimer(long timeStamp, long time)
    {
        NTTimerExpireNextInteraction.ReInit(timeStamp, time);
    }

    /// <summary>
    /// An interaction is allowed once the next-interaction timer has finished;
    /// ReInitInteractionTimer starts it again.
    /// </summary>
    public bool IsInteractionValid()
    {
        return NTTimerExpireNextInteraction.IsFinished();
    }

    public float GetTimeLeftNextInteraction()
    {
        return NTTimerExpireNextInteraction.GetTimeLeftFloat();
    }
	
	public void SyncCurrentValue(float currentValue)
	{
		// Morale is overwritten as given, with no clamping.
		CurrentMorale = currentValue;
	}




    //--------------------------------

    public bool IsNpcImprisoned()
    {
        return isImprisoned;
    }

    public bool IsNpcImprisonedBy(int aiPlayeID)
    {
        // True only while imprisoned and the ID equals the current captor. The owner ID is ignored
        // while isImprisoned is false.
        return isImprisoned && (aiPlayeID == aiPlayerOwnerPrisonerID);
    }

    public int GetAIPlayerOwnerPrisonerID()
    {
        return aiPlayerOwnerPrisonerID;
    }

    public int GetAIPlayerOwnerPrisonerLastID()
    {
        return aiPlayerOwnerPrisonerLastID;
    }

  





    #region NTStateUpdate ----------------------------------------- NET

    /// <summary>
    /// Every setter in this region follows one pattern: change one field, then
    /// NTSendStateUpdateClient queues the whole settings snapshot and refreshes dependents.
    /// </summary>
    public virtual void NTStateUpdateIsMedicateradiation(bool value)
    {
        this.IsMedicateRadiation = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMedicinLevelAllowed0(bool value)
    {
        MedicinLevelAllowed0 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMedicinLevelAllowed1(bool value)
    {
        MedicinLevelAllowed1 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMedicinLevelAllowed2(bool value)
    {
        MedicinLevelAllowed2 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMealLevelAllowed0(bool value)
    {
        MealLevelAllowed0 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMealLevelAllowed1(bool value)
    {
        MealLevelAllowed1 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateMealLevelAllowed2(bool value)
    {
        MealLevelAllowed2 = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateIsFoodFocus(int value)
    {
        // The int is cast to byte without range checks.
        FoodFocus = (byte)value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateFoodTime0Enabled(bool value)
    {
        FoodTimeSlot0.IsEnabled = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateFoodTime1Enabled(bool value)
    {
        FoodTimeSlot1.IsEnabled = value;
        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateFoodTime0Index(int direction)
    {
        // Steps slot 0's meal hour by direction and clamps the result to 0-11. For example, hour
        // 10 with direction +3 gives 13, which becomes 11.
        int index = FoodTimeSlot0.GetFoodTimeIndex() + direction;

        index = Mathf.Clamp(index, 0, 11);

        FoodTimeSlot0.SetFoodTimeIndex(index);

        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateFoodTime1Index(int direction)
    {
        int index = FoodTimeSlot1.GetFoodTimeIndex() + direction;

        // Slot 1 is clamped to 12-23, so meal hour 21 with direction -15 gives 6, which becomes
        // 12. Through these two setters the slots can never share an hour.
        index = Mathf.Clamp(index, 12, 23);

        FoodTimeSlot1.SetFoodTimeIndex(index);

        NTSendStateUpdateClient();
    }

    public virtual void NTStateUpdateFromAIPrisonManagerClient()
    {
        // Queues the current settings and runs the refreshes without changing any field.
        NTSendStateUpdateClient();
    }

    /// <summary>
    /// Snapshot of every synced setting. Meal hours travel as byte indexes from GetFoodTimeIndex
    /// and InteractType as its byte value; morale, timers, meal flags and imprisonment state are
    /// not part of it.
    /// </summary>
    private NTS_StateUpdateNpcPrisonerSettings CreateNTSSettings()
    {
        return new NTS_StateUpdateNpcPrisonerSettings() {
            NTIdentityIDNpc = this.Npc.NTIdentity.ID,
            IsMedicateRadiation = IsMedicateRadiation,
            MedicinLevelAllowed0 = MedicinLevelAllowed0,
            MedicinLevelAllowed1 = MedicinLevelAllowed1,
            MedicinLevelAllowed2 = MedicinLevelAllowed2,
            MealLevelAllowed0 = MealLevelAllowed0,
            MealLevelAllowed1 = MealLevelAllowed1,
            MealLevelAllowed2 = MealLevelAllowed2,
            FoodFocus = FoodFocus,
            FoodTime0Enabled = FoodTimeSlot0.IsEnabled,
            FoodTime1Enabled = FoodTimeSlot1.IsEnabled,
            FoodTime0Index = (byte)FoodTimeSlot0.GetFoodTimeIndex(),
            FoodTime1Index = (byte)FoodTimeSlot1.GetFoodTimeIndex(),
            IsToMedicate = IsToMedicate,
            IsToFeed = IsToFeed,
            InteractionType = (byte)InteractType
        };
    }

    private void NTSendStateUpdateClient()
    {
        NTS_StateUpdateNpcPrisonerSettings nts = CreateNTSSettings();

        // The snapshot is queued under the NPC's network ID.
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcPrisonerSettings.AddStateUpdate(Npc.NTIdentity.ID, nts);

        // Then the meal flags of disabled slots are reset locally, and the creature, any open
        // prisoner panel and the captor's build components are refreshed. The reset flags are not
        // in the snapshot, so every receiver must run its own reset.
        TryResetStuffOnDisable();

        PlayerNpcController.TryReInitExistingCreatureS(Npc);

        //Refresh possibly onscreen UI PrisonerSettingsPanel of NPC to MapSpot
        PlayerNpcController.TryReInitUIPrisonerPanel(Npc);

        AIPrisonManager.TryReInitBuildComponents(Npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
    }

    public virtual void NTStateUpdateFromNTS(NTS_StateUpdateNpcPrisonerSettings nts)
    {
        // Applies an incoming snapshot without queuing a new one, then runs the same local reset
        // and refreshes as NTSendStateUpdateClient.
        IsMedicateRadiation = nts.IsMedicateRadiation;
        MedicinLevelAllowed0 = nts.MedicinLevelAllowed0;
        MedicinLevelAllowed1 = nts.MedicinLevelAllowed1;
        MedicinLevelAllowed2 = nts.MedicinLevelAllowed2;
        MealLevelAllowed0 = nts.MealLevelAllowed0;
        MealLevelAllowed1 = nts.MealLevelAllowed1;
        MealLevelAllowed2 = nts.MealLevelAllowed2;
        FoodFocus = nts.FoodFocus;

        FoodTimeSlot0.IsEnabled = nts.FoodTime0Enabled;
        FoodTimeSlot1.IsEnabled = nts.FoodTime1Enabled;
        // The indexes are applied as received, without the 0-11 or 12-23 clamp. An index of 24 or
        // more leaves that slot with no EAT hour.
        FoodTimeSlot0.SetFoodTimeIndex(nts.FoodTime0Index);
        FoodTimeSlot1.SetFoodTimeIndex(nts.FoodTime1Index);

        IsToMedicate = nts.IsToMedicate;
        IsToFeed = nts.IsToFeed;

        // The byte is cast back to INTERACT_TYPE with no range check.
        InteractType = (AIPrisonManager.INTERACT_TYPE)nts.InteractionType;

        TryResetStuffOnDisable();

        PlayerNpcController.TryReInitExistingCreatureS(Npc);

        //Refresh possibly onscreen UI PrisonerSettingsPanel of NPC to MapSpot
        PlayerNpcController.TryReInitUIPrisonerPanel(Npc);

        AIPrisonManager.TryReInitBuildComponents(Npc.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
    }

    private void TryResetStuffOnDisable()
    {
        // A disabled slot, or both slots when feeding is off, loses its pending and served flags.
        // No stale request is left, and enabling it again starts the slot idle.
        if(!FoodTimeSlot0.IsEnabled)
        {
            FoodTimeSlot0.ResetOnDisable();
        }
        if(!FoodTimeSlot1.IsEnabled)
        {
            FoodTimeSlot1.ResetOnDisable();
        }

        if(!IsToFeed)
        {
            FoodTimeSlot0.ResetOnDisable();
            FoodTimeSlot1.ResetOnDisable();
        }
    }


    #endregion  
}
