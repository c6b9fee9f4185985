/*
 * Shows a detail panel for one NPC skill. The public ReInit takes a Vector3 whose x and y are the
 * anchored position and whose z is the panel height. It places and sizes the panel, stores the npc
 * and skill, and hands off to the private ReInit, which fills the header, the progress bar, the
 * attribute slot list and the influence list. Both lists reuse pooled child panels: each refresh
 * hides every pooled panel, then shows and fills as many as it needs, creating more from prefabs
 * only when the pool is too short. SetNull clears npcSkill, which skill rows compare against to
 * decide their highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UINpcSkillInfoPanelScript : MonoBehaviour 
{
	[SerializeField] private UIShiftHider uiShiftHider;
	[SerializeField] private RectTransform rectTransform;

	[SerializeField] private Image imageSkill;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textPoints;
	[SerializeField] private TextMeshProUGUI textPointsLeft;

    [SerializeField] private Image imageBar;
    [SerializeField] private TextMeshProUGUI textProgress;

	/// <summary>
	/// Nested attribute detail panel. It is cleared when a different skill is shown and refreshed
	/// only while it is active.
	/// </summary>
	[SerializeField] public UINpcSkillInfoAttrPanelScript UINpcSkillInfoAttrPanelScript;

	[SerializeField] private GameObject prefabUINpcSkillInfoAttrSlotPanel;
	[SerializeField] private Transform transformUINpcSkillInfoAttrSlotPanels;
	
	private Npc npc;
	/// <summary>
	/// Read by UINpcSkillValuePanelScript rows, which compare it by reference to their own skill
	/// for the highlight and for live refreshes. It is null after SetNull.
	/// </summary>
	public NpcAttributeController.NpcSkill npcSkill;

	private bool isActive;

	/// <summary>
	/// Pool of attribute slot panels. Entry i always displays attribute i of the current skill's
	/// NpcSkillInfoAttributes.
	/// </summary>
	private List<UINpcSkillInfoAttrSlotPanelScript> uiNpcSkillInfoAttrSlotPanelScripts = new List<UINpcSkillInfoAttrSlotPanelScript>();

	[SerializeField] private TextMeshProUGUI textDescription;
	[SerializeField] private RectTransform rectTransformContent;
	[SerializeField] private GameObject prefabListComponent;
	[SerializeField] private RectTransform parentListComponent;	

	[SerializeField] private UIShowListEntry uiShowListEntryTalent;

	[SerializeField] private Image imageStar1;
	[SerializeField] private Image imageStar2;
	[SerializeField] private float ySizePlus = 60;

	/// <summary>
	/// Makes this object active but starts with the attribute detail panel hidden.
	/// </summary>
	public void Init()
	{
        gameObject.SetActive(true);
		this.UINpcSkillInfoAttrPanelScript.gameObject.SetActive(false);
	}

	/// <summary>
	/// Pool of influence list entries, grown on demand and never shrunk.
	/// </summary>
	private List<UIShowListEntry> uiComponents = new List<UIShowListEntry>();
	public void ReInit(Vector3 positionAndHeight, Npc npc, NpcAttributeController.NpcSkill npcSkill)
	{
		if (!this.isActive)
		{
			this.isActive = true;			
		}

		uiShiftHider.SetPosIn(positionAndHeight);
        uiShiftHider.SetActive(true);

		// x and y become the anchored position and z becomes the height, with the width kept; for
		// example (10, -40, 400) gives a panel 400 high at (10, -40).
		rectTransform.anchoredPosition = positionAndHeight;
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);

		// The comparison is by reference. Switching to another skill closes the attribute detail
		// panel that belonged to the old one, while re-showing the same skill leaves it open.
		if (this.npcSkill != npcSkill)
		{
			this.UINpcSkillInfoAttrPanelScript.SetNull();
		}

		this.npc = npc;
		this.npcSkill = npcSkill;

		imageBar.color = npc.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_SKILL_BAR_ENABLED : MainManager.Constants.COLOR_SKILL_BAR_ENABLED_OTHERPLAYER;		
		this.ReInit();
    }

	/// <summary>
	/// Rebuilds every displayed value from the stored npc and npcSkill. It returns at once if no
	/// npc has been set.
	/// </summary>
	private void ReInit()
	{
        if (this.npc == null)
        {
            return;
        }

		imageSkill.sprite = this.npcSkill.NpcSkillInfo.SpriteValid;        
		textTitle.text = this.npcSkill.Title;
		textPoints.text = this.npcSkill.Level + string.Empty;
		this.textPointsLeft.text = this.npcSkill.GetRemainingSkillPoints() + string.Empty;
		// Level is mapped to a 0..1 fill amount by NpcAttributeManager.
		this.imageBar.fillAmount = NpcAttributeManager.GetSkillLevel01(this.npcSkill.Level);
	    imageBar.color = npc.NTIdentity.IsMainOwner() ? MainManager.Constants.COLOR_SKILL_BAR_ENABLED : MainManager.Constants.COLOR_SKILL_BAR_ENABLED_OTHERPLAYER;

		// Shows the current mapped value over the mapped value of the next step, as
		// "current/next".
		this.textProgress.text = NpcAttributeManager.GetSkillValueMapped(this.npcSkill.Value) + "/" + NpcAttributeManager.GetSkillValueNextStepMapped(this.npcSkill.Value);

		this.ReInitSkillAttrSlots();

		// Refreshes the detail panel only while it is open, so a closed panel is not reopened.
		if (this.UINpcSkillInfoAttrPanelScript.IsActive())
		{
			this.UINpcSkillInfoAttrPanelScript.ReInit();
		}

		// The influence section is built only when a list-entry prefab is assigned.
		if (prefabListComponent != null)
        {
            if (textDescription != null)
            {
                textDescription.text = "<b>" + LanguageManager.GetEntry("ui_ingame_skillinfo_influences_title") + "</b>";
            }

            List<NpcAttributeInfo> list = this.npcSkill.NpcSkillInfo.NpcAttributeInfos;
            // Every pooled entry is hidden first, so entries left over from a skill with a longer
            // list do not stay visible.
            foreach (UIShowListEntry uiComp in uiComponents)
            {
                uiComp.gameObject.SetActive(false);
            }

            // With no influences the method ends here. The talent line and the final layout
            // rebuilds are skipped, so the talent entry keeps whatever visibility it had before.
            if(list.Count == 0)
            {
                return;
            }

            // TalentLevel 0 hides the talent line, 1 shows the first star and 2 shows the second
            // star. Any other value leaves the talent line as it was.
            if (npcSkill.TalentLevel == 0)
            {
                this.uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(false);
            }
            else if(npcSkill.TalentLevel == 1)
            {
                this.uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(true);
                this.imageStar1.enabled = true;
                this.imageStar2.enabled = false;

                // The modifier is scaled by 100 and truncated to int; a modifier of 0.25 gives
                // "+25%".
                this.uiShowListEntryTalent.textMsg.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_skillinfo_talent_msg", new string[] { "+" + ((int)(100 * NpcAttributeManager.GetTalentModifier(npcSkill.TalentLevel))) + "%" });

                // The text is shifted 19 units for the one-star icon (24 for two). The text is
                // rebuilt first so its size is current, that size is copied to the entry, and then
                // the entry is rebuilt.
                this.uiShowListEntryTalent.rectTransformText.anchoredPosition = new Vector2(19, this.uiShowListEntryTalent.rectTransformText.anchoredPosition.y);
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.uiShowListEntryTalent.rectTransformText);
                this.uiShowListEntryTalent.rectTransformThis.sizeDelta = this.uiShowListEntryTalent.rectTransformText.sizeDelta;
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.uiShowListEntryTalent.rectTransformThis);
            }
            else if(npcSkill.TalentLevel == 2)
            {
                this.uiShowListEntryTalent.rectTransformThis.gameObject.SetActive(true);
                this.imageStar1.enabled = false;
                this.imageStar2.enabled = true;

                this.uiShowListEntryTalent.textMsg.text = LanguageManager.GetEntryAndReplaceValues("ui_ingame_skillinfo_talent_msg", new string[] { "+" + ((int)(100 * NpcAttributeManager.GetTalentModifier(npcSkill.TalentLevel))) + "%" });

                this.uiShowListEntryTalent.rectTransformText.anchoredPosition = new Vector2(24, this.uiShowListEntryTalent.rectTransformText.anchoredPosition.y);
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.uiShowListEntryTalent.rectTransformText);
                this.uiShowListEntryTalent.rectTransformThis.sizeDelta = this.uiShowListEntryTalent.rectTransformText.sizeDelta;
                LayoutRebuilder.ForceRebuildLayoutImmediate(this.uiShowListEntryTalent.rectTransformThis);
            }

            for (int t = 0; t < list.Count; t++)
            {
                // Reuses the pooled entry at index t or creates one. The helper is given the pool
                // list, and later refreshes depend on the new entry being in that list.
                UIShowListEntry uiComp = t < uiComponents.Count ? uiComponents[t] : UITools.CreateAndLinkPanelPrefab<UIShowListEntry>(prefabListComponent, parentListComponent, uiComponents);

                uiComp.gameObject.SetActive(true);

				uiComp.textMsg.text = NpcAttributeManager.GetMsgOfNpcAttributeInfoBlank(list[t]);

				// Rebuilding the text first gives its wrapped size, which is then copied onto the
				// entry so each row is exactly as tall as its text.
				LayoutRebuilder.ForceRebuildLayoutImmediate(uiComp.rectTransformText);
				uiComp.rectTransformThis.sizeDelta = uiComp.rectTransformText.sizeDelta;
			    LayoutRebuilder.ForceRebuildLayoutImmediate(uiComp.rectTransformThis);
            }

		    // The parent is rebuilt before the scroll content so the content picks up the final
		    // list height.
		    LayoutRebuilder.ForceRebuildLayoutImmediate(parentListComponent);
		    LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
        }
	}

	/// <summary>
	/// Syncs the attribute slot pool with the current skill's attributes.
	/// </summary>
	private void ReInitSkillAttrSlots()
	{
		foreach (UINpcSkillInfoAttrSlotPanelScript uiNpcSkillInfoAttrSlotPanelScript in this.uiNpcSkillInfoAttrSlotPanelScripts)
		{
			uiNpcSkillInfoAttrSlotPanelScript.gameObject.SetActive(false);
		}

		for (int i = 0; i < this.npcSkill.NpcSkillInfo.NpcSkillInfoAttributes.Count; i++)
		{
			NpcSkillInfoAttribute npcSkillInfoAttribute = this.npcSkill.NpcSkillInfo.NpcSkillInfoAttributes[i];
			// When the pool holds exactly i panels, it is one short, so a new panel is created.
			// The index access below requires that the helper has appended it to the pool.
			if (this.uiNpcSkillInfoAttrSlotPanelScripts.Count == i)
			{
				UINpcSkillInfoAttrSlotPanelScript uiNpcSkillInfoAttrSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINpcSkillInfoAttrSlotPanelScript>(this.prefabUINpcSkillInfoAttrSlotPanel, this.transformUINpcSkillInfoAttrSlotPanels, this.uiNpcSkillInfoAttrSlotPanelScripts);
			}
			UINpcSkillInfoAttrSlotPanelScript uiNpcSkillInfoAttrSlotPanelScriptNew = this.uiNpcSkillInfoAttrSlotPanelScripts[i];
			uiNpcSkillInfoAttrSlotPanelScriptNew.gameObject.SetActive(true);
			uiNpcSkillInfoAttrSlotPanelScriptNew.ReInit(this.npcSkill, npcSkillInfoAttribute);
		}
	}

	/// <summary>
	/// Opens the detail panel for one attribute, using the npc and skill stored by the last ReInit.
	/// </summary>
	public void ButtonActionSkillAttributeOpen(NpcSkillInfoAttribute npcSkillInfoAttribute)
	{
		this.UINpcSkillInfoAttrPanelScript.ReInit(npc, npcSkill, npcSkillInfoAttribute);
	}

	public void ButtonActionSkillAttributeSet(int id)
	{
	}

	public void ButtonActionClose()
	{        
        this.SetNull();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Clearing npcSkill ends the highlight on matching skill rows. The attribute detail panel is
	/// closed with the main panel.
	/// </summary>
	public void SetNull()
	{
		isActive = false;
		npcSkill = null;
		this.UINpcSkillInfoAttrPanelScript.SetNull();
        uiShiftHider.SetActive(false);
	}
}
