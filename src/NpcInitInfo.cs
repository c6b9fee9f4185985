/*
 * Holds the starting data for an NPC and converts it to and from its save form. The data covers
 * position, colors, appearance, clothes, names, mental values, skills and traits. Save copies each
 * field into a SaveNpcInitInfo, turning each skill struct into a SaveNpcSkillSetInfo. Load
 * reverses this and repairs shorter saves: it pads traits to three slots and sizes the skill array
 * to the current skill enum, giving missing entries zero defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

[System.Serializable]
public partial class NpcInitInfo
{
    [SerializeField]
    public Vector3 StartPosition;
    [SerializeField]
    public int NpcSkinColorSetID;
    [SerializeField]
    public Color ColorSkin;
    [SerializeField]
    public Color ColorSkinDiseased;
    [SerializeField]
    public Color ColorSkinDead;
    [SerializeField]
    public int NpcAppearanceID;
    [SerializeField]
    public Color ColorHeadHair;
    [SerializeField]
    public int NpcHairSetID;
    [SerializeField]
    public int NpcFaceSetID;
    [SerializeField]
    public NpcClothesSetInitInfo NpcClothesSetInitInfo;
    [SerializeField]
    public string FirstName;
    [SerializeField]
    public string LastName;
    [SerializeField]
    public float Age;
    [SerializeField]
    public Creature.GENDER Gender;
    /// <summary>
    /// These start as empty arrays and an empty list rather than null, so Save can clone and loop
    /// over them on a fresh instance.
    /// </summary>
    [SerializeField]
    public int[] MentalValues = new int[0];
    [SerializeField]
    public NpcSkillSetInfo[] SkillValues = new NpcSkillSetInfo[0];
    [SerializeField]
    public List<int> Traits = new List<int>();

    public SaveNpcInitInfo Save()
    {
        SaveNpcInitInfo save = new SaveNpcInitInfo();
        save.StartPosition = this.StartPosition;
        save.ColorSkin = this.ColorSkin;
        save.ColorSkinDiseased = this.ColorSkinDiseased;
        save.ColorSkinDead = this.ColorSkinDead;
        save.ColorHeadHair = this.ColorHeadHair;
        save.NpcAppearanceID = this.NpcAppearanceID;
        save.NpcHairSetID = this.NpcHairSetID;
        save.NpcFaceSetID = this.NpcFaceSetID;
        save.SaveNpcClothesSetInitInfo = this.NpcClothesSetInitInfo.Save();
        save.FirstName = this.FirstName;
        save.LastName = this.LastName;
        save.SBFirstName = SBString.Save(this.FirstName);
        save.SBLastName = SBString.Save(this.LastName);
        save.Age = this.Age;
        save.Gender = this.Gender;
        // Clone gives the save its own array, so later edits to MentalValues do not change what
        // was saved.
        save.MentalValues = (int[])this.MentalValues.Clone();
        // There is one save entry per skill slot, in the same order, each copying Value,
        // TalentLevel and Types.
        save.SSkillValues = new SaveNpcSkillSetInfo[this.SkillValues.Length];
        for (int i = 0; i < this.SkillValues.Length; i++)
        {
            save.SSkillValues[i] = new SaveNpcSkillSetInfo();
            save.SSkillValues[i].Value = this.SkillValues[i].Value;
            save.SSkillValues[i].TalentLevel = this.SkillValues[i].TalentLevel;
            save.SSkillValues[i].Types = this.SkillValues[i].Types;
        }
        save.Traits = this.Traits;
        return save;
    }

    public static NpcInitInfo Load(SaveNpcInitInfo save)
    {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(save.FirstName);
        var encodingInfo = System.Text.Encoding.Convert(Encoding.UTF8, Encoding.UTF32, bytes);
        string str = System.Text.Encoding.UTF32.GetString(encodingInfo);

        NpcInitInfo info = new NpcInitInfo();
        info.StartPosition = save.StartPosition;
        info.ColorSkin = save.ColorSkin;
        info.ColorSkinDiseased = save.ColorSkinDiseased;
        info.ColorSkinDead = save.ColorSkinDead;
        info.ColorHeadHair = save.ColorHeadHair;
        info.NpcAppearanceID = save.NpcAppearanceID;
        info.NpcHairSetID = save.NpcHairSetID;
        info.NpcFaceSetID = save.NpcFaceSetID;
        info.NpcClothesSetInitInfo = global::NpcClothesSetInitInfo.Load(save.SaveNpcClothesSetInitInfo);
        info.FirstName = SBString.Load(save.SBFirstName, save.FirstName);
        info.LastName = SBString.Load(save.SBLastName, save.LastName);
        info.Age = save.Age;
        info.Gender = save.Gender;
        info.MentalValues = (int[])save.MentalValues.Clone();
        // The array length follows the number of SKILL_TYPE values, not the saved length. If the
        // enum has 10 values and the save holds 8, slots 8 and 9 are filled with defaults below,
        // and any saved entries past index 9 are dropped.
        info.SkillValues = new NpcSkillSetInfo[Enum.GetValues(typeof(NpcAttributeManager.SKILL_TYPE)).Length];
        info.Traits = save.Traits;

        // Pads traits to at least three slots with -1. A saved list with one trait t becomes [t,
        // -1, -1], while lists of three or more are left as they are.
        while (info.Traits.Count < 3)
        {
            info.Traits.Add(-1);
        }

        for (int i = 0; i < Enum.GetValues(typeof(NpcAttributeManager.SKILL_TYPE)).Length; i++)
        {
            // A slot falls back to defaults when the save is too short or its entry is null, so
            // every slot ends up holding a value.
            if (i >= save.SSkillValues.Length || save.SSkillValues[i] == null)
            {
                //init default values
                info.SkillValues[i] = new NpcSkillSetInfo();
                info.SkillValues[i].Value = 0;
                info.SkillValues[i].TalentLevel = 0;
                info.SkillValues[i].Types = new byte[0];
            }
            else
            {
                info.SkillValues[i] = new NpcSkillSetInfo();
                info.SkillValues[i].Value = save.SSkillValues[i].Value;
                info.SkillValues[i].TalentLevel = save.SSkillValues[i].TalentLevel;
                info.SkillValues[i].Types = save.SSkillValues[i].Types;
            }
        }

        return info;
    }
}

[Serializable]
public struct NpcSkillSetInfo
{
    public int Value;
    public byte TalentLevel;
    public byte[] Types;

    /// <summary>
    /// Resets the struct to the same zero defaults that Load uses for a missing skill, with an
    /// empty Types array.
    /// </summary>
    public void SetNull()
    {
        Value = 0;
        TalentLevel = 0;
        Types = new byte[0];
    }
}
