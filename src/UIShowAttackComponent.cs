/*
 * Fills an attack info panel from an AIControllerNpcAttack: faction banners for the attacking and
 * target players, prepare and objective labels, a caller-supplied extra text, and a progress
 * string whose format depends on the attack type. ReInit is the only entry point, and it rebuilds
 * the panel layout after the texts change so the panel sizes match the new content.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIShowAttackComponent : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformThis;

    [SerializeField]
    private TextMeshProUGUI textTargetValue;
    [SerializeField]
    private TextMeshProUGUI textPrepareTypeValue;
    [SerializeField]
    private TextMeshProUGUI textObjectiveTypeValue;
    [SerializeField]
    private TextMeshProUGUI textProgressValue;

    [SerializeField]
    private TextMeshProUGUI textAdditionalText;

    [SerializeField]
    private UIFactionBannerRNPanelScript uiFactionBannerThis;
    [SerializeField]
    private UIFactionBannerRNPanelScript uiFactionBannerTarget;

    public void ReInit(AIEvent aievent, AIControllerNpcAttack aiController, string additionalText)
    {
        AIFactionController aiFactionController = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiController.GetAIPlayerIDThis());
        if (aiFactionController != null && uiFactionBannerThis != null)
        {
            uiFactionBannerThis.ReInit(aiFactionController, NTSettings.MAIN_OWNER_ID);
        }

        AIFactionController aiFactionControllerTarget = AIFactionManager.GetAIFactionControllerByAIPlayerID(aiController.GetAIPlayerIDTarget());
        // When no target faction controller is found or no target banner is wired, the target
        // player's plain title is written to the text field instead, so the panel still names the
        // target.
        if (aiFactionControllerTarget != null && uiFactionBannerTarget != null)
        {
            uiFactionBannerTarget.ReInit(aiFactionControllerTarget, NTSettings.MAIN_OWNER_ID);
        }
        else
        {
            textTargetValue.text = aiController.AIPlayerTarget.Title;
        }

        textPrepareTypeValue.text = AIControllerNpcAttack.GetPrepareTypeByEnum(aiController.PrepareType);
        textObjectiveTypeValue.text = AIControllerNpcAttack.GetObjectiveTypeByEnum(aiController.AttackType);
        textAdditionalText.text = additionalText;

        // The progress format depends on the attack type. For example, DESTRUCTION with 12.7 of
        // 40.2 shows "12/40", because both values are cast to int and truncated rather than
        // rounded.
        if (aiController.AttackType == AIControllerNpcAttack.ATTACK_TYPE.DESTRUCTION)
        {
            textProgressValue.text = (int)aiController.AICAttackTargetsController.DestructionValueCurrent + "/" + (int)aiController.AICAttackTargetsController.DestructionValueMax;
        }
        else if (aiController.AttackType == AIControllerNpcAttack.ATTACK_TYPE.REVENGE)
        {
            // A factor of 0.456 becomes 45.6 and is truncated to "45%".
            textProgressValue.text = (int)(aiController.FactorImmobilized * 100) + "%";
        }
        else if (aiController.AttackType == AIControllerNpcAttack.ATTACK_TYPE.BOUNTY_HUNTERS)
        {
            textProgressValue.text = (int)(aiController.FactorKilled * 100) + "%";
        }
        else if (aiController.AttackType == AIControllerNpcAttack.ATTACK_TYPE.BUILDCOMPONENTS)
        {
            // With no build components the objective text is replaced by a dash and progress reads
            // "1/1"; otherwise progress reads "0/1".
            if (aiController.AICAttackTargetsController.BuildComponents.Count == 0)
            {
                textObjectiveTypeValue.text = "-";
                textProgressValue.text = "1/1";
            }
            else
            {
                foreach (var item in aiController.AICAttackTargetsController.BuildComponents)
                {
                    // Each iteration overwrites the objective text, so with several components the
                    // last one's title is the one that stays.
                    textObjectiveTypeValue.text = item.ItemBuildComponent.PSIItem.Title;
                }

                textProgressValue.text = "0/1";
            }
        }
        else
        {
            // Other attack types clear the progress text so a value from an earlier call does not
            // linger.
            textProgressValue.text = string.Empty;
        }

        // Forces an immediate layout pass so the panel resizes to the new texts in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);

    }
}
