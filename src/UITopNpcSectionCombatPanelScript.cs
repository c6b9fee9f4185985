/*
 * Holds the combat-mode switch and invalid marker, and forwards the button click to
 * ActionCombatMode, which must be assigned before use.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UITopNpcSectionCombatPanelScript : MonoBehaviour
{
  [SerializeField] public Image ImagePanel;

  [SerializeField] public UIButtonSwitch UIButtonCombatMode;
  [SerializeField] public Image ImageCombatInvalid;

  public Action ActionCombatMode;

  public void ButtonActionCombatMode()
  {
    ActionCombatMode();
  }
}
