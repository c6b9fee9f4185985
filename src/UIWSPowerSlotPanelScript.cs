/*
 * Fills one row of a power overview panel from a build item: its sprite, its title, then power
 * figures chosen by which power module the item carries. ReInit checks the modules in a fixed
 * order (generator, consumer, battery) and uses the first one whose amount is non-zero. An item
 * with both a generator and a consumer module therefore shows only generator figures. Every number
 * passes through V, which turns zero into a dash.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIWSPowerSlotPanelScript : MonoBehaviour
{
    [SerializeField] Image imageItem = null;
    [SerializeField] public TextMeshProUGUI textTitle = null; 
    [SerializeField] public TextMeshProUGUI textUPC = null;
    [SerializeField] public TextMeshProUGUI textUPCD = null;
    [SerializeField] public TextMeshProUGUI textUB = null;
    [SerializeField] Image imageR = null;
    [SerializeField] public TextMeshProUGUI textR = null; 
    [SerializeField] public TextMeshProUGUI textRPD = null;

    public Item Item = null;

    public void ReInit(ItemBuildComponent item)
    {
        Item = item;

        imageItem.sprite = item.PSIItem.ItemSprite;
        textTitle.text = item.PSIItem.Title;

        // Generator branch: the per-day column is the unit figure times 24, so 5 units gives 120.
        // The fuel columns then come from the first fuel entry, from a reactor's default fuel rod,
        // or stay empty.
        if (item.PSIBuildModules.PSIMBuildPowerGeneratorInfo != null && item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits != 0)
        {
            textUPC.text = V(item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits);
            textUPCD.text = V(item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits * 24);
            // Solar generators also scale the daily figure by WeatherManager.GETDAYTIMELENGTH(),
            // overwriting the plain 24-times value set just above.
            if(item.PSIBuildGeneral.PrefabBuildComponent != null && item.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentPowerSolarGenerator>() != null)
            {
                textUPCD.text = V(item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits * 24 * WeatherManager.GETDAYTIMELENGTH());
            }
            textUB.text = V(0);

            if (item.PSIBuildModules.PSIBuildFuelInfos.Count != 0)
            {
                // Only the first fuel entry is shown, even when several are listed.
                imageR.sprite = ItemDataBase.GetItemByID(item.PSIBuildModules.PSIBuildFuelInfos[0].ItemID).PSIItem.ItemSprite;
                textR.text = V(item.PSIBuildModules.PSIBuildFuelInfos[0].MaxCount);
                textRPD.text = V(CaluclateResourcesPerDay(item.PSIBuildModules.PSIBuildFuelInfos[0].MaxCount, item.PSIBuildModules.PSIBuildFuelInfos[0].FullConsumeTime));
                imageR.enabled = true;
            }
            else if (item is ItemBuildComponentReactorComponent && ((ItemBuildComponentReactorComponent)item).PSIBuildComponentReactorComponent.ComponentType == BuildReactorManager.COMPONENT_TYPE.REACTOR)
            {
                // A reactor without fuel entries shows a single rod of the default rod item,
                // consumed over PSIFuelRodInfo.ConsumeTime.
                imageR.sprite = ItemDataBase.GetItemByID(((ItemBuildComponentReactorComponent)item).PSIBuildComponentReactorComponent.PSIFuelRodInfo.ItemIDDefault).PSIItem.ItemSprite;
                textR.text = V(1);
                textRPD.text = V(CaluclateResourcesPerDay(1, ((ItemBuildComponentReactorComponent)item).PSIBuildComponentReactorComponent.PSIFuelRodInfo.ConsumeTime));
                imageR.enabled = true;
            }
            else
            {
                textR.text = V(0);
                textRPD.text = V(0);
                // The sprite is left as it was but hidden, so an icon from an earlier ReInit does
                // not show on this row.
                imageR.enabled = false;
            }
        }
        else if (item.PSIBuildModules.PSIMBuildPowerConsumerInfo != null && item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits != 0)
        {
            // Consumers show their required units negated, so V renders 5 as "-5", while zero
            // stays a lone dash.
            textUPC.text = V(-item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits);
            textUPCD.text = V(-item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits * 24);
            textUB.text = V(0);
            textR.text = V(0);
            textRPD.text = V(0);
            imageR.enabled = false;
        }
        else if (item.PSIBuildModules.PSIMBuildPowerBatteryInfo != null && item.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits != 0)
        {
            textUPC.text = V(0);
            textUPCD.text = V(0);
            textUB.text = V(item.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits);
            textR.text = V(0);
            textRPD.text = V(0);
            imageR.enabled = false;
        }
        else
        {
            textUPC.text = V(0);
            textUPCD.text = V(0);
            textUB.text = V(0);
            textR.text = V(0);
            textRPD.text = V(0);
            imageR.enabled = false;
        }
    }

    /// <summary>
    /// Scales a count consumed every consumeTime minutes up to a 1440-minute day: 2 items every 60
    /// minutes gives 1440 / 60 * 2 = 48.
    /// </summary>
    private float CaluclateResourcesPerDay(float maxResources, float consumeTime)
    {
        return 1440.0f / consumeTime * maxResources; //1440 = (24h * 60m) / f = = n / t -> f = h * m = (n / t) * 1440
    }

    /// <summary>
    /// Zero becomes "-"; other values keep at most two decimals, so 3.14159 gives "3.14" and 48
    /// gives "48".
    /// </summary>
    private string V(float value)
    {
        return value == 0 ? "-" : value.ToString("0.##");
    }
}
