
/// <summary>
/// SM entry that ends at a recovery time stamp. Load and Save carry the start and recovery stamps,
/// the multiplier and the mood value along with the base fields. GetTimeExpire returns the seconds
/// left, clamped at 0; for example, a recovery stamp of 65000 at time stamp 60000 gives 5.0.
/// IsExpired ignores its argument and compares the global game time with TimeStampRecover.
/// </summary>
public class SMExpire : SMBase
{
    public long TimeStampStart = -1, TimeStampRecover;
    public int Multiplier = 1;

    public void Load(SaveSMExpire save)
    {
        LoadBase(save);

        TimeStampStart = save.TimeStampStart;
        TimeStampRecover = save.TimeStampRecover;
        Multiplier = save.Multiplier;
        MoodValue = save.MoodValue;
    }

    public SaveSMExpire Save() {
        SaveSMExpire save = new SaveSMExpire();
        save.TimeStampStart = TimeStampStart;
        save.TimeStampRecover = TimeStampRecover;
        save.Multiplier = Multiplier;
        save.MoodValue = MoodValue;

        SaveBase(save);

        return save;
    }

    public bool IsExpired(long timeStamp) {
        return NTTimeManager.NTTimeGame >= TimeStampRecover;
    }

    public override int GetMoodValue(long timeStamp)
    {
        return MoodValue;
    }

    public override float GetTimeExpire(long timeStamp)
    {
        long timeDif = TimeStampRecover - timeStamp;
        if(timeDif < 0) {
            timeDif = 0;
        }

        return timeDif / 1000.0f;
    }
}
