/*
 * Draws one pet entry in the colonists list as a button. It shows a face, the name with a
 * whole-number age, and a gender icon that is hidden when the pet is none. It keeps the shown
 * PetMainMenuInitInfo and a selected flag, and colors the panel from that flag and the isPointerIn
 * hover state inherited from UIButton.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINewGameColonistPetSlotPanelScript : UIButton
{
    [SerializeField] private UINpcFaceSetPanelScript UINpcFaceSetPanelScript;
    [SerializeField] private TextMeshProUGUI textName;
    [SerializeField] private Image imageGender;

    [SerializeField] public Button Button;
    [SerializeField] private Image imagePanel;

    [SerializeField] private Image imageWarningSign;

    public PetMainMenuInitInfo PetMainMenuInitInfo;
    public bool IsSelected;

    public void ReInit(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        PetMainMenuInitInfo = petMainMenuInitInfo;

        if (PetMainMenuInitInfo.AnimalInitInfo.IsNone)
        {
            textName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
            UINpcFaceSetPanelScript.ReInitFromCreature(null);
            imageGender.enabled = false;
            // After each text change, the text's parent is rebuilt so its layout fits the new text
            // length.
            LayoutRebuilder.ForceRebuildLayoutImmediate(textName.transform.parent.GetComponent<RectTransform>());
        }
        else
        {
            // The int cast truncates the age, so an age of 3.9 shows as "(3)".
            textName.text = petMainMenuInitInfo.AnimalInitInfo.FirstName + " (" + ((int)petMainMenuInitInfo.AnimalInitInfo.Age).ToString() + ")";
            UINpcFaceSetPanelScript.ReInitFromPetInitInfo(petMainMenuInitInfo);
            imageGender.enabled = true;
            imageGender.sprite = MainManager.CreatureManager.GetSpriteFromGender(petMainMenuInitInfo.AnimalInitInfo.Gender);
            LayoutRebuilder.ForceRebuildLayoutImmediate(textName.transform.parent.GetComponent<RectTransform>());
        }
    }

    void Start()
    {
        // Rebuilds the same parent once at start, so the layout fits the text already set.
        LayoutRebuilder.ForceRebuildLayoutImmediate(textName.transform.parent.GetComponent<RectTransform>());
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        UpdateSelected();
    }

    /// <summary>
    /// The selected color wins over hover. Hovering only lightens an unselected panel from
    /// COLOR_PANEL_DEFAULT_40 to COLOR_PANEL_DEFAULT_50.
    /// </summary>
    public override void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            imagePanel.color = IsSelected ? MainManager.Constants.COLOR_MAINMENU_BUTTON_PX_SELECTED : MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }
}
