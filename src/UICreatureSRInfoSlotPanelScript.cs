/*
 * Holds the parts of one detail row, which UICreatureSRInfoPanelScript fills. SetColor sets the
 * row background to COLOR_PANEL_DEFAULT_15 when true and to COLOR_BACKGROUND_GENERAL otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICreatureSRInfoSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image imagePanel;

    [SerializeField]
    public RectTransform rectTransformPanel;

    [SerializeField]
    public RectTransform rectTransformText;

    [SerializeField]
    public TextMeshProUGUI textTitle;

    [SerializeField]
    public TextMeshProUGUI textValue;

    [SerializeField]
    public Image imageLove;

    public void SetColor(bool is2)
    {
        imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
    }
}
