/*
 * Shows the selected lightning protector's protection range and height from its item data, a
 * validity message, a toggle for connecting it to the power system, and radio buttons for
 * visualizer display. Init registers the handlers. ReInit caches the component, fills the texts
 * and colors, and enables the controls only for the main owner. The visualizer choice is kept in
 * the static setting Settings.LIGHTNINGPROTECTOR_VISS and applied through the static
 * UpdateAllVizualizers call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILightningProtectorPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textProtectionRangeValue;
    [SerializeField]
    private TextMeshProUGUI textProtectionHeightValue;
    [SerializeField]
    private TextMeshProUGUI textInfoValid;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkPowerSystem;
    [SerializeField]
    private TextMeshProUGUI textPowerSystem;
    [SerializeField]
    private CanvasGroup canvasGroupButton;
    [SerializeField]
    private UIRadioButtons uiRadioButtonsVis;

    /// <summary>
    /// Set by ReInit. SwitchIsPowerSystem returns early while it is null.
    /// </summary>
    public BuildComponentLightningProtector buildComponent;

    public void Init()
    {
        uiButtonCheckMarkPowerSystem.SetActionClick(SwitchIsPowerSystem);
        uiRadioButtonsVis.Init(ButtonActionVis);
    }

    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentLightningProtector == null) { return; }
        buildComponent = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentLightningProtector;

        // The power-system button is only visible for the GROUND (standard) type. Its alpha is set to 0 for
        // other types, but it is not disabled.
        canvasGroupButton.alpha = ((ItemBuildComponentLightningProtector)buildComponent.ItemBuildComponent).PSIBuildComponentLightingProtector.Type == BuildComponentLightningProtector.TYPE.GROUND ? 1.0f : 0f;

        uiButtonCheckMarkPowerSystem.SetActionClick(SwitchIsPowerSystem);

        // Refreshes the visualizers when the panel opens, so the stored choice is reflected at
        // once.
        BuildComponentLightningProtector.UpdateAllVizualizers();

        // The radio index is taken from the enum's integer value of the stored setting.
        uiRadioButtonsVis.SetMarkedAtIndex((int)Settings.LIGHTNINGPROTECTOR_VISS);

        ItemBuildComponentLightningProtector p = (ItemBuildComponentLightningProtector)buildComponent.ItemBuildComponent;
        textProtectionRangeValue.text = p.PSIBuildComponentLightingProtector.ProtectionRange.ToString("0.#");
        textProtectionHeightValue.text = p.PSIBuildComponentLightingProtector.ProtectionHeight.ToString("0.#");

        // When the component is invalid, the blocked message and both protection values are drawn
        // in the invalid color.
        if (buildComponent.IsValid == true)
        {
            textInfoValid.text = string.Empty;
            textInfoValid.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textProtectionRangeValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textProtectionHeightValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
        else
        {
            textInfoValid.text = LanguageManager.GetEntry("ui_ingame_bc_menu_lightningprotector_msg_invalid_blocked");
            textInfoValid.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            textProtectionRangeValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            textProtectionHeightValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }

        uiButtonCheckMarkPowerSystem.SetEnabled(buildComponent.NTIdentity.IsMainOwner());

        uiButtonCheckMarkPowerSystem.SetFromWantBool(buildComponent.WantBoolConnectWithPowerSystem.CurrentValue, buildComponent.WantBoolConnectWithPowerSystem.WantValue);
        // The label turns to the invalid color whenever the current (not the wanted) connection
        // value is true.
        textPowerSystem.color = buildComponent.WantBoolConnectWithPowerSystem.CurrentValue == true ? MainManager.Constants.COLOR_TEXT_GENERAL_INVALID : MainManager.Constants.COLOR_TEXT_GENERAL;

        uiRadioButtonsVis.SetEnabled(buildComponent.NTIdentity.IsMainOwner());
    }


    public void SwitchIsPowerSystem(UIButtonCheckMark u)
    {
        if (buildComponent == null) { return; }

        // Requests the negated wanted value, then redraws the checkmark from the component's
        // current and wanted values.
        buildComponent.NTSetIsConnectWithPowerCablesClient(!buildComponent.WantBoolConnectWithPowerSystem.WantValue);
        uiButtonCheckMarkPowerSystem.SetFromWantBool(buildComponent.WantBoolConnectWithPowerSystem.CurrentValue, buildComponent.WantBoolConnectWithPowerSystem.WantValue);

        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Maps the radio index to a setting: 0 gives THIS, 1 gives ALL, and any other value, such as
    /// 2, gives NONE.
    /// </summary>
    private void ButtonActionVis(int value)
    {
        if (value == 0)
        {
            Settings.LIGHTNINGPROTECTOR_VISS = Settings.LIGHTNINGPROTECTOR_VIS.THIS;
        }
        else if (value == 1)
        {
            Settings.LIGHTNINGPROTECTOR_VISS = Settings.LIGHTNINGPROTECTOR_VIS.ALL;
        }
        else
        {
            Settings.LIGHTNINGPROTECTOR_VISS = Settings.LIGHTNINGPROTECTOR_VIS.NONE;
        }
        

        // Marks the chosen index before refreshing the visualizers with the new setting.
        uiRadioButtonsVis.SetMarkedAtIndex(value);

        BuildComponentLightningProtector.UpdateAllVizualizers();

        AudioKeys.Play("aui_ui_checkbox00");
    }


}
