/*
 * Two-image on/off switch built on UIButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonSwitch : UIButton
{

    [SerializeField]
    public Image ImageOn;
    [SerializeField]
    public Image ImageOff;

    /// <summary>
    /// Showing either state also makes the button interactable again, while SetDisabled hides both
    /// images.
    /// </summary>
    public void SetOnOff(bool isOn)
    {
        IsInteractable = true;

        ImageOn.enabled = isOn;
        ImageOff.enabled = !isOn;
    }

    public void SetDisabled()
    {
        IsInteractable = false;
        ImageOn.enabled = false;
        ImageOff.enabled = false;
    }
}
