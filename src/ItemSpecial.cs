using System;
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;

/// <summary>
/// Please come in here only if the item does not fit any of the other pre implemented item categorys.
/// </summary>
[System.Serializable]
public class ItemSpecial : ItemResource
{
    
    #region variable

    /// <summary>
    /// Only fallback category, for items that fit no other item class.
    /// </summary>
    public PSIItemSpecial PSIItemSpecial = new PSIItemSpecial();

    #endregion
}
/// <summary>
/// Holds no fields yet.
/// </summary>
[Serializable]
public class PSIItemSpecial
{
    
}
