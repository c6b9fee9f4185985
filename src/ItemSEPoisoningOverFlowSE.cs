/*
 * Holds an overflow multiplier and an SEOverFlow integer.
 */
using UnityEngine;

[System.Serializable]
public class ItemSEPoisoningOverFlowSE
{
    public float OverFlowMultiplier;
    public int SEOverFlow;
    public ItemSEPoisoningOverFlowSE() {
    }
}
