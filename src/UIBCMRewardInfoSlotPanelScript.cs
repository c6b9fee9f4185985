/*
 * Fills one reward slot with an item's sprite, title and count, and marks quest-type resources
 * with a localized label.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIBCMRewardInfoSlotPanelScript : MonoBehaviour
{
    [SerializeField] private Image imageItem;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textCount;
    [SerializeField] private TextMeshProUGUI textInfo;

    public void ReInit(ItemUnitResource itemUnit)
    {
        imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
        textTitle.text = itemUnit.Item.PSIItem.Title;
        textCount.text = itemUnit.Count.ToString();

        if (itemUnit.Item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.QUEST)
        {
            textInfo.text = LanguageManager.GetEntry("aiquests_questitem_title");
            textInfo.color = MainManager.Constants.COLOR_KEY_TEXT;
        }
        else
        {
            // Text and color are reset for non-quest items because slot panels are reused for
            // different items.
            textInfo.text = string.Empty;
            textInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }
    }
}
