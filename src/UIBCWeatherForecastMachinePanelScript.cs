/*
 * Shows a scrolling weather forecast for the selected forecast machine. Each frame it syncs one
 * slot panel per weather change entry, with heights scaled per day, and it hides the forecast
 * until the machine's calculation is done. The slot container is shifted by how far the current
 * game time has run through the first entry, so the strip scrolls as that entry passes. The first
 * entry is also mirrored into a separate uCurrent panel, and the first entry's own slot has its
 * content hidden.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class UIBCWeatherForecastMachinePanelScript : MonoBehaviour
{
    /// <summary>
    /// Divides weatherForeCastPanelSizeY to give the panel height of one day, for example 305 / 5
    /// gives 61 per day.
    /// </summary>
    [SerializeField] float days;

    [SerializeField] CanvasGroup canvasGroupWeatherForecast;

    [SerializeField] TextMeshProUGUI textCalucateWeatherForecast;
    [SerializeField] GameObject prefabSlot;
    [SerializeField] Transform parentSlot;

    [SerializeField] RectTransform rectTransformSlots;

    [SerializeField] UIBCWeatherForecastMachineSlotPanelScript uCurrent;

    [SerializeField] float weatherForeCastPanelSizeY = 305.0f;

    private BuildComponentWeatherForecastMachine buildComponent;
    private List<UIBCWeatherForecastMachineSlotPanelScript> uiSlots = new List<UIBCWeatherForecastMachineSlotPanelScript>();
    /// <summary>
    /// Entry count from the previous frame; a difference triggers the hide-then-reactivate pass in
    /// ReCreateSlots.
    /// </summary>
    private int lastCount;

    public void ReInit()
    {
        if (MainManager.MainPlayer == null || MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentWeatherForecastMachine == null)
        {
            return;
        }

        buildComponent = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentWeatherForecastMachine;

        UpdateSlots();
    }

    private void Update()
    {
        // Skips work until the scene is loaded and ReInit has bound a machine.
        if (!NTSettings.IS_SCENE_LOADED || buildComponent == null)
        {
            return;
        }

        UpdateSlots();
    }

    private void UpdateSlots()
    {
        // Slots are rebuilt and their SizeY values set before the offset below reads
        // uiSlots[0].SizeY.
        ReCreateSlots();

        UpdatePanels();

        float slotOffsetY = 0.0f;
        if (uiSlots.Count != 0)
        {
            // Fraction of the first entry already elapsed, clamped to 0–1. For example, start
            // 1000, end 3000 and now 2000 give 0.5, and with SizeY 61 the container moves 30.5
            // along y.
            float currentOffsetFactor = Mathf.Clamp01((NTTimeManager.NTTimeGame - uiSlots[0].WeatherChangeEntry.TimeStampStart) / ((float)(uiSlots[0].WeatherChangeEntry.TimeStampEnd - uiSlots[0].WeatherChangeEntry.TimeStampStart)));
            slotOffsetY = currentOffsetFactor * uiSlots[0].SizeY;
        }

        rectTransformSlots.anchoredPosition = new Vector2(rectTransformSlots.anchoredPosition.x, slotOffsetY);
    }

    private void UpdatePanels()
    {
        bool isFinished = buildComponent.IsCalulateWeatherForecastFinished();

        if (isFinished)
        {
            // Alpha 0 hides the forecast slots while the calculation runs, and the calculation
            // text takes their place.
            canvasGroupWeatherForecast.alpha = 1.0f;
            textCalucateWeatherForecast.enabled = false;
        }
        else
        {
            canvasGroupWeatherForecast.alpha = 0.0f;
            textCalucateWeatherForecast.enabled = true;

        }

        if (buildComponent != null && !    isFinished)
        {

            if (buildComponent.BCM.IsPowerValid())
            {
                // Progress is the expiry timer's 0–1 value truncated to a percent, for example
                // 0.72 gives "(72%)". Without power, a no-power message replaces it.
                textCalucateWeatherForecast.text = LanguageManager.GetEntry("ui_ingame_bc_menu_weatherfcm_caluclate_msg") + " (" + ((int)(buildComponent.NTTimerExpireWeatherForecast.GetValue01() * 100.0f)) + "%)";
            }else
            {
                textCalucateWeatherForecast.text = LanguageManager.GetEntry("ui_ingame_bc_menu_weatherfcm_nopower_msg");
            }
        }
    }

    private void ReCreateSlots()
    {
        WeatherChangeController weatherChangeController = WeatherManager.WeatherChangeController;

        // Only the count is compared, so entries that change while the count stays the same are
        // just re-bound by ReInit and no slots are hidden.
        bool baseChanged = lastCount != weatherChangeController.WeatherChangeEntrys.Count;
        lastCount = weatherChangeController.WeatherChangeEntrys.Count;

        if (baseChanged)
        {
            // Hides every slot; the loop below reactivates only as many as there are entries, so
            // any surplus panels stay hidden.
            foreach (UIBCWeatherForecastMachineSlotPanelScript u in uiSlots)
            {
                u.gameObject.SetActive(false);
            }
        }




        for (int i = 0; i < weatherChangeController.WeatherChangeEntrys.Count; i++)
        {
            UIBCWeatherForecastMachineSlotPanelScript uiSlot;

            if (i >= uiSlots.Count)
            {
                // Passes uiSlots so the created panel can be registered there and reused on later
                // frames, not recreated.
                uiSlot = UITools.CreateAndLinkPanelPrefab<UIBCWeatherForecastMachineSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            }else
            {
                uiSlot = uiSlots[i];
            }

            if (baseChanged)
            {
                uiSlot.gameObject.SetActive(true);
            }

            uiSlot.ReInit(weatherChangeController.WeatherChangeEntrys[i], weatherForeCastPanelSizeY / days);

            // The first entry's slot keeps its height and panel colors but hides its text and
            // icon, since uCurrent shows that entry.
            uiSlot.SetVisible(i != 0);

            if (i == 0)
            {
                uCurrent.ReInit(weatherChangeController.WeatherChangeEntrys[i], weatherForeCastPanelSizeY / days);
            }
        }

        

        // Forces the layout to update now, so the new slot sizes apply in this frame before the
        // scroll offset is set.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
    }




}
