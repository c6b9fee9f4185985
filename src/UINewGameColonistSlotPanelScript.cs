/*
 * Draws one colonist entry in the colonists list as a button. It shows the name with a
 * whole-number age, the face, a gender icon, and a warning state when NpcMainManager rejects the
 * colonist's starting skills. It keeps the shown NpcMainMenuInitInfo and a selected flag, and
 * colors the panel from that flag and the hover state inherited from UIButton.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINewGameColonistSlotPanelScript : UIButton
{
    [SerializeField] private UINpcFaceSetPanelScript UINpcFaceSetPanelScript;
    [SerializeField] private TextMeshProUGUI textName;
    [SerializeField] private Image imageGender;

    [SerializeField] public Button Button;
    [SerializeField] private Image imagePanel;

    [SerializeField] private Image imageWarningSign;

    public NpcMainMenuInitInfo NpcMainMenuInitInfo;
    public bool IsSelected;


    public void ReInit(NpcMainMenuInitInfo npcMainMenuInitInfo)
    {
        NpcMainMenuInitInfo = npcMainMenuInitInfo;

        // The int cast truncates the age, so 24.8 shows as "(24)". Unlike the pet slot, there is
        // no none case here.
        textName.text = npcMainMenuInitInfo.NpcInitInfo.FirstName + " (" + ((int)npcMainMenuInitInfo.NpcInitInfo.Age).ToString() + ")";
        UINpcFaceSetPanelScript.ReInitFromNpcInitInfo(npcMainMenuInitInfo);
        imageGender.sprite = MainManager.CreatureManager.GetSpriteFromGender(npcMainMenuInitInfo.NpcInitInfo.Gender);
        LayoutRebuilder.ForceRebuildLayoutImmediate(textName.transform.parent.GetComponent<RectTransform>());

        // Invalid start skills turn on the warning sign, paint the name and gender icon in the
        // invalid color and make the name bold. The else branch resets all four, so a slot reused
        // for another colonist does not keep the warning.
        if (!NpcMainManager.IsStartSkillsValid(NpcMainMenuInitInfo))
        {
            imageWarningSign.enabled = true;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            imageGender.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            textName.fontStyle = FontStyles.Bold;
        }
        else
        {
            imageWarningSign.enabled = false;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            imageGender.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textName.fontStyle = FontStyles.Normal;
        }
    }

    void Start()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(textName.transform.parent.GetComponent<RectTransform>());
    }

    public void SetSelected(bool isSelected)
    {
        IsSelected = isSelected;
        UpdateSelected();
    }

    /// <summary>
    /// The selected color overrides hover. Hovering lightens only an unselected panel, from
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
