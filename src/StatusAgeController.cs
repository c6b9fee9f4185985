/*
 * Tracks a creature's age as a whole year count plus the start and end timestamps of the current
 * year, so a fractional age can be read for any timestamp. Init splits a fractional age into these
 * parts. Update rolls the year window forward once it has passed. Age, remaining age and 0-1
 * progress are all derived through GetAge.
 */
using UnityEngine;
public class StatusAgeController
{
    public int LastChangeStateSE;  //last change state, from SE effect list // count up for new state
    public int LastChangeStateSM;  //last change state, from SM effect list     
    
    public float MaxAge;

    public int Age;
    public long TimeStampAgeYearStart;
    public long TimeStampAgeYearEnd;


    public StatusAgeController() {}

    public void Init(float age, float maxAge, long timeStamp)    
    {
        Age = (int)age;
        MaxAge = maxAge;

        // Fraction of the current year already lived; e.g. age 25.4 gives Age 25 and a year window
        // that started 0.4 of a year length before timeStamp.
        float yearCurrent = age - Age;
        TimeStampAgeYearStart = timeStamp - (long)(yearCurrent * NTTimeManager.GetLongYear());
        TimeStampAgeYearEnd = TimeStampAgeYearStart + NTTimeManager.GetLongYear();

    }

    public void Load(CreatureStatusController statusController, SaveStatusAgeController save)
    {        
        LastChangeStateSE = save.LastChangeStateSE;
        LastChangeStateSM = save.LastChangeStateSM;

        Age = save.Age;
        MaxAge = save.MaxAge;
        TimeStampAgeYearStart = save.TimeStampAgeYearStart;
        TimeStampAgeYearEnd = save.TimeStampAgeYearEnd;
    }

    public SaveStatusAgeController Save()
    {
        SaveStatusAgeController save = new SaveStatusAgeController();        
        save.LastChangeStateSE = LastChangeStateSE;
        save.LastChangeStateSM = LastChangeStateSM;

        save.Age = Age;
        save.MaxAge = MaxAge;
        save.TimeStampAgeYearStart = TimeStampAgeYearStart;
        save.TimeStampAgeYearEnd = TimeStampAgeYearEnd;
        return save;
    }

    public void Update(CreatureStatusController statusController, long timeStamp)
    {
        // Advances at most one year per call, so a gap spanning several years is caught up over
        // several calls.
        if(timeStamp > TimeStampAgeYearEnd)
        {
            Age++;
            TimeStampAgeYearStart = TimeStampAgeYearEnd;
            TimeStampAgeYearEnd = TimeStampAgeYearStart + NTTimeManager.GetLongYear();

            // Only the main owner gets the log message, but the creature is re-initialised for
            // every owner.
            if (statusController.GetNTIdentity().IsMainOwner() == true)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_colonist_older",
                        new LMColorMsg(statusController.GetName(), MainManager.Constants.COLOR_LM_YELLOW),
                        new LMColorMsg(Age.ToString(), MainManager.Constants.COLOR_LM_YELLOW)

                    ), statusController.ReferencedObject);
            }
            
            PlayerNpcController.TryReInitExistingCreatureS(statusController.ReferencedObject);
        }
    }
    
    public float GetAgeLeft(long timeStamp)
    {
        // Clamped to 0..MaxAge, so IsOver becomes true as soon as the fractional age reaches
        // MaxAge.
        return Mathf.Clamp(MaxAge - GetAge(timeStamp), 0, MaxAge);
    }

    public float GetAge(long timeStamp)
    {   
        long timeStampYear = TimeStampAgeYearEnd - TimeStampAgeYearStart;

        // Example: three quarters of the way from year start to year end with Age 25 gives 25.75.
        return ((timeStamp - TimeStampAgeYearStart) / (float)timeStampYear) + Age;        
    }

    public float GetValue01(long timeStamp)
    {
        // Not clamped, so the result exceeds 1 once age passes MaxAge.
        return GetAge(timeStamp) / MaxAge;
    }       

    public bool IsOver(long timeStamp)
    {
        return GetAgeLeft(timeStamp) <= 0;
    }    

}
