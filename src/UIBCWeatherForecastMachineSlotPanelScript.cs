/*
 * Shows one weather change entry as a forecast slot: title, temperature range, icon and panel
 * colors. Its height is proportional to the entry's duration, and the height is kept in SizeY so
 * the parent panel can compute its scroll offset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCWeatherForecastMachineSlotPanelScript : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI textTitle;
    [SerializeField] TextMeshProUGUI textTemperature;
    [SerializeField] TextMeshProUGUI textTime;
    [SerializeField] Image imageIcon;
    [SerializeField] Image imagePanel;
    [SerializeField] Image imagePanelTop;

    [SerializeField] RectTransform rectTransform;

    /// <summary>
    /// Height set by ReInit; the parent reads it from the first slot to turn elapsed time into a
    /// pixel offset.
    /// </summary>
    public float SizeY;

    public WeatherChangeController.WeatherChangeEntry WeatherChangeEntry;

    public void ReInit(WeatherChangeController.WeatherChangeEntry w, float compareLengthDay)
    {
        WeatherChangeEntry = w;
        
        textTitle.text = w.ItemWeather.Title;
        textTemperature.text = TemperatureManager.GetTemperatureStringBetween(w.Temperature.x, w.Temperature.y, true);
        imageIcon.sprite = w.ItemWeather.Sprite;
        imagePanel.color = w.ItemWeather.ColorPanel;
        imagePanelTop.color = w.ItemWeather.ColorPanel;

        // Duration is divided by 1,440,000 (24·60·1000) and scaled by compareLengthDay. For
        // example, a 720,000 duration with 61 per day gives 30.5.
        float h = ((w.TimeStampEnd - w.TimeStampStart) / 24.0f / 60.0f / 1000.0f) * compareLengthDay;
        SizeY = h;

        // The height is applied only if a RectTransform is assigned, but SizeY is stored either
        // way.
        if (rectTransform != null)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, SizeY);
        }
    }

    /// <summary>
    /// Toggles only the text and icon; the panel images stay visible, so a hidden slot still takes
    /// up its height.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        textTitle.enabled = isVisible;
        textTemperature.enabled = isVisible;
        imageIcon.enabled = isVisible;
    }
}
