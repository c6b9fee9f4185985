/*
 * Saved FR records that share one base of IDs, an add timestamp and a type; the special kind adds
 * no fields, while the expiring kind adds a diplomacy value, an expiry timestamp and int and float
 * values.
 */
using UnityEngine;

[System.Serializable]
public class SaveFRBase
{
    public int ID;
    public int Item;
    public int AIPlayerIDFrom;
    public long TimeStampAdded;
    public int ReferencedID;
    public FRBase.TYPE Type;
}

[System.Serializable]
public class SaveFRSpecial : SaveFRBase
{
}

[System.Serializable]
public class SaveFRExpire : SaveFRBase
{
    public int DiplomacyValue;
    public long TimeStampExpire;
    public int ValueInt;
    public float ValueFloat;
}
