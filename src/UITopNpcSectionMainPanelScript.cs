/*
 * Drives one NPC's row in the top colonist table, whose seven column panels (general, weapons,
 * jobs, mood, schedule, combat, tools) are separate GameObjects. The panel overload of ReInit must
 * run first to bind them. ReInit with the Npc then wires the click callbacks and fills every panel
 * through RecheckAllOPT, and the public Recheck methods refresh single parts later. Button
 * handlers turn clicks into NPC commands, mode changes and sounds, and DestroyAll removes all
 * seven panel objects together. A dead NPC overrides most displays with zeroed bars, an "x" mood,
 * a red name and disabled job slots.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopNpcSectionMainPanelScript : MonoBehaviour
{
	/// <summary>
	/// Panel references are assigned by the first ReInit overload, and every other method
	/// dereferences them without null checks, so that call must come first.
	/// </summary>
	public UITopNpcSectionGeneralPanelScript UITopNpcSectionGeneralPanelScript;

	public UITopNpcSectionWeaponPanelScript UITopNpcSectionWeaponsPanelScript;

	public UITopNpcSectionJobsPanelScript UITopNpcSectionJobsPanelScript;

	public UITopNpcSectionMoodPanelScript UITopNpcSectionMoodPanelScript;

	public UITopNpcSectionSchedulePanelScript UITopNpcSectionSchedulePanelScript;

	public UITopNpcSectionCombatPanelScript UITopNpcSectionCombatPanelScript;

	public UITopNpcSectionToolsPanelScript UITopNpcSectionToolsPanelScript;

	/// <summary>
	/// Set by ReInit(Npc); every Recheck and button handler reads it, so none of them may run
	/// before that call.
	/// </summary>
	public Npc Npc;

	public void ReInit(UITopNpcSectionGeneralPanelScript uiTopNpcSectionGeneralPanelScript, UITopNpcSectionWeaponPanelScript uiTopNpcSectionWeaponPanelScript, UITopNpcSectionJobsPanelScript uiTopNpcSectionJobsPanelScript, UITopNpcSectionMoodPanelScript uiTopNpcSectionMoodPanelScript, UITopNpcSectionSchedulePanelScript uiTopNpcSectionSchedulePanelScript, UITopNpcSectionCombatPanelScript uiTopNpcSectionCombatPanelScript, UITopNpcSectionToolsPanelScript uiTopNpcSectionToolsPanelScript)
	{
		UITopNpcSectionGeneralPanelScript = uiTopNpcSectionGeneralPanelScript;
		UITopNpcSectionWeaponsPanelScript = uiTopNpcSectionWeaponPanelScript;
		UITopNpcSectionJobsPanelScript = uiTopNpcSectionJobsPanelScript;
		UITopNpcSectionMoodPanelScript = uiTopNpcSectionMoodPanelScript;
		UITopNpcSectionSchedulePanelScript = uiTopNpcSectionSchedulePanelScript;
		UITopNpcSectionCombatPanelScript = uiTopNpcSectionCombatPanelScript;
		UITopNpcSectionToolsPanelScript = uiTopNpcSectionToolsPanelScript;
		// Once the panels are bound, passes the mood bar's rect transform and 3f to the UI
		// manager's hairline reset.
		MainManager.UIManager.ResetHairLine(((MaskableGraphic)UITopNpcSectionGeneralPanelScript.ImageMood).rectTransform, 3f);
	}

	public void DestroyAll()
	{
		// DestroyImmediate removes each object within this call rather than at frame end, and
		// afterwards these fields compare equal to null under Unity's object equality.
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionGeneralPanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionWeaponsPanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionJobsPanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionMoodPanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionSchedulePanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionCombatPanelScript.gameObject);
		UnityEngine.Object.DestroyImmediate(UITopNpcSectionToolsPanelScript.gameObject);
	}

	public void ReInit(Npc npc)
	{
		Npc = npc;
		UITopNpcSectionGeneralPanelScript.TextName.text = Npc.CreatureControlInfo.FirstName;
		// Slot i is bound to job section i, and the loop stops at the shorter list; for example, 8
		// slots and 6 sections bind slots 0 to 5 only.
		for (int i = 0; i < UITopNpcSectionJobsPanelScript.uiSlots.Count && i < Npc.NpcJobController.NpcJobSections.Count; i++)
		{
			// The lock flag here checks doctor duty only; RecheckAllOPT later calls
			// RecheckJobButtons, which recomputes it with the guard check as well.
			UITopNpcSectionJobsPanelScript.uiSlots[i].Init(npc, Npc.NpcJobController.NpcJobSections[i], Npc.NpcJobController.JobSelectionType, ButtonActionJobButton, AIMedicalManager.IsJobSectionLockedDoctor(npc, Npc.NpcJobController.NpcJobSections[i]));
			// The trait checks run after Init, so a trait-disabled section stays disabled and the
			// boost flag is applied on top of the fresh slot state.
			if (NpcTraitManager.CheckIfNpcJobSectionIsDisabled(npc, Npc.NpcJobController.NpcJobSections[i].Type))
			{
				UITopNpcSectionJobsPanelScript.uiSlots[i].SetDisabled();
			}
			UITopNpcSectionJobsPanelScript.uiSlots[i].SetTraitBoost(NpcTraitManager.CheckIfNpcJobSectionIsBoost(npc, Npc.NpcJobController.NpcJobSections[i].Type));
		}
		// These callbacks are assigned, so a later call replaces them rather than adding to them.
		UITopNpcSectionJobsPanelScript.ButtonSwitch.ActionOnPointerClick = ButtonActionJobSelection;
		UITopNpcSectionGeneralPanelScript.ActionClick = ButtonActionNpcName;
		// A right click opens the marker picker, and a double click selects the NPC and moves to
		// it.
		UITopNpcSectionGeneralPanelScript.ActionRightClick = ButtonActionAICMarker;
		UITopNpcSectionGeneralPanelScript.ActionDoubleClick = ButtonActionNpcLocate;
		// onClick.AddListener appends to the button's listener list, and a click on the weapons
		// panel acts like a click on the name.
		UITopNpcSectionWeaponsPanelScript.ButtonSelect.onClick.AddListener(delegate
		{
			ButtonActionNpcName();
		});
		UITopNpcSectionMoodPanelScript.ButtonSelect.onClick.AddListener(delegate
		{
			ButtonActionNpcMood();
		});
		UITopNpcSectionCombatPanelScript.ActionCombatMode = ButtonActionCombatMode;
		UITopNpcSectionToolsPanelScript.ActionAICP = ButtonActionAICP;
		UITopNpcSectionToolsPanelScript.ActionSwitchUp = ButtonActionSwitchUp;
		UITopNpcSectionToolsPanelScript.ActionSwitchDown = ButtonActionSwitchDown;
		UITopNpcSectionSchedulePanelScript.Init(this, Npc);
		// Pacifists get no combat toggle, and nothing in this class turns these objects back on.
		if (NpcTraitManager.CheckTraitPacifist(Npc))
		{
			UITopNpcSectionCombatPanelScript.UIButtonCombatMode.gameObject.SetActive(value: false);
			UITopNpcSectionCombatPanelScript.ImageCombatInvalid.gameObject.SetActive(value: false);
		}
		// The full refresh runs after all callbacks are bound; the debug index text is then reset
		// and is shown only if the debug setting is on.
		RecheckAllOPT();
		ResetDebugTopIndex();
		EnableDebugTopIndex(DebugSettings.IS_SHOW_EVENTIDS);
	}

	/// <summary>
	/// Re-binds the job slots for the Npc already stored by ReInit(Npc), using the same doctor-lock
	/// and trait rules as that method.
	/// </summary>
	public void ReInitAfterLoad(int uiTopIndex)
	{
		for (int i = 0; i < UITopNpcSectionJobsPanelScript.uiSlots.Count && i < Npc.NpcJobController.NpcJobSections.Count; i++)
		{
			UITopNpcSectionJobsPanelScript.uiSlots[i].Init(Npc, Npc.NpcJobController.NpcJobSections[i], Npc.NpcJobController.JobSelectionType, ButtonActionJobButton, AIMedicalManager.IsJobSectionLockedDoctor(Npc, Npc.NpcJobController.NpcJobSections[i]));
			if (NpcTraitManager.CheckIfNpcJobSectionIsDisabled(Npc, Npc.NpcJobController.NpcJobSections[i].Type))
			{
				UITopNpcSectionJobsPanelScript.uiSlots[i].SetDisabled();
			}
			UITopNpcSectionJobsPanelScript.uiSlots[i].SetTraitBoost(NpcTraitManager.CheckIfNpcJobSectionIsBoost(Npc, Npc.NpcJobController.NpcJobSections[i].Type));
		}
	}

	public void SetIsSelected(bool isSelected)
	{
		// Selected rows use COLOR_PANEL_DEFAULT_35 on all seven panels, and unselected rows use
		// the general background colour.
		UITopNpcSectionGeneralPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionWeaponsPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionJobsPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionMoodPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionSchedulePanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionCombatPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
		UITopNpcSectionToolsPanelScript.ImagePanel.color = ((!isSelected) ? MainManager.Constants.COLOR_BACKGROUND_GENERAL : MainManager.Constants.COLOR_PANEL_DEFAULT_35);
	}

	public void RecheckOnAliveStateChange()
	{
	}

	/// <summary>
	/// SetJobsDead runs after RecheckJobButtons so that a dead NPC's slots end up disabled, and the
	/// name colour is set last. RecheckExpectationsOPT is not part of this refresh.
	/// </summary>
	private void RecheckAllOPT()
	{
		RecheckFace();
		RecheckMood();
		RecheckSchedule();
		RecheckHealthOPT();
		ReCheckCombatState();
		RecheckWeapons();
		RecheckJobButtons();
		SetJobsDead();
		RecheckMoodValueOPT();
		RecheckTools();
		RecheckMarker();
		RecheckSwitchButtons();
		UITopNpcSectionGeneralPanelScript.TextName.color = (Npc.NpcStatusController.IsDead() ? MainManager.Constants.COLOR_TEXT_GENERAL_RED : Color.white);
	}

	public void RecheckSwitchButtons()
	{
		// The row is the general panel's sibling index minus the work panel's uiTopIndexMod; for
		// example, sibling index 3 with a mod of 1 gives row 2.
		int row = UITopNpcSectionGeneralPanelScript.transform.GetSiblingIndex() - MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.uiTopIndexMod;
		int rowCount = UITopNpcSectionGeneralPanelScript.transform.parent.childCount - MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.uiTopIndexMod;
		// Up is off for row 0 and down is off for the last row; for example, 5 children with a mod
		// of 1 give 4 rows, so row 3 disables down.
		UITopNpcSectionToolsPanelScript.UIButtonSwitchUp.SetOnOff(row > 0);
		UITopNpcSectionToolsPanelScript.UIButtonSwitchDown.SetOnOff(row < rowCount - 1);
	}

	public void RecheckFace()
	{
		UITopNpcSectionGeneralPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(Npc, false);
	}

	public void ReCheckCombatState()
	{
		// The combat icon stays hidden for a dead NPC even if its controller still reports combat.
		UITopNpcSectionGeneralPanelScript.ImageInCombatState.enabled = Npc.CreatureCombatController.IsInCombatState && !Npc.NpcStatusController.IsDead();
	}

	public void RecheckSchedule()
	{
		UITopNpcSectionSchedulePanelScript.UITopNpcSectionScheduleSlotPanelScript.UpdateImages();
		// The trait icon shows only for NPCs with the NIGHTWORKER trait.
		UITopNpcSectionSchedulePanelScript.ImageTrait.enabled = Npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.NIGHTWORKER);
	}

	/// <summary>
	/// Sends the change for hour slot index through the status controller; a value of 0 plays the
	/// up sound and any other value plays the down sound.
	/// </summary>
	public void ButtonActionScheduleHourSlot(int index, int value)
	{
		Npc.NpcStatusController.StateUpdateStatusScheduleControllerClient(index, value);
		if (value == 0)
		{
			AudioKeys.Play("aui_ingame_com_scheduleup");
		}
		else
		{
			AudioKeys.Play("aui_ingame_com_scheduledown");
		}
	}

	public void RecheckMood()
	{
		int totalMood = Npc.NpcStatusController.StatusMoodController.TotalMood;
		// CreateMoodEffect fills the icon and text by ref from the total mood, and the dead branch
		// below overrides that result.
		MoodManager.CreateMoodEffect(ref UITopNpcSectionMoodPanelScript.ImageMoodEffect, ref UITopNpcSectionMoodPanelScript.TextMoodEffect, totalMood);
		if (Npc.NpcStatusController.IsDead())
		{
			UITopNpcSectionMoodPanelScript.TextMoodEffect.text = "x";
			UITopNpcSectionMoodPanelScript.TextMoodEffect.color = MainManager.Constants.COLOR_IMAGE_RED;
			UITopNpcSectionMoodPanelScript.ImageMoodEffect.sprite = MainManager.Constants.SPRITE_MOOD_BAD;
		}
	}

	/// <summary>
	/// Zero unmet expectations shows the check mark and hides the count, while a count of 2 shows
	/// "2" with no check mark. RecheckAllOPT does not call this method, so it must be triggered
	/// separately.
	/// </summary>
	public void RecheckExpectationsOPT()
	{
		int notMetExpectationsOfNpc = NpcExpectationManager.GetNotMetExpectationsOfNpc(Npc);
		UITopNpcSectionMoodPanelScript.TextExpectations.text = notMetExpectationsOfNpc.ToString();
		UITopNpcSectionMoodPanelScript.TextExpectations.enabled = notMetExpectationsOfNpc != 0;
		UITopNpcSectionMoodPanelScript.ImageExpectationsCheckMark.enabled = notMetExpectationsOfNpc == 0;
	}

	public void RecheckHealthOPT()
	{
		// The fill is current health over max health, and a dead NPC's bar is forced to 0
		// afterwards whatever the ratio gave.
		UITopNpcSectionGeneralPanelScript.ImageHealth.fillAmount = Npc.NpcStatusController.CurrentHealth / Npc.NpcStatusController.MaxHealth;
		if (Npc.NpcStatusController.IsDead())
		{
			UITopNpcSectionGeneralPanelScript.ImageHealth.fillAmount = 0f;
		}
	}

	public void RecheckMoodValueOPT()
	{
		UITopNpcSectionGeneralPanelScript.ImageMood.fillAmount = Npc.NpcStatusController.StatusMoodController.GetValue01();
		// The colour samples the mood gradient at the fill just set, so the colour tracks the bar
		// length.
		UITopNpcSectionGeneralPanelScript.ImageMood.color = UITopNpcSectionGeneralPanelScript.ColorGradientMood.Evaluate(UITopNpcSectionGeneralPanelScript.ImageMood.fillAmount);
		// The indicator is hidden at a TotalMood of 0 or above, uses Bad00 for -1 and -2, and uses
		// Bad01 from -3 down.
		UITopNpcSectionGeneralPanelScript.ImageMoodIndicator.sprite = ((Npc.NpcStatusController.StatusMoodController.TotalMood <= -3) ? UITopNpcSectionGeneralPanelScript.MoodIndicatorBad01 : UITopNpcSectionGeneralPanelScript.MoodIndicatorBad00);
		UITopNpcSectionGeneralPanelScript.ImageMoodIndicator.enabled = Npc.NpcStatusController.StatusMoodController.TotalMood < 0;
		if (Npc.NpcStatusController.IsDead())
		{
			UITopNpcSectionGeneralPanelScript.ImageMood.fillAmount = 0f;
			UITopNpcSectionGeneralPanelScript.ImageMoodIndicator.enabled = false;
		}
	}

	public void RecheckTools()
	{
		// The combat toggle mirrors the combat state, and the invalid overlay shows while
		// interaction is blocked. Death hides the combat and AICP buttons, and this method never
		// shows them again.
		UITopNpcSectionCombatPanelScript.UIButtonCombatMode.SetOnOff(Npc.CreatureCombatController.IsInCombatState);
		UITopNpcSectionCombatPanelScript.ImageCombatInvalid.enabled = Npc.IsInteractionBlocked();
		if (Npc.NpcStatusController.IsDead())
		{
			UITopNpcSectionCombatPanelScript.UIButtonCombatMode.gameObject.SetActive(value: false);
			UITopNpcSectionToolsPanelScript.UIButtonAICP.gameObject.SetActive(value: false);
		}
	}

	public void RecheckMarker()
	{
		// A MarkerSpriteID of 0 or below means the NPC has no marker.
		if (Npc.NpcOverviewInfo.MarkerSpriteID <= 0)
		{
			UITopNpcSectionGeneralPanelScript.ImageMarker00.enabled = false;
		}
		else if (Npc.NpcOverviewInfo.MarkerSpriteID >= MainManager.UIManager.UITopMainPanelScript.UIAICMarkerPanelScript.Sprites.Count || Npc.NpcOverviewInfo.MarkerColorID >= MainManager.UIManager.UITopMainPanelScript.UIAICMarkerPanelScript.Colors.Count)
		{
			// IDs at or past the end of the Sprites or Colors lists hide the marker instead of
			// indexing out of range; for example, with 6 sprites, ID 6 is hidden.
			UITopNpcSectionGeneralPanelScript.ImageMarker00.enabled = false;
		}
		else
		{
			UITopNpcSectionGeneralPanelScript.ImageMarker00.enabled = true;
			UITopNpcSectionGeneralPanelScript.ImageMarker00.sprite = MainManager.UIManager.UITopMainPanelScript.UIAICMarkerPanelScript.Sprites[Npc.NpcOverviewInfo.MarkerSpriteID];
			UITopNpcSectionGeneralPanelScript.ImageMarker00.color = MainManager.UIManager.UITopMainPanelScript.UIAICMarkerPanelScript.Colors[Npc.NpcOverviewInfo.MarkerColorID];
		}
	}

	public void EnableDebugTopIndex(bool isEnabled)
	{
		UITopNpcSectionToolsPanelScript.TextDebugIndex.enabled = isEnabled;
	}

	public void ResetDebugTopIndex()
	{
		// Shows the NPC's stored UITopPanelIndex. EnableDebugTopIndex only toggles visibility, so
		// this method must be called again whenever that index changes.
		UITopNpcSectionToolsPanelScript.TextDebugIndex.text = Npc.UITopPanelIndex.ToString();
	}

	private void ButtonActionJobSelection(UIButton u)
	{
		// Toggles the selection mode through the job controller; the switch button's look is
		// updated by RecheckJobButtons, not here.
		Npc.NpcJobController.NTChangeJobSelectionType();
		AudioKeys.Play("aui_ui_click00");
	}

	private void ButtonActionJobButton(UITopNpcSectionJobsSlotPanelScript u, int value)
	{
		// The slot's list position serves as the job section index because ReInit bound slot i to
		// section i.
		int jobSectionIndex = UITopNpcSectionJobsPanelScript.uiSlots.IndexOf(u);
		// Both selection modes issue the same change: a value of 0 sends +1 for the section and
		// any other value sends -1, each with a matching sound.
		if (Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON)
		{
			Npc.NpcJobController.NTChangeJobSectionPriorityAtIndex(jobSectionIndex, (value == 0) ? 1 : (-1));
			if (value == 0)
			{
				AudioKeys.Play("aui_ingame_com_jobup");
			}
			else
			{
				AudioKeys.Play("aui_ingame_com_jobdown");
			}
		}
		else if (Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_PRIORITY)
		{
			Npc.NpcJobController.NTChangeJobSectionPriorityAtIndex(jobSectionIndex, (value == 0) ? 1 : (-1));
			if (value == 0)
			{
				AudioKeys.Play("aui_ingame_com_jobup");
			}
			else
			{
				AudioKeys.Play("aui_ingame_com_jobdown");
			}
		}
	}

	public void ButtonActionSwitchUp()
	{
		// A direction of -1 moves the row up and +1 moves it down, and the click sound plays only
		// when TrySwitchNpc reports success.
		if (MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.TrySwitchNpc(this, -1))
		{
			AudioKeys.Play("aui_ui_click00");
		}
	}

	public void ButtonActionSwitchDown()
	{
		if (MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.TrySwitchNpc(this, 1))
		{
			AudioKeys.Play("aui_ui_click00");
		}
	}

	public void ButtonActionAICP(RectTransform rectTransform)
	{
		// The popup is placed at the clicked button's world position converted by GetUIPosition,
		// and it is bound to this NPC.
		MainManager.UIManager.UITopMainPanelScript.UIAICPPanelScript.ReInitPos(UIManager.GetUIPosition(rectTransform.position), Npc);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionAICMarker(RectTransform rectTransform)
	{
		// Uses the same placement as ButtonActionAICP, but for the marker picker opened by
		// right-clicking the name.
		MainManager.UIManager.UITopMainPanelScript.UIAICMarkerPanelScript.ReInitPos(UIManager.GetUIPosition(rectTransform.position), Npc);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCombatMode()
	{
		CombatManager.SetNpcCombatWatchStateClient(Npc);
	}

	/// <summary>
	/// Refreshes only as many slots as both lists allow; surplus UI slots are left untouched.
	/// Doctor or guard duty locks a slot here.
	/// </summary>
	public void RecheckJobButtons()
	{
		// The switch shows on in BY_IS_ON mode and off in any other mode.
		UITopNpcSectionJobsPanelScript.ButtonSwitch.SetOnOff(Npc.NpcJobController.JobSelectionType == NpcJobManager.JOB_SELECTION_TYPE.BY_IS_ON);
		for (int i = 0; i < UITopNpcSectionJobsPanelScript.uiSlots.Count && i < Npc.NpcJobController.NpcJobSections.Count; i++)
		{
			UITopNpcSectionJobsPanelScript.uiSlots[i].ReInit(Npc.NpcJobController.NpcJobSections[i], Npc.NpcJobController.JobSelectionType, AIMedicalManager.IsJobSectionLockedDoctor(Npc, Npc.NpcJobController.NpcJobSections[i]) || AIPrisonManager.IsJobSectionLockedGuard(Npc, Npc.NpcJobController.NpcJobSections[i]));
		}
	}

	public void SetJobsDead()
	{
		if (Npc.NpcStatusController.IsDead())
		{
			// Disables every UI slot, including slots beyond the NPC's job section count.
			for (int i = 0; i < UITopNpcSectionJobsPanelScript.uiSlots.Count; i++)
			{
				UITopNpcSectionJobsPanelScript.uiSlots[i].SetDisabled();
			}
		}
	}

	public void RecheckWeapons()
	{
		UITopNpcSectionWeaponsPanelScript.UINpcItemUsePanelScript.ReInit(Npc.NpcItemUseController);
	}

	public void ButtonActionNpcName()
	{
		// Holding left Ctrl opens the squad menu for this NPC instead of selecting it, and the
		// sound plays only if that mode change succeeds.
		if (MainInputManager.IS_LCTRL_PRESSED)
		{
			if (MainManager.ModeChangeManager.TrySetModeSquadMenu(Npc))
			{
				AudioKeys.Play("aui_ingame_select_colonist");
			}
		}
		else if (!PlayerNpcController.IsExistingCreatureSelected(Npc))
		{
			// Without Ctrl, an NPC that is already selected is left as it is, so a repeat click
			// plays no sound.
			MainManager.ModeChangeManager.SetModeCreatureAction(Npc, UINpcActionPanelScript.BUTTON_TYPE.NULL);
			AudioKeys.Play("aui_ingame_select_colonist");
		}
	}

	public void ButtonActionNpcLocate()
	{
		// Selects the NPC with no action button, then asks LogInfo to move to its position; no
		// sound plays here.
		MainManager.ModeChangeManager.SetModeCreatureAction(Npc, UINpcActionPanelScript.BUTTON_TYPE.NULL);
		LogInfo.TryGoToTargetPositionFromObject(Npc);
	}

	public void ButtonActionNpcMood()
	{
		// Makes the same selection as the name click but opens with BUTTON_TYPE.SM; the mood
		// panel's button reaches this method.
		MainManager.ModeChangeManager.SetModeCreatureAction(Npc, UINpcActionPanelScript.BUTTON_TYPE.SM);
		AudioKeys.Play("aui_ingame_select_colonist");
	}
}
