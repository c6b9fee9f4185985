/*
 * Tutorial panel with empty initialization whose close button calls the top main panel's close-all
 * action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopTutorialPanelScript : UIShiftOutObject
{
    public void Init()
    {
    
    }

    public void ButtonActionClose()
    {
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
    }
}
