/*
 * Shows one crew slot: the linked NPC's face, first name and whether it is in the space ship, plus
 * select and remove buttons. ReInit fills the display from the given NPC. It then disables both
 * buttons when the build component is not owned by the main owner or when b.SPNpcsInfoAll.IsWFSV()
 * is true. Button presses are forwarded with SlotIndex to the crew panel, reached through
 * MainManager.UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCSpaceProgramCCSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField]
    TextMeshProUGUI textNpcName;
    [SerializeField]
    TextMeshProUGUI textNpcStatus;

    [SerializeField]
    UIMainSelectButtonPanelScript UISelectButtonRemove;
    [SerializeField]
    UIMainSelectButtonPanelScript UISelectButtonSelect;

    [SerializeField]
    RectTransform rectTransformPanel;
    /// <summary>
    /// Applied as the panel's x size in ReInit; the y size is kept.
    /// </summary>
    [SerializeField]
    float ySizeWithButtons = 267;

    public int SlotIndex;
    public Npc npc;

    public void ReInit(BuildComponentSpaceProgram b, Npc npc)
    {
        this.npc = npc;

        // Both buttons are shown and the width reset on each call, so a reused panel starts from
        // the same layout.
        UISelectButtonRemove.gameObject.SetActive(true);
        UISelectButtonSelect.gameObject.SetActive(true);
        rectTransformPanel.sizeDelta = new Vector2(ySizeWithButtons, rectTransformPanel.sizeDelta.y);

        // Empty slot: no face, blank texts, the select button labelled as choose, and remove
        // disabled since nothing is linked.
        if (npc == null)
        {
            uiNpcFaceSetPanelScript.ReInitFromCreature(null, false);
            textNpcName.text = string.Empty;
            textNpcStatus.text = string.Empty;
            UISelectButtonSelect.SetText(LanguageManager.GetEntry("ui_general_choose_title"));
            UISelectButtonRemove.SetEnabled(false);
            UISelectButtonSelect.SetEnabled(true);
        }
        else
        {
            uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
            textNpcName.text = npc.CreatureControlInfo.FirstName;
            // Cleared here, then set by the ship check below.
            textNpcStatus.text = string.Empty;
            UISelectButtonSelect.SetText(LanguageManager.GetEntry("ui_general_change_title"));
            UISelectButtonRemove.SetEnabled(true);
            UISelectButtonSelect.SetEnabled(true);

            if (npc.NpcStatusController.IsInSpaceShip())
            {
                textNpcStatus.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_ccpanel_msg_in_ship");
                textNpcStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL_VALIDD;
            }
            else
            {
                textNpcStatus.text = LanguageManager.GetEntry("ui_ingame_bc_menu_spaceprogram_ccpanel_msg_not_in_ship");
                textNpcStatus.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            }
        }

        // Runs after both branches so it overrides the enabled state they set; a null b leaves the
        // buttons as set above.
        if (b != null)
        {
            if (!b.NTIdentity.IsMainOwner() || b.SPNpcsInfoAll.IsWFSV())
            {
                UISelectButtonRemove.SetEnabled(false);
                UISelectButtonSelect.SetEnabled(false);
            }
        }

    }

    public void ButtonActionSelect()
    {
        // The slot holds no reference to its parent panel and reaches it through the UI manager
        // chain.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.UIBCSpaceProgramCCPanelScript.ButtonActionSelect(SlotIndex);
    }

    public void ButtonActionRemove()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCSpaceProgramPanelScript.UIBCSpaceProgramCCPanelScript.ButtonActionRemove(SlotIndex);
    }
}
