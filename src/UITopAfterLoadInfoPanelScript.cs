/*
 * Shows a post-load message box built from a LoadAfterManager entry, with an exit button and one
 * action button. ReInit activates the panel and stores the entry. Either button hides it through
 * SetNull; the action button first invokes the entry's Action0 if there is one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UITopAfterLoadInfoPanelScript
/// </summary>
public class UITopAfterLoadInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textMsg;
    [SerializeField]
    private UISlider sliderStuff;
    [SerializeField]
    private TextMeshProUGUI textStuff;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonExit;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonAction0;

    private LoadAfterManager.LoadAfterEntry LAE;

    public void Init()
    {
    }

    public void ReInit(LoadAfterManager.LoadAfterEntry LAE)
    {
        this.gameObject.SetActive(true);
        textMsg.text = LAE.Msg;
        uiButtonExit.SetText(LAE.ButtonMsgExit);
        uiButtonAction0.SetText(LAE.ButtonMsgAction0);
        // The entry is kept so ButtonAction0 can run its action later.
        this.LAE = LAE;
    }

    public void SetNull()
    {
        this.gameObject.SetActive(false);
        this.LAE = null;
    }

    public void ButtonActionExit()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonAction0()
    {
        // SetNull clears LAE and Action0 may be null, so both are checked. The panel closes
        // whether or not anything runs.
        if ((LAE != null) && LAE.Action0 != null)
        {
            LAE.Action0.Invoke();
        }
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
}
