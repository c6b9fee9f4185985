/*
 * Statistics window: Init initialises the world panel, and Update refreshes it each frame only
 * while uiShiftHider reports active. Showing, hiding and closing go through uiShiftHider and the
 * top main panel's close-all.
 */
using UnityEngine;
using UnityEngine.UI;
using Databrain.Attributes;

public class UITopStatisticsPanelScript : MonoBehaviour
{
    [SerializeField, LabeledObject(HeaderName = "Statistics Buttons")]
    public UIShiftHider uiShiftHider;

    [SerializeField, LabeledObject(HeaderName = "Statistics Panels")]
    public UITopStatisticsWorldPanelScript UITopStatisticsWorldPanelScript;

    public void Init()
    {
        UITopStatisticsWorldPanelScript.Init();
    }
    private void Update()
    {
        // Skips the per-frame world panel refresh while the window is hidden.
        if (!uiShiftHider.IS_ACTIVE)
            return;

        UITopStatisticsWorldPanelScript.UpdatePanel();
    }

    /// <summary>
    /// Closes every top panel through the main panel, not just this one.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }
}
