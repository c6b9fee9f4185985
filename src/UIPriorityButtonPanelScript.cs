/*
 * Shows a priority number tinted by a gradient and forwards up and down presses to callbacks given
 * in Init. ReInit stores the value and its maximum and recolors, using a fixed disabled color
 * while the linked select button is disabled.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPriorityButtonPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imagePriority;

    [SerializeField]
    private TextMeshProUGUI textPriority;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButton;

    private Action actionUp;

    private Action actionDown;

    private int priority;

    private int maxPriority = 10;

    public void Init(Action actionUp, Action actionDown)
    {
        this.actionUp = actionUp;
        this.actionDown = actionDown;
    }

    public void ReInit(int priority, int maxPriority)
    {
        this.priority = priority;

        this.maxPriority = maxPriority;

        textPriority.text = priority.ToString();

        UpdateSelected();
    }

    private void UpdateSelected()
    {
        if (!uiSelectButton.IsEnabled)
        {
            imagePriority.color = MainManager.Constants.COLOR_PRIORITY_CONTROLLER_DISABLED;
            textPriority.color = MainManager.Constants.COLOR_PRIORITY_CONTROLLER_DISABLED;
        }
        else
        {
            // create + interpolate color
            float priority_ratio = (float)priority / maxPriority;

            Color color = MainManager.Constants.GRADIENT_PRIORITY_CONTROLLER_CONSTRUCTIONS.Evaluate(priority_ratio);

            imagePriority.color = color;
            textPriority.color = color;
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        // Only the select button changes here; the priority colors follow its state at the next
        // ReInit.
        uiSelectButton.SetEnabled(isEnabled);
    }

    public void ButtonActionUp()
    {
        // Does nothing when Init has not supplied a callback.
        if (actionUp != null)
        {
            actionUp();
        }
    }

    public void ButtonActionDown()
    {
        if (actionDown != null)
        {
            actionDown();
        }
    }
}
