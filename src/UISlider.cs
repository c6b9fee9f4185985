/*
 * Wraps a Slider with optional images. SetEnabled turns the slider's input on or off and gives
 * each assigned image its normal or disabled color. SetMinMax sets the range with x as minimum and
 * y as maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlider : MonoBehaviour
{
    [SerializeField]
    public Slider Slider;

    [SerializeField]
    private Image imageHandle;

    [SerializeField]
    private Image imageHandleFill;

    [SerializeField]
    private Image imageBackGround;

    [SerializeField]
    private Image imageBar;

    public void SetEnabled(bool isEnabled)
    {
        Slider.enabled = isEnabled;

        // Each image is optional and unassigned ones are skipped, but Slider itself must be set.
        if (imageHandle != null)
        {
            imageHandle.color = isEnabled ? MainManager.Constants.COLOR_SLIDER_HANDLE_NORMAL : MainManager.Constants.COLOR_SLIDER_HANDLE_DISABLED;
        }

        if (imageHandleFill != null)
        {
            imageHandleFill.color = isEnabled ? MainManager.Constants.COLOR_SLIDER_HANDLEFILL_NORMAL : MainManager.Constants.COLOR_SLIDER_HANDLEFILL_DISABLED;
        }

        if (imageBackGround != null)
        {
            imageBackGround.color = isEnabled ? MainManager.Constants.COLOR_SLIDER_BACKGOUND_NORMAL : MainManager.Constants.COLOR_SLIDER_BACKGOUND_DISABLED;
        }

        if (imageBar != null)
        {
            imageBar.color = isEnabled ? MainManager.Constants.COLOR_SLIDER_BAR_NORMAL : MainManager.Constants.COLOR_SLIDER_BAR_DISABLED;
        }
    }

    public void SetMinMax(Vector2 values)
    {
        // Example: (0, 100) gives a range from 0 to 100.
        this.Slider.minValue = values.x;
        this.Slider.maxValue = values.y;
    }
}
