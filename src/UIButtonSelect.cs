/*
 * Declares a button type that adds nothing to UIMainSelectButtonPanelScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonSelect : UIMainSelectButtonPanelScript
{
   
}
