/*
 * Fills one row of a trade overview panel with an item's sprite, its title and its AI trade price
 * from AITradeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIWSTradeSlotPanelScript : MonoBehaviour
{
    [SerializeField] Image imageItem = null;
    [SerializeField] public TextMeshProUGUI textTitle = null;
    [SerializeField] public TextMeshProUGUI textMD = null;

    public Item Item = null;

    public void ReInit(Item itemE)
    {
        Item = itemE;

        imageItem.sprite = itemE.PSIItem.ItemSprite;
        textTitle.text = itemE.PSIItem.Title;
        AITradePriceInfo aiTradePriceInfo = AITradeManager.GetAITradePriceInfo(itemE.PSIItem.ID);
        // Items without price info show "-". Otherwise the price is rounded to two decimals as a
        // decimal before formatting, so 3.14159 becomes 3.14.
        if(aiTradePriceInfo == null)
        {
            textMD.text = "-";
        }
        else
        {
            textMD.text = AITradeManager.ConvertToCurrencyString(System.Math.Round((decimal)aiTradePriceInfo.Price, 2));
        }
    }

    private string V(float value)
    {
        return value == 0 ? "-" : value.ToString("0.##");
    }
}
