/*
 * Shows an aiming gauge and a reload gauge over a world point. SetAiming switches the aiming group
 * and IsOn together and always writes the fill. SetReloading hides its group at a value of 1 or
 * more, and otherwise shows it filled to the value, so 0.4 fills 40%.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconBuildComponentAimingPanelScript : MonoBehaviour
{
    // World point the icon follows on screen.
    public Vector3 LinkedPosition;

    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public CanvasGroup canvasGroupAiming;

    [SerializeField]
    private Image imageAiming;

    [SerializeField]
    private CanvasGroup canvasGroupReloading;

    [SerializeField]
    private Image imageReloading;

    public bool IsOn;

    public void SetAiming(bool isAiming, float value)
    {
        this.IsOn = isAiming;
        this.canvasGroupAiming.alpha = isAiming ? 1f : 0f;
        this.imageAiming.fillAmount = value;
    }

    public void SetReloading(float value)
    {
        if (value >= 1f)
        {
            this.canvasGroupReloading.alpha = 0f;
        }
        else
        {
            this.canvasGroupReloading.alpha = 1f;
            this.imageReloading.fillAmount = value;
        }
    }
}
