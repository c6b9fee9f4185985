/*
 * Drives the dialog view: one field panel for the current line and a pool of answer panels.
 * ReInitMain stores the event and controller, then either hides everything when the controller is
 * null or rebuilds through ReInitField. ReInitField triggers tutorial hints and fills the field.
 * It hides every pooled answer, then binds and shows one answer panel per answer from the
 * controller, growing the pool from the prefab when needed. ResetAllEnabled then applies the
 * enable state. Answer clicks come back through ButtonActionDialogAnswer, which runs the answer on
 * the controller and rebuilds the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIDialogFieldPanelScript uiDialogFieldPanelScript;

    [SerializeField]
    private GameObject prefabDialogAnswer;

    [SerializeField]
    private RectTransform parentDialogAnswers;

    /// <summary>
    /// The event currently shown; ResetAllEnabled ignores calls for any other event.
    /// </summary>
    private AIEventInteraction AIEvent;

    [SerializeField]
    private UITutorialHintPanelScript uiTutorialCharismBarter;

    [SerializeField]
    private UITutorialHintPanelScript uiTutorialCharismBarterRandom;

    [SerializeField]
    public UITradeNpcInfoPanelScript UITradeNpcInfoPanelScript;

    [SerializeField]
    private List<UIDialogAnswerPanelScript> uiAnswerPanels = new List<UIDialogAnswerPanelScript>();

    /// <summary>
    /// Replaced by the controller passed to ReInitMain.
    /// </summary>
    private AIDialogController AIDialogController = new AIDialogController();

    public void ReInitMain(AIEventInteraction aiEvent, AIDialogController aiDialogController)
    {
        AIEvent = aiEvent;
        // The answer template is kept hidden; each bound answer panel is shown explicitly in
        // ReInitField.
        prefabDialogAnswer.gameObject.SetActive(value: false);
        AIDialogController = aiDialogController;
        if (aiDialogController.IsNull())
        {
            ReInitNull();
        }
        else
        {
            ReInitField();
            // A freshly shown dialog starts with the NPC trade info panel hidden.
            SetSkillInfoNull();
        }
    }

    public void SetSkillInfoNull()
    {
        UITradeNpcInfoPanelScript.SetNull();
    }

    private void ReInitNull()
    {
        uiDialogFieldPanelScript.ReInit(null, null, null);
        foreach (UIDialogAnswerPanelScript uiAnswerPanel in uiAnswerPanels)
        {
            uiAnswerPanel.gameObject.SetActive(value: false);
        }
    }

    private void ReInitField()
    {
        // Without a current field both hints get false and are not triggered.
        uiTutorialCharismBarter.TryTriggerPanel(AIDialogController.CurrentAIDialogField != null && AIDialogController.CurrentAIDialogField.IsTriggerTutorialCharismBarter);
        uiTutorialCharismBarterRandom.TryTriggerPanel(AIDialogController.CurrentAIDialogField != null && AIDialogController.CurrentAIDialogField.IsTriggerTutorialCharismBarterRandom);
        uiDialogFieldPanelScript.ReInit(AIEvent, AIDialogController, AIDialogController.CurrentAIDialogField);
        // Hides all pooled answers first, so panels left over from a longer previous list stay
        // hidden.
        foreach (UIDialogAnswerPanelScript uiAnswerPanel in uiAnswerPanels)
        {
            uiAnswerPanel.gameObject.SetActive(value: false);
        }
        List<AIDialogAnswer> dialogAnswers = AIDialogController.GetAIDialogAnswers();
        for (int i = 0; i < dialogAnswers.Count; i++)
        {
            UIDialogAnswerPanelScript answerPanel = ((i < uiAnswerPanels.Count) ? uiAnswerPanels[i] : UITools.CreateAndLinkPanelPrefab(prefabDialogAnswer, parentDialogAnswers, uiAnswerPanels));
            answerPanel.ReInit(AIEvent, AIDialogController, this, dialogAnswers[i]);
            answerPanel.gameObject.SetActive(value: true);
            // CurrentAIDialogField is read here without the null check used above, so a non-empty
            // answer list needs a current field.
            if (AIDialogController.CurrentAIDialogField.ActionType == AIDialogManager.FIELD_ACTION_TYPE.BARTER_SKILL)
            {
                Npc interactorNpc = AIDialogController.GetInteractorNpc();
                Npc targetNpc = AIDialogController.GetTargetNpc();
                // Answer 0 always stays visible. For the others, the first action value is read as
                // a skill type, and melee or ranged weapon skills are hidden when the interacting
                // NPC is a pacifist.
                if (interactorNpc != null && targetNpc != null && interactorNpc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.PACIFIST) && i > 0)
                {
                    NpcAttributeManager.SKILL_TYPE skillType = (NpcAttributeManager.SKILL_TYPE)dialogAnswers[i].AIDialogText.ActionValues[0];
                    if (skillType == NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE || skillType == NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE)
                    {
                        answerPanel.gameObject.SetActive(value: false);
                    }
                }
            }
            // Each answer is laid out on its own first, so its height fits its text before the
            // container is rebuilt.
            LayoutRebuilder.ForceRebuildLayoutImmediate(answerPanel.rectTransformThis);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentDialogAnswers);
        // Passes this panel's own event, so the event guard in ResetAllEnabled passes whenever
        // AIEvent is not null.
        ResetAllEnabled(AIEvent);
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.TryReInitFactionRelation(AIDialogController);
    }

    /// <summary>
    /// Runs only when aiEvent is the event shown; the check is by reference. It recomputes all four
    /// flags on the visible answers, then refreshes the field text, which turns to "..." during
    /// WFSA.
    /// </summary>
    public void ResetAllEnabled(AIEvent aiEvent)
    {
        if (aiEvent == null || AIEvent != aiEvent)
        {
            return;
        }
        foreach (UIDialogAnswerPanelScript uiAnswerPanel in uiAnswerPanels)
        {
            if (uiAnswerPanel.gameObject.activeSelf)
            {
                uiAnswerPanel.SetEnabledAll(AIDialogController.IsAIAnswerValid(AIEvent, uiAnswerPanel.AIDialogAnswer), !AIEvent.IsWFSV(), !AIDialogController.IsWFSA(), !AIDialogController.IsDW());
            }
        }
        uiDialogFieldPanelScript.ReInit(AIEvent, AIDialogController, AIDialogController.CurrentAIDialogField);
    }

    /// <summary>
    /// Same update, keyed on the controller shown instead of the event.
    /// </summary>
    public void ResetAllEnabled(AIDialogController aiDialogController)
    {
        if (aiDialogController == null || AIDialogController != aiDialogController)
        {
            return;
        }
        foreach (UIDialogAnswerPanelScript uiAnswerPanel in uiAnswerPanels)
        {
            if (uiAnswerPanel.gameObject.activeSelf)
            {
                uiAnswerPanel.SetEnabledAll(AIDialogController.IsAIAnswerValid(AIEvent, uiAnswerPanel.AIDialogAnswer), !AIEvent.IsWFSV(), !AIDialogController.IsWFSA(), !AIDialogController.IsDW());
            }
        }
        uiDialogFieldPanelScript.ReInit(AIEvent, AIDialogController, AIDialogController.CurrentAIDialogField);
    }

    /// <summary>
    /// Updates only the event flag, using item-zone validity; the three waiting flags keep their
    /// last values.
    /// </summary>
    public void ResetEventEnabledItemZone()
    {
        foreach (UIDialogAnswerPanelScript uiAnswerPanel in uiAnswerPanels)
        {
            if (uiAnswerPanel.gameObject.activeSelf)
            {
                uiAnswerPanel.SetEnabledEvent(AIDialogController.IsAIAnswerValidItemZone(AIEvent, uiAnswerPanel.AIDialogAnswer));
            }
        }
    }

    /// <summary>
    /// The answer is run first, so the rebuild shows the field and answers that result from it; the
    /// controller receives this panel.
    /// </summary>
    public void ButtonActionDialogAnswer(AIDialogAnswer a)
    {
        AIDialogController.ExecuteDialogAnswer(a, this);
        ReInitField();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Closes the enclosing event info panel rather than this panel alone.
    /// </summary>
    public void ClosePanel()
    {
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.SetNull();
    }
}
