/*
 * Drives a progress icon: it starts hidden, ReInitTrue shows it with a fill amount and ReInitFalse
 * hides it. An optional overlay is shown exactly while the icon is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconWorkProgressPanelScript : MonoBehaviour
{
    [SerializeField]
    public CanvasGroup CanvasGroup;
    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public Image ImageProgress;
    [SerializeField]
    public Image ImageIcon;
    [SerializeField]
    public Image ImageIconFill;
    [SerializeField]
    public CanvasGroup CanvasGroupDisable;

    public bool IsVisible;

    public void Awake()
    {
        CanvasGroup.alpha = 0;
    }

    public void ReInitTrue(float fillAmount)
    {
        IsVisible = true;
        CanvasGroup.alpha = 1;
        // The overlay is optional and is skipped when not assigned.
        if (CanvasGroupDisable != null)
            CanvasGroupDisable.alpha = 0;
        SetFillAmount(fillAmount);
    }

    public void ReInitFalse()
    {
        IsVisible = false;
        CanvasGroup.alpha = 0;
        if (CanvasGroupDisable != null)
            CanvasGroupDisable.alpha = 1;
    }

    public void SetFillAmount(float fillAmount)
    {
        ImageProgress.fillAmount = fillAmount;
    }

    public void SetIcon(Sprite sprite)
    {
        // One sprite serves as both the fill image and the icon image.
        SetIcon(sprite, sprite);
    }

    public void SetIcon(Sprite sprite0, Sprite sprite1)
    {
        // If either sprite is missing, both images fall back to the job manager's null icon so the
        // two never mismatch.
        if(sprite0 == null || sprite1 == null)
        {
            ImageIconFill.sprite = MainManager.NpcJobManager.NpcJobIconTypeInfoNull.SpriteValid;
            ImageIcon.sprite = MainManager.NpcJobManager.NpcJobIconTypeInfoNull.SpriteValid;
        }
        else
        {
            ImageIconFill.sprite = sprite0;
            ImageIcon.sprite = sprite1;
        }
    }
}
