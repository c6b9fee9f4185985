/*
 * Panel-and-label button that overrides UIButton's UpdateSelected to color its panel for the
 * disabled, hovered and idle states and its optional TextMeshPro label for enabled versus
 * disabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIButtonNormal : UIButton
{
    [SerializeField]
    Image imagePanel;
    [SerializeField]
    Color colorFactor = new Color();
    [SerializeField]
    public TextMeshProUGUI TextButton;

    public UIButtonNormal()
    {
    }

    public override void UpdateSelected()
    {
        // A disabled button gets the disabled colors whatever the hover state; the label color is
        // set back on every enabled pass.
        if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            if (TextButton != null)
            {
                TextButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            }
            return;
        }

        if (TextButton != null)
        {
            TextButton.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }

        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }
}
