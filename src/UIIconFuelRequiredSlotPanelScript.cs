/*
 * Shows one status icon: ReInit sets its sprite and blink flag and hides it until UpdateThis
 * applies the shared pulsing alpha, or full opacity when steady.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconFuelRequiredSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image Image;

    [SerializeField]
    public CanvasGroup CanvasGroup;

    public bool IsBlinking;

    public void ReInit(Sprite sprite, bool isBlinking)
    {
        Image.sprite = sprite;
        this.IsBlinking = isBlinking;
        CanvasGroup.alpha = 0f;
    }

    public void UpdateThis(bool isVisible, float alphaValue)
    {
        if (!isVisible)
        {
            CanvasGroup.alpha = 0f;
            return;
        }
        CanvasGroup.alpha = IsBlinking ? alphaValue : 1f;
    }
}
