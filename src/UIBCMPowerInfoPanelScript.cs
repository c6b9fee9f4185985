/*
 * Shows the detail view of one power controller, which is a generator, a battery or a consumer:
 * its own value and warning, the totals of the power system it is cabled into, and an on/off
 * button. ReInit binds the controller and sets the titles and the button. After that, Update
 * redraws the values every frame while the shift hider is active. TryUpdateValues refreshes only
 * the button colour and its state text. SetNull hides the panel without unbinding the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCMPowerInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textType;
    [SerializeField]
    private TextMeshProUGUI textMyValue;
    [SerializeField]
    private TextMeshProUGUI textNoPower;
    [SerializeField]
    private TextMeshProUGUI textTotalGenerators;
    [SerializeField]
    private TextMeshProUGUI textTotalBatteries;
    [SerializeField]
    private TextMeshProUGUI textTotalConsumers;
    [SerializeField]
    private TextMeshProUGUI textTotalID;
    [SerializeField]
    private Transform transformTotalInfoPanel;
    [SerializeField]
    private TextMeshProUGUI textTotalInvalid;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonOnOff;
    [SerializeField]
    private Image imageButtonOnOff;
    [SerializeField]
    private TextMeshProUGUI textButtonOnOffAction;
    [SerializeField]
    private TextMeshProUGUI textPowerOnOffBlocked;

    /// <summary>
    /// The bound controller plus the terrain block used to look up its power system; for wall
    /// slots, ReInit replaces that block with TF.TerrainBlockBottomBlock of it.
    /// </summary>
    private BCMPowerController bcm;
    private TerrainBlock terrainBlockConnector;
    private bool isWallSlot;

    public void SetBCMsNull()
    {
        this.bcm = null;
        terrainBlockConnector = null;
        isWallSlot = false;
    }

    /// <summary>
    /// Expects a non-null controller. Old state is cleared first, and for wall slots the connector
    /// is passed once through TF.TerrainBlockBottomBlock. A controller of none of the three types
    /// keeps the previous title and type texts.
    /// </summary>
    public void ReInit(BCMPowerController bcm)
    {
        SetBCMsNull();

        this.bcm = bcm;
        this.isWallSlot = bcm.IsWallSlot;
        this.terrainBlockConnector = bcm.TerrainBlockConnector;
        if (this.isWallSlot)
        {
            this.terrainBlockConnector = TF.TerrainBlockBottomBlock(this.terrainBlockConnector);
        }

        if (bcm is BCMPowerGeneratorController)
        {
            this.textTitle.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_title_generator");
            this.textType.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_generator");
        }
        else if (bcm is BCMPowerBatteryController)
        {
            this.textTitle.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_title_battery");
            this.textType.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_battery");
        }
        else if (bcm is BCMPowerConsumerController)
        {
            this.textTitle.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_title_consumer");
            this.textType.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_consumer");
        }

        this.uiShiftHider.SetActive(true);

        UpdateStuff();
        TryUpdateValues();

        // Only the main owner can press the button. When on/off is blocked, the button is hidden
        // and the blocked text takes the place of the action text.
        uiSelectButtonOnOff.SetEnabled(bcm.BCM.buildComponent.NTIdentity.IsMainOwner());
        uiSelectButtonOnOff.gameObject.SetActive(!bcm.IsPowerOnOffBlocked);
        textPowerOnOffBlocked.enabled = bcm.IsPowerOnOffBlocked;
        textButtonOnOffAction.enabled = !bcm.IsPowerOnOffBlocked;
    }

    void Update()
    {
        // Nothing is redrawn while the panel is hidden.
        if (!uiShiftHider.IS_ACTIVE) return;

        UpdateStuff();
    }

    void UpdateStuff()
    {
        // The warning text starts hidden each frame and is shown again only if one of the
        // conditions below holds; overpowered takes priority over the no-fuel or no-power message.
        if (this.textNoPower != null) this.textNoPower.enabled = false;
        if (bcm is BCMPowerGeneratorController)
        {
            BCMPowerGeneratorController x = ((BCMPowerGeneratorController)bcm);
            // Values are cast to int, which truncates them. A generator producing 12.7 shows +12
            // kWh, and a battery at 50.9 of 100 shows 50/100 kWh.
            this.textMyValue.text = "+" + (int)x.GetCurrentProduceUnits() + " kWh";
            if (bcm.BCM.IsOverPowered())
            {
                this.textNoPower.enabled = true;
                this.textNoPower.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_overpowered") + " (" + NTTimeManager.ConvertToCoolMappedValue(bcm.BCM.BCMOverPoweredController.NTTimerExpireOverPowered.GetTimeLeftFloat()) + ")";
            }
            else if (x.NeedsFuel())
            {
                this.textNoPower.enabled = true;
                this.textNoPower.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_no_fuel");
            }
        }
        else if (bcm is BCMPowerBatteryController)
        {
            BCMPowerBatteryController x = ((BCMPowerBatteryController)bcm);
            this.textMyValue.text = (int)((BCMPowerBatteryController)bcm).GetCurrentPowerUnits() + "/" + (int)((BCMPowerBatteryController)bcm).MaxUnits + " kWh";
            if (bcm.BCM.IsOverPowered())
            {
                this.textNoPower.enabled = true;
                this.textNoPower.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_overpowered") + " (" + NTTimeManager.ConvertToCoolMappedValue(bcm.BCM.BCMOverPoweredController.NTTimerExpireOverPowered.GetTimeLeftFloat()) + ")";
            }
        }
        else if (bcm is BCMPowerConsumerController)
        {
            BCMPowerConsumerController x = ((BCMPowerConsumerController)bcm);
            this.textMyValue.text = "-" + (int)x.GetCurrentConsumeUnits() + " kWh";
            if (bcm.BCM.IsOverPowered())
            {
                this.textNoPower.enabled = true;
                this.textNoPower.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_overpowered") + " (" + NTTimeManager.ConvertToCoolMappedValue(bcm.BCM.BCMOverPoweredController.NTTimerExpireOverPowered.GetTimeLeftFloat()) + ")";
            }
            else if (!x.HasPower && x.IsOnCurrent())
            {
                this.textNoPower.enabled = true;
                this.textNoPower.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_no_power");
            }
        }

        if (terrainBlockConnector != null)
        { //update connected system
            // TF.TerrainBlockBottomBlock is applied again here, so for wall slots the lookup uses
            // the block reached after two such steps, and it asks for cable data in the TOP
            // direction of that block.
            BuildPowerManager.TerrainBlockPowerCableData terrainBlockPowerCable = BuildPowerManager.GetTerrainBlockPowerCableDataOfEntry(TF.TerrainBlockBottomBlock(terrainBlockConnector), BuildingManager.DIRECTION_TYPE.TOP);
            // Missing cable data, a missing system or missing system info each lead to the invalid
            // text instead of the totals. If no connector is set, the totals area is left as it
            // was.
            if (terrainBlockPowerCable != null && terrainBlockPowerCable.BuildPowerSystem != null && terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo != null)
            {
                transformTotalInfoPanel.gameObject.SetActive(true);
                textTotalInvalid.enabled = false;

                this.textTotalGenerators.text = "+" + (int)terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalGeneratorPowerUnits + " kWh";
                this.textTotalBatteries.text = (int)terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalStoragePowerUnits + "/" + (int)terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalStoragePowerUnitsMax + " kWh";
                this.textTotalConsumers.text = "-" + (int)terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalConsumerPowerUnits + " kWh";
                this.textTotalID.text = "ID: " + terrainBlockPowerCable.BuildPowerSystem.ID;
                //IF SYSTEM PRODUC < CONSUM
                this.textTotalConsumers.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                // Both colours are reset every frame, so a system that recovers goes back to the
                // normal colour.
                this.textTotalBatteries.color = MainManager.Constants.COLOR_TEXT_GENERAL;
                // Example: generators at 10 and consumers at 15 turn the consumer total invalid.
                // With storage at exactly 0 the battery total turns invalid too, while storage at
                // 5 leaves it normal.
                if(terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalGeneratorPowerUnits < terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalConsumerPowerUnits)
                {
                    this.textTotalConsumers.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                    //IF BUT BATTERY ONLY LET IT RUN TO EMPTY
                    if (terrainBlockPowerCable.BuildPowerSystem.BuildPowerSystemInfo.TotalStoragePowerUnits == 0)
                    {
                        this.textTotalBatteries.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
                    }
                }
            }
            else
            {
                transformTotalInfoPanel.gameObject.SetActive(false);
                textTotalInvalid.enabled = true;
                textTotalInvalid.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_total_system_invalid");
                this.textTotalID.text = "-";
            }
        }
    }

    public void TryUpdateValues()
    {
        // Returns while no controller is bound. Exactly one of the four wanted/current
        // combinations matches: both on, both off, wanted on but still off (will on), or wanted
        // off but still on (will off).
        if (this.bcm == null) { return; }
        imageButtonOnOff.color = this.bcm.BCM.GetRightPowerButtonColor(this.bcm);
        if (this.bcm.IsOnWant() && this.bcm.IsOnCurrent())
        {
            this.textButtonOnOffAction.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_is_on");
        }
        if (!this.bcm.IsOnWant() && !this.bcm.IsOnCurrent())
        {
            this.textButtonOnOffAction.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_is_off");
        }
        if (this.bcm.IsOnWant() && !this.bcm.IsOnCurrent())
        {
            this.textButtonOnOffAction.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_will_on");
        }
        if (!this.bcm.IsOnWant() && this.bcm.IsOnCurrent())
        {
            this.textButtonOnOffAction.text = LanguageManager.GetEntry("ui_ingame_bcmpowercontroller_msg_will_off");
        }
    }



    /// <summary>
    /// Only hides through the shift hider. The controller stays bound, so TryUpdateValues keeps
    /// updating the button while the panel is hidden.
    /// </summary>
    public void SetNull()
    {
        this.uiShiftHider.SetActive(false);
    }

    /// <summary>
    /// Clears the module highlight on the main panel through the global UI path before hiding, so
    /// no module stays marked without its info panel.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.SetSelectedFalse();
        this.SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Needs a bound controller. Only the wanted state is flipped; the current state changes later,
    /// and until then TryUpdateValues shows the will-on or will-off text. The state update is then
    /// sent through the BCM.
    /// </summary>
    public void ButtonActionSetOnOff()
    {
        this.bcm.SetWantStateIsOn(!this.bcm.IsOnWant());
        bcm.BCM.NTSendStateUpdateBuildPowerModule();
        AudioKeys.Play("aui_ui_click00");
    }
}
