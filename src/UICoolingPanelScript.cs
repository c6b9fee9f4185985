/*
 * ReInit only checks whether a cooling component is selected and otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICoolingPanelScript : MonoBehaviour
{

    public void ReInit()
    {

        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentCooling == null) { return; }

    }

}
