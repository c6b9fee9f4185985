/*
 * Displays one disposal slot: its item icon, its name and its remaining decay time. When the slot
 * is null or reports IsNull, it shows an "empty" entry instead. ReInit sets the content,
 * UpdateSelected applies panel and text colours for the empty or filled state, and UpdateSlot,
 * which the parent panel calls every frame, rewrites only the decay time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIBCDisposalSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private Image imageItemBack;

    [SerializeField]
    private Image imageItem;

    [SerializeField]
    private TextMeshProUGUI textName;

    [SerializeField]
    private TextMeshProUGUI textDecayTime;

    [SerializeField]
    private TextMeshProUGUI textInfoMsg;

    /// <summary>
    /// May be null; the empty display also covers a slot object that reports IsNull.
    /// </summary>
    public BuildComponentDisposal.DisposalSlot LinkedSlot;

    public void ReInit(BuildComponentDisposal.DisposalSlot slot)
    {
        LinkedSlot = slot;

        if (LinkedSlot == null || LinkedSlot.IsNull())
        {
            // The empty branch hides the icon and writes placeholders; textInfoMsg is set only in
            // this branch.
            imageItem.enabled = false;
            textName.text = LanguageManager.GetEntry("ui_ingame_bc_menu_disposal_empty_title");
            textDecayTime.text = "-";
            textInfoMsg.text = "-";
        }
        else
        {
            imageItem.enabled = true;
            imageItem.sprite = LinkedSlot.ItemUnit.Item.PSIItem.ItemSprite;
            textName.text = LinkedSlot.ItemUnit.Item.PSIItem.Title;
            // Decay time is computed against the current game time and formatted by
            // ConvertToCoolMappedValue.
            textDecayTime.text = NTTimeManager.ConvertToCoolMappedValue(LinkedSlot.GetDecayTime(NTTimeManager.NTTimeGame));
            // UpdateSelected sets this colour again right after, using the same rule.
            textDecayTime.color = LinkedSlot.IsActive ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }

        UpdateSelected();
        // Runs the first decay time update immediately, so the text is current before the next
        // frame.
        UpdateSlot();
    }

    public void UpdateSelected()
    {
        if (LinkedSlot == null || LinkedSlot.IsNull())
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_10;
            imageItemBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textDecayTime.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
            imageItemBack.color = MainManager.Constants.COLOR_PANEL_DEFAULT_45;
            textName.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            // An inactive slot shows its decay time in the invalid colour.
            textDecayTime.color = LinkedSlot.IsActive ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }
    }

    public void UpdateSlot()
    {
        // Empty rows keep the "-" placeholder instead of a time.
        if (LinkedSlot == null || LinkedSlot.IsNull())
        {
            return;
        }
        textDecayTime.text = NTTimeManager.ConvertToCoolMappedValue(LinkedSlot.GetDecayTime(NTTimeManager.NTTimeGame));
    }
}
