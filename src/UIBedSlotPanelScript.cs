/*
 * Fills one bed-slot row from a bed component and an optional NPC, and lays it out by bed type.
 * Normal beds show Remove and Select buttons. Guest and hospital beds hide both buttons and use
 * the wider size. Prison beds hide both buttons, but bring Select back as an info button when
 * someone occupies the slot. Both button handlers pass SlotIndex to the bed panel, which handles
 * the action for that slot.
 */
using UnityEngine;
using TMPro;

public class UIBedSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField]
    private TextMeshProUGUI textNpcName;
    [SerializeField]
    private UIMainSelectButtonPanelScript UISelectButtonRemove;
    [SerializeField]
    private UIMainSelectButtonPanelScript UISelectButtonSelect;

    [SerializeField]
    private RectTransform rectTransformPanel;

    /// <summary>
    /// SlotIndex is not assigned in this class; the two button handlers forward it so the bed panel
    /// knows which row was pressed.
    /// </summary>
    public int SlotIndex;
    public Npc Npc;

    /// <summary>
    /// Both sizes are written to the x (width) component of the panel's sizeDelta, and the current
    /// y is kept; ReInit picks one of them from the bed type.
    /// </summary>
    [SerializeField]
    private float ySizeWithButtons = 267;
    [SerializeField]
    private float ySizeWithOutButtons = 409;

    /// <summary>
    /// Always stores npc first, then branches on b.Type; a bed type other than the four handled
    /// leaves the widgets as they were.
    /// </summary>
    public void ReInit(BuildComponentBed b, Npc npc)
    {
        Npc = npc;

        if (b.Type == BuildComponentBed.BED_TYPE.NORMAL)
        {
            UISelectButtonRemove.gameObject.SetActive(true);
            UISelectButtonSelect.gameObject.SetActive(true);
            rectTransformPanel.sizeDelta = new Vector2(ySizeWithButtons, rectTransformPanel.sizeDelta.y);
            
            if (npc == null)
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(null, false);
                textNpcName.text = string.Empty;

                // An empty slot labels Select with the "choose" entry and disables Remove, since
                // there is nobody to remove.
                UISelectButtonSelect.SetText(LanguageManager.GetEntry("ui_general_choose_title"));
                UISelectButtonRemove.SetEnabled(false);
                UISelectButtonSelect.SetEnabled(true);
            }
            else
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
                textNpcName.text = npc.CreatureControlInfo.FirstName;

                UISelectButtonSelect.SetText(LanguageManager.GetEntry("ui_general_change_title"));
                UISelectButtonRemove.SetEnabled(true);
                UISelectButtonSelect.SetEnabled(true);
            }

            if (b != null)
            {
                // This check runs after the npc branch, so it overrides the states set there. For
                // example, an occupied slot gets Remove enabled a few lines above, then both
                // buttons are disabled here if IsMainOwner is false or IsWFSV is true.
                if (!b.NTIdentity.IsMainOwner() || b.IsWFSV())
                {
                    UISelectButtonRemove.SetEnabled(false);
                    UISelectButtonSelect.SetEnabled(false);
                }
            }
        }
        else if (b.Type == BuildComponentBed.BED_TYPE.GUEST || b.Type == BuildComponentBed.BED_TYPE.HOSPITAL)
        {
            UISelectButtonRemove.gameObject.SetActive(false);
            UISelectButtonSelect.gameObject.SetActive(false);
            // Guest and hospital beds offer no actions, so the buttons are hidden and the row
            // takes ySizeWithOutButtons.
            rectTransformPanel.sizeDelta = new Vector2(ySizeWithOutButtons, rectTransformPanel.sizeDelta.y);

            if (npc == null)
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(null, false);
                textNpcName.text = string.Empty;
            }
            else
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
                textNpcName.text = npc.CreatureControlInfo.FirstName;
            }

            if (b != null)
            {
                if (b.NTIdentity.IsMainOwner() && b.IsWFSV())
                {
                }
            }
        }
        else if (b.Type == BuildComponentBed.BED_TYPE.PRISON)
        {
            UISelectButtonRemove.gameObject.SetActive(false);
            UISelectButtonSelect.gameObject.SetActive(false);
            // Prison rows keep the narrower width even though both buttons start hidden.
            rectTransformPanel.sizeDelta = new Vector2(ySizeWithButtons, rectTransformPanel.sizeDelta.y);

            if (npc == null)
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(null, false);
                textNpcName.text = string.Empty;
            }
            else
            {
                uiNpcFaceSetPanelScript.ReInitFromCreature(npc, false);
                textNpcName.text = npc.CreatureControlInfo.FirstName;

                // With a prisoner present, only Select comes back, relabelled with the info entry;
                // Remove stays hidden.
                UISelectButtonSelect.SetText(LanguageManager.GetEntry("ui_general_info_title"));
                UISelectButtonSelect.gameObject.SetActive(true);
                UISelectButtonSelect.SetEnabled(true);
            }

            if (b != null)
            {
                if (b.NTIdentity.IsMainOwner() && b.IsWFSV())
                {
                }
            }
        }
    }

    public void ButtonActionSelect()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.ButtonActionSelect(SlotIndex);
    }

    public void ButtonActionRemove()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.ButtonActionRemove(SlotIndex);
    }
}
