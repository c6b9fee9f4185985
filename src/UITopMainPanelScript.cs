/*
 * Runs the in-game top bar, whose panels fall into two independent groups, each with a select
 * button and an exit-key menu entry. The right group is settings, statistics, diplomacy and
 * science, reset by SetAllActiveFalse. The left group is tutorial, weapon stats, priority stats
 * and item production, reset by SetAllActiveFalseLeft. A toggle handler first reads whether its
 * panel is showing, then resets its whole group, and reopens the panel only if it was closed, so
 * clicking a selected button closes it. Because the two resets never touch each other's group, one
 * panel from each group can be open at the same time. Init has to run before any handler is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITopMainPanelScript : MonoBehaviour
{
  /// <summary>
  /// Right-group select buttons. SetAllActiveFalse deselects all four, and
  /// ReCaluculateScienceProgressImage reads whether ButtonSciencePanel is selected.
  /// </summary>
  [SerializeField] public UIMainSelectButtonPanelScript ButtonIngameSettings;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonStatisticsPanel;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonDiplomacyPanel;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonSciencePanel;

  [SerializeField] public UITopActionsPanelScript UITopActionsPanelScript;
  [SerializeField] public UITopSettingsPanelScript UITopSettingsPanelScript;

  [SerializeField] public UITopWorkPanelScript UITopWorkPanelScript;
  [SerializeField] public UITopPetPanelScript UITopPetPanelScript;



  [SerializeField] public UITopSciencePanelScript UITopSciencePanelScript;
  [SerializeField] public UITopDiplomacyPanelScript UITopDiplomacyPanelScript;
  [SerializeField] public UITopStatisticsPanelScript UITopStatisticsPanelScript;

  [SerializeField] public UITopSlotDefencePanelScript UITopSlotDefencePanelScript;

  /// <summary>
  /// Status slots that are rebuilt only when UpdateTopNpcsInfoSlot or UpdateTopScienceInfoSlot is
  /// called.
  /// </summary>
  [SerializeField] UITopSlotColonistInfoPanel UITopSlotNpcInfoPanel;
  [SerializeField] UITopSlotScienceInfoPanelScript UITopSlotScienceInfoPanel;

  [SerializeField] UITopSlotTemperaturePanelScript UITopSlotTemperaturePanelScript;

  [SerializeField] public UITopNpcSectionScheduleInfoPanelScript UITopNpcSectionScheduleInfoPanelScript;
  [SerializeField] public UIAICPPanelScript UIAICPPanelScript;
  [SerializeField] public UIAICMarkerPanelScript UIAICMarkerPanelScript;

  /// <summary>
  /// All three images are hidden while the science button is selected, but only
  /// ImageScienceProgress gets a fill amount.
  /// </summary>
  [SerializeField] Image ImageScienceProgress;
  [SerializeField] Image ImageScienceProgress2;
  [SerializeField] Image ImageScienceProgress3;

  /// <summary>
  /// Left-group select buttons, deselected together by SetAllActiveFalseLeft.
  /// </summary>
  [SerializeField] public UIMainSelectButtonPanelScript ButtonTutorialPanel;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonWeaponStatsPanel;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonPriorityStatsPanel;
  [SerializeField] public UIMainSelectButtonPanelScript ButtonItemProductionPanel;

  [SerializeField] public UITopAfterLoadInfoPanelScript UITopAfterLoadInfoPanelScript;

  /// <summary>
  /// Switches the panel GameObjects on before calling their Init, and switches the after-load info
  /// panel off. It ends with ButtonActionCloseAll, so every right-group panel starts hidden and
  /// deselected with no exit-key entry even though its GameObject is active.
  /// </summary>
  public void Init()
  {
    UITopSettingsPanelScript.gameObject.SetActive(true);
    UITopWorkPanelScript.gameObject.SetActive(true);
    UITopPetPanelScript.gameObject.SetActive(true);
    UITopDiplomacyPanelScript.gameObject.SetActive(true);
    UITopStatisticsPanelScript.gameObject.SetActive(true);
    UITopSciencePanelScript.gameObject.SetActive(true);
    UITopAfterLoadInfoPanelScript.gameObject.SetActive(false);

    UITopStatisticsPanelScript.Init();
    UITopSettingsPanelScript.Init();
    UITopWorkPanelScript.Init();
    UITopPetPanelScript.Init();
    UITopDiplomacyPanelScript.Init();

    // The marker panel is given Init before SetNull; the other side panels are only cleared.
    UITopNpcSectionScheduleInfoPanelScript.SetNull();
    UIAICPPanelScript.SetNull();
    UIAICMarkerPanelScript.Init();
    UIAICMarkerPanelScript.SetNull();

    // These left-group panels live on MainManager.UIManager rather than in this object, so they
    // are reached through it.
    MainManager.UIManager.UIWeaponStatsPanelScript.SetNull();
    MainManager.UIManager.UITutorialPanelScript.SetNull();
    MainManager.UIManager.UIPriorityStatsPanelScript.SetNull();
    

    ButtonActionCloseAll();
  }


  /// <summary>
  /// Tears down the child content of the work, pet and science panels and clears the settings
  /// panel's background-music running flags. It then closes the right group last, which also
  /// deselects its buttons and removes their exit-key entries.
  /// </summary>
  public void DestroyAll()
  {
    UITopWorkPanelScript.DestroyAll();
    UITopPetPanelScript.DestroyAll();
    UITopSciencePanelScript.DestroyAll();

    UITopSettingsPanelScript.UISettingsAudioPanelScript.SetAllBGMRunningFalse();

    SetAllActiveFalse();
  }

  public void ButtonActionInagmeSettingsPanel()
  {
    // IS_ACTIVE is read before anything is reset. If the panel is showing, the click only closes
    // the group. Otherwise the group is reset first so that just one right panel stays open, and
    // then settings is shown, selected and pushed to the exit-key menus.
    if (UITopSettingsPanelScript.uiShiftHider.IS_ACTIVE)
    {
      SetAllActiveFalse();
    }
    else
    {
      SetAllActiveFalse();
      UITopSettingsPanelScript.SetActiveFromButton(true);
      ButtonIngameSettings.SetSelected(true);
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.SETTINGS);
    }


    // Plays in both branches, so opening and closing sound the same here, unlike the left group.
    AudioKeys.Play("aui_ui_click00");
    
  }

  /// <summary>
  /// Deselects the settings button and drops its SETTINGS exit entry. It leaves the settings
  /// panel's own visibility untouched.
  /// </summary>
  public void SetIngameSettingsDisabled()
  {
    ButtonIngameSettings.SetSelected(false);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.SETTINGS);
  }


  public void ButtonActionStatisticsPanel()
  {
    if (UITopStatisticsPanelScript.uiShiftHider.IS_ACTIVE)
    {
       SetAllActiveFalse();
    }
    else
    {
      SetAllActiveFalse();
      UITopStatisticsPanelScript.SetActive(true);
      ButtonStatisticsPanel.SetSelected(true);
      // Statistics registers under the WORLD exit key, which SetAllActiveFalse removes together
      // with the other three entries.
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.WORLD);
    }

    AudioKeys.Play("aui_ui_click00");
  }

  public void ButtonActionDiplomacyPanel()
  {
    if (UITopDiplomacyPanelScript.uiShiftHider.IS_ACTIVE)
    {
      SetAllActiveFalse();
    }
    else
    {
      SetAllActiveFalse();
      UITopDiplomacyPanelScript.SetActive(true);
      // ReInit comes after SetActive(true), so the panel is refreshed every time it is opened from
      // this button.
      UITopDiplomacyPanelScript.ReInit();
      ButtonDiplomacyPanel.SetSelected(true);
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.DIPLOMACY);
    }

    AudioKeys.Play("aui_ui_click00");
  }
  /// <summary>
  /// Opens diplomacy unconditionally instead of toggling, then asks the panel to show a faction for
  /// the given target. withClick lets a caller open it without the click sound. The three overloads
  /// differ only in what they pass to TryOpenFactionInfo.
  /// </summary>
  public void OpenDiplomacyMenu(int aiPlayerIDTo, bool withClick)
  {
    SetAllActiveFalse();
    UITopDiplomacyPanelScript.SetActive(true);
    UITopDiplomacyPanelScript.ReInit();
    UITopDiplomacyPanelScript.TryOpenFactionInfo(aiPlayerIDTo);
    ButtonDiplomacyPanel.SetSelected(true);
    UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.DIPLOMACY);

    if (withClick)
    {
      AudioKeys.Play("aui_ui_click00");
    }
  }
  /// <summary>
  /// Same sequence as the other overloads, with a list of AI player ids handed to
  /// TryOpenFactionInfo.
  /// </summary>
  public void OpenDiplomacyMenu(List<int> aiPlayerIDsTo, bool withClick)
  {
    SetAllActiveFalse();
    UITopDiplomacyPanelScript.SetActive(true);
    UITopDiplomacyPanelScript.ReInit();
    UITopDiplomacyPanelScript.TryOpenFactionInfo(aiPlayerIDsTo);
    ButtonDiplomacyPanel.SetSelected(true);
    UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.DIPLOMACY);

    if (withClick)
    {
      AudioKeys.Play("aui_ui_click00");
    }
  }
  /// <summary>
  /// Same sequence as the other overloads, with the faction controller itself handed to
  /// TryOpenFactionInfo.
  /// </summary>
  public void OpenDiplomacyMenu(AIFactionController aiFactionController, bool withClick)
  {
    SetAllActiveFalse();
    UITopDiplomacyPanelScript.SetActive(true);
    UITopDiplomacyPanelScript.ReInit();
    UITopDiplomacyPanelScript.TryOpenFactionInfo(aiFactionController);
    ButtonDiplomacyPanel.SetSelected(true);
    UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.DIPLOMACY);

    if (withClick)
    {
      AudioKeys.Play("aui_ui_click00");
    }
  }

  public void ButtonActionSciencePanel()
  {
    if (UITopSciencePanelScript.uiShiftHider.IS_ACTIVE)
    {
      SetAllActiveFalse();
    }
    else
    {
      SetAllActiveFalse();
      UITopSciencePanelScript.SetActive(true);
      ButtonSciencePanel.SetSelected(true);
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.SCIENCE);
    }

    AudioKeys.Play("aui_ui_click00");

    // A second recalculation is needed here. SetAllActiveFalse ran one while the science button
    // was deselected, so the images were enabled. SetSelected(true) then changed the state, and
    // this call hides the images.
    ReCaluculateScienceProgressImage();
  }

  public void ButtonActionWiki()
  {
  }

  /// <summary>
  /// Closes only the right group; left-group panels stay as they are.
  /// </summary>
  public void ButtonActionCloseAll()
  {
    SetAllActiveFalse();
  }

  /// <summary>
  /// Hides all four right panels, deselects their buttons and removes all four exit entries
  /// whichever panel was open. The science images are recomputed last, so they reappear once the
  /// science button is deselected.
  /// </summary>
  public void SetAllActiveFalse()
  {
    UITopSettingsPanelScript.SetActive(false);
    UITopStatisticsPanelScript.SetActive(false);
    UITopDiplomacyPanelScript.SetActive(false);
    UITopSciencePanelScript.SetActive(false);

    ButtonIngameSettings.SetSelected(false);
    ButtonStatisticsPanel.SetSelected(false);
    ButtonDiplomacyPanel.SetSelected(false);
    ButtonSciencePanel.SetSelected(false);

    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.SCIENCE);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.WORLD);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.DIPLOMACY);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.SETTINGS);

    ReCaluculateScienceProgressImage();
  }

  /// <summary>
  /// Resets the left group and selects the tutorial button. It does not itself show the tutorial
  /// panel or add the TUTORIAL exit entry before calling TutorialManager.SetStartTutorial.
  /// </summary>
  public void ActivateTutorialPanelOnStart()
  {
    SetAllActiveFalseLeft();
    ButtonTutorialPanel.SetSelected(true);
    TutorialManager.SetStartTutorial();
  }
  public void ButtonActionTutorialPanel()
  {
    // Captured before SetAllActiveFalseLeft nulls the panel, so the toggle decision reflects the
    // state before this click.
    bool wasActive = MainManager.UIManager.UITutorialPanelScript.uiShiftHider.IS_ACTIVE;
    SetAllActiveFalseLeft();

    if (wasActive)
    {
      // The deeper click marks closing; opening uses the normal click.
      AudioKeys.Play("aui_ui_click00_deep");
    }
    else
    {
      ButtonTutorialPanel.SetSelected(true);
      MainManager.UIManager.UITutorialPanelScript.SetActive();
      AudioKeys.Play("aui_ui_click00");
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.TUTORIAL);
    }
  }
  /// <summary>
  /// Explicit open or close with no toggling. Closing touches only the tutorial panel and its
  /// TUTORIAL entry, not the rest of the left group.
  /// </summary>
  public void OpenTutorial(bool isOpening)
  {
    if (isOpening)
    {
      SetAllActiveFalseLeft();
      ButtonTutorialPanel.SetSelected(true);
      MainManager.UIManager.UITutorialPanelScript.SetActive();
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.TUTORIAL);
    }
    else
    {
      MainManager.UIManager.UITutorialPanelScript.SetNull();
      UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.TUTORIAL);
    }

  }

  /// <summary>
  /// Toggle in the same pattern as the tutorial button. Opening goes through the stats panel's
  /// ReInit, and the panel registers under the STATS exit key.
  /// </summary>
  public void ButtonActionWeaponStatsPanel()
  {
    bool wasActive = MainManager.UIManager.UIWeaponStatsPanelScript.uiShiftHider.IS_ACTIVE;
    SetAllActiveFalseLeft();

    if (wasActive)
    {
      AudioKeys.Play("aui_ui_click00_deep");
    }
    else
    {
      ButtonWeaponStatsPanel.SetSelected(true);
      MainManager.UIManager.UIWeaponStatsPanelScript.ReInit();
      AudioKeys.Play("aui_ui_click00");
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.STATS);
    }
  }

  /// <summary>
  /// Same toggle pattern, opening through ReInit and registering under PRIORITY.
  /// </summary>
  public void ButtonActionPriorityStatsPanel()
  {
    bool wasActive = MainManager.UIManager.UIPriorityStatsPanelScript.uiShiftHider.IS_ACTIVE;
    SetAllActiveFalseLeft();

    if (wasActive)
    {
      AudioKeys.Play("aui_ui_click00_deep");
    }
    else
    {
      ButtonPriorityStatsPanel.SetSelected(true);
      MainManager.UIManager.UIPriorityStatsPanelScript.ReInit();
      AudioKeys.Play("aui_ui_click00");
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.PRIORITY);
    }
  }

  /// <summary>
  /// Same toggle pattern, opening through ReInit and registering under ITEMPRODUCTION.
  /// </summary>
  public void ButtonActionItemProductionPanel()
  {
    bool wasActive = MainManager.UIManager.UIItemProductionPanelScript.uiShiftHider.IS_ACTIVE;
    SetAllActiveFalseLeft();

    if (wasActive)
    {
      AudioKeys.Play("aui_ui_click00_deep");
    }
    else
    {
      ButtonItemProductionPanel.SetSelected(true);
      MainManager.UIManager.UIItemProductionPanelScript.ReInit();
      AudioKeys.Play("aui_ui_click00");
      UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.ITEMPRODUCTION);
    }
  }

  /// <summary>
  /// Does nothing if the panel is already showing. Otherwise it updates only the left-group
  /// bookkeeping (reset, button selected, exit entry added). It neither calls ReInit nor plays a
  /// sound.
  /// </summary>
  public void OpenItemProductionPanelScriptFromButton()
  {
    bool wasActive = MainManager.UIManager.UIItemProductionPanelScript.uiShiftHider.IS_ACTIVE;
    if (wasActive)
    {
      return;
    }

    SetAllActiveFalseLeft();
    ButtonItemProductionPanel.SetSelected(true);
    UIExitKeyManager.AddMenu(UIExitKeyManager.MENU.ITEMPRODUCTION);
  }

  /// <summary>
  /// Left-group counterpart of SetAllActiveFalse: nulls the four panels, deselects their buttons
  /// and removes their four exit entries.
  /// </summary>
  public void SetAllActiveFalseLeft()
  {
    MainManager.UIManager.UITutorialPanelScript.SetNull();
    MainManager.UIManager.UIWeaponStatsPanelScript.SetNull();
    MainManager.UIManager.UIPriorityStatsPanelScript.SetNull();
    MainManager.UIManager.UIItemProductionPanelScript.SetNull();

    ButtonTutorialPanel.SetSelected(false);
    ButtonWeaponStatsPanel.SetSelected(false);
    ButtonPriorityStatsPanel.SetSelected(false);
    ButtonItemProductionPanel.SetSelected(false);

    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.PRIORITY);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.STATS);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.TUTORIAL);
    UIExitKeyManager.RemoveMenu(UIExitKeyManager.MENU.ITEMPRODUCTION);
  }

  /// <summary>
  /// Fill is 0.05 + factor × 0.95, so a bar with no progress still shows a 5% sliver: factor 0
  /// gives 0.05, 0.5 gives 0.525 and 1 gives 1.0. With no current progress info the fill is 0 and
  /// the method returns early. The visibility flags are set first so they apply in both cases.
  /// </summary>
  public void ReCaluculateScienceProgressImage()
  {
    ImageScienceProgress.enabled = !ButtonSciencePanel.IsSelected;
    ImageScienceProgress2.enabled = !ButtonSciencePanel.IsSelected;
    ImageScienceProgress3.enabled = !ButtonSciencePanel.IsSelected;

    ScienceFieldProgressInfo ifno = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain();
    if(ifno == null)
    {
      ImageScienceProgress.fillAmount = 0f;
      return;
    }

    ImageScienceProgress.fillAmount = 0.05f + (ifno.GetProgressFactor() * 0.95f);
  }

  public void UpdateTopNpcsInfoSlot()
  {
    UITopSlotNpcInfoPanel.ReInit();
  }
  public void UpdateTopScienceInfoSlot()
  {
    UITopSlotScienceInfoPanel.ReInit();
  }

  #region Colonists and Normal Creatures
  /// <summary>
  /// Recomputes the scroll content height of both the work and pet lists.
  /// </summary>
  public void ReInitOnAnyCreatureAddRemove()
  {
    UITopWorkPanelScript.RecalculateScrollRectContentHeight();
    UITopPetPanelScript.RecalculateScrollRectContentHeight();
  }
  #endregion
  /// <summary>
  /// Both panels are reset first, so the height recalculation that follows measures content in the
  /// new mode.
  /// </summary>
  public void ResetOnOverViewModeChange()
  {
    
    UITopWorkPanelScript.ResetOnOverViewModeChange();
    UITopPetPanelScript.ResetOnOverViewModeChange();

    ReInitOnAnyCreatureAddRemove();
  }
}
