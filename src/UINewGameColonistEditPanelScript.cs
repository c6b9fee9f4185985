/*
 * Edits one starting colonist in the new-game menu by changing a NpcMainMenuInitInfo in place.
 * Init prepares the trait, skill-info and clothing sub-panels once. ReInit(info) stores the info
 * and copies its names, age, gender, skills, traits and skin color into the widgets. Each button,
 * dropdown and input handler changes the stored info, mostly through NpcMainManager, then passes
 * it to the colonists panel through ReInitSpecificNpcInitInfo so it can be redrawn. The handlers
 * read NpcMainMenuInitInfo without a null check, so a non-null info must have been given to ReInit
 * before any input arrives.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using static MainManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Creature;

public class UINewGameColonistEditPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;

    [SerializeField]
    private TMP_InputField inputFieldFirstName;
    [SerializeField]
    private TMP_InputField inputFieldLastName;
    [SerializeField]
    private TMP_InputField inputFieldAge;

    [SerializeField]
    private UIDropDownPanelScript uiDropDownGender;
    /// <summary>
    /// Holds the age parsed from the age field as a float, clamped to 14 to 80.
    /// </summary>
    private float intAge;

    [SerializeField]
    public List<UINpcSkillValuePanelScript> uiNpcSkillValuePanelScripts;

    [SerializeField]
    public List<UINpcTraitValuePanelScript> uiNpcTraitValuePanelScript;
    [SerializeField]
    private Image imageSkinColor;

    [SerializeField]
    private TextMeshProUGUI textSkillsMaxValue;
    

    [SerializeField]
    public UINpcTraitSelectPanelScript UINpcTraitSelectPanelScript;

    [SerializeField]
    public UINpcTraitInfoPanelScript UITraitInfoPanelScript;
    
    [SerializeField]
    public UINewGameSkillInfoPanelScript UINewGameSkillInfoPanelScript;

    [SerializeField]
    public UIClothChangeMainPanelScript UIClothChangeMainPanelScript;

    /// <summary>
    /// The colonist being edited. It is changed in place, so any holder of the same reference sees
    /// each edit.
    /// </summary>
    public NpcMainMenuInitInfo NpcMainMenuInitInfo;

    /// <summary>
    /// Runs once to set up the sub-panels and hide them. It also sets the name placeholders to the
    /// same defaults that InputFieldActionNameOnChange and InputFieldActionLastNameOnChange write
    /// back when a field is emptied.
    /// </summary>
    public void Init()
    {
        this.UINpcTraitSelectPanelScript.Init();
        this.UINpcTraitSelectPanelScript.SetNull();

        this.UINewGameSkillInfoPanelScript.Init();
        this.UINewGameSkillInfoPanelScript.SetNull();

        this.UITraitInfoPanelScript.SetNull();

        this.uiDropDownGender.Init(this.DropDownActionGender);
        this.inputFieldFirstName.placeholder.GetComponent<TextMeshProUGUI>().text = Settings.FIRSTNAME;
        this.inputFieldLastName.placeholder.GetComponent<TextMeshProUGUI>().text = Settings.LASTNAME;

        UIClothChangeMainPanelScript.Init();
        UIClothChangeMainPanelScript.SetNull();
    }

    public void ReInit()
    {
        // Redraws from the stored info, for example after it was changed elsewhere.
        ReInit(NpcMainMenuInitInfo);
    }

    /// <summary>
    /// With a null info, the widgets keep their old contents, but the ready panel is still updated
    /// and the sub-panels are still hidden below.
    /// </summary>
    public void ReInit(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        NpcMainMenuInitInfo = npcMainMenuInitInfo;
        if (!(npcMainMenuInitInfo is null))
        {

            this.uiNpcFaceSetPanelScript.ReInitFromNpcInitInfo(npcMainMenuInitInfo, true);
            this.inputFieldFirstName.text = npcMainMenuInitInfo.NpcInitInfo.FirstName;
            this.inputFieldLastName.text = npcMainMenuInitInfo.NpcInitInfo.LastName;
            this.intAge = npcMainMenuInitInfo.NpcInitInfo.Age;
            // The "N1" format shows one decimal place, so an age of 30 shows as "30.0". The
            // restore in InputFieldActionAgeOnChange uses "0.#" and would show "30".
            this.inputFieldAge.text = this.NpcMainMenuInitInfo.NpcInitInfo.Age.ToString("N1");
            // Dropdown index 0 is female and index 1 is male. This matches DropDownActionGender,
            // and setting it without the action avoids a feedback loop into that handler.
            this.uiDropDownGender.SetValueWithoutAction(npcMainMenuInitInfo.NpcInitInfo.Gender == GENDER.FEMALE ? 0 : 1);
            // The position in SkillValues is cast to SKILL_TYPE, so the array must follow the enum
            // order and be no longer than uiNpcSkillValuePanelScripts.
            for (int i = 0; i < npcMainMenuInitInfo.NpcInitInfo.SkillValues.Length; i++)
            {
                NpcAttributeController.NpcSkill npcSkillNew = new NpcAttributeController.NpcSkill()
                {
                    SkillType = (NpcAttributeManager.SKILL_TYPE)i,
                    Title = NpcAttributeManager.GetNameOfSkillType((NpcAttributeManager.SKILL_TYPE)i),
                    NpcSkillInfo = NpcAttributeManager.GetSkillInfoOfSkillType((NpcAttributeManager.SKILL_TYPE)i)
                };
                int level = 0;
                // Builds a new skill from the stored raw value. SetNewValueServer reports the
                // matching level through the ref argument, and that level is then applied with
                // SetNewLevel. The talent level is copied over as it is.
                npcSkillNew.SetNewValueServer(npcMainMenuInitInfo.NpcInitInfo.SkillValues[i].Value, ref level);
                npcSkillNew.SetNewLevel(level, 0);
                npcSkillNew.TalentLevel = npcMainMenuInitInfo.NpcInitInfo.SkillValues[i].TalentLevel;
                // A skill is drawn disabled when any chosen trait disables that skill type.
                this.uiNpcSkillValuePanelScripts[i].ReInitFromNpcSkill(null, npcSkillNew, isDisabledByInitInfo: NpcTraitManager.CheckTraitsDisablingSkills(npcSkillNew.SkillType, npcMainMenuInitInfo.NpcInitInfo.Traits));
            }

            // One panel per trait slot, so the trait count must not exceed
            // uiNpcTraitValuePanelScript.Count. Each trait ID is looked up in
            // NpcTraitManager.NpcTraitInfos.
            for (int i = 0; i < npcMainMenuInitInfo.NpcInitInfo.Traits.Count; i++)
            {
                NpcTraitInfo npcTraitInfo = NpcTraitManager.NpcTraitInfos[npcMainMenuInitInfo.NpcInitInfo.Traits[i]];
                this.uiNpcTraitValuePanelScript[i].ReInit(npcTraitInfo, i);
            }

            this.UIClothChangeMainPanelScript.TryReInitMainMenu(this.NpcMainMenuInitInfo);

            this.imageSkinColor.color = npcMainMenuInitInfo.NpcInitInfo.ColorSkin;
            // Shows the points used against the limit, for example "7/10". It turns the invalid
            // color when IsStartSkillsValid fails.
            this.textSkillsMaxValue.text = this.NpcMainMenuInitInfo.START_COLONIST_CURRENT_SKILL_LEVEL.ToString() + "/" + NpcMainManager.START_COLONIST_MAX_SKILL_LEVELS;
            textSkillsMaxValue.color = NpcMainManager.IsStartSkillsValid(this.NpcMainMenuInitInfo) ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdatePanelEnabled();
        this.UINewGameSkillInfoPanelScript.SetNull();
        this.UITraitInfoPanelScript.SetNull();

        this.UINpcTraitSelectPanelScript.SetNull();
    }

    public void ButtonActionSkill(int index)
    {
    }

    public void ButtonActionOpenTraitSelectMenu(int index)
    {
        // Closes any other open second menu, so only the trait selector is shown for the chosen
        // slot index.
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.SetAllSecondMenusNull();
        this.UINpcTraitSelectPanelScript.ReInit(this.NpcMainMenuInitInfo.NpcInitInfo.Traits, index);
        this.UINewGameSkillInfoPanelScript.SetNull();
        this.UITraitInfoPanelScript.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSelectNewTraitOnIndex(int traitID, int index)
    {
        // Overwrites the trait in the given slot. If the new trait disables some skills, all
        // skills are re-randomized through RandomizeSkills before the colonist is redrawn.
        this.NpcMainMenuInitInfo.NpcInitInfo.Traits[index] = traitID;

        this.UINpcTraitSelectPanelScript.ButtonActionClose();
        if(NpcTraitManager.CheckTraitDisablingSkills(traitID))
        {
            NpcMainManager.RandomizeSkills(this.NpcMainMenuInitInfo);
        }
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void DropDownActionGender(int value)
    {
        // The dropdown maps index 0 to female and any other index to male. SetNewGenderNpc changes
        // the info before the colonist is redrawn.
        NpcMainManager.SetNewGenderNpc(this.NpcMainMenuInitInfo, value == 0 ? GENDER.FEMALE : GENDER.MALE);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionPlusMentalValue(int type)
    {
        // Raises the mental value by one but keeps it within MENTAL_VALUE_RANGE, so pressing plus
        // at the upper bound leaves it unchanged.
        this.NpcMainMenuInitInfo.NpcInitInfo.MentalValues[type] = Mathf.Clamp(this.NpcMainMenuInitInfo.NpcInitInfo.MentalValues[type] + 1, NpcAttributeManager.MENTAL_VALUE_RANGE.x, NpcAttributeManager.MENTAL_VALUE_RANGE.y);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionMinusMentalValue(int type)
    {
        // Lowers the mental value by one, clamped at the lower bound of MENTAL_VALUE_RANGE.
        this.NpcMainMenuInitInfo.NpcInitInfo.MentalValues[type] = Mathf.Clamp(this.NpcMainMenuInitInfo.NpcInitInfo.MentalValues[type] - 1, NpcAttributeManager.MENTAL_VALUE_RANGE.x, NpcAttributeManager.MENTAL_VALUE_RANGE.y);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPlusSkillValue(int type)
    {
        // The skill change and any limit on it are left to ChangeNpcSkillLevel. This panel only
        // redraws the colonist afterwards.
        NpcMainManager.ChangeNpcSkillLevel(this.NpcMainMenuInitInfo, type, 1);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionMinusSkillValue(int type)
    {
        NpcMainManager.ChangeNpcSkillLevel(this.NpcMainMenuInitInfo, type, -1);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPlusTalentSkillValue(int type)
    {
        // Talent changes go through ChangeNpcSkillTalentLevel by a step of +1 here or -1 in the
        // minus handler, and the colonist is redrawn after.
        NpcMainManager.ChangeNpcSkillTalentLevel(this.NpcMainMenuInitInfo, type, 1);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionMinusTalentSkillValue(int type)
    {
        NpcMainManager.ChangeNpcSkillTalentLevel(this.NpcMainMenuInitInfo, type, -1);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionChangeSkinColor(int value)
    {
        // The button's value goes to ChangeApperanceID, and the new skin color appears once ReInit
        // copies ColorSkin into imageSkinColor.
        NpcMainManager.ChangeApperanceID(this.NpcMainMenuInitInfo, value);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }
    public void InputFieldActionNameOnCharChange()
    {
        // Runs on each keystroke and only trims the text to MAXCHARLIMIT_FIRSTNAME. Spaces and
        // empty input are handled when editing ends.
        this.inputFieldFirstName.text = Settings.CLAMP_CHARS(this.inputFieldFirstName.text, Settings.MAXCHARLIMIT_FIRSTNAME);
    }

    public void InputFieldActionNameOnChange()
    {
        // An emptied field falls back to the default first name, so the colonist never gets an
        // empty name.
        if (string.IsNullOrEmpty(this.inputFieldFirstName.text))
        {
            this.inputFieldFirstName.text = Settings.FIRSTNAME;
        }

        string value = this.inputFieldFirstName.text;
        // Strips every space, so " Jo hn " becomes "John". The input-field sound plays only when
        // the result differs from the stored name.
        value = Regex.Replace(value, " ", string.Empty);
        this.inputFieldFirstName.text = value;
        this.inputFieldFirstName.text = Settings.CLAMP_CHARS(this.inputFieldFirstName.text, Settings.MAXCHARLIMIT_FIRSTNAME);

        if (!this.NpcMainMenuInitInfo.NpcInitInfo.FirstName.Equals(value))
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }
        this.NpcMainMenuInitInfo.NpcInitInfo.FirstName = value;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
    }

    /// <summary>
    /// Runs on each keystroke and only trims the text to MAXCHARLIMIT_LASTNAME.
    /// </summary>
    public void InputFieldActionLastNameOnCharChange()
    {
        this.inputFieldLastName.text = Settings.CLAMP_CHARS(this.inputFieldLastName.text, Settings.MAXCHARLIMIT_LASTNAME);
    }

    public void InputFieldActionLastNameOnChange()
    {
        // Same steps as the first-name handler: an empty field gets the default last name, spaces
        // are removed, and the length is clamped. The result is then stored and the colonist
        // redrawn.
        if (string.IsNullOrEmpty(this.inputFieldLastName.text))
        {
            this.inputFieldLastName.text = Settings.LASTNAME;
        }

        string value = this.inputFieldLastName.text;
        value = Regex.Replace(value, " ", string.Empty);
        this.inputFieldLastName.text = value;
        this.inputFieldLastName.text = Settings.CLAMP_CHARS(this.inputFieldLastName.text, Settings.MAXCHARLIMIT_LASTNAME);


        if (!this.NpcMainMenuInitInfo.NpcInitInfo.LastName.Equals(value))
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        this.NpcMainMenuInitInfo.NpcInitInfo.LastName = value;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
    }

    /// <summary>
    /// Only updates the float age, so it is clamped to 14 to 80 on every keystroke. The field text
    /// and the stored info are left alone until editing ends.
    /// </summary>
    public void InputFieldActionAgeOnCharChange()
    {
        string value = this.inputFieldAge.text;
        value = Regex.Replace(value, " ", string.Empty);
        bool valid = float.TryParse(value, out this.intAge);
        this.intAge = Mathf.Clamp(this.intAge, 14f, 80f);
    }

    public void InputFieldActionAgeOnChange()
    {
        string value = this.inputFieldAge.text;
        value = Regex.Replace(value, " ", string.Empty);
        // When parsing fails, TryParse leaves 0, which the clamp turns into 14. For example "95"
        // becomes 80, and "abc" becomes 14 but is flagged as invalid.
        bool valid = float.TryParse(value, out this.intAge);
        this.intAge = Mathf.Clamp(this.intAge, 14f, 80f);

        if (this.NpcMainMenuInitInfo.NpcInitInfo.Age != this.intAge)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        // A valid number is stored as the clamped age. An invalid one is not stored, and the field
        // text is reset to the current age with the "0.#" format, for example "25.5".
        if (valid)
        {
            this.NpcMainMenuInitInfo.NpcInitInfo.Age = this.intAge;
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        }
        else
        {
            this.inputFieldAge.text = this.NpcMainMenuInitInfo.NpcInitInfo.Age.ToString("0.#");
        }

        AudioKeys.Play("aui_ui_inputfield00");
    }

    public void ButtonActionRandomize()
    {
        // Rerolls the whole colonist through RandomizeNpcMainMenuInitInfo, then redraws it.
        NpcMainManager.RandomizeNpcMainMenuInitInfo(this.NpcMainMenuInitInfo);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionCustomize()
    {
        // Opens the clothing editor on the same info object, so edits made there change this
        // colonist directly.
        this.UIClothChangeMainPanelScript.ReInitMainMenu(this.NpcMainMenuInitInfo);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetActive()
    {
        // Showing and hiding both go through uiShiftHider.
        this.uiShiftHider.SetActive(true);
    }

    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }
}
