/*
 * Shows the selected solar generator's panel rotation, light intensity, shadowed share and final
 * output factor as text. ReInit only checks that such a generator is selected before delegating to
 * UpdateSolarPanel. UpdateSolarPanel is public and reads the generator fresh each time it runs.
 */
using UnityEngine;
using TMPro;

public class UIPowerSolarGeneratorPanelScript : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI textRotation;
    [SerializeField]
    TextMeshProUGUI textShadows;
    [SerializeField]
    TextMeshProUGUI textLightItensity;
    [SerializeField]
    TextMeshProUGUI textFinalFactor;

    //
    // methods
    //
    public void ReInit()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerSolarGenerator == null)
        {
            return;
        }

        UpdateSolarPanel();
    }

    public void UpdateSolarPanel()
    {
        if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerSolarGenerator == null)
        {
            return;
        }
        BuildComponentPowerSolarGenerator current = MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPowerSolarGenerator;

        // Rotation keeps two decimals with a degree sign; for example 12.5 becomes "12.50°".
        textRotation.text = (current.RotationCurrent.ToString("0.00")) + "°";
        // The fractions are rounded to whole percentages; for example a LightItensity of 0.456
        // becomes "46%".
        textLightItensity.text = (int)(Mathf.Round(current.LightItensity * 100)) + "%";
        textShadows.text = (int)(Mathf.Round(current.PanelsInShadowCurrent * 100)) + "%";
        textFinalFactor.text = (int)(Mathf.Round(current.FinalFactorCurrent * 100)) + "%";
    }
}
