/*
 * Popup of preset slots that copy, reset or paste settings for LinkedObject through AICPF.
 * ReInitPos places the popup, and ReInit stores the target, shows the popup and passes itself to
 * every slot. A slot click runs the action for that slot's Mode and then hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UIAICPPanelScript : MonoBehaviour
{
    [SerializeField]
    private Vector2 offSet;

    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private List<UIAICPSlotPanelScript> uiSlots;

    public object LinkedObject;

    public UIAICPPanelScript()
    {
        uiSlots = new List<UIAICPSlotPanelScript>();

        offSet = new Vector2(0, 0);
    }

    public void ReInitPos(Vector2 pos, object linkedObject)
    {
        uiShiftHider.SetPosIn(pos + offSet);
        ReInit(linkedObject);
    }

    public void ReInit(object linkedObject)
    {
        this.LinkedObject = linkedObject;

        uiShiftHider.SetActive(true);

        ReInitSlots();
    }

    private void ReInitSlots()
    {
        foreach (UIAICPSlotPanelScript u in uiSlots)
        {
            u.ReInit(this);
        }
    }

    public void ButtonActionSlot(UIAICPSlotPanelScript u)
    {
        // IsCopy wins over IsSetToDefault, and a slot with neither flag pastes.
        if (u.IsCopy)
        {
            AICPF.Copy(u.Mode, this.LinkedObject);
            AudioKeys.Play("aui_ui_click00");
        }
        else if (u.IsSetToDefault)
        {
            AICPF.Reset(u.Mode, this.LinkedObject);
            AudioKeys.Play("aui_ui_click00");
        }
        else
        {
            AICPF.Paste(u.Mode, this.LinkedObject);
            AudioKeys.Play("aui_ui_click00");
        }

        SetNull();
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
