/*
 * Shows the acting player's faction banner for an AI controller, falling back to the faction
 * controller for player ID -1 when none is found, then forces a layout rebuild.
 */
using TMPro;
using UnityEngine;

public class UIShowFactionComponent : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformThis;

    [SerializeField]
    private UIFactionBannerRNPanelScript uiFactionBannerThis;

    public void ReInit(AIEvent aievent, AIControllerBase aiController)
    {
        AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiController.GetAIPlayerIDThis());
        if (aiFactionController != null && uiFactionBannerThis != null)
        {
            uiFactionBannerThis.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }
        else
        {
            // Player ID -1 serves as the default lookup when the controller's own player ID has no
            // faction controller.
            aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(-1);
            uiFactionBannerThis.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
    }
}
