/*
 * Holds an SEFollow integer plus peak range, probability and value as Vector2 pairs.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEPoisoningFollowSE
{
    public int SEFollow;
    public Vector2 PeakRange;
    public Vector2 PeakProbability;
    public Vector2 PeakValue;
    public ItemSEPoisoningFollowSE() {
    }
}
