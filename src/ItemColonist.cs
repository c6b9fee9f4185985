using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;
/// <summary>
/// Colonist adds tool effects both as a keyed list and as named fields.
/// </summary>
[System.Serializable]
public class ItemColonist : ItemCreature
{
    #region variable

    /// <summary>
    /// Defaults to 1000 when the editor sets nothing.
    /// </summary>
    public int SkillValueJoin = 1000;
    /// <summary>
    /// Looked up by key through GetPSIToolEffectInfoByKey.
    /// </summary>
    public List<PSIToolEffectInfo> PSIToolEffectInfos = new List<PSIToolEffectInfo>();

    // To be easier for linking ingame it is better to have variables with given names instead of a list. The only really working solution during conception is to project lists into the variables.
    public PSIToolEffectInfo PSIToolEffectInfoCutTree = new PSIToolEffectInfo();
    /// <summary>
    /// Named fields are separate objects from the list entries; editing one does not change the
    /// other.
    /// </summary>
    public PSIToolEffectInfo PSIToolEffectInfoButcherStatic = new PSIToolEffectInfo();
    public PSIToolEffectInfo PSIToolEffectInfoMineBlock = new PSIToolEffectInfo();
    public PSIToolEffectInfo PSIToolEffectInfoSeedPlant = new PSIToolEffectInfo();
    public PSIToolEffectInfo PSIToolEffectInfoHarvestPlant = new PSIToolEffectInfo();
    public PSIToolEffectInfo PSIToolEffectInfoSupplyBag = new PSIToolEffectInfo();
    public PSIToolEffectInfo PSIToolEffectInfoDrink = new PSIToolEffectInfo();

    #endregion

    /// <summary>
    /// Linear search by KeyThis that returns the first match, so with duplicate keys the later
    /// entries are never returned.
    /// </summary>
    public PSIToolEffectInfo GetPSIToolEffectInfoByKey(string key)
    {
        foreach (var psiToolEffectInfo in PSIToolEffectInfos)
        {
            if (psiToolEffectInfo.KeyThis == key)
            {
                return psiToolEffectInfo;
            }
        }

        // Returns null on no match or an empty list, so callers must check the result.
        return null;
    }

}
