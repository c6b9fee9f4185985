/*
 * Shows or hides a panel by moving it between PosIn and an offscreen PosOut of -10000,-10000.
 * While hidden, it also zeroes the canvas-group alpha and input and turns off the canvas,
 * raycaster, scroll rects and masks. SetActive skips the work when the state is unchanged and the
 * panel already sits at either position; the first call always applies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class UIShiftHider : MonoBehaviour
{
    // Anchored position while shown and while hidden.
    [SerializeField]
    private Vector2 PosIn;
    private Vector2 PosOut;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Canvas Canvas;

    [SerializeField]
    private GraphicRaycaster GraphicRaycaster;

    [SerializeField]
    private CanvasGroup CanvasGroupDisable;

    [SerializeField]
    private List<ScrollRect> ScrollRects;

    [SerializeField]
    private List<Mask> Masks;

    public bool IS_ACTIVE { get; private set; }

    private bool firstInit;

    public UIShiftHider()
    {
        PosOut = new Vector2(-10000, -10000);

        this.firstInit = true;
    }

    public void SetActive(bool isActive)
    {
        // A panel left anywhere else, for example after SetPosIn changed PosIn, is placed again
        // even if the state is the same.
        if (!firstInit && this.IS_ACTIVE == isActive)
        {
            if (this.rectTransform.anchoredPosition == PosIn || this.rectTransform.anchoredPosition == PosOut)
            {
                return;
            }
        }

        firstInit = false;

        this.IS_ACTIVE = isActive;

        this.rectTransform.anchoredPosition = isActive ? PosIn : PosOut;

        if (CanvasGroupDisable != null)
        {
            this.CanvasGroupDisable.alpha = isActive ? 1 : 0;

            this.CanvasGroupDisable.blocksRaycasts = isActive;

            this.CanvasGroupDisable.interactable = isActive;
        }

        if (this.Canvas != null)
        {
            this.Canvas.enabled = isActive;
        }

        if (this.GraphicRaycaster != null)
        {
            this.GraphicRaycaster.enabled = isActive;
        }

        foreach (ScrollRect scrollRect in this.ScrollRects)
        {
            scrollRect.enabled = isActive;
        }

        foreach (Mask mask in this.Masks)
        {
            mask.enabled = isActive;
        }
    }

    public void SetPosIn(Vector2 posIn)
    {
        // Does not move the panel; a following SetActive or TryUpdateWhenIn applies the new
        // position.
        this.PosIn = posIn;
    }

    public void TryUpdateWhenIn()
    {
        // Only a shown panel is moved, so a hidden one stays at PosOut.
        if (this.IS_ACTIVE && rectTransform.anchoredPosition != this.PosIn)
        {
            this.rectTransform.anchoredPosition = this.PosIn;
        }
    }
}
