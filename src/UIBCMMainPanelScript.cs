/*
 * Drives the module area of a build component's panel. It keeps pools of fuel, fuel rod and
 * produce panels, plus fixed power, decay, weather, repair, burn and reward panels, and binds each
 * of them to the matching controller of the selected component. ReInit is the full rebuild for a
 * newly selected component: it grows the pools, hides everything and then shows only the modules
 * the component has. ReInitOpen rebinds the panels that ReInit built for the same component, and
 * TryReInitModules refreshes live values. Each button action closes all info panels, opens one,
 * and moves the selection highlight to the clicked panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBCMMainPanelScript : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabFuelModules;
    [SerializeField]
    private GameObject prefabFuelRodModules;
    [SerializeField]
    private GameObject prefabProduceModules;
    [SerializeField]
    private UIBCMDecayPanelScript uiBCMDecayPanel;
    [SerializeField]
    private UIBCMWeatherPanelScript uiBCMWeatherPanel;
    [SerializeField]
    private UIBCMBurnPanelScript uiBCMBurnPanel;
    [SerializeField]
    private UIBCRPanelScript uiBCRPanel;
    [SerializeField]
    private UIBCMRewardPanelScript uiBCMRewardPanel;
    [SerializeField]
    private Transform parentMainModules;
    [SerializeField]
    private UIBCMFuelInfoPanelScript uiBCMFuelInfoPanelScript;
    [SerializeField]
    private UIBCMFuelRodInfoPanelScript uiBCMFuelRodInfoPanelScript;
    [SerializeField]
    private UIBCMPowerInfoPanelScript uiBCMPowerInfoPanelScript;
    [SerializeField]
    private UIBCMDecayInfoPanelScript uiBCMDecayInfoPanelScript;
    [SerializeField]
    private UIBCMWeatherInfoPanelScript uiBCMWeatherInfoPanelScript;
    [SerializeField]
    private UIBCRInfoPanelScript uiBCRInfoPanelScript;
    [SerializeField]
    private UIBCMProduceInfoPanelScript uiBCMProduceInfoPanelScript;
    [SerializeField]
    private UIBCMRewardInfoPanelScript uiBCMRewardInfoPanelScript;
    [SerializeField]
    private UIBCMBurnInfoPanelScript uiBCMBurnInfoPanelScript;
    [SerializeField]
    private Image imageIsStateToSwitch;
    [SerializeField]
    public static SyncTimerUpDown WARNINGTIMER = new SyncTimerUpDown(2, 2, SyncTimerUpDown.MODE.AUTOSWITCH);

    /// <summary>
    /// These pools only grow. ReInit creates panels until each pool covers its controller count and
    /// then hides the rest, so for the visible part the pool index matches the controller index.
    /// </summary>
    private List<UIBCMFuelPanelScript> uiFuelPanels = new List<UIBCMFuelPanelScript>();
    private List<UIBCMFuelRodPanelScript> uiFuelRodPanels = new List<UIBCMFuelRodPanelScript>();
    private List<UIBCMProducePanelScript> uiProducePanels = new List<UIBCMProducePanelScript>();
    /// <summary>
    /// Power panels are assigned in the inspector rather than created, and the code only binds the
    /// first entry.
    /// </summary>
    [SerializeField]
    private List<UIBCMPowerPanelScript> uiBCMPowerPanels = new List<UIBCMPowerPanelScript>();

    /// <summary>
    /// This must run before the other methods. Each info panel is activated once and then closed
    /// through SetNull; the reward info panel uses its own Init instead of SetActive.
    /// </summary>
    public void Init()
    {
        this.uiBCMFuelInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMFuelInfoPanelScript.SetNull();
        this.uiBCMFuelRodInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMFuelRodInfoPanelScript.SetNull();
        this.uiBCMPowerInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMPowerInfoPanelScript.SetNull();
        this.uiBCMDecayInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMDecayInfoPanelScript.SetNull();
        this.uiBCMWeatherInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMWeatherInfoPanelScript.SetNull();
        this.uiBCMBurnInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMBurnInfoPanelScript.SetNull();
        this.uiBCRInfoPanelScript.gameObject.SetActive(true);
        this.uiBCRInfoPanelScript.SetNull();
        this.uiBCMProduceInfoPanelScript.gameObject.SetActive(true);
        this.uiBCMProduceInfoPanelScript.SetNull();
        this.uiBCMRewardInfoPanelScript.Init();
        this.uiBCMRewardInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Rebinds without creating pool panels or hiding them, so it expects ReInit to have run for
    /// the same component. If a controller count has grown since then, the pool index goes out of
    /// range. Weather, repair and burn panels are shown or hidden here to follow state changes,
    /// while the reward panel is only rebound.
    /// </summary>
    public void ReInitOpen(BuildComponent buildComponent)
    {
        // The switch marker shows only when a switch-state controller exists and reports
        // IsStateToSwitch; a null controller means the marker is hidden.
        imageIsStateToSwitch.enabled = buildComponent.BCM.BCMSwitchStateController == null ? false : buildComponent.BCM.BCMSwitchStateController.IsStateToSwitch;
        for (int i = 0; i < buildComponent.BCM.BCMFuelControllers.Count; i++)
        {
            uiFuelPanels[i].ReInit(buildComponent.BCM.BCMFuelControllers[i]);
        }
        for (int i = 0; i < buildComponent.BCM.BCMFuelRodControllers.Count; i++)
        {
            uiFuelRodPanels[i].ReInit(buildComponent.BCM.BCMFuelRodControllers[i]);
        }
        for (int i = 0; i < buildComponent.BCM.BCMProduceControllers.Count; i++)
        {
            uiProducePanels[i].ReInit(buildComponent.BCM.BCMProduceControllers[i]);
        }
        // Only one power role is shown, checked in the order generator, battery, consumer. A
        // component with both a generator and a battery shows just the generator, always in slot
        // 0.
        int index = 0;
        if (buildComponent.BCM.BCMPowerGeneratorController != null)
        {
            uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerGeneratorController);
            index++;
        }
        else if (buildComponent.BCM.BCMPowerBatteryController != null)
        {
            uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerBatteryController);
            index++;
        }
        else if (buildComponent.BCM.BCMPowerConsumerController != null)
        {
            uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerConsumerController);
            index++;
        }
        if (buildComponent.BCM.BCMDecayController != null)
        {
            uiBCMDecayPanel.ReInit(buildComponent.BCM.BCMDecayController);
        }
        // Weather is shown when the controller is active or when the component is not under a
        // roof; a component that is under a roof and inactive hides it.
        if (buildComponent.BCM.BCMWeatherController != null && (buildComponent.BCM.BCMWeatherController.IsActive() || !buildComponent.BCM.BCMWeatherController.IsUnderRoof))
        {
            this.uiBCMWeatherPanel.ReInit(buildComponent.BCM.BCMWeatherController);
            if (!this.uiBCMWeatherPanel.gameObject.activeSelf) this.uiBCMWeatherPanel.gameObject.SetActive(true);
        }
        else
        {
            if (this.uiBCMWeatherPanel.gameObject.activeSelf) this.uiBCMWeatherPanel.gameObject.SetActive(false);
        }
        // BCR and BCMBurnController are read without a null check, so every component passed in
        // must have both.
        if (buildComponent.BCR.IsToRepair())
        {
            this.uiBCRPanel.ReInit(buildComponent.BCR);
            if (!this.uiBCRPanel.gameObject.activeSelf) this.uiBCRPanel.gameObject.SetActive(true);
        }
        else
        {
            if (this.uiBCRPanel.gameObject.activeSelf) this.uiBCRPanel.gameObject.SetActive(false);
        }

        if (buildComponent.BCM.BCMBurnController.IsBurned())
        {
            this.uiBCMBurnPanel.ReInit(buildComponent.BCM.BCMBurnController);
            if (!this.uiBCMBurnPanel.gameObject.activeSelf) this.uiBCMBurnPanel.gameObject.SetActive(true);
        }
        else
        {
            if (this.uiBCMBurnPanel.gameObject.activeSelf) this.uiBCMBurnPanel.gameObject.SetActive(false);
        }


        if (buildComponent.BCM.BCMRewardController != null)
            this.uiBCMRewardPanel.ReInit(buildComponent.BCM.BCMRewardController);
    }

    /// <summary>
    /// Full rebuild in four steps: close the info panels, grow the pools, hide and unbind every
    /// panel, then show and bind only what the component has and clear the selection. Example:
    /// after a component with three fuel controllers, selecting one with a single controller leaves
    /// three fuel panels, of which only the first is shown.
    /// </summary>
    public void ReInit(BuildComponent buildComponent)
    {
        SetNull();

        //upgrade if necessary - FIXED: DO NOT DESTROY...
        while (this.uiFuelPanels.Count < buildComponent.BCM.BCMFuelControllers.Count)
        {
            // The loop ends only because the call adds the new panel to the passed list.
            // SetAsFirstSibling places each new panel at the top of the parent, above the ones
            // created earlier.
            UIBCMFuelPanelScript uiBCMFuelPanel = UITools.CreateAndLinkPanelPrefab<UIBCMFuelPanelScript>(this.prefabFuelModules, parentMainModules, uiFuelPanels);
            uiBCMFuelPanel.transform.SetAsFirstSibling();
        }
        // All pooled panels are hidden first, including those left over from a previous component
        // with more controllers; the loop further down reactivates only the ones needed.
        foreach (UIBCMFuelPanelScript uiBCMFuelPanel in this.uiFuelPanels) { uiBCMFuelPanel.gameObject.SetActive(false); }
        //upgrade if necessary - FIXED: DO NOT DESTROY...
        while (this.uiFuelRodPanels.Count < buildComponent.BCM.BCMFuelRodControllers.Count)
        {
            UIBCMFuelRodPanelScript uiBCMFuelRodPanel = UITools.CreateAndLinkPanelPrefab<UIBCMFuelRodPanelScript>(this.prefabFuelRodModules, parentMainModules, uiFuelRodPanels);
            uiBCMFuelRodPanel.transform.SetAsFirstSibling();
        }
        foreach (UIBCMFuelRodPanelScript uiBCMFuelRodPanel in this.uiFuelRodPanels) { uiBCMFuelRodPanel.gameObject.SetActive(false); }
        //upgrade if necessary - FIXED: DO NOT DESTROY...
        while (this.uiProducePanels.Count < buildComponent.BCM.BCMProduceControllers.Count)
        {
            UIBCMProducePanelScript uiBCMProducePanel = UITools.CreateAndLinkPanelPrefab<UIBCMProducePanelScript>(this.prefabProduceModules, parentMainModules, uiProducePanels);
            uiBCMProducePanel.transform.SetAsFirstSibling();
        }
        foreach (UIBCMProducePanelScript uiBCMProducePanel in this.uiProducePanels) { uiBCMProducePanel.gameObject.SetActive(false); }
        foreach (UIBCMPowerPanelScript uiBCMPowerPanel in uiBCMPowerPanels) { uiBCMPowerPanel.gameObject.SetActive(false); }
        this.uiBCMDecayPanel.gameObject.SetActive(false);
        // Each single panel is hidden and rebound with null, so none of them keeps a controller
        // from the previous component.
        this.uiBCMDecayPanel.ReInit(null);
        this.uiBCMWeatherPanel.gameObject.SetActive(false);
        this.uiBCMWeatherPanel.ReInit(null);
        this.uiBCRPanel.gameObject.SetActive(false);
        this.uiBCRPanel.ReInit(null);
        this.uiBCMBurnPanel.gameObject.SetActive(false);
        this.uiBCMBurnPanel.ReInit(null);
        this.uiBCMRewardPanel.gameObject.SetActive(false);
        this.uiBCMRewardPanel.ReInit(null);

        imageIsStateToSwitch.enabled = buildComponent.BCM.BCMSwitchStateController == null ? false : buildComponent.BCM.BCMSwitchStateController.IsStateToSwitch;
        for (int i = 0; i < buildComponent.BCM.BCMFuelControllers.Count; i++)
        {
            this.uiFuelPanels[i].gameObject.SetActive(true);
            this.uiFuelPanels[i].ReInit(buildComponent.BCM.BCMFuelControllers[i]);
        }
        for (int i = 0; i < buildComponent.BCM.BCMFuelRodControllers.Count; i++)
        {
            this.uiFuelRodPanels[i].gameObject.SetActive(true);
            this.uiFuelRodPanels[i].ReInit(buildComponent.BCM.BCMFuelRodControllers[i]);
        }
        for (int i = 0; i < buildComponent.BCM.BCMProduceControllers.Count; i++)
        {
            this.uiProducePanels[i].gameObject.SetActive(true);
            this.uiProducePanels[i].ReInit(buildComponent.BCM.BCMProduceControllers[i]);
        }
        int index = 0;
        if (buildComponent.BCM.BCMPowerGeneratorController != null)
        {
            this.uiBCMPowerPanels[index].gameObject.SetActive(true);
            this.uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerGeneratorController);
            index++;
        }
        else if (buildComponent.BCM.BCMPowerBatteryController != null)
        {
            this.uiBCMPowerPanels[index].gameObject.SetActive(true);
            this.uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerBatteryController);
            index++;
        }
        else if (buildComponent.BCM.BCMPowerConsumerController != null)
        {
            this.uiBCMPowerPanels[index].gameObject.SetActive(true);
            this.uiBCMPowerPanels[index].ReInit(buildComponent.BCM.BCMPowerConsumerController);
            index++;
        }
        if (buildComponent.BCM.BCMDecayController != null)
        {
            this.uiBCMDecayPanel.gameObject.SetActive(true);
            this.uiBCMDecayPanel.ReInit(buildComponent.BCM.BCMDecayController);
        }
        if (buildComponent.BCM.BCMWeatherController != null)
        {
            if (buildComponent.BCM.BCMWeatherController.IsActive() || !buildComponent.BCM.BCMWeatherController.IsUnderRoof)
            {
                this.uiBCMWeatherPanel.gameObject.SetActive(true);
                this.uiBCMWeatherPanel.ReInit(buildComponent.BCM.BCMWeatherController);
            }
        }
        if (buildComponent.BCR.IsToRepair())
        {
            this.uiBCRPanel.gameObject.SetActive(true);
            this.uiBCRPanel.ReInit(buildComponent.BCR);
        }
        if (buildComponent.BCM.BCMBurnController.IsBurned())
        {
            this.uiBCMBurnPanel.gameObject.SetActive(true);
            this.uiBCMBurnPanel.ReInit(buildComponent.BCM.BCMBurnController);
        }
        // Unlike ReInitOpen, this path shows the reward panel only when IsShowPanel is also true.
        if (buildComponent.BCM.BCMRewardController != null && buildComponent.BCM.BCMRewardController.IsShowPanel)
        {
            this.uiBCMRewardPanel.gameObject.SetActive(true);
            this.uiBCMRewardPanel.ReInit(buildComponent.BCM.BCMRewardController);
        }
        
        // This runs last so that no highlight survives from the previous component's panels, which
        // may now be bound to other controllers.
        SetSelectedFalse();
    }

    void Update()
    {
        // Advances the shared static warning timer once per frame of this instance.
        WARNINGTIMER.UpdateAsync();
    }

    /// <summary>
    /// Refreshes the fuel, fuel rod and power info panels and every power panel in place, without
    /// rebinding or showing or hiding anything.
    /// </summary>
    public void TryReInitModules(BuildComponent buildComponent)
    {
        this.uiBCMFuelInfoPanelScript.TryUpdateValues();
        this.uiBCMFuelRodInfoPanelScript.TryUpdateValues();
        this.uiBCMPowerInfoPanelScript.TryUpdateValues();
        foreach (UIBCMPowerPanelScript uiBCMPowerPanelScript in uiBCMPowerPanels)
        {
            uiBCMPowerPanelScript.TryUpdateValues();
        }
    }

    /// <summary>
    /// Every button action follows the same order. SetNull closes all info panels, then only the
    /// matching one opens with the clicked panel's controller. SetSelectedFalse clears all
    /// highlights before the clicked panel is marked, so exactly one stays selected.
    /// </summary>
    public void ButtonActionFuelInfo(UIBCMFuelPanelScript u)
    {
        this.SetNull();
        uiBCMFuelInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionProduceInfo(UIBCMProducePanelScript u)
    {
        this.SetNull();
        uiBCMProduceInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionFuelRodInfo(UIBCMFuelRodPanelScript u)
    {
        this.SetNull();
        uiBCMFuelRodInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionDecayInfo(UIBCMDecayPanelScript u)
    {
        this.SetNull();
        uiBCMDecayInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionWeatherInfo(UIBCMWeatherPanelScript u)
    {
        this.SetNull();
        uiBCMWeatherInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionBCRInfo(UIBCRPanelScript u)
    {
        this.SetNull();
        // The repair panel passes its BCR rather than a BCM controller.
        uiBCRInfoPanelScript.ReInit(u.BCR);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionBurnInfo(UIBCMBurnPanelScript u)
    {
        this.SetNull();
        uiBCMBurnInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionPowerInfo(UIBCMPowerPanelScript u)
    {
        this.SetNull();
        // The power panel exposes its controller through the lowercase bcm field, unlike the other
        // panels.
        uiBCMPowerInfoPanelScript.ReInit(u.bcm);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionRewardInfo(UIBCMRewardPanelScript u)
    {
        this.SetNull();
        uiBCMRewardInfoPanelScript.ReInit(u.BCM);
        this.SetSelectedFalse();
        u.SetSelected(true);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Closes every info panel; the module panels and their bindings stay as they are.
    /// </summary>
    public void SetNull()
    {
        uiBCMFuelInfoPanelScript.SetNull();
        uiBCMFuelRodInfoPanelScript.SetNull();
        uiBCMPowerInfoPanelScript.SetNull();
        uiBCMDecayInfoPanelScript.SetNull();
        uiBCMWeatherInfoPanelScript.SetNull();
        uiBCRInfoPanelScript.SetNull();
        uiBCMBurnInfoPanelScript.SetNull();
        uiBCMProduceInfoPanelScript.SetNull();
        uiBCMRewardInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Walks the whole pools, hidden panels included, so no hidden panel keeps a stale highlight.
    /// </summary>
    public void SetSelectedFalse()
    {
        for (int i = 0; i < uiFuelPanels.Count; i++)
        {
            this.uiFuelPanels[i].SetSelected(false);
        }
        for (int i = 0; i < uiFuelRodPanels.Count; i++)
        {
            this.uiFuelRodPanels[i].SetSelected(false);
        }
        for (int i = 0; i < uiProducePanels.Count; i++)
        {
            this.uiProducePanels[i].SetSelected(false);
        }
        foreach (UIBCMPowerPanelScript uiBCMPowerPanel in this.uiBCMPowerPanels)
        {
            uiBCMPowerPanel.SetSelected(false);
        }
        this.uiBCMDecayPanel.SetSelected(false);
        this.uiBCMWeatherPanel.SetSelected(false);
        this.uiBCMBurnPanel.SetSelected(false);
        this.uiBCRPanel.SetSelected(false);
        this.uiBCMRewardPanel.SetSelected(false);
    }
}
