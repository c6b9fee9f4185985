/*
 * Shows the status, distance and owner color of one end-event spaceship. UpdateValues picks the
 * status text and the distance from State. A ship that is not launched shows 0m. A launching ship
 * shows the local y position of its space program ship object. A launched ship uses a time-based
 * distance model. The color image is hidden for the main owner; for any other owner it is tinted
 * with that player's panel color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCRadioComponentLDCSSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI textTitle;

    [SerializeField]
    public TextMeshProUGUI textStatus;

    [SerializeField]
    public TextMeshProUGUI textDistance;

    [SerializeField]
    private Image imagePlayerColor;

    public AIEndEventManager.AIEndEventSpaceShipInfo AIEndEventSpaceShipInfo;

    /// <summary>
    /// These four fields define the launched distance model: start at 100, speed rises linearly
    /// from 10 to 300 over the first 60 seconds, then stays at 300.
    /// </summary>
    private float startDistance = 100f;

    private float startBoost = 10f;

    private float maxBoost = 300f;

    private float boostTime = 60f;

    public void ReInit(AIEndEventManager.AIEndEventSpaceShipInfo spaceShipInfo)
    {
        AIEndEventSpaceShipInfo = spaceShipInfo;
        UpdateValues();
    }

    public void UpdateValues()
    {
        textTitle.text = "ACollo 13";
        if (AIEndEventSpaceShipInfo.State == AIEndEventManager.AIEndEventSpaceShipInfo.STATE.NOT_LAUNCHED)
        {
            textStatus.text = LanguageManager.GetEntry("ui_ingame_bc_menu_ldcs_panel_status_notlaunched_title");
            textDistance.text = "0m";
        }
        else if (AIEndEventSpaceShipInfo.State == AIEndEventManager.AIEndEventSpaceShipInfo.STATE.IS_LAUNCHUNG)
        {
            textStatus.text = LanguageManager.GetEntry("ui_ingame_bc_menu_ldcs_panel_status_islaunching_title");
            // The cast to int drops the fraction, so 42.9 is shown as 42m.
            textDistance.text = ((int)CalculateSpaceShipDistanceDirect()).ToString() + "m";
        }
        else if (AIEndEventSpaceShipInfo.State == AIEndEventManager.AIEndEventSpaceShipInfo.STATE.LAUNCHED)
        {
            textStatus.text = LanguageManager.GetEntry("ui_ingame_bc_menu_ldcs_panel_status_launched_title");
            textDistance.text = ((int)CalculateSpaceShipDistanceLaunched()).ToString() + "m";
        }
        // The main owner gets no color marker.
        if (AIEndEventSpaceShipInfo.AIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            imagePlayerColor.enabled = false;
            return;
        }
        imagePlayerColor.enabled = true;
        imagePlayerColor.color = AIEndEventSpaceShipInfo.AIPlayer.AIPlayerMaterialContainer.MCs.ColorNamePanels;
    }

    private float CalculateSpaceShipDistanceDirect()
    {
        BuildComponentSpaceProgram buildComponentSpaceProgram = AIEndEventManager.GetBuildComponentSpaceProgram(AIEndEventSpaceShipInfo.AIPlayer.OwnerID);
        // Returns 0 when the owner has no space program component.
        if (buildComponentSpaceProgram == null)
        {
            return 0f;
        }
        return buildComponentSpaceProgram.BuildComponentSpaceProgramSpaceShip.transform.localPosition.y;
    }

    private float CalculateSpaceShipDistanceLaunched()
    {
        // Dividing by 1000 turns the timestamp difference into seconds, so both values are treated
        // as milliseconds.
        float secondsSinceLaunch = (NTTimeManager.NTTimeGame - AIEndEventSpaceShipInfo.TimeStampLaunched) / 1000f;
        if (secondsSinceLaunch < boostTime)
        {
            float boostFraction = secondsSinceLaunch / boostTime;
            // This is the distance under a linearly rising speed. At 30 seconds the fraction is
            // 0.5, giving 100 + 60·0.5·10 + 60·0.5·290·0.5/2 = 100 + 300 + 2175 = 2575.
            return startDistance + boostTime * boostFraction * startBoost + boostTime * boostFraction * (maxBoost - startBoost) * boostFraction / 2f;
        }
        // After the ramp the full ramp distance is 100 + 600 + 8700 = 9400, plus 300 per extra
        // second. At 70 seconds this gives 9400 + 3000 = 12400. The result matches the ramp
        // formula at exactly 60 seconds.
        return startDistance + boostTime * startBoost + boostTime * (maxBoost - startBoost) / 2f + (secondsSinceLaunch - boostTime) * maxBoost;
    }
}
