
/// <summary>
/// SM entry whose saved State selects its name from the ItemSMSpecial Titles list. When that list
/// is empty it falls back to the item title; otherwise State must be a valid index. Item must be an
/// ItemSMSpecial for the cast to work. The mood value is stored and saved, and expiry stays at the
/// base value of 0.
/// </summary>
public class SMSpecial : SMBase
{
    public int State;

    public void Load(SaveSMSpecial save) {
        LoadBase(save);

        MoodValue = save.MoodValue;
        State = save.State;
    }

    public SaveSMSpecial Save()
    {
        SaveSMSpecial save = new SaveSMSpecial();
        save.MoodValue = MoodValue;
        save.State = State;

        SaveBase(save);

        return save;
    }

    public override string GetName()
    {
        if(((ItemSMSpecial)Item).Titles.Count == 0) {
            return base.GetName();
        }
        return ((ItemSMSpecial)Item).Titles[State];
    }

    public override int GetMoodValue(long timeStamp)
    {
        return MoodValue;
    }

    public override float GetTimeExpire(long timeStamp) {
        return base.GetTimeExpire(timeStamp);
    }
}
