/*
 * Quest object resource item; the PSIQuestObject block declared beside it has no fields.
 */
using System;

[Serializable]
public class ItemQuestObject : ItemResource
{
    #region variable

    public PSIQuestObject PSIQuestObject = new PSIQuestObject();

    #endregion
}

[Serializable]
public class PSIQuestObject
{
    
}
