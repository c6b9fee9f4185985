/*
 * Decides when an animal should leave the map because it has been idle too long. InitFirst sets
 * the idle limit in seconds and stamps the start time; SetTimeStampLastAction restarts the clock;
 * CheckTimeOverLastAction compares elapsed time with the limit.
 */
using UnityEngine;

public class AICAnimalLeaveMapController
{
    public float MaxTimeAfterLastAction;
	
	public long TimeStampLastAction;

    public void InitFirst(AIAnimalLeaveMapInfo aiInfo, long timeStamp)
    {
        MaxTimeAfterLastAction = aiInfo.MaxTimeAfterLastAction;
		TimeStampLastAction = timeStamp;
    }

    public void SetTimeStampLastAction(long timeStamp)
    {
        TimeStampLastAction = timeStamp;
    }

    public bool CheckTimeOverLastAction(long timeStamp)
    {
        
		// Timestamps are in thousandths, so the difference is divided by 1000 to compare with the
		// limit in seconds.
		float timeDiff = (timeStamp - TimeStampLastAction) / 1000f;
		// Strictly greater: with a limit of 30, last action at 10000 and now 40000 gives exactly
		// 30 and false; 40500 gives 30.5 and true.
		if ( timeDiff > MaxTimeAfterLastAction)
		{
			return true;
		}
		return false;
    }

    public void Load(SaveAICAnimalLeaveMapController save)
    {
		TimeStampLastAction = save.TimeStampLastAction;
		MaxTimeAfterLastAction = save.MaxTimeAfterLastAction;
    }

    public SaveAICAnimalLeaveMapController Save()
    {
        SaveAICAnimalLeaveMapController save = new SaveAICAnimalLeaveMapController();
		save.MaxTimeAfterLastAction = MaxTimeAfterLastAction;
		save.TimeStampLastAction = TimeStampLastAction;
        return save;
    }
}
