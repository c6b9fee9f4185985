/*
 * Base data type for placeable building components, derived from Item. Every ItemBuildComponent
 * subclass in the document inherits these blocks and adds its own. It bundles nineteen blocks:
 * general building data, block, build, repair, weather, failure, material, room, status, modules,
 * defence, function, explosion, tool effect, job preference, attack reaction, item defence and two
 * burning blocks.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Time;

[Serializable]
public class ItemBuildComponent : Item
{
    #region variable

    /// <summary>
    /// Each block is built by its own field initialiser, so code reading a newly constructed
    /// component does not need a null check before using these blocks.
    /// </summary>
    [SerializeField] public PSIBuildGeneral PSIBuildGeneral = new PSIBuildGeneral();
    [SerializeField] public PSIBuildBlockInfo PSIBuildBlockInfo = new PSIBuildBlockInfo();
    [SerializeField] public PSIBuildInfo PSIBuildInfo = new PSIBuildInfo();
    [SerializeField] public PSIBuildRepairInfo PSIBuildRepairInfo = new PSIBuildRepairInfo();
    [SerializeField] public PSIBuildWeatherInfo PSIBuildWeatherInfo = new PSIBuildWeatherInfo();
    [SerializeField] public PSIBuildFailInfo PSIBuildFailInfo = new PSIBuildFailInfo();
    [SerializeField] public PSIBuildMaterial PSIBuildMaterial = new PSIBuildMaterial();
    [SerializeField] public PSIBuildRoomInfo PSIBuildRoomInfo = new PSIBuildRoomInfo();
    [SerializeField] public PSIBuildStatus PSIBuildStatus = new PSIBuildStatus();
    [SerializeField] public PSIBuildModules PSIBuildModules = new PSIBuildModules();
    [SerializeField] public PSIBuildDefenceInfo PSIBuildDefenceInfo = new PSIBuildDefenceInfo();
    [SerializeField] public PSIBuildFunctionInfo PSIBuildFunctionInfo = new PSIBuildFunctionInfo();
    [SerializeField] public PSIBuildExplosionInfo PSIBuildExplosionInfo = new PSIBuildExplosionInfo();
    [SerializeField] public PSIToolEffectInfo PSIToolEffectInfo = new PSIToolEffectInfo();
    [SerializeField] public PSIMBuildJobPreferInfo PSIMBuildJobPreferInfo = new PSIMBuildJobPreferInfo();
    [SerializeField] public PSIBuildAttackReactInfo PSIBuildAttackReactInfo = new PSIBuildAttackReactInfo();
    /// <summary>
    /// This block starts its fire, explosion and acid defence values at 100 each, as
    /// PSIItemDefenceInfo sets them.
    /// </summary>
    [SerializeField] public PSIItemDefenceInfo PSIItemDefenceInfo = new PSIItemDefenceInfo();
    /// <summary>
    /// Same fire-burn block type that ItemResource, ItemTerrainPlant and ItemTerrainTree hold, kept
    /// next to the component-specific PSIBCMBurnInfo below.
    /// </summary>
    [SerializeField] public PSIFireBurnInfo PSIFireBurnInfo = new PSIFireBurnInfo();
    [SerializeField] public PSIBCMBurnInfo PSIBCMBurnInfo = new PSIBCMBurnInfo();

    #endregion
}
