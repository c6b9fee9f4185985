/*
 * A single row in the NPC info panel that shows a title with either a level and talent stars, a
 * price, or an age. The price text is optional and is only written when it is assigned.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UITradeNpcInfoPriceSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textTile;
    [SerializeField]
    private TextMeshProUGUI textCount;
    [SerializeField]
    private TextMeshProUGUI textPrice;
    [SerializeField]
    private Image imageStars0;
    [SerializeField]
    private Image imageStars1;
    [SerializeField]
    private List<Image> imagesPanels = new List<Image>();

    /// <summary>
    /// Both star images are cleared first; talent 1 then shows the first star and talent 2 the
    /// second, and any other value shows none.
    /// </summary>
    public void ReInitSkill(string title, int level, int talent, decimal price)
    {
        textTile.text = title;
        textCount.text = level.ToString();
        if (textPrice != null)
        {
            textPrice.text = AITradeManager.ConvertToCurrencyString(price);
        }

        imageStars0.enabled = false;
        imageStars1.enabled = false;
        if (talent == 1)
        {
            imageStars0.enabled = true;
        }
        if (talent == 2)
        {
            imageStars1.enabled = true;
        }
    }

    /// <summary>
    /// Traits set only the title and price; the count and star images keep whatever they last
    /// showed.
    /// </summary>
    public void ReInitTrait(string title, decimal price)
    {
        textTile.text = title;
        if (textPrice != null)
        {
            textPrice.text = AITradeManager.ConvertToCurrencyString(price);
        }
    }

    public void ReInitSo(string title, decimal price)
    {
        textTile.text = title;
        if (textPrice != null)
        {
            textPrice.text = AITradeManager.ConvertToCurrencyString(price);
        }
    }

    /// <summary>
    /// Writes the age into the count text and leaves the price text untouched.
    /// </summary>
    public void ReInitAgeSkill(string title, int age)
    {
        textTile.text = title;
        textCount.text = age.ToString();
    }

    public void ReInitFinal(string title, decimal price)
    {
        textTile.text = title;
        if (textPrice != null)
        {
            textPrice.text = AITradeManager.ConvertToCurrencyString(price);
        }
    }
}
