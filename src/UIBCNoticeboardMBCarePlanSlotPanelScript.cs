/*
 * One care plan row for a single diplomacy type. It shows whether medicating is allowed, the
 * search range with up and down buttons, and whether that relation may medicate the owner's units,
 * as AIMedicalManager reports. ReInit stores the type, fills in the values and then decides which
 * controls can be used. The buttons only send client requests with the stored type; the row shows
 * new values only when it is re-initialised.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCNoticeboardMBCarePlanSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkAllowed;
    [SerializeField]
    private Image imageCheckMarkAllowedOther;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonRangeUp;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonRangeDown;
    [SerializeField]
    private Image imagePanelRange;
    [SerializeField]
    private TextMeshProUGUI textRange;
    [SerializeField]
    private Image imageInfinity;

    public AIPlayerManager.DIPLOMACY_TYPE DiplomacyType;

    public void ReInit(AIPlayerMedicalInfo a, AIPlayerMedicalInfo.AIDiplomacyInfo aiInfo, string title, bool isEnabled)
    {
        this.DiplomacyType = aiInfo.DiplomacyType;

        this.ReInitBase(a, aiInfo, title);
        // Values are filled in first and enabled states after, because the enabled logic reads the
        // same range and allowed flag.
        this.ReInitEnabled(aiInfo, isEnabled);
    }

    private void ReInitBase(AIPlayerMedicalInfo a, AIPlayerMedicalInfo.AIDiplomacyInfo aiInfo, string title)
    {
        this.textTitle.text = title;

        this.uiButtonCheckMarkAllowed.SetOn(aiInfo.IsMedicateAllowed);

        this.textRange.text = ((int)aiInfo.SearchRange).ToString() + "m";

        this.imageCheckMarkAllowedOther.enabled = AIMedicalManager.IsAllowedMedicateFromOtherPlayer(a.AIPlayer.OwnerID, aiInfo.DiplomacyType);
    }

    /// <summary>
    /// A range button works only while medicating is allowed and the range is not at its limit in
    /// that direction, so at the maximum the up button is off. When isEnabled is false, every
    /// control is switched off afterwards, which overrides the settings made above.
    /// </summary>
    private void ReInitEnabled(AIPlayerMedicalInfo.AIDiplomacyInfo aiInfo, bool isEnabled)
    {
        bool isMinRange = AIMedicalManager.IsMinRange(aiInfo.SearchRange);
        bool isMaxRange = AIMedicalManager.IsMaxRange(aiInfo.SearchRange);
        bool isMedicateAllowed = aiInfo.IsMedicateAllowed;

        this.uiButtonCheckMarkAllowed.SetEnabled(true);
        this.uiButtonRangeUp.SetEnabled(isMedicateAllowed && !isMaxRange);
        this.uiButtonRangeDown.SetEnabled(isMedicateAllowed && !isMinRange);

        UITools.SetImagePanelBorderBXEnabled(this.imagePanelRange, isMedicateAllowed);
        UITools.SetTextBorderBXEnabled(this.textRange, isMedicateAllowed);

        // At the maximum range the number text is hidden and the infinity image is shown in its
        // place.
        this.textRange.enabled = !isMaxRange;
        this.imageInfinity.enabled = isMaxRange;
        UITools.SetButtonImageBorderBXEnabled(this.imageInfinity, isMedicateAllowed);

        UITools.SetCheckMarkBorderBXEnabled(this.imageCheckMarkAllowedOther, true);

        if (!isEnabled)
        {
            this.uiButtonCheckMarkAllowed.SetEnabled(false);
            this.uiButtonRangeUp.SetEnabled(false);
            this.uiButtonRangeDown.SetEnabled(false);

            UITools.SetImagePanelBorderBXEnabled(this.imagePanelRange, false);
            UITools.SetTextBorderBXEnabled(this.textRange, false);
            UITools.SetButtonImageBorderBXEnabled(this.imageInfinity, false);
            UITools.SetCheckMarkBorderBXEnabled(this.imageCheckMarkAllowedOther, false);
        }
    }

    public void ButtonActionRangeUp()
    {
        // Requests a range change of +5 here and −5 in the down action. The new value appears only
        // through a later ReInit, not in this method.
        AIMedicalManager.NT_DIRangeClient(this.DiplomacyType, 5);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionRangeDown()
    {
        AIMedicalManager.NT_DIRangeClient(this.DiplomacyType, -5);
        AudioKeys.Play("aui_ui_click00_deep");
    }

    public void ButtonActionAllowed()
    {
        AIMedicalManager.NT_DIAllowedClient(this.DiplomacyType);
        AudioKeys.Play("aui_ui_checkbox00");
    }
}
