/*
 * Shows the progress of the player's currently selected mineral resource scanner: the current scan
 * step and the whole scan, each as a fill bar, a percentage, a remaining time and a radius, plus a
 * three-step speed selector with time and power figures. Init wires the speed radio buttons to
 * ButtonActionSpeed once. ReInit then fills the values that change only on reselection or state
 * change, sets the bar colours and calls Update so the dynamic fields are filled at once. Unity
 * also calls Update every frame. No method keeps its own reference to the scanner; each one reads
 * it fresh from MainManager.MainPlayer's build component controller and returns early when it is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMineralResourceSensorPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageProgress;
    [SerializeField]
    private TextMeshProUGUI textProgress;
    [SerializeField]
    private TextMeshProUGUI textNext;
    [SerializeField]
    private TextMeshProUGUI textRadius;
    [SerializeField]
    private Image imageFinished;

    // total
    [SerializeField]
    private Image imageTotalProgress;
    [SerializeField]
    private TextMeshProUGUI textTotalProgress;
    [SerializeField]
    private TextMeshProUGUI textTotalFinished;
    [SerializeField]
    private TextMeshProUGUI textTotalRadius;
    [SerializeField]
    private Image imageFinishedTotal;

    // Speedmode
    [SerializeField]
    UIRadioButtonsWant uiRadioButtonsSpeed;
    [SerializeField]
    TextMeshProUGUI textSpeed0;
    [SerializeField]
    TextMeshProUGUI textSpeed1;
    [SerializeField]
    TextMeshProUGUI textSpeed2;
    [SerializeField]
    TextMeshProUGUI textPowerUnits0;
    [SerializeField]
    TextMeshProUGUI textPowerUnits1;
    [SerializeField]
    TextMeshProUGUI textPowerUnits2;
    [SerializeField]
    GameObject goSpeedPanel;

    //
    // methods
    //
    public void Init()
    {
        // buttons speed
        uiRadioButtonsSpeed.Init(ButtonActionSpeed);
    }

    public void ReInit()
    {
        // ReInit does not check MainManager.MainPlayer for null the way Update does, so it expects
        // a player to exist.
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor == null)
        {
            return;
        }
        BuildComponentResourceScanner currentBuildComponentMineralResourceSensor = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor;

        // speedmode
        uiRadioButtonsSpeed.SetMarkedAtIndex(currentBuildComponentMineralResourceSensor.CurrentSpeedIndex.CurrentValue, currentBuildComponentMineralResourceSensor.CurrentSpeedIndex.WantValue);
        // Only the main owner may change speed, and only while the scan is still running; for
        // anyone else the buttons stay visible but disabled.
        uiRadioButtonsSpeed.SetEnabled(!currentBuildComponentMineralResourceSensor.IsFinished() && currentBuildComponentMineralResourceSensor.NTIdentity.IsMainOwner());
        goSpeedPanel.SetActive(!currentBuildComponentMineralResourceSensor.IsFinished());

        ItemBuildComponentResourceScanner itemBuildComponentResourceScanner = currentBuildComponentMineralResourceSensor.ItemBuildComponentResourceScanner;
        // Modifiers are fractions shown as rounded percentages; for example 0.75 becomes "75%" and
        // 1.333 becomes "133%". Indices 0 to 2 must exist in TimeModifiers, because each one fills
        // its own label.
        textSpeed0.text = Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.TimeModifiers[0] * 100) + "%";
        textSpeed1.text = Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.TimeModifiers[1] * 100) + "%";
        textSpeed2.text = Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.TimeModifiers[2] * 100) + "%";
        // Power is shown as a rounded negative cost; for example 12.6 becomes "-13kWh".
        textPowerUnits0.text = "-" + Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.PowerUnitsRequired[0]) + "kWh";
        textPowerUnits1.text = "-" + Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.PowerUnitsRequired[1]) + "kWh";
        textPowerUnits2.text = "-" + Mathf.RoundToInt(itemBuildComponentResourceScanner.PSIBuildComponentResourceScanner.PowerUnitsRequired[2]) + "kWh";

        // finished
        imageFinished.enabled = currentBuildComponentMineralResourceSensor.IsFinished();
        imageFinishedTotal.enabled = currentBuildComponentMineralResourceSensor.IsFinished();
        // The checkmark is tinted by ownership rather than by finish state, so a finished scan
        // belonging to someone else shows the disabled colour.
        imageFinished.color = currentBuildComponentMineralResourceSensor.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        imageFinishedTotal.color = currentBuildComponentMineralResourceSensor.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;

        // set colors
        SetColors(currentBuildComponentMineralResourceSensor);

        // Update runs here straight away so the bars and texts are current on the first frame, not
        // left stale until Unity's next Update.
        Update();
    }

    /// <summary>
    /// Picks one colour for both progress bars. Ownership is checked first: a non-owned scanner
    /// shows the off colour whatever its power state. Otherwise missing power or a non-functional
    /// effect state shows red, and only a powered, functional, owned scanner shows the on colour.
    /// </summary>
    private void SetColors(BuildComponentResourceScanner buildComponent)
    {
        // always
        if (!buildComponent.NTIdentity.IsMainOwner())
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_OFF;
            imageTotalProgress.color = MainManager.Constants.COLOR_SCIENCE_OFF;
        }
        // on and off
        else if(!buildComponent.BCM.IsPowerValid() || !buildComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_RED;
            imageTotalProgress.color = MainManager.Constants.COLOR_SCIENCE_RED;
        }
        else
        {
            imageProgress.color = MainManager.Constants.COLOR_SCIENCE_ON;
            imageTotalProgress.color = MainManager.Constants.COLOR_SCIENCE_ON;
        }
    }

    /// <summary>
    /// Callback for the speed radio buttons; value is the clicked button's index, which is sent to
    /// the scanner as a client request.
    /// </summary>
    private void ButtonActionSpeed(int value)
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor == null)
        {
            return;
        }
        BuildComponentResourceScanner currentBuildComponentMineralResourceSensor = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor;

        currentBuildComponentMineralResourceSensor.NTSetCurrentSpeedIndexClient(value);
        // The marking is refreshed from the component's CurrentSpeedIndex pair rather than from
        // value, so the buttons show whatever the component now holds after the request.
        uiRadioButtonsSpeed.SetMarkedAtIndex(currentBuildComponentMineralResourceSensor.CurrentSpeedIndex.CurrentValue, currentBuildComponentMineralResourceSensor.CurrentSpeedIndex.WantValue);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void Update()
    {
        // MainPlayer is checked here because Unity calls Update every frame, including when no
        // player exists yet.
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor == null)
        {
            return;
        }
        BuildComponentResourceScanner currentBuildComponentMineralResourceSensor = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentMineralResourceSensor;

        // finished
        bool isFinished = currentBuildComponentMineralResourceSensor.ResourceScanController.IsFinished();

        // progress
        float valueNow = currentBuildComponentMineralResourceSensor.ResourceScanController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame);
        imageProgress.fillAmount = valueNow;
        // The percentage truncates instead of rounding, so 0.999 shows "99%"; once the scan is
        // finished the text is forced to "100%" whatever valueNow returns.
        textProgress.text = isFinished ? "100%" : ((int)(valueNow * 100)) + "%";
        // The time text is cleared when finished; otherwise the time required at the current game
        // time is formatted by NTTimeManager.
        textNext.text = isFinished ? string.Empty : NTTimeManager.ConvertToCoolMappedValue(currentBuildComponentMineralResourceSensor.ResourceScanController.GetCurrentTimeRequired(NTTimeManager.NTTimeGame));
        textRadius.text = LanguageManager.GetEntry("ui_ingame_bc_menu_resourcescanner_title_currentradius") + " " + currentBuildComponentMineralResourceSensor.ResourceScanController.CurrentRadius;

        // progress
        float valueNowTotal = currentBuildComponentMineralResourceSensor.ResourceScanController.GetTotalValueAtTimeStamp(NTTimeManager.NTTimeGame);
        imageTotalProgress.fillAmount = valueNowTotal;
        textTotalProgress.text = isFinished ? "100%" : ((int)(valueNowTotal * 100)) + "%";
        textTotalFinished.text = isFinished ? string.Empty : NTTimeManager.ConvertToCoolMappedValue(currentBuildComponentMineralResourceSensor.ResourceScanController.GetTotalTimeRequired(NTTimeManager.NTTimeGame));
        textTotalRadius.text = LanguageManager.GetEntry("ui_ingame_bc_menu_resourcescanner_title_maxradius") + " " + currentBuildComponentMineralResourceSensor.ResourceScanController.MaxRadius;
    }
}
