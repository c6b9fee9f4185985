
/// <summary>
/// SM entry that only adds a saved mood value to the base fields; its name is always the item title
/// and its expiry stays 0.
/// </summary>
public class SMTemporary : SMBase
{
    public SMTemporary() {}

    public void Load(SaveSMTemporary save) {
        LoadBase(save);

        MoodValue = save.MoodValue;
    }

    public SaveSMTemporary Save()
    {
        SaveSMTemporary save = new SaveSMTemporary();
        save.MoodValue = MoodValue;

        SaveBase(save);

        return save;
    }

    public override string GetName()
    {
        return Item.Title;
    }

    public override int GetMoodValue(long timeStamp)
    {
        return MoodValue;
    }
}
