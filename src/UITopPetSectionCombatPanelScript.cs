/*
 * Holds a pet row's combat-mode button and invalid-state image, and forwards a button press to
 * ActionCombatMode. That delegate must be assigned before the press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITopPetSectionCombatPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image ImagePanel;
    [SerializeField]
    public UIButtonSwitch UIButtonCombatMode;
    [SerializeField]
    public Image ImageCombatInvalid;

    public System.Action ActionCombatMode;

    public void ButtonActionCombatMode()
    {
        ActionCombatMode.Invoke();
    }
}
