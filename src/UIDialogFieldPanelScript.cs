/*
 * Shows the current dialog line above the answers. It shows "-" when any input is null, and
 * otherwise the text built by the controller. That text is replaced by "..." while the controller
 * reports WFSA.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogFieldPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    public void ReInit(AIEventInteraction aiEvent, AIDialogController aiDialogController, AIDialogField a)
    {
        // This early return leaves the panel colour as it was.
        if (aiEvent == null || a == null || aiDialogController == null)
        {
            textTitle.text = "-";
            return;
        }
        imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        textTitle.text = aiDialogController.CreateAIDialogText(aiEvent, a.AIDialogText, true);
        if (aiDialogController.IsWFSA())
        {
            textTitle.text = "...";
        }
    }
}
