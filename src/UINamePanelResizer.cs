/*
 * Sizes a name panel to its title. ReInit measures the text, caps its width at maxLength with an
 * ellipsis, then makes the panel xAdd wider than the text and gives the fade image at most
 * maxFadePanelX of width. SetMaxLength only changes the cap used by the next ReInit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINamePanelResizer : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformPanel;

    [SerializeField]
    private RectTransform rectTransformText;

    [SerializeField]
    private RectTransform rectTransformFadeImage;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private ContentSizeFitter contentSizeFitter;

    [SerializeField]
    private Image imageFade;

    [SerializeField]
    private float xAdd = 10;

    [SerializeField]
    private float maxFadePanelX = 50;

    [SerializeField]
    private float minFadePanelX = 20;

    [SerializeField]
    private float maxLength = 800;

    public void ReInit(string name, Color color)
    {
        textTitle.text = name;
        imageFade.color = color;

        // breche den text ab, falls er zu lang ist
        if (contentSizeFitter != null)
        {
            // Reset to preferred width on every call: an earlier long name leaves the fitter
            // unconstrained at a fixed width, which would keep a shorter name at maxLength.
            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            textTitle.overflowMode = TextOverflowModes.Overflow;
        }

        // Forces layout now so sizeDelta already holds the width of the new text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);

        if (contentSizeFitter != null)
        {
            if (rectTransformText.sizeDelta.x > maxLength)
            {
                contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                textTitle.overflowMode = TextOverflowModes.Ellipsis;
                rectTransformText.sizeDelta = new Vector2(maxLength, rectTransformText.sizeDelta.y);
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
            }
        }
        
        

        // setze die panlesize auf x_add + text.sizedelta.x , y ist schon fest

        float xLengthTotal = xAdd + rectTransformText.sizeDelta.x;

        // Example: text 1000 wide with maxLength 800 is cut to 800, so the panel becomes 810 with
        // xAdd 10.
        rectTransformPanel.sizeDelta = new Vector2(xLengthTotal, rectTransformPanel.sizeDelta.y);

        // against overlaping
        float offX = maxFadePanelX;

        if (xLengthTotal < offX)
        {
            // Example: text 15 wide gives a total of 25, so the fade image shrinks from 50 to 25
            // and does not reach past the panel.
            offX = xLengthTotal;
        }

        rectTransformFadeImage.sizeDelta = new Vector2(offX, rectTransformFadeImage.sizeDelta.y);
    }

    public void SetMaxLength(float length)
    {
        maxLength = length;
    }
}
