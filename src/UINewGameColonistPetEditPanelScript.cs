/*
 * Drives the panel that edits one starting pet in the new-game colonist setup. It copies a
 * PetMainMenuInitInfo into the name, age, gender, species and owner widgets, and writes user edits
 * back into that same object. Init must run first: it wires the gender dropdown, then builds and
 * hides the species picker, the owner picker and the customize panel. ReInit fills the widgets and
 * locks them when the pet is none. Each edit handler changes the stored pet, either directly or
 * through NpcMainManager, and asks the colonists panel to redraw that pet's slot. The picker slots
 * call back into ButtonActionChangePet and ButtonActionChangePetOwner, which close the picker and
 * pass the change to NpcMainManager.
 */
using TMPro;
using UnityEngine;

public class UINewGameColonistPetEditPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonCustomize;
    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField] private UIInputField inputFieldFirstName;
    [SerializeField] private UIInputField inputFieldAge;
    [SerializeField] private UIDropDownPanelScript uiDropDownGender;

    [SerializeField] private TextMeshProUGUI textAnimal;
    [SerializeField] private TextMeshProUGUI textMaxAge;

    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScriptOwner;
    [SerializeField] private TextMeshProUGUI textOwnerName;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonChangeOwner;

    [SerializeField] public UINewGameColonistPetSelectPanelScript UINewGameColonistPetSelectPanelScript;
    [SerializeField] public UINewGameColonistPetOwnerSelectPanelScript UINewGameColonistPetOwnerSelectPanelScript;
    [SerializeField] public UIClothChangeMainPanelScript UIClothChangeMainPanelScript;

    /// <summary>
    /// Float that holds the age parsed from the age field. Both age handlers write it, but only the
    /// end-edit handler copies it into the pet's Age, and only when parsing succeeds.
    /// </summary>
    private float intAge;

    /// <summary>
    /// The pet being edited. Most handlers use it without a null check, so ReInit with a non-null
    /// pet must run before any user input reaches them.
    /// </summary>
    public PetMainMenuInitInfo PetMainMenuInitInfo;

    /// <summary>
    /// Must run once before ReInit. It binds DropDownActionGender as the dropdown callback, puts
    /// the default first name into the name placeholder, and initialises then hides both pickers
    /// and the customize panel.
    /// </summary>
    public void Init()
    {
        uiDropDownGender.Init(DropDownActionGender);
        inputFieldFirstName.InputField.placeholder.GetComponent<TextMeshProUGUI>().text = Settings.FIRSTNAME;

        UINewGameColonistPetSelectPanelScript.Init();
        UINewGameColonistPetSelectPanelScript.SetNull();

        UINewGameColonistPetOwnerSelectPanelScript.Init();
        UINewGameColonistPetOwnerSelectPanelScript.SetNull();

        UIClothChangeMainPanelScript.Init();
        UIClothChangeMainPanelScript.SetNull();
    }

    public void ReInit()
    {
        // Refreshes the widgets from the pet already stored, without changing which pet is edited.
        ReInit(PetMainMenuInitInfo);
    }

    /// <summary>
    /// Stores the argument and fills the widgets only if it is not null. A null argument leaves the
    /// widgets as they were, but the pickers are still closed and the ready panel still recomputes
    /// its enabled state.
    /// </summary>
    public void ReInit(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        PetMainMenuInitInfo = petMainMenuInitInfo;

        if (petMainMenuInitInfo != null)
        {
            // A none pet gets placeholder dashes and the none label. The name, age, gender, owner
            // and customize controls are disabled, and the handlers below also return early on
            // IsNone.
            if (petMainMenuInitInfo.AnimalInitInfo.IsNone)
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(null);
                inputFieldFirstName.InputField.text = "-";
                // Resets the parsed age so a value left over from the previous pet is not kept.
                intAge = 0;
                inputFieldAge.InputField.text = "-";
                uiDropDownGender.SetValueWithoutAction(0);
                textAnimal.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
                textMaxAge.text = "-";
                inputFieldFirstName.SetEnabled(false);
                inputFieldAge.SetEnabled(false);
                uiDropDownGender.SetEnabled(false);

                uiNpcFaceSetPanelScriptOwner.ReInitFromCreature(null);
                textOwnerName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");

                uiButtonChangeOwner.SetEnabled(false);
                uiButtonCustomize.SetEnabled(false);
            }
            else
            {
                uiNpcFaceSetPanelScript.ReInitFromPetInitInfo(petMainMenuInitInfo);
                inputFieldFirstName.InputField.text = petMainMenuInitInfo.AnimalInitInfo.FirstName;
                intAge = petMainMenuInitInfo.AnimalInitInfo.Age;
                // "N1" shows Age with one fixed decimal, so 3 appears as 3.0. The revert path in
                // InputFieldActionAgeOnChange uses "0.#" instead, which shows 3.
                inputFieldAge.InputField.text = PetMainMenuInitInfo.AnimalInitInfo.Age.ToString("N1");
                // Dropdown index 0 means female and 1 means male. DropDownActionGender uses the
                // same mapping when it writes the gender back.
                uiDropDownGender.SetValueWithoutAction(petMainMenuInitInfo.AnimalInitInfo.Gender == Creature.GENDER.FEMALE ? 0 : 1);
                textAnimal.text = petMainMenuInitInfo.ItemPet.PSIItem.Title;
                // MaxAge is multiplied by 43200 (60 × 24 × 30) before formatting, so a MaxAge of
                // 15 is passed as 648000.
                textMaxAge.text = NTTimeManager.ConvertToCoolMappedValue(petMainMenuInitInfo.ItemPet.PSICreatureStatusInfo.MaxAge * 60 * 24 * 30);
                inputFieldFirstName.SetEnabled(true);
                inputFieldAge.SetEnabled(true);
                uiDropDownGender.SetEnabled(true);

                // The item is looked up again by ItemID to read its spawn gender odds. If no item
                // is found, neither gender option is disabled here.
                ItemAnimal itemPet = ItemDataBase.GetItemByID<ItemAnimal>(petMainMenuInitInfo.AnimalInitInfo.ItemID);
                if (itemPet != null)
                {
                    // A species whose male spawn odds are 0 gets the male option (index 1)
                    // disabled, and one whose female odds are 0 gets index 0 disabled. If both
                    // odds are 0, both options are disabled.
                    if (itemPet.PSICreatureSpawnInfo.ProbabilityGenderMale == 0)
                    {
                        uiDropDownGender.SetEnabledOnIndex(false, 1);
                    }

                    if (itemPet.PSICreatureSpawnInfo.ProbabilityGenderFemale == 0)
                    {
                        uiDropDownGender.SetEnabledOnIndex(false, 0);
                    }
                }

                // Owner IDs index NpcMainMenuInitInfos. Any ID outside 0 to START_NPC_COUNT - 1,
                // such as -1, shows the none label. With 4 starting colonists, ID 4 also shows
                // none.
                int ownerIndex = petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID;
                if (ownerIndex < 0 || ownerIndex >= NpcMainManager.START_NPC_COUNT)
                {
                    uiNpcFaceSetPanelScriptOwner.ReInitFromCreature(null);
                    textOwnerName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
                }
                else
                {
                    uiNpcFaceSetPanelScriptOwner.ReInitFromNpcInitInfo(NpcMainManager.NpcMainMenuInitInfos[ownerIndex]);
                    textOwnerName.text = NpcMainManager.NpcMainMenuInitInfos[ownerIndex].NpcInitInfo.FirstName;
                }

                UIClothChangeMainPanelScript.TryReInitMainMenuAnimal(petMainMenuInitInfo);
                uiButtonChangeOwner.SetEnabled(true);
                uiButtonCustomize.SetEnabled(true);
            }
        }

        // Both pickers are closed whatever the argument was, and the ready panel recomputes its
        // enabled state after every ReInit.
        UINewGameColonistPetSelectPanelScript.SetNull();
        UINewGameColonistPetOwnerSelectPanelScript.SetNull();
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdatePanelEnabled();
    }

    public void ButtonActionSkill(int index)
    {
    }

    /// <summary>
    /// Maps dropdown index 0 to female and any other index to male. NpcMainManager applies the
    /// gender, and then this pet's slot in the colonists panel is redrawn.
    /// </summary>
    public void DropDownActionGender(int value)
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        NpcMainManager.SetNewGenderPet(PetMainMenuInitInfo, value == 0 ? Creature.GENDER.FEMALE : Creature.GENDER.MALE);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificPetInitInfo(PetMainMenuInitInfo);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Runs on each keystroke and only trims the text to MAXCHARLIMIT_FIRSTNAME through
    /// CLAMP_CHARS. Spaces are removed only when editing ends.
    /// </summary>
    public void InputFieldActionNameOnCharChange()
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        inputFieldFirstName.InputField.text = Settings.CLAMP_CHARS(inputFieldFirstName.InputField.text, Settings.MAXCHARLIMIT_FIRSTNAME);
    }

    /// <summary>
    /// Commits the name when editing ends. An empty field falls back to the default first name,
    /// spaces are removed, the text is trimmed to the length limit, and the pet's FirstName is set.
    /// </summary>
    public void InputFieldActionNameOnChange()
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        if (string.IsNullOrEmpty(inputFieldFirstName.InputField.text))
        {
            inputFieldFirstName.InputField.text = Settings.FIRSTNAME;
        }

        string newName = inputFieldFirstName.InputField.text;
        // Remove unwanted characters
        newName = System.Text.RegularExpressions.Regex.Replace(newName, " ", string.Empty);
        // Write back
        inputFieldFirstName.InputField.text = newName;

        inputFieldFirstName.InputField.text = Settings.CLAMP_CHARS(inputFieldFirstName.InputField.text, Settings.MAXCHARLIMIT_FIRSTNAME);

        // The input sound plays only when the name without spaces differs from the stored
        // FirstName.
        if (!PetMainMenuInitInfo.AnimalInitInfo.FirstName.Equals(newName))
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }
        PetMainMenuInitInfo.AnimalInitInfo.FirstName = newName;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificPetInitInfo(PetMainMenuInitInfo);
    }

    /// <summary>
    /// On each keystroke, parses the text without spaces into intAge and clamps it to 14–80. It
    /// touches neither the pet nor the field. A failed parse sets intAge to 0, which the clamp then
    /// raises to 14.
    /// </summary>
    public void InputFieldActionAgeOnCharChange()
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        string newAge = inputFieldAge.InputField.text;
        // Remove unwanted characters
        newAge = System.Text.RegularExpressions.Regex.Replace(newAge, " ", string.Empty);

        bool success = float.TryParse(newAge, out intAge);
        intAge = Mathf.Clamp(intAge, 14, 80);
    }

    /// <summary>
    /// Commits the age when editing ends. The parsed value is clamped to 1 through MaxAge - 1, so
    /// with MaxAge 15, typing 20 stores 14 and typing 0.5 stores 1.
    /// </summary>
    public void InputFieldActionAgeOnChange()
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        string newAge = inputFieldAge.InputField.text;
        // Remove unwanted characters
        newAge = System.Text.RegularExpressions.Regex.Replace(newAge, " ", string.Empty);

        bool success = float.TryParse(newAge, out intAge);
        intAge = Mathf.Clamp(intAge, 1, PetMainMenuInitInfo.ItemPet.PSICreatureStatusInfo.MaxAge - 1);

        if (PetMainMenuInitInfo.AnimalInitInfo.Age != intAge)
        {
            AudioKeys.Play("aui_ui_inputfield00");
        }

        // A number is stored after clamping even if it was out of range. Text that does not parse
        // leaves the pet unchanged and rewrites the field from the stored Age.
        if (success)
        {
            PetMainMenuInitInfo.AnimalInitInfo.Age = intAge;
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificPetInitInfo(PetMainMenuInitInfo);
        }
        else
        {
            inputFieldAge.InputField.text = PetMainMenuInitInfo.AnimalInitInfo.Age.ToString("0.#");
        }

        AudioKeys.Play("aui_ui_inputfield00");
    }

    /// <summary>
    /// Randomizes the stored pet in place through NpcMainManager and redraws its slot in the
    /// colonists panel. This handler has no IsNone check.
    /// </summary>
    public void ButtonActionRandomize()
    {
        NpcMainManager.RandomizePetMainMenuInitInfo(PetMainMenuInitInfo, false, false);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificPetInitInfo(PetMainMenuInitInfo);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Opens the customize panel on this pet. A none pet is ignored, in line with the disabled
    /// button.
    /// </summary>
    public void ButtonActionCustomize()
    {
        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            return;
        }

        UIClothChangeMainPanelScript.ReInitMainMenuAnimal(PetMainMenuInitInfo);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Marks the current species in the species picker before showing it.
    /// </summary>
    public void ButtonActionChangePetMenu()
    {
        UINewGameColonistPetSelectPanelScript.ReInit(PetMainMenuInitInfo);
        UINewGameColonistPetSelectPanelScript.SetActive();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Called by a species picker slot. It closes the picker, then NpcMainManager changes the pet's
    /// species or sets the pet to none. This panel is not redrawn within this method.
    /// </summary>
    public void ButtonActionChangePet(ItemAnimal itemPet, bool isNone)
    {
        UINewGameColonistPetSelectPanelScript.SetNull();

        NpcMainManager.ChangePet(PetMainMenuInitInfo, itemPet, isNone);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Marks the current owner in the owner picker before showing it.
    /// </summary>
    public void ButtonActionChangePetOwnerMenu()
    {
        UINewGameColonistPetOwnerSelectPanelScript.ReInit(PetMainMenuInitInfo);
        UINewGameColonistPetOwnerSelectPanelScript.SetActive();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Called by an owner picker slot with an NPC index, or -1 for none. It closes the picker and
    /// lets NpcMainManager apply the owner.
    /// </summary>
    public void ButtonActionChangePetOwner(int index)
    {
        UINewGameColonistPetOwnerSelectPanelScript.SetNull();

        NpcMainManager.ChangePetOwner(PetMainMenuInitInfo, index);

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Visibility goes through UIShiftHider rather than through the GameObject's active state.
    /// </summary>
    public void SetActive()
    {
        uiShiftHider.SetActive(true);
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
