/*
 * Shows the main owner's coop settings: a separate/shared mode choice and one slot row per share
 * type, with up to three AI player names as column headers. ReInitNewGame collects the other AI
 * player IDs into aiPlayerIDindices, whose order links each column index to a player ID.
 * ReInitFromNTSUpdate then redraws everything from the current NTCoop settings. The buttons only
 * call NTCoop client methods and play a sound, so the panel shows a change only when
 * ReInitFromNTSUpdate runs again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainNTCoopPanelScript : MonoBehaviour
{
    // Unity Inspector
    [SerializeField] private UIShiftHider uiShiftHider;

    // Mode
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkSeparateMode;
    [SerializeField] private Image imageBlockSeparateMode;
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkSharedMode;
    [SerializeField] private Image imageBlockSharedMode;

    // Slots
    [SerializeField] private GameObject prefabUISlot;
    [SerializeField] private RectTransform parentUISlot;
    // AIPlayerNames
    [SerializeField] private TextMeshProUGUI textPlayerName0;
    [SerializeField] private TextMeshProUGUI textPlayerName1;
    [SerializeField] private TextMeshProUGUI textPlayerName2;

    private List<UIMainNTCoopSlotPanelScript> uiSlots = new List<UIMainNTCoopSlotPanelScript>();

    /// <summary>
    /// Follows the enumeration order of NTCoop.AIPlayerCoopSettings with the main owner skipped;
    /// position i is column i in the slots and name texts.
    /// </summary>
    private List<int> aiPlayerIDindices = new List<int>();  // for buttons

    public void Init()
    {
        // The template prefab is hidden so only its clones appear.
        this.prefabUISlot.SetActive(false);
        this.SetNull();
    }

    public void ReInitNewGame()
    {
        // Cleared first so IDs from a previous game are not kept or doubled.
        this.aiPlayerIDindices.Clear();

        foreach (var kvp in NTCoop.AIPlayerCoopSettings)
        {
            if (kvp.Value.AIPlayerID == NTSettings.MAIN_OWNER_ID)
            {
                continue;
            }
            this.aiPlayerIDindices.Add(kvp.Value.AIPlayerID);
        }
        this.ReInitFromNTSUpdate();
    }

    public void ReInitFromNTSUpdate()
    {
        NTCoop.AIPlayerCoopSetting aiPlayerCoopSetting = NTCoop.AIPlayerCoopSettings[NTSettings.MAIN_OWNER_ID];
        this.ReInitFromCoopMode(aiPlayerCoopSetting.CoopMode);
        this.ReInitSlots(aiPlayerCoopSetting);
    }

    private void ReInitFromCoopMode(NTCoop.COOP_MODE coopMode)
    {
        // The block image covers the option that is not selected; a mode other than these two
        // leaves the controls as they were.
        if (coopMode == NTCoop.COOP_MODE.SEPARATE)
        {
            this.uiButtonCheckMarkSeparateMode.SetOn(true);
            this.imageBlockSeparateMode.enabled = false;
            this.uiButtonCheckMarkSharedMode.SetOn(false);
            this.imageBlockSharedMode.enabled = true;
        }
        else if (coopMode == NTCoop.COOP_MODE.SHARED)
        {
            this.uiButtonCheckMarkSeparateMode.SetOn(false);
            this.imageBlockSeparateMode.enabled = true;
            this.uiButtonCheckMarkSharedMode.SetOn(true);
            this.imageBlockSharedMode.enabled = false;
        }
    }

    private void ReInitSlots(NTCoop.AIPlayerCoopSetting a)
    {
        int count = 0;
        foreach (var kvp in a.ShareTypeSettings)
        {
            // Slots are reused by position; UITools creates a new one only when there are more
            // share types than existing slots.
            var uiSlot = count < this.uiSlots.Count ?
                this.uiSlots[count] :
                UITools.CreateAndLinkPanelPrefab<UIMainNTCoopSlotPanelScript>(this.prefabUISlot, this.parentUISlot, this.uiSlots);
            uiSlot.gameObject.SetActive(true);

            uiSlot.ReInit(a.AIPlayerID, kvp.Key, kvp.Value, this.aiPlayerIDindices);
            count++;
        }

        // Columns with no AI player get an empty name; at most three names are shown.
        this.textPlayerName0.text = this.aiPlayerIDindices.Count >= 1 ? AIPlayerManager.GetAIPlayer(this.aiPlayerIDindices[0]).Title : string.Empty;
        this.textPlayerName1.text = this.aiPlayerIDindices.Count >= 2 ? AIPlayerManager.GetAIPlayer(this.aiPlayerIDindices[1]).Title : string.Empty;
        this.textPlayerName2.text = this.aiPlayerIDindices.Count >= 3 ? AIPlayerManager.GetAIPlayer(this.aiPlayerIDindices[2]).Title : string.Empty;
    }

    // Buttons
    public void ButtonActionModeSeparate()
    {
        NTCoop.ChangeModeClient(NTCoop.COOP_MODE.SEPARATE);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionModeShared()
    {
        NTCoop.ChangeModeClient(NTCoop.COOP_MODE.SHARED);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionCheckBox(NTCoop.SHARE_TYPE shareType, int index)
    {
        // index is a column position and must be below aiPlayerIDindices.Count; it is turned into
        // the AI player ID sent to NTCoop.
        NTCoop.ChangeEntryClient(shareType, this.aiPlayerIDindices[index]);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionClose()
    {
        this.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    // Externe
    public void SetActive()
    {
        this.uiShiftHider.SetActive(true);
    }

    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }
}
