/*
 * Data types for skills: a skill groups attribute modifiers and a list of nodes, and each node has
 * a grid position, required points, sprites, its own modifiers and the IDs of the nodes it
 * requires. Nodes and modifiers are marked Serializable for Unity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NpcSkillInfo
{
    public NpcAttributeManager.SKILL_TYPE SkillType;
    public string Title;
    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>(); //by skilltype
    public string Description;
    public Sprite SpriteValid;
    public Sprite SpriteInValid;
    public bool IsDisabled = false;
    public List<NpcSkillInfoAttribute> NpcSkillInfoAttributes = new List<NpcSkillInfoAttribute>();


    /// <summary>
    /// Linear search that returns the first node with that ID, or null.
    /// </summary>
    public NpcSkillInfoAttribute GetNpcSkillInfoAttributeByID(byte id)
    {
        foreach(NpcSkillInfoAttribute v in NpcSkillInfoAttributes)
        {
            if(v.ID == id)
            {
                return v;
            }
        }

        return null;
    }
}

[Serializable]
public class NpcSkillInfoAttribute
{
    [SerializeField]
    public byte ID;
    [SerializeField]
    public Vector2Int Position;
    [SerializeField]
    public int RequiredPoints;
    [SerializeField]
    public Sprite SpriteValid;
    [SerializeField]
    public Sprite SpriteInValid;

    [SerializeField]
    public string Name;
    [SerializeField]
    [TextArea]
    public string Description;
    [SerializeField]
    public List<NpcAttributeInfo> NpcAttributeInfos;


    [SerializeField]
    public byte[] RequiredNpcSkillInfos; //Belongs to the Same SkillType
}

[Serializable]
public class NpcAttributeInfo
{
    public int ID;
    public NpcAttributeManager.ATT_MOD AttrType;
    public NpcAttributeManager.ATT_MOD_CAUSE AttrCause;
    public int CauseType;
    public int Type;
    public float Value;
    public int LinkedItemID;
    /// <summary>
    /// Defaults to 0.01 unless it is set.
    /// </summary>
    public float SkillMultiplier = 0.01f;




    /// <summary>
    /// The copy gets every field except CauseType and LinkedItemID, which stay 0.
    /// </summary>
    public NpcAttributeInfo GetCopy()
    {
        NpcAttributeInfo n = new NpcAttributeInfo()
        {
            ID = this.ID,
            AttrType = this.AttrType,
            Type = this.Type,
            Value = this.Value,
            AttrCause = this.AttrCause,
            SkillMultiplier = this.SkillMultiplier
        };

        
        return n;
    }
}
