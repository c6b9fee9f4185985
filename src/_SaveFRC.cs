/// <summary>
/// Saved FRC records that share a type, a value, an add timestamp and AIPlayerIDFrom; both
/// subclasses add an influence float, and the expiring one also adds an expiry timestamp and its
/// own type.
/// </summary>
[System.Serializable]
public class SaveFRCBase
{
    public AIFactionManager.FRC_TYPE FRC_TYPE;

    public int Value;
    public long TimeStampAdded;
    public int AIPlayerIDFrom;
}

[System.Serializable]
public class SaveFRCSpecial : SaveFRCBase
{
    public float Influence;
}

[System.Serializable]
public class SaveFRCExpire : SaveFRCBase
{
    public long TimeStampExpire;
    public FRCExpire.TYPE Type;
    public float Influence;
}
