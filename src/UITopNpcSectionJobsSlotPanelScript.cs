/*
 * A single slot in a colonist's job grid. It shows either a job section (Init/ReInit) or a
 * sub-section (InitSub/ReInitSub) as on/off images, a priority number and bar, and talent, skill,
 * trait and lock markers. The JOB_SELECTION_TYPE passed in decides whether the bar or the number
 * is shown. Tooltip text is built on demand by a function registered with the tooltip listener
 * during Init or InitSub. Pointer presses reach the owner's callback unless the slot is disabled,
 * switched off or locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UITopNpcSectionJobsSlotPanelScript : MonoBehaviour, IPointerDownHandler
{
  [SerializeField] private Image imageOn;
  [SerializeField] private Image imageOff;
  [SerializeField] public TextMeshProUGUI textPriority;
  [SerializeField] private Image imageSkill;
  [SerializeField] private Image imageTrait;

  [SerializeField] private Image imageBar;   

  [SerializeField] private Image imageStar1;
  [SerializeField] private Image imageStar2;

  [SerializeField] private Image imageLocked;
  /// <summary>
  /// Only one of these is set, depending on which Init path ran; each tooltip function reads its
  /// own.
  /// </summary>
  [SerializeField] private NpcJobManager.NpcJobSection npcJobSection;
  [SerializeField] private NpcJobManager.NpcJobSubSection npcJobSubSection;

  [SerializeField] private UIToolTopPanelListener uiToolTipListener;

  /// <summary>
  /// The owner's press callback, receiving this slot and 1 for a right press or 0 for any other
  /// button.
  /// </summary>
  private Action<UITopNpcSectionJobsSlotPanelScript, int> action;

  /// <summary>
  /// Set only by SetDisabled and never cleared here. It makes both refresh methods no-ops and
  /// blocks presses. IsEnabled is separate and only gates presses.
  /// </summary>
  private bool IsDisabled = false;
  public bool IsEnabled = true;

  private Npc npc;

  /// <summary>
  /// Written on every ReInit, so the lock state follows the latest call.
  /// </summary>
  public bool IsLocked = false;

  /// <summary>
  /// Stores the callback and colonist, sets the sub-section sprites, registers the sub-section
  /// tooltip and then draws through ReInitSub. Stars, skill, trait and lock are left unchanged.
  /// </summary>
  public void InitSub(Npc npc, NpcJobManager.NpcJobSubSection n, NpcJobManager.JOB_SELECTION_TYPE type, System.Action<UITopNpcSectionJobsSlotPanelScript, int> action)
  {
    this.action = action;
    this.npc = npc;

    imageOn.sprite = n.SpriteOn;
    imageOff.sprite = n.SpriteOff;

    npcJobSubSection = n;
    uiToolTipListener.SetOutFuncs(ToolTipOutFuncLeftSub, null);

    ReInitSub(n, type);
  }

  public void ReInitSub(NpcJobManager.NpcJobSubSection n, NpcJobManager.JOB_SELECTION_TYPE type)
  {
    if (IsDisabled)
    {
      return;
    }

    // A later assignment to the same image wins, so in this mode visibility follows Priority
    // rather than IsOn. Priority 0 shows only imageOff, while the number text always ends hidden
    // and the bar shows when Priority is non-zero.
    if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
    {
      imageOn.enabled = n.IsOn;
      imageOff.enabled = !n.IsOn;
      textPriority.enabled = false;
      imageBar.enabled = false;
      
      imageOn.enabled = !(n.Priority == 0);
      imageOff.enabled = n.Priority == 0;
      textPriority.enabled = !(n.Priority == 0);
      imageBar.enabled = !(n.Priority == 0);
      textPriority.text = "" + n.Priority;
      // Priority is scaled over 6. Priority 3 gives font size 14.5 + 0.5 × 2.4 = 15.7 and fill
      // 0.5, while 6 gives 16.9 and a full bar.
      textPriority.fontSize = 14.5f + (((float)n.Priority) / 6f) * 2.4f;
      imageBar.fillAmount = ((float)n.Priority) / 6f;
      textPriority.enabled = false;
    }
    else if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
    {
      imageOn.enabled = !(n.Priority == 0);
      imageOff.enabled = n.Priority == 0;
      textPriority.enabled = !(n.Priority == 0);
      imageBar.enabled = !(n.Priority == 0);
      textPriority.text = "" + n.Priority;
      textPriority.fontSize = 14.5f + (((float)n.Priority) / 6f) * 2.4f;
      imageBar.fillAmount = ((float)n.Priority) / 6f;
      // Number mode: the text shows for non-zero priorities and the bar is always hidden.
      imageBar.enabled = false;
    }
  }

  /// <summary>
  /// The title is bold in the key text colour, followed by the plain description on the next line.
  /// </summary>
  private string ToolTipOutFuncLeftSub()
  {
    string colorNormalA = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
    string value = $"<color=#{colorNormalA}><b>" + npcJobSubSection.Title + "</b></color>\n" +
                   npcJobSubSection.Description;
    return value;
  }

  /// <summary>
  /// TalentLevel 1 shows only the first star and 2 only the second; any other level shows neither.
  /// </summary>
  public void Init(Npc npc, NpcJobManager.NpcJobSection n, NpcJobManager.JOB_SELECTION_TYPE type, System.Action<UITopNpcSectionJobsSlotPanelScript, int> action, bool isLocked)
  {
    this.action = action;
    this.npc = npc;

    imageOn.sprite = n.NpcJobSectionInfo.SpriteOn;
    imageOff.sprite = n.NpcJobSectionInfo.SpriteOff;
    imageStar1.enabled = n.TalentLevel == 1;
    imageStar2.enabled = n.TalentLevel == 2;
    
    this.npcJobSection = n;
    uiToolTipListener.SetOutFuncs(ToolTipOutFuncLeft, null);

    ReInit(n, type, isLocked);
  }

  public void ReInit(NpcJobManager.NpcJobSection n, NpcJobManager.JOB_SELECTION_TYPE type, bool isLocked)
  {
    if (IsDisabled)
    {
      return;
    }

    if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
    {
      imageOn.enabled = !(n.Priority == 0);
      imageOff.enabled = n.Priority == 0;
      textPriority.enabled = !(n.Priority == 0);
      imageBar.enabled = !(n.Priority == 0);
      textPriority.text = "" + n.Priority;
      textPriority.fontSize = 14.5f + (((float)n.Priority) / 6f) * 2.4f;
      imageBar.fillAmount = ((float)n.Priority) / 6f;
      textPriority.enabled = false;
      // The skill marker is tinted from the gradient at SkillRelationValue and hidden only when
      // the value is exactly 0.
      imageSkill.color = MainManager.Constants.GRADIENT_JOB_SKILL_RELATION.Evaluate(n.SkillRelationValue);
      imageSkill.enabled = !(n.SkillRelationValue == 0f);
    }
    else if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
    {
      imageOn.enabled = !(n.Priority == 0);
      imageOff.enabled = n.Priority == 0;
      textPriority.enabled = !(n.Priority == 0);
      imageBar.enabled = !(n.Priority == 0);
      textPriority.text = "" + n.Priority;
      textPriority.fontSize = 14.5f + (((float)n.Priority) / 6f) * 2.4f;
      imageBar.fillAmount = ((float)n.Priority) / 6f;
      imageBar.enabled = false;
      imageSkill.color = MainManager.Constants.GRADIENT_JOB_SKILL_RELATION.Evaluate(n.SkillRelationValue);
      imageSkill.enabled = !(n.SkillRelationValue == 0f);
    }

    // Locking overrides the priority display: the on image, the text "7" at size 18 and a full
    // bar, one step above the normal 1–6 scale. Bar mode then shows the bar and number mode the
    // text. imageLocked may be unassigned, hence the null checks.
    IsLocked = isLocked;
    if (isLocked)
    {
      if(imageLocked != null)
      {
        imageLocked.enabled = true;
      }
      
      imageOff.enabled = false;
      imageOn.enabled = true;

      textPriority.text = "" + 7;
      textPriority.fontSize = 18f;
      imageBar.fillAmount = 1;

      if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
      {
        imageBar.enabled = true;
      }
      else if (type == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
      {
        textPriority.enabled = true;
      }
    }
    else
    {
      if(imageLocked != null)
      {
        imageLocked.enabled = false;
      }
    }

  }

  /// <summary>
  /// If the colonist's traits disable this section, the whole tooltip is returned in the invalid
  /// colour, with a closing line listing the disabling traits. Otherwise it is built as title,
  /// description, related skills and related traits, and the traits part is skipped when there are
  /// none.
  /// </summary>
  private string ToolTipOutFuncLeft()
  {
    if (NpcTraitManager.CheckIfNpcJobSectionIsDisabled(npc, npcJobSection.Type))
    {
      string colorInvalid = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_INVALID);

      return $"<color=#{colorInvalid}><b>" + npcJobSection.NpcJobSectionInfo.Title + "</b>\n" + npcJobSection.NpcJobSectionInfo.Description +
        "\n(" + NpcTraitManager.GetTraitTypesDisableJobSectionString(npc, npcJobSection.Type)+ ")</color>";
    }

    string colorNormalA = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
    string colorSkillNegative = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLLOW);
    string colorSkillPositive = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLMID);

    List<NpcAttributeController.NpcSkill> npcSkills = NpcJobManager.GetNpcSkillsForNpcJobSection(npc, npcJobSection.Type);

    string value = $"<color=#{colorNormalA}><b>" + npcJobSection.NpcJobSectionInfo.Title + "</b></color>\n" +
      npcJobSection.NpcJobSectionInfo.Description;

    if(npcSkills.Count > 0)
    {
      value = value + "\n\n<i>" + LanguageManager.GetEntry("colonist_jobsection_related_skills_title") + "</i>";
      for (int i = 0; i < npcSkills.Count; i++)
      {
        // Levels of 5 and above use the positive colour and lower levels the low colour; for
        // example, level 4 is coloured low.
        value = value + "\n" + npcSkills[i].Title + ": <b><color=#" + 
          (npcSkills[i].Level >= 5 ? colorSkillPositive : colorSkillNegative) + ">" + npcSkills[i].Level + "</color></b>";
      }
    }


    List<NpcTraitInfo> traitInfos = NpcJobManager.GetNpcTraitsForNpcJobSection(npc, npcJobSection.Type);

    if (traitInfos.Count <= 0) 
    {
      return value;
    } 
    else 
    {  
      value = value + "\n<i>" + LanguageManager.GetEntry("colonist_jobsection_related_traits_title") + "</i>";
      for (int i = 0; i < traitInfos.Count; i++)
      {
        value = value + $"\n<b><color=#{colorNormalA}>" + traitInfos[i].Title + "</color></b>";
      }
    }

    return value;
  }

  /// <summary>
  /// Affects only whether presses are forwarded, not how the slot looks.
  /// </summary>
  public void SetEnabled(bool isEnabled)
  {
    IsEnabled = isEnabled;
  }
  /// <summary>
  /// Hides every indicator except imageLocked and sets IsDisabled, after which refreshes and
  /// presses are ignored for the life of this slot.
  /// </summary>
  public void SetDisabled()
  {
    imageOn.enabled = false;
    imageOff.enabled = false;
    textPriority.enabled = false;
    imageBar.enabled = false;
    IsDisabled = true;

    imageStar1.enabled = false;
    imageStar2.enabled = false;

    imageSkill.enabled = false;
    imageTrait.enabled = false;
  }

  public void SetTraitBoost(bool isBoost)
  {
    imageTrait.enabled = isBoost;
  }

  /// <summary>
  /// Acts on press, not release. Any button other than right is reported as 0. The tooltip listener
  /// is reset after the callback runs.
  /// </summary>
  public void OnPointerDown(PointerEventData eventData)
  {
    if (IsDisabled == true || IsEnabled == false || IsLocked == true)
    { 
      return;
    }

    action(this, eventData.button == PointerEventData.InputButton.Right ? 1 : 0);
    uiToolTipListener.ResetToZero();
  }
}
