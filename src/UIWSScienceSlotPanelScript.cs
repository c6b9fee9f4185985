/*
 * Fills one row of a research overview panel, either for a single research entry or as a closing
 * sum row. For an entry, each science-point requirement is looked up by its type. Its required
 * points times ScienceManager.GetItemSFResearchTime go into one of four columns, picked by the
 * point type's ID from 0 to 3. All of them add up to a total, shown both as it is and divided by
 * 60.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIWSScienceSlotPanelScript : MonoBehaviour
{
    [SerializeField] Image imagePanel = null;
    [SerializeField] Image imageItem = null;
    [SerializeField] public TextMeshProUGUI textTitle = null;
    [SerializeField] public TextMeshProUGUI textBSP = null;
    [SerializeField] public TextMeshProUGUI textMSP = null;
    [SerializeField] public TextMeshProUGUI textCSP = null;
    [SerializeField] public TextMeshProUGUI textNSP = null;
    [SerializeField] public TextMeshProUGUI textFRT = null; 
    [SerializeField] public TextMeshProUGUI textFRTH = null;

    public ItemSF Item = null;

    public void ReInit(ItemSF itemSF, Color color, bool isSum = false, float sum = 0)
    {
        Item = itemSF;

        // Sum rows hide the icon, blank every column but the last, and show the caller's sum with
        // a "d" suffix; the color argument is not applied in this branch.
        if (isSum)
        {
            imageItem.enabled = false;
            textTitle.text = "Sum:";
            textBSP.text = string.Empty;
            textMSP.text = string.Empty;
            textCSP.text = string.Empty;
            textNSP.text = string.Empty;
            textFRT.text = string.Empty;
            textFRTH.text = V(sum) + "d";
        }
        else
        {
            imagePanel.color = color;
            imageItem.sprite = itemSF.SpriteValid;
            textTitle.text = itemSF.Title;
            // Columns start as dashes, so point types the entry doesn't need stay "-".
            textBSP.text = V(0);
            textMSP.text = V(0);
            textCSP.text = V(0);
            textNSP.text = V(0);

            float time = 0;
            foreach (ItemSF.ItemSciencePointInfo info in itemSF.ItemSciencePointInfos)
            {
                ItemSP sp = ItemDataBase.GetItemSPByID(info.ScienceType);

                // A point type whose ID is outside 0 to 3 adds nothing to the total and fills no
                // column.
                if (sp.ID == 0)
                {
                    time += info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp);
                    textBSP.text = V(info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp)); //die erforschungszeit in minuten
                }
                if (sp.ID == 1)
                {
                    time += info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp);
                    textMSP.text = V(info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp));
                }
                if (sp.ID == 2)
                {
                    time += info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp);
                    textCSP.text = V(info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp));
                }
                if (sp.ID == 3)
                {
                    time += info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp);
                    textNSP.text = V(info.MaxRequiredPoints * ScienceManager.GetItemSFResearchTime(sp));
                }
            }

            textFRT.text = V(time);
            // Example: requirements worth 90 and 30 give a total of 120, shown as "120" and,
            // divided by 60, as "2".
            textFRTH.text = V(time / 60);
        }
    }

    /// <summary>
    /// Zero shows as "-"; anything else shows with at most two decimals.
    /// </summary>
    private string V(float value)
    {
        return value == 0 ? "-" : value.ToString("0.##");
    }
}
