/*
 * Shows the target player's faction banner and a localized title for an AI controller. UpdateTitle
 * lets callers replace that title afterwards.
 */
using TMPro;

using UnityEngine;

public class UIShowTargetComponent : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformThis;

    [SerializeField]
    private UIFactionBannerRNPanelScript uiFactionBannerTarget;
    [SerializeField]
    private TextMeshProUGUI textTitle;

    public void ReInit(AIEvent aievent, AIControllerBase aiController)
    {
        AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiController.GetAIPlayerIDTarget());
        if (aiFactionController != null && uiFactionBannerTarget != null)
        {
            uiFactionBannerTarget.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }
        else
        {
            // When no controller is found for the target, the faction for player ID -1 is shown
            // instead.
            aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(-1);
            uiFactionBannerTarget.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }

        // Resets the title on every ReInit, so any UpdateTitle text must be applied after this
        // call.
        textTitle.text = LanguageManager.GetEntry("ui_ingame_event_info_attackinfo_target_title");

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
    }

    public void UpdateTitle(string text)
    {
        textTitle.text = text;
    }
}
