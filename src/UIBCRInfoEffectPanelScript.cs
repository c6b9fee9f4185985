/*
 * Fills one row of the repair info list with a damage effect's message and its percentage change,
 * and colors the row by how severe the effect is. UIBCRInfoPanelScript creates these rows and
 * calls ReInit on them again on every refresh, passing the build component and one entry of its
 * repair effect list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCRInfoEffectPanelScript : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI textMsg;
    [SerializeField]
    private TextMeshProUGUI textValue;

    //#################################################################################

    public void ReInit(BuildComponent buildComponent, BCMEffectTypeController.BCMEffectTypeInfo bcmETI)
    {
        float value = 0f;
        // Effects that disable the component show a dash instead of a number and color both texts
        // negative. Returning early skips the percentage formatting below.
        if (bcmETI.DamageEffect == BuildComponent.BC_EFFECT_TYPE.NON_FUNCTIONAL ||
            bcmETI.DamageEffect == BuildComponent.BC_EFFECT_TYPE.NOT_USABLE)
        {
            textMsg.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
            textValue.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE;
            textValue.text = "-";
            textMsg.text = LanguageManager.ReplaceValues(BuildComponent.GetMsgByDamageEffect(bcmETI.DamageEffect), new string[] { string.Empty });
            return;
        }

        if (bcmETI.DamageEffect == BuildComponent.BC_EFFECT_TYPE.BATTERYCAPACITY)
        {
            // If the battery controller is null, value stays at 0.
            if (buildComponent.BCM.BCMPowerBatteryController != null)
            {
                // Subtracting 1 turns the controller value into a signed change. For example, 0.75
                // gives -0.25, which is shown as -25%.
                value = buildComponent.BCM.BCMPowerBatteryController.GetAllowedValue01() - 1f;
            }
        }
        else if (bcmETI.DamageEffect == BuildComponent.BC_EFFECT_TYPE.POWERGENERATION)
        {
            if (buildComponent.BCM.BCMPowerGeneratorController != null)
            {
                value = buildComponent.BCM.BCMPowerGeneratorController.GetDestroyValue01() - 1f;
            }
        }
        else
        {
            // Every other effect type uses the value stored on the effect info as it is.
            value = bcmETI.Value;
        }

        // The format string "#." rounds to a whole number with no decimals. The "+" prefix is
        // added only for positive values, since negative numbers already carry their own sign: 0.1
        // gives "+10%".
        textValue.text = (value > 0 ? "+" : string.Empty) + (100f * value).ToString("#.") + "%";
        textMsg.text = LanguageManager.ReplaceValues(BuildComponent.GetMsgByDamageEffect(bcmETI.DamageEffect), new string[] { string.Empty });

        textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        textValue.color = MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE; // things should only get worse
    }

}
