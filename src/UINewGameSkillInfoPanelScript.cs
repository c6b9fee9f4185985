/*
 * Popup panel that shows one NPC skill: icon, level, progress bar, an optional talent row and the
 * list of attributes the skill influences. ReInit fills it in, places it at posOffSet shifted by
 * posY, and sets its height from the list. Init and ButtonActionClose both go through SetNull,
 * which hides the panel and clears NpcSkill. List entries are pooled: new ones are created only
 * when a skill has more influences than before, and every entry is hidden before refilling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public partial class UINewGameSkillInfoPanelScript: MonoBehaviour
{
    /// <summary>
    /// Base position; ReInit adds posY to its y and uses its x unchanged.
    /// </summary>
    [SerializeField]
    private Vector2 posOffSet;

    [SerializeField]
    private RectTransform rectTransform = null;
    [SerializeField]
    private Image imageSkill = null;
    [SerializeField]
    private TextMeshProUGUI textTitle = null;
    [SerializeField]
    private TextMeshProUGUI textPoints = null;
    [SerializeField]
    private Image imageBar = null;
    [SerializeField]
    private TextMeshProUGUI textProgress = null;
    [SerializeField]
    private TextMeshProUGUI textDescription = null;
    [SerializeField]
    private RectTransform rectTransformContent = null;
    [SerializeField]
    private GameObject prefabListComponent = null;
    [SerializeField]
    private RectTransform parentListComponent = null;
    [SerializeField]
    private UIShowListEntry uiShowListEntryTalent = null;
    [SerializeField]
    private Image imageStar1 = null;
    [SerializeField]
    private Image imageStar2 = null;

    public NpcAttributeController.NpcSkill NpcSkill;

    private List<UIShowListEntry> uiComponents = new List<UIShowListEntry>();

    /// <summary>
    /// Height added to the list height in ReInit; for example, a list of 140 plus 60 gives 200.
    /// </summary>
    [SerializeField]
    float ySizePlus = 60;

    public void Init()
    {
        SetNull();
    }

    public void ReInit(NpcAttributeController.NpcSkill npcSkill, float posY)
    {
        NpcSkill = npcSkill;

        imageSkill.sprite = npcSkill.NpcSkillInfo.SpriteValid;

        textTitle.text = npcSkill.Title;
        textPoints.text = npcSkill.Level + "";
        // The bar fill comes from the level through GetSkillLevel01. The progress text shows the
        // mapped current value over the mapped next step.
        imageBar.fillAmount = NpcAttributeManager.GetSkillLevel01(npcSkill.Level);

        imageBar.color = MainManager.Constants.COLOR_SKILL_BAR_ENABLED;
        textProgress.text = NpcAttributeManager.GetSkillValueMapped(npcSkill.Value) + "" + "/" + NpcAttributeManager.GetSkillValueNextStepMapped(npcSkill.Value);

        gameObject.SetActive(true);

        UpdateSelected();

        rectTransform.anchoredPosition = new Vector2(posOffSet.x, posOffSet.y + posY);
        
        // List comps
        if (prefabListComponent != null)
        {
            if (textDescription != null)
            {
                textDescription.text = "<b>" + LanguageManager.GetEntry("ui_ingame_skillinfo_influences_title") + "</b>";
            }
            List<NpcAttributeInfo> npcAttributeInfos = npcSkill.NpcSkillInfo.NpcAttributeInfos;
            // Every pooled entry is hidden first, so entries left over from a skill with more
            // influences do not stay visible.
            foreach (UIShowListEntry uiComp in uiComponents)
            {
                uiComp.gameObject.SetActive(false);
            }

            // Returning here skips the talent row and the height update below, so both keep the
            // values from the previous call.
            if (npcAttributeInfos.Count == 0)
            {
                return;
            }

            // Talent 0 hides the row. Talent 1 or 2 shows one of the two star images and moves the
            // text x to 19 or 24. The percentage is the modifier times 100, truncated; for
            // example, 0.25 gives "+25%". Any other talent value leaves the row as it was.
            if (npcSkill.TalentLevel == 0)
            {
                uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(false);
            }
            else if (npcSkill.TalentLevel == 1)
            {
                uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(true);
                imageStar1.enabled = true;
                imageStar2.enabled = false;
                uiShowListEntryTalent.textMsg.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_skillinfo_talent_msg", "+" + ((int)(100*NpcAttributeManager.GetTalentModifier(npcSkill.TalentLevel))).ToString() + "%");
                uiShowListEntryTalent.rectTransformText.anchoredPosition = new Vector2(19, uiShowListEntryTalent.rectTransformText.anchoredPosition.y);
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiShowListEntryTalent.rectTransformText);
                // The text is rebuilt first so its size is measured, then the row is set to that
                // size and rebuilt.
                uiShowListEntryTalent.rectTransformThis.sizeDelta = uiShowListEntryTalent.rectTransformText.sizeDelta;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiShowListEntryTalent.rectTransformThis);

            }
            else if (npcSkill.TalentLevel == 2)
            {
                uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(true);
                imageStar1.enabled = false;
                imageStar2.enabled = true;
                uiShowListEntryTalent.textMsg.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_skillinfo_talent_msg", "+" + ((int)(100 * NpcAttributeManager.GetTalentModifier(npcSkill.TalentLevel))).ToString() + "%");
                uiShowListEntryTalent.rectTransformText.anchoredPosition = new Vector2(24, uiShowListEntryTalent.rectTransformText.anchoredPosition.y);
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiShowListEntryTalent.rectTransformText);
                uiShowListEntryTalent.rectTransformThis.sizeDelta = uiShowListEntryTalent.rectTransformText.sizeDelta;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiShowListEntryTalent.rectTransformThis);

            }


            for (int i = 0; i < npcAttributeInfos.Count; i++)
            {
                // Reuses the pooled entry at i if there is one; otherwise a new entry is created
                // from the prefab through CreateAndLinkPanelPrefab with uiComponents.
                UIShowListEntry uiComp = i < uiComponents.Count ? uiComponents[i] :
                    UITools.CreateAndLinkPanelPrefab<UIShowListEntry>(prefabListComponent, parentListComponent, uiComponents);
                uiComp.gameObject.SetActive(true);
                uiComp.textMsg.text = NpcAttributeManager.GetMsgOfNpcAttributeInfoBlank(npcAttributeInfos[i]);

                LayoutRebuilder.ForceRebuildLayoutImmediate(uiComp.rectTransformText);
                uiComp.rectTransformThis.sizeDelta = uiComp.rectTransformText.sizeDelta;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiComp.rectTransformThis);
            }
            // The parent and content are rebuilt after every entry is sized, so the parent's
            // sizeDelta used for the panel height is current.
            LayoutRebuilder.ForceRebuildLayoutImmediate(parentListComponent);
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
        }

        this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, ySizePlus + parentListComponent.sizeDelta.y);
    }

    private void UpdateSelected()
    {
        imageBar.color = MainManager.Constants.COLOR_SKILL_BAR_ENABLED;
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Hides the panel and drops the skill reference; ReInit sets both again.
    /// </summary>
    public void SetNull()
    {
        gameObject.SetActive(false);
        NpcSkill = null;
    }

}
