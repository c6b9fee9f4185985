/*
 * Shows a colored text panel at a screen position adjusted by
 * UIIconsOverviewPanel.GetRightOnScreenPosition. Update shows the panel when the flag is set and
 * then clears the flag. SetActive must therefore be called every frame, and any frame without a
 * call hides the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransorm;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private TextMeshProUGUI textInfo;

    private bool isActive;

    public UIInfoPanelScript()
    {
    }

    public void ReInit(Vector2 position, string text, Color color)
    {
        position = UIIconsOverviewPanel.GetRightOnScreenPosition(position);
        this.rectTransorm.anchoredPosition = position;
        this.textInfo.text = text;
        this.textInfo.color = color;
        // Rebuilds the text layout at once so that its size matches the new text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.textInfo.rectTransform);
    }

    public void SetActive()
    {
        this.isActive = true;
    }

    private void Update()
    {
        if (!this.isActive)
        {
            this.canvasGroup.alpha = 0f;
        }
        else
        {
            this.canvasGroup.alpha = 1f;
        }
        this.isActive = false;
    }
}
