/*
 * Shows one power component of a build as a clickable row with a type icon, current units, a
 * pulsing warning sign and an on/off button tint. ReInit binds the controller and sets the static
 * parts. Update then calls UpdatePanel every frame to refresh units and warnings. Clicks go to the
 * main BCM panel, which marks the chosen row through SetSelected. The warning tint that ReInit
 * sets keeps its RGB, and UpdatePanel only rewrites its alpha.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCMPowerPanelScript : UIMainButton
{
    [SerializeField] private Image imagePanel;
    [SerializeField] private TextMeshProUGUI textUnits;
    [SerializeField] private Image imageWarning;
    [SerializeField] private Image imagePower;
    [SerializeField] private Image imageBattery;
    [SerializeField] private Image imageButtonOnOff;

    /// <summary>
    /// Bound controller, null until ReInit. While it is null, every type test in UpdatePanel fails,
    /// so a frame only hides the warning sign.
    /// </summary>
    public BCMPowerController bcm;
    private bool isSelected;

    public void SetBCMsNull()
    {
        bcm = null;
    }
    /// <summary>
    /// Requires a non-null bcm, because the button and warning colors read through bcm.BCM without
    /// a check. Generators and consumers show the power icon, and batteries show the battery icon.
    /// </summary>
    public void ReInit(BCMPowerController bcm)
    {
        SetBCMsNull();
        this.bcm = bcm;
        UpdatePanel();
        UpdateSelected();
        if (bcm is BCMPowerGeneratorController)
        {
            imagePower.enabled = true;
            imageBattery.enabled = false;
        }
        else if (bcm is BCMPowerBatteryController)
        {
            imagePower.enabled = false;
            imageBattery.enabled = true;
        }
        else if (bcm is BCMPowerConsumerController)
        {
            imagePower.enabled = true;
            imageBattery.enabled = false;
        }
        imageButtonOnOff.color = bcm.BCM.GetRightPowerButtonColor(bcm);
        // The sign color depends on IsMainOwner of the component's identity. Later frames keep
        // these RGB values and change only the alpha.
        imageWarning.color = bcm.BCM.buildComponent.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_WARNING_SIGN_ON : MainManager.Constants.COLOR_WARNING_SIGN_OFF;
        TryUpdateValues();
    }
    void Update()
    {
        UpdatePanel();
    }
    public void UpdatePanel()
    {
        // The sign is hidden first so that a cleared condition turns it off on the next frame.
        // Each branch re-enables it only while a problem holds, and overpower is checked before
        // fuel or power.
        imageWarning.enabled = false;

        if (bcm is BCMPowerGeneratorController)
        {
            BCMPowerGeneratorController bcmGenerator = (BCMPowerGeneratorController)bcm;
            float generatorUnits = bcmGenerator.GetCurrentProduceUnits();
            // Below one unit no plus sign is shown. The value is truncated, so 3.9 gives "+3" and
            // 0.7 gives "0".
            textUnits.text = (generatorUnits < 1 ? string.Empty : "+") + ((int)generatorUnits);
            if (bcmGenerator.BCM.IsOverPowered())
            {
                imageWarning.enabled = true;
                // Alpha pulses as 0.5 plus half the shared warning timer, so a timer of 0.4 gives
                // 0.7. The RGB stays as ReInit set it.
                imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
            }
            else if (bcmGenerator.NeedsFuel())
            {
                imageWarning.enabled = true;
                imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
            }
        }
        else if (bcm is BCMPowerBatteryController)
        {
            BCMPowerBatteryController bcmBattery = (BCMPowerBatteryController)bcm;
            float batteryUnits = bcmBattery.GetCurrentPowerUnits();
            textUnits.text = ((int)batteryUnits).ToString();
            if (bcmBattery.BCM.IsOverPowered())
            {
                imageWarning.enabled = true;
                imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
            }
        }
        else if (bcm is BCMPowerConsumerController)
        {
            BCMPowerConsumerController bcmConsumer = (BCMPowerConsumerController)bcm;
            if (bcmConsumer.BCM.IsOverPowered())
            {
                imageWarning.enabled = true;
                imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
            }
            else if (!bcmConsumer.HasPower)
            {
                imageWarning.enabled = true;
                imageWarning.color = new UnityEngine.Color(imageWarning.color.r, imageWarning.color.g, imageWarning.color.b, (0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f)));
            }

            float consumerUnits = ((BCMPowerConsumerController)bcm).GetCurrentConsumeUnits();
            // Follows the generator rule with a minus sign: 2.5 units show "-2", and below one
            // unit only the truncated number appears.
            textUnits.text = (consumerUnits < 1 ? string.Empty : "-") + ((int)consumerUnits);
        }
    }
    /// <summary>
    /// Refreshes only the on/off button tint. It can be called before binding, because a null bcm
    /// returns early.
    /// </summary>
    public void TryUpdateValues()
    {
        if (bcm == null)
        {
            return;
        }
        imageButtonOnOff.color = bcm.BCM.GetRightPowerButtonColor(bcm);
    }
    public void ButtonActionThis()
    {
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCMMainPanelScript.ButtonActionPowerInfo(this);
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        ButtonActionThis();
    }
    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        UpdateSelected();
    }
    /// <summary>
    /// Selection outranks hover, and hover outranks the normal color. The base state is updated
    /// first.
    /// </summary>
    public override void UpdateSelected()
    {
        base.UpdateSelected();
        if (isSelected)
        {
            imagePanel.color = MainManager.Constants.COLOR_BCM_SELECTED;
        }
        else if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_BCM_HIGHLIGHT;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_BCM_NORMAL;
        }
    }
}
