/*
 * Consumable item that adds a substance block and its own tool effect block on top of
 * ItemConsumable; both are created with each instance.
 */
using System;
using System.Diagnostics;
using Unity.Profiling;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

[System.Serializable]
public class ItemSubstance : ItemConsumable
{
    #region variable

    [SerializeField] public PSISubstance PSISubstance = new PSISubstance();
    [SerializeField] public PSIToolEffectInfo PSIToolEffectInfo = new PSIToolEffectInfo();

    #endregion
}
