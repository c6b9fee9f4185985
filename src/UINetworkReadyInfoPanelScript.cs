/*
 * Shows a small ready-state notice through a UIShiftHider and remembers which ready stage it was
 * opened for. SetActive(type) stores the stage and shows the panel; the cancel button toggles that
 * same stage's ready state on the main network client, plays a click and hides the panel again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINetworkReadyInfoPanelScript : MonoBehaviour {
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private NTClient.STATUS_READY Type;
    [SerializeField] private TextMeshProUGUI textInfo;

    public void Init() {
        SetNull();
    }

    public void SetActive(NTClient.STATUS_READY type) {
        this.Type = type;
        SetActive(true);
    }

    public void SetInfoText(string text) {
        this.textInfo.text = text;
    }

    public void ButtonActionCancel() {
        // Each stage calls its own ready toggle; any other Type value only plays the sound and
        // hides the panel.
        if (Type == NTClient.STATUS_READY.READY_NETWORK) {
            MainManager.NetworkMainManager.NetworkMainClient.ChangeNetworkReadyState();
        } else if (Type == NTClient.STATUS_READY.READY_CREATE) {
            MainManager.NetworkMainManager.NetworkMainClient.ChangeCreateReadyState();
        }else if (Type == NTClient.STATUS_READY.READY_LOAD) {
            MainManager.NetworkMainManager.NetworkMainClient.ChangeLoadReadyState();
        }

        AudioKeys.Play("aui_ui_click00");

        SetNull();
    }

    //#################################################################################
    // Activation
    //#################################################################################

    public void SetNull() {
        SetActive(false);
    }

    public void SetActive(bool isActive) {
        this.uiShiftHider.SetActive(isActive);
    }
}
