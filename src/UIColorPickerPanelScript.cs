/*
 * Shared color picker popup: a swatch opens it beside itself, and two sliders build the color. Set
 * hands the color back to that swatch, while Exit or a click outside just closes the picker. The
 * swatch being served is the only link between opening and closing, and Disable deselects and
 * forgets it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIColorPickerPanelScript : MonoBehaviour
{
    [SerializeField]
    Transform parent;

    [SerializeField]
    RectTransform rectTransform;

    [SerializeField]
    Image imageColor;
    [SerializeField]
    Gradient gradientColor;
    [SerializeField]
    Slider sliderRGB;
    [SerializeField]
    Slider sliderBW;
    [SerializeField]
    TextMeshProUGUI textColor;

    public Color Color = new Color();

    bool isActive = false;
    UIColorPickerTriggerPanelScript uiColorPickerTriggerPanelScript;
    public void Init()
    {
    }

    /// <summary>
    /// Hue comes from the gradient at the RGB slider. The BW slider is mapped to d in [-1, 1]: d
    /// &lt; 0 scales each channel toward black (c * (1 + d)), and d &gt; 0 moves it toward white (c
    /// + (1 - c) * d). For r = 0.8, d = -0.5 gives 0.4, d = 0.5 gives 0.9, and d = 0 leaves the
    /// gradient color.
    /// </summary>
    public void ActionRecalculateColor()
    {
        Color = gradientColor.Evaluate(sliderRGB.normalizedValue);

        float d = sliderBW.normalizedValue * 2 - 1;

        float br = 1 - Color.r;
        float bg = 1 - Color.g;
        float bb = 1 - Color.b;


        float ar = Color.r;
        float ag = Color.g;
        float ab = Color.b;

        float nr = (d < 0 ? ar * d : br * d);
        float ng = (d < 0 ? ag * d : bg * d);
        float nb = (d < 0 ? ab * d : bb * d);

        Color.r = (Mathf.Clamp01(Color.r + nr));
        Color.g = (Mathf.Clamp01(Color.g + ng));
        Color.b = (Mathf.Clamp01(Color.b + nb));
        // Alpha is forced to 1 so the picked color is opaque; the hex text carries only RGB.
        Color.a = 1;

        textColor.text = ("#" + ColorUtility.ToHtmlStringRGB(Color));
        imageColor.color = Color;
    }

    /// <summary>
    /// Set when the picker opens so CheckMouseClickInRect ignores its next call, which keeps the
    /// opening click from closing the picker at once.
    /// </summary>
    bool notNow = false;
    /// <summary>
    /// Disable first deselects any swatch served before. Parenting to the swatch's rect makes
    /// offset relative to it, and moving back under parent keeps the resulting world position,
    /// since SetParent keeps it by default.
    /// </summary>
    public void SetAtPosition(UIColorPickerTriggerPanelScript uiColorPickerTriggerPanelScript, RectTransform rectTransformParent, Vector2 offset)
    {
        Disable();
        this.uiColorPickerTriggerPanelScript = uiColorPickerTriggerPanelScript;
        uiColorPickerTriggerPanelScript.SetSelected(true);
        isActive = true;
        notNow = true;
        gameObject.SetActive(true);
        transform.SetParent(rectTransformParent.transform);
        rectTransform.anchoredPosition = offset;
        transform.SetParent(parent);
    }

    public void Disable()
    {
        if (uiColorPickerTriggerPanelScript != null)
        {
            uiColorPickerTriggerPanelScript.SetSelected(false);
        }
        uiColorPickerTriggerPanelScript = null;
        isActive = false;
        gameObject.SetActive(false);
    }


    public void ButtonActionExit()
    {
        Disable();
    }

    public void ButtonActionSet()
    {
        if (uiColorPickerTriggerPanelScript != null)
        {
            uiColorPickerTriggerPanelScript.ActionSetColor(Color);
        }

        Disable();
    }


    /// <summary>
    /// Does nothing while closed or on the first call after opening; otherwise closes the picker
    /// when the mouse lies outside its rect.
    /// </summary>
    public void CheckMouseClickInRect()
    {
        if (!isActive)
        {

            return;
        }
        if (notNow)
        {
            notNow = false;
            return;
        }
        Vector2 mP = Input.mousePosition;
        if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, mP))
        {
            Disable();
        }
    }

}
