/*
 * Shows a tooltip that sizes itself around a left text and an optional right text. Each public
 * ReInit overload passes its arguments to ReInitPanel, filling in defaults. ReInitPanel applies
 * the panel mode (background alpha, border lines, outer border alpha, text insets, extra padding)
 * and then the size mode (natural width or fixed wrapped width). It then sets the texts, forces a
 * layout rebuild to measure them, sizes the panel and shows it through the main canvas group
 * alpha. SetAtPosition places the panel relative to a target and then moves it under mainParent;
 * ReInitNull hides it by alpha alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIToolTipPanelScript : MonoBehaviour {
    /// <summary>
    /// Default minimum panel width used by every ReInit overload.
    /// </summary>
    public const float MIN_SIZE_X = 175f;
    public const float MAX_SIZE_X = 300f;

    /// <summary>
    /// With LOWER_LEFT, the panel is moved up by its own height after sizing.
    /// </summary>
    public enum ALIGNMENT_MODE {
        DEFAULT = 0,
        LOWER_LEFT = 1
    }

    public enum PANEL_MODE {
        ALPHA_SINGLE = 0,
        ALPHA_FADEOUT = 1,
        LINES = 2,
        LINES_WITH_FADEOUT = 3
    }

    /// <summary>
    /// NULL lets the texts keep their natural width without wrapping. MAXSIZE fixes both texts to
    /// maxSize and wraps them.
    /// </summary>
    public enum SIZE_MODE {
        NULL = 0,
        MAXSIZE = 1
    }

    //serialized
    [SerializeField]
    private CanvasGroup canvasGroupMain;
    [SerializeField]
    private Image imageBackPanel;
    [SerializeField]
    private Image imageLine0, imageLine1, imageLine2, imageLine3;
    [SerializeField]
    private CanvasGroup canvasGroupOutBorder;
    [SerializeField]
    private TextMeshProUGUI textMsgLeft;
    [SerializeField]
    private TextMeshProUGUI textMsgRight;
    [SerializeField]
    private ContentSizeFitter contentSizeFitterLeft;
    [SerializeField]
    private ContentSizeFitter contentSizeFitterRight;
    [SerializeField]
    private RectTransform rectTransformMsgLeft;
    [SerializeField]
    private RectTransform rectTransformMsgRight;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Transform mainParent;

    /// <summary>
    /// Base horizontal padding added to the combined text widths; yOffSet does the same for height.
    /// </summary>
    [SerializeField]
    public float xOffSet = 18f;
    [SerializeField]
    private float yOffSet = 18f;
    //private
    private float xOffSetAdd;
    /// <summary>
    /// Extra padding chosen by the panel mode and added to the base offsets: -4 for the alpha modes
    /// and 0 for the line modes.
    /// </summary>
    private float yOffSetAdd;


    /// <summary>
    /// Only the left text's fitter is switched; the right fitter keeps whatever mode it had.
    /// </summary>
    private void SetUpFromSizeMode(UIToolTipPanelScript.SIZE_MODE sizeMode, float maxSize) {
        switch (sizeMode) {
            case UIToolTipPanelScript.SIZE_MODE.NULL:
                contentSizeFitterLeft.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                textMsgRight.enableWordWrapping = false;
                textMsgLeft.enableWordWrapping = false;
                break;
            case UIToolTipPanelScript.SIZE_MODE.MAXSIZE:
                contentSizeFitterLeft.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                // Width is set to maxSize while the current height is kept.
                rectTransformMsgRight.sizeDelta = new Vector2(maxSize, rectTransformMsgRight.sizeDelta.y);
                rectTransformMsgLeft.sizeDelta = new Vector2(maxSize, rectTransformMsgLeft.sizeDelta.y);
                textMsgRight.enableWordWrapping = true;
                textMsgLeft.enableWordWrapping = true;
                break;
        }
    }

    private void SetUpFromPanelMode(UIToolTipPanelScript.PANEL_MODE panelMode) {
        // Color is a struct, so changing colorTemp's alpha leaves the shared constant untouched.
        Color colorTemp = MainManager.Constants.COLOR_BACKGROUND_GENERAL;

        switch (panelMode) {
            case UIToolTipPanelScript.PANEL_MODE.ALPHA_SINGLE:
                // Background alpha of 219/255, about 0.86.
                colorTemp.a = 219f / 255f;
                imageBackPanel.color = colorTemp;
                SetLinesEnabled(false);
                canvasGroupOutBorder.alpha = 0f;
                // The alpha modes inset the texts by 7 units, while the line modes use 9.
                rectTransformMsgRight.anchoredPosition = new Vector2(-7f, -7f);
                rectTransformMsgLeft.anchoredPosition = new Vector2(7f, -7f);
                // This reduces the padding, e.g. 18 - 4 = 14 units on each axis.
                xOffSetAdd = -4f;
                yOffSetAdd = -4f;
                break;
            case UIToolTipPanelScript.PANEL_MODE.ALPHA_FADEOUT:
                colorTemp.a = 219f / 255f;
                imageBackPanel.color = colorTemp;
                SetLinesEnabled(false);
                canvasGroupOutBorder.alpha = 199f / 255f;
                rectTransformMsgRight.anchoredPosition = new Vector2(-7f, -7f);
                rectTransformMsgLeft.anchoredPosition = new Vector2(7f, -7f);
                xOffSetAdd = -4f;
                yOffSetAdd = -4f;
                break;
            case UIToolTipPanelScript.PANEL_MODE.LINES:
                // The line modes keep the constant's own alpha for the background.
                imageBackPanel.color = colorTemp;
                SetLinesEnabled(true);
                canvasGroupOutBorder.alpha = 0f;
                rectTransformMsgRight.anchoredPosition = new Vector2(-9f, -9f);
                rectTransformMsgLeft.anchoredPosition = new Vector2(9f, -9f);
                xOffSetAdd = 0f;
                yOffSetAdd = 0f;
                break;
            case UIToolTipPanelScript.PANEL_MODE.LINES_WITH_FADEOUT:
                imageBackPanel.color = colorTemp;
                SetLinesEnabled(true);
                canvasGroupOutBorder.alpha = 1f;
                rectTransformMsgRight.anchoredPosition = new Vector2(-9f, -9f);
                rectTransformMsgLeft.anchoredPosition = new Vector2(9f, -9f);
                xOffSetAdd = 0f;
                yOffSetAdd = 0f;
                break;
        }
    }

    private void SetLinesEnabled(bool isEnabled) {
        imageLine0.enabled = isEnabled;
        imageLine1.enabled = isEnabled;
        imageLine2.enabled = isEnabled;
        imageLine3.enabled = isEnabled;
    }

    public void ReInit(PANEL_MODE mode, string textLeft, float minSize = MIN_SIZE_X) {
        // Passes an empty right text, so only the left text contributes width.
        ReInitPanel(mode, SIZE_MODE.NULL, ALIGNMENT_MODE.DEFAULT, 0f, textLeft, string.Empty, minSize);
    }

    public void ReInit(PANEL_MODE mode, SIZE_MODE sizeMode, ALIGNMENT_MODE alignmentMode, float maxSize, string textLeft, float minSize = MIN_SIZE_X) {
        ReInitPanel(mode, sizeMode, alignmentMode, maxSize, textLeft, string.Empty, minSize);
    }

    public void ReInit(PANEL_MODE mode, string textLeft, string textRight, float minSize = MIN_SIZE_X) {
        ReInitPanel(mode, SIZE_MODE.NULL, ALIGNMENT_MODE.DEFAULT, 0f, textLeft, textRight, minSize);
    }

    public void ReInit(PANEL_MODE mode, SIZE_MODE sizeMode, ALIGNMENT_MODE alignmentMode, float maxSize, string textLeft, string textRight, float minSize = MIN_SIZE_X) {
        ReInitPanel(mode, sizeMode, alignmentMode, maxSize, textLeft, textRight, minSize);
    }

    private void ReInitPanel(PANEL_MODE panelMode, SIZE_MODE sizeMode, ALIGNMENT_MODE alignmentMode, float maxSize, string textLeft, string textRight, float minSize = MIN_SIZE_X) {
        SetUpFromPanelMode(panelMode);
        SetUpFromSizeMode(sizeMode, maxSize);

        textMsgLeft.text = textLeft;
        textMsgRight.text = textRight;

        // The rebuild is needed before reading sizeDelta; otherwise the sizes would still be from
        // the previous text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformMsgLeft);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformMsgRight);

        // Absolute values keep a negative sizeDelta from reducing the panel size.
        float yLeft = Mathf.Abs(rectTransformMsgLeft.sizeDelta.y);
        float yRight = Mathf.Abs(rectTransformMsgRight.sizeDelta.y);
        // Height is the taller text plus vertical padding, e.g. left 40, right 25 in an alpha mode
        // gives 40 + 18 - 4 = 54.
        float y = (yLeft > yRight ? yLeft : yRight) + (yOffSet + yOffSetAdd);
        float xLeft = Mathf.Abs(rectTransformMsgLeft.sizeDelta.x);
        float xRight = Mathf.Abs(rectTransformMsgRight.sizeDelta.x);
        // Width is both texts plus horizontal padding. E.g. 100 + 60 + 18 = 178 in a line mode
        // stays 178, while a lone 80-wide text gives 98 and is raised to minSize 175.
        float x = xLeft + xRight + (xOffSet + xOffSetAdd);

        if (x < minSize)
            x = minSize;

        rectTransform.sizeDelta = new Vector2(x, y);

        // Rebuilds the panel's own layout so its children follow the new size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);

        // Makes the panel visible; ReInitNull sets the alpha back to 0.
        canvasGroupMain.alpha = 1f;

        if (alignmentMode == ALIGNMENT_MODE.LOWER_LEFT) {
            // The shift starts from the current position, so each ReInit with LOWER_LEFT moves the
            // panel up by its height again unless SetAtPosition resets it in between.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + (rectTransform.sizeDelta.y));
        }
        
    }

    /// <summary>
    /// Hides the panel by alpha only; the GameObject stays active and keeps its layout.
    /// </summary>
    public void ReInitNull() {
        canvasGroupMain.alpha = 0f;
    }

    /// <summary>
    /// Parents the panel to the target so the offset applies in the target's space, then reparents
    /// it to mainParent. SetParent keeps world position by default, so the panel stays where it was
    /// placed.
    /// </summary>
    public void SetAtPosition(RectTransform rectTransformParent, Vector2 offset) {
        gameObject.SetActive(true);
        base.transform.SetParent(rectTransformParent.transform);
        rectTransform.anchoredPosition = offset;
        base.transform.SetParent(mainParent);
    }
}
