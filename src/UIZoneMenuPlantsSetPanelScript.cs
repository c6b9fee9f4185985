/*
 * Shows the details of one candidate plant (sprite, title, grow time and liked temperature range)
 * and lets the player set it as the current zone's plant. ReInit must run before the buttons,
 * because they use the ItemTerrainPlant it stores. A plant that is already the zone's plant is
 * shown with a mark and cannot be set again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuPlantsSetPanelScript : MonoBehaviour
{

    [SerializeField] private UIShiftHider uiShiftHider = default;

    [SerializeField] private Image imageItem = default;
    [SerializeField] private Image imageMark = default;
    [SerializeField] private TextMeshProUGUI textItemTitle = default;
    [SerializeField] private TextMeshProUGUI textItemTime = default;
    [SerializeField] private TextMeshProUGUI textItemTemp = default;
    [SerializeField] public UIMainSelectButtonPanelScript uiSelectButtonSet = default;

    /// <summary>
    /// The plant from the last ReInit, used by both the set button and the info button.
    /// </summary>
    public ItemTerrainPlant ItemTerrainPlant;



    public void ReInit(ItemTerrainPlant item, bool isSelected)
    {
        uiShiftHider.SetActive(true);

        ItemTerrainPlant = item;

        imageItem.sprite = item.PSIItem.ItemSprite;
        textItemTitle.text = item.PSIItem.Title;
        textItemTime.text = NTTimeManager.ConvertToCoolMappedValue(item.PSITerrainPlant.TimeGrow);
        textItemTemp.text = TemperatureManager.GetTemperatureStringBetween(item.PSILikeTemperature.MinTemperature, item.PSILikeTemperature.MaxTemperature, false);

        // When the item is already selected, the mark is shown and the set button is disabled.
        imageMark.enabled = isSelected;
        uiSelectButtonSet.SetEnabled(!isSelected);
    }

    public void ButtonActionSet()
    {
        // The panel is hidden before the request is sent. If the player has no current plant zone,
        // nothing is sent, but the sound still plays and the item-info panel is closed.
        SetNull();
        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants != null)
        {
            MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZonePlants.NTSendSetPlant(ItemTerrainPlant);
        }
        AudioKeys.Play("aui_ui_click00");
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
    }

    public void ButtonActionClose()
    {
        SetNull();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.CloseInfoMenu();
        MainManager.UIManager.UIItemInfoPanelScript.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionInfo()
    {
        // Opens the item info at the OUT position, unlike the plants menu's info button, which
        // uses NORMAL.
        MainManager.UIManager.UIItemInfoPanelScript.ReInit(ItemTerrainPlant, UIManager.POSITION_PLANTZONEMENU_OUT, -1f);
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }
}
