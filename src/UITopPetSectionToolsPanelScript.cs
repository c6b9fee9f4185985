/*
 * Holds the tools-column widgets of a pet row and forwards its three button clicks to Action
 * delegates assigned from outside. The AICP click also passes rectTransformAICP along. Each
 * handler calls Invoke directly, so its delegate must be assigned (by
 * UITopPetSectionMainPanelScript.ReInit) before the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopPetSectionToolsPanelScript : MonoBehaviour
{
    #region Serialized

    [SerializeField]
    public Image ImagePanel;

    #endregion

    #region Serialized Buttons

    [SerializeField]
    private RectTransform rectTransformAICP;

    [SerializeField]
    public UIButtonSwitch UIButtonAICP;

    [SerializeField]
    public UIButtonSwitch UIButtonSwitchUp;

    [SerializeField]
    public UIButtonSwitch UIButtonSwitchDown;

    #endregion

    #region Non Serialized

    public System.Action<RectTransform> ActionAICP;
    public System.Action ActionSwitchUp;
    public System.Action ActionSwitchDown;
    
    #endregion

    #region Serialized Debug

    [SerializeField]
    public TextMeshProUGUI TextDebugIndex;

    #endregion

    #region Button Actions

    public void ButtonActionAICP()
    {
        this.ActionAICP.Invoke( rectTransformAICP );
    }

    public void ButtonActionSwitchUp()
    {
        this.ActionSwitchUp.Invoke();
    }

    public void ButtonActionSwitchDown()
    {
        this.ActionSwitchDown.Invoke();
    }

    #endregion
}
