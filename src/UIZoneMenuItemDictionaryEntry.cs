/*
 * Drives one entry in a zone's item list: a row that highlights on hover, with an allowed
 * checkmark and, for corpse resources, a second special checkmark. Init sets up the row from an
 * item. ReInitFromTerrainZone binds the row to a TerrainZoneItems and reads both flags for the
 * entry's Type from ItemsAllowedDict; until that binding, toggling the allowed flag does nothing.
 * A toggle sends the new pair of allowed and special flags through NTSendSetItemsStuffClient, then
 * flips the checkmark locally. Combined-info entries stand for several resources, and the
 * all-quest-items entry stands for every quest resource in the zone.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIZoneMenuItemDictionaryEntry : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField] Image imagePanel = null;
    [SerializeField] TextMeshProUGUI textTitle = null;
    [SerializeField] Image imageIcon = null;
    [SerializeField] UIButtonCheckMark uiCheckMarkItem = null;
    [SerializeField] UIButtonCheckMark uiCheckMarkSpecial = null;
    public Item Item = null;
    public TerrainZoneItems TerrainZoneItems = null;
    /// <summary>
    /// Index into each allowed info's ATIs array; for colonists, 0 is labelled as others' and any
    /// other value as yours.
    /// </summary>
    public byte Type = 0;

    /// <summary>
    /// Hover state, which UpdateSelected maps to the panel color.
    /// </summary>
    bool isPointerIn = false;

    /// <summary>
    /// The checkmark callbacks are wired here, so Init has to run before either checkmark is
    /// pressed.
    /// </summary>
    public void Init(Item item, bool isOn, byte type = 0)
    {
        Item = item;

        textTitle.text = item.PSIItem.Title;
        imageIcon.sprite = item.PSIItem.ItemSprite;
        Type = type;
        if(item is ItemColonist)
        {
            textTitle.text += " (" + (type == 0 ? LanguageManager.GetEntry("ui_ingame_resource_special_type_others") : LanguageManager.GetEntry("ui_ingame_resource_special_type_yours")) + ")";
        }

        uiCheckMarkItem.SetActionDown(ButtonActionCheckMarkDownItem);
        uiCheckMarkSpecial.SetActionDown(ButtonActionCheckMarkDownSpecial);

        // The special checkmark is shown only for corpses: either a plain corpse resource, or a
        // combined entry whose own ID also resolves to a corpse ItemResource.
        if (Item is ItemResource && ((ItemResource)item).PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
        {
            uiCheckMarkSpecial.gameObject.SetActive(true);
        }
        else if (Item is ItemCombinedInfo && ItemDataBase.GetItemByID<ItemResource>(item.PSIItem.ID).PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
        {
            uiCheckMarkSpecial.gameObject.SetActive(true);
        }
        else
        {
            uiCheckMarkSpecial.gameObject.SetActive(false);
        }
        UpdateSelected();
    }

    /// <summary>
    /// Resets the title to the bare item title, without the colonist suffix that Init appends.
    /// </summary>
    public void ReloadRLF()
    {
        if(Item != null)
        {
            textTitle.text = Item.PSIItem.Title;
        }
    }


    public void ReInitFromTerrainZone(TerrainZoneItems terrainZoneItems)
    {
        TerrainZoneItems = terrainZoneItems;
        // A combined entry has no dictionary key of its own. Its state is read from the
        // ItemResource that shares its ID, not from each combined member.
        if(Item is ItemCombinedInfo)
        {
            Item item = ItemDataBase.GetItemByID<ItemResource>(Item.PSIItem.ID);

            uiCheckMarkItem.SetOn(terrainZoneItems.ItemsAllowedDict[item].ATIs[Type].IsAllowed);
            uiCheckMarkSpecial.SetOn(terrainZoneItems.ItemsAllowedDict[item].ATIs[Type].IsSpecial);
        }
        else
        {
            uiCheckMarkItem.SetOn(terrainZoneItems.ItemsAllowedDict[Item].ATIs[Type].IsAllowed);
            uiCheckMarkSpecial.SetOn(terrainZoneItems.ItemsAllowedDict[Item].ATIs[Type].IsSpecial);
        }

        // Both checkmarks are interactive only for the zone's main owner.
        uiCheckMarkItem.SetEnabled(terrainZoneItems.NTIdentity.IsMainOwner());
        uiCheckMarkSpecial.SetEnabled(terrainZoneItems.NTIdentity.IsMainOwner());
    }

    /// <summary>
    /// Flips the allowed flag and resends each target's current special flag unchanged. The new
    /// value is computed from the checkmark before it is flipped, so every send in a loop gets the
    /// same value.
    /// </summary>
    public void ButtonActionCheckMarkDownItem(UIButtonCheckMark u)
    {
        if (TerrainZoneItems != null)
        {
            if (Item.PSIItem.ID == Settings.ITEMID_ALLQUESTITEMS)
            {
                // Walks the whole zone dictionary and sends only for quest resources; every other
                // key is skipped.
                foreach (System.Collections.Generic.KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in TerrainZoneItems.ItemsAllowedDict)
                {
                    ItemResource itemResource = keyValue.Key as ItemResource;
                    if(itemResource != null && itemResource.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.QUEST)
                    {
                        TerrainZoneItems.NTSendSetItemsStuffClient(itemResource, !uiCheckMarkItem.IsOn, keyValue.Value.ATIs[Type].IsSpecial, Type);
                    }
                }
                uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                AudioKeys.Play("aui_ui_checkbox00");
            }
            else if (Item is ItemCombinedInfo)
            {
                // Each combined member keeps its own special flag but gets the shared new allowed
                // value.
                foreach (int itemid in ((ItemCombinedInfo)Item).ItemsCombined)
                {
                    Item item = ItemDataBase.GetItemByID<ItemResource>(itemid);
                    TerrainZoneItemAllowedInfo tziai = TerrainZoneItems.ItemsAllowedDict[item];
                    TerrainZoneItems.NTSendSetItemsStuffClient(item, !uiCheckMarkItem.IsOn, tziai.ATIs[Type].IsSpecial, Type);
                }
                uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                AudioKeys.Play("aui_ui_checkbox00");
            }
            else
            {
                TerrainZoneItemAllowedInfo tiai = TerrainZoneItems.ItemsAllowedDict[Item];
                TerrainZoneItems.NTSendSetItemsStuffClient(Item, !uiCheckMarkItem.IsOn, tiai.ATIs[Type].IsSpecial, Type);
                uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                AudioKeys.Play("aui_ui_checkbox00");
            }
        }
    }

    /// <summary>
    /// Mirror of the item toggle: it keeps each target's allowed flag and flips special. Unlike the
    /// item toggle, it has no all-quest-items branch.
    /// </summary>
    public void ButtonActionCheckMarkDownSpecial(UIButtonCheckMark u)
    {
        if (Item is ItemCombinedInfo)
        {
            foreach (int itemid in ((ItemCombinedInfo)Item).ItemsCombined)
            {
                Item item = ItemDataBase.GetItemByID<ItemResource>(itemid);
                TerrainZoneItemAllowedInfo tziai = TerrainZoneItems.ItemsAllowedDict[item];
                TerrainZoneItems.NTSendSetItemsStuffClient(item, tziai.ATIs[Type].IsAllowed, !uiCheckMarkSpecial.IsOn, Type);
            }
            uiCheckMarkSpecial.SetOn(!uiCheckMarkSpecial.IsOn);
            AudioKeys.Play("aui_ui_checkbox00");
        }
        else
        {
            TerrainZoneItemAllowedInfo tiai = TerrainZoneItems.ItemsAllowedDict[Item];
            TerrainZoneItems.NTSendSetItemsStuffClient(Item, tiai.ATIs[Type].IsAllowed, !uiCheckMarkSpecial.IsOn, Type);
            uiCheckMarkSpecial.SetOn(!uiCheckMarkSpecial.IsOn);
            AudioKeys.Play("aui_ui_checkbox00");
        }
    }

    #region INTERFACES
    /// <summary>
    /// Left clicks are handled on press in OnPointerDown. Any other button opens the item info
    /// panel for this entry at the zone menu position.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // nichts
        }
        else
        {
            MainManager.UIManager.UIItemInfoPanelScript.ReInit(Item, UIManager.POSITION_ITEMZONEMENU_NORMAL);
            AudioKeys.Play("aui_ui_click00_deep");
        }
    }

    /// <summary>
    /// Hovered rows use the 25 panel color and all others the 15 one. Init calls this so that a
    /// reused row starts with the right color.
    /// </summary>
    void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_25;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_15;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }


    /// <summary>
    /// A left press anywhere on the row toggles the allowed flag through the same three branches as
    /// ButtonActionCheckMarkDownItem. It also requires the local side to be the zone's main owner,
    /// the same check that enables the checkmarks.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (TerrainZoneItems != null && TerrainZoneItems.NTIdentity.IsMainOwner())
            {
                if (Item.PSIItem.ID == Settings.ITEMID_ALLQUESTITEMS)
                {
                    foreach (System.Collections.Generic.KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in TerrainZoneItems.ItemsAllowedDict)
                    {
                        ItemResource itemResource = keyValue.Key as ItemResource;
                        if (itemResource != null && itemResource.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.QUEST)
                        {
                            TerrainZoneItems.NTSendSetItemsStuffClient(itemResource, !uiCheckMarkItem.IsOn, keyValue.Value.ATIs[Type].IsSpecial, Type);
                        }
                    }
                    uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                    AudioKeys.Play("aui_ui_checkbox00");
                }
                else if (Item is ItemCombinedInfo)
                {
                    foreach (int itemid in ((ItemCombinedInfo)Item).ItemsCombined)
                    {
                        Item item = ItemDataBase.GetItemByID<ItemResource>(itemid);
                        TerrainZoneItemAllowedInfo tziai = TerrainZoneItems.ItemsAllowedDict[item];
                        TerrainZoneItems.NTSendSetItemsStuffClient(item, !uiCheckMarkItem.IsOn, tziai.ATIs[Type].IsSpecial, Type);
                    }
                    uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                    AudioKeys.Play("aui_ui_checkbox00");
                }
                else
                {
                    TerrainZoneItemAllowedInfo tiai = TerrainZoneItems.ItemsAllowedDict[Item];
                    TerrainZoneItems.NTSendSetItemsStuffClient(Item, !uiCheckMarkItem.IsOn, tiai.ATIs[Type].IsSpecial, Type);
                    uiCheckMarkItem.SetOn(!uiCheckMarkItem.IsOn);
                    AudioKeys.Play("aui_ui_checkbox00");
                }
            }
        }
        else
        {
            // nichts
        }
    }

    #endregion
}
