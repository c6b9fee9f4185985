/*
 * ItemSE subtype of kind POISONING, SUBSTANCE or WITHDRAWAL, holding damage, recovery, immobilize
 * and update-rate settings together with attribute, mood and face influences and the follow-up and
 * overflow settings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemSEPoisoning : ItemSE {

    public TYPE Type;
    public float MaxRecoverTime;
    public float StatusDamage;
    public float StatusDamageFactor;
    public Vector2 ImmobilizedRange;
    public float UIPriority;
    public float UpdateRate = .1f;
    public bool IsMortal;
    public bool IsReactingToHealingFactor;
    public List<ItemLoader.JsonNpcAttributeInfo> JsonNpcAttributeInfos = new List<ItemLoader.JsonNpcAttributeInfo>();
    public List<ItemSEMoodInfluenceInfo> ItemSEMoodInfluenceInfos = new List<ItemSEMoodInfluenceInfo>();
    public ItemSEFaceInfluenceInfo ItemSEFaceInfluenceInfo = new ItemSEFaceInfluenceInfo();

    public ItemSEPoisoningFollowSE ItemSEPoisoningFollowSE = new ItemSEPoisoningFollowSE();
    public ItemSEPoisoningOverFlowSE ItemSEPoisoningOverFlowSE = new ItemSEPoisoningOverFlowSE();

    public enum TYPE
    {
        POISONING,
        SUBSTANCE,
        WITHDRAWAL
    }

    /// <summary>
    /// Upper-cases the key with invariant culture and parses it by name, so "substance" gives
    /// SUBSTANCE. A null or unknown key throws inside the try and yields POISONING. Enum.Parse also
    /// accepts numeric strings, so "1" gives SUBSTANCE.
    /// </summary>
    public static TYPE GetTypeOfKey(string key) {
        try
        {
            return (TYPE)System.Enum.Parse(typeof(TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return TYPE.POISONING;
        }
    }
   
}
