using UnityEngine;

/// <summary>
/// Vector fields of PSIAnimalFoodInfo (the other part of this partial class, in its constructor, sets their defaults).
/// </summary>
public partial class PSIAnimalFoodInfo
{
    public Vector2 TimeRangeNextAnimalFeed;
}
