using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Collapsible section of the zone item menu for one item resource type. It builds one entry per
/// item of that type, shows or hides them on open and close, sizes itself from how many entries are
/// visible, and edits the zone's sort states and, for weapons, its quality range.
/// </summary>
public class UIZoneMenuItemDictionarySection : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textTitle2;
    [SerializeField] private Image imageArrowUp;
    [SerializeField] private Image imageArrowDown;

    [SerializeField] private Image imageSortStateTypeDefault;
    [SerializeField] private Image imageSortStateTypeSpecial;

    [SerializeField] private UIButtonCheckMark uiCheckMarkStateDefault;
    [SerializeField] private UIButtonCheckMark uiCheckMarkStateSpecial;

    [SerializeField] private UIDoubleRangeSlider uiDoubleRangeSliderQuality;
    [SerializeField] private TextMeshProUGUI textQuality;

    /// <summary>
    /// Template that entries are cloned from. Init deactivates it so the template itself never
    /// shows, and each clone is activated by hand.
    /// </summary>
    [SerializeField] private GameObject prefabSlot;
    [SerializeField] private RectTransform parentSlot;

    /// <summary>
    /// Header row whose click toggles this section through ButtonActionOpenClose.
    /// </summary>
    [SerializeField] public UIZoneMenuItemDictionarySectionHead uiZoneMenuItemDictionarySectionHead;
    
    public ItemFunctions.ITEM_RESOURCE_TYPE ItemResourceType;

    /// <summary>
    /// Every entry created by InitSlots, in creation order. It is walked when opening, closing,
    /// resizing, reloading text and rebinding to a zone.
    /// </summary>
    private List<UIZoneMenuItemDictionaryEntry> uiSlots = new List<UIZoneMenuItemDictionaryEntry>();
   
    /// <summary>
    /// Zone whose settings are shown. It stays null until ReInitFromTerrainZone is called, and the
    /// sort-state methods return early while it is null.
    /// </summary>
    public TerrainZoneItems TerrainZoneItems;
    
    /// <summary>
    /// Starts closed, so the ReInitOpen call in Init hides all entries and leaves just the header
    /// height.
    /// </summary>
    public bool IsOpen = false;

    /// <summary>
    /// Height of the header and of each visible entry, used by ReSize and GetSize.
    /// </summary>
    [SerializeField] private float yAdd = 30f;
    /// <summary>
    /// Height last computed by ReSize, kept public so the parent panel can read it.
    /// </summary>
    public float YSize = 0f;

    /// <summary>
    /// Order matters here: the checkmark callbacks and the header link are set first, the template
    /// is hidden before cloning, entries are built, and then ReInitOpen applies the closed state
    /// and size.
    /// </summary>
    public void Init(ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType)
    {
        uiCheckMarkStateDefault.SetActionDown(ButtonActionChangeStortStateType);
        uiCheckMarkStateSpecial.SetActionDown(ButtonActionChangeStortStateType);

        uiZoneMenuItemDictionarySectionHead.Init(this);

        prefabSlot.gameObject.SetActive(false);

        ItemResourceType = itemResourceType;
        textTitle.text = ItemFunctions.GetItemResourceTypeName(ItemResourceType);
          
        InitSlots();

        ReInitOpen();

        // The special sort-state checkmark and the second title are shown just for corpses, and
        // the quality slider just for weapons.
        if (itemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
        {
            uiCheckMarkStateSpecial.gameObject.SetActive(true);
            textTitle2.enabled = true;
            textTitle2.text = LanguageManager.GetEntry("ui_ingame_resource_decay_type_decomposing");
        }
        else
        {
            uiCheckMarkStateSpecial.gameObject.SetActive(false);
            textTitle2.enabled = false;
        }

        if (itemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON)
        {
            uiDoubleRangeSliderQuality.Init();
            uiDoubleRangeSliderQuality.gameObject.SetActive(true);
            textQuality.enabled = true;
        }
        else
        {
            uiDoubleRangeSliderQuality.gameObject.SetActive(false);
            textQuality.enabled = false;
        }
    }

    /// <summary>
    /// Reapplies the localized texts after a language change, for the header and for each entry.
    /// </summary>
    public void ReloadRLF()
    {
        textTitle.text = ItemFunctions.GetItemResourceTypeName(ItemResourceType);

        if(ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
        {
            textTitle2.text = LanguageManager.GetEntry("ui_ingame_resource_decay_type_decomposing");
        }

        foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
        {
            uiSlot.ReloadRLF();
        }

    }

    /// <summary>
    /// Builds the entries from the database list for this resource type. For the quest type, the
    /// first pass creates a single entry for the all-quest-items resource and stops, so an empty
    /// list creates none. An item with combined info gets an entry built from that info. An item
    /// without combined info that is marked as blocked is skipped.
    /// </summary>
    private void InitSlots()
    {
        List<Item> items = ItemDataBase.GetResourceItemListSL(ItemResourceType);

        byte colonistsCount = 0;

        for (int i = 0; i < items.Count; i++)
        {
            if (ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.QUEST)
            {
                ItemResource iR = ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_ALLQUESTITEMS);

                // ADD A CELL
                UIZoneMenuItemDictionaryEntry uiItemCL = UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemDictionaryEntry>(prefabSlot, parentSlot, uiSlots);
                uiItemCL.gameObject.SetActive(true);
                uiItemCL.Init(iR, true, colonistsCount);
                break;
            }
            ItemCombinedInfo cCd = ItemDataBase.GetItemCombinedInfoByID(items[i].PSIItem.ID);

            if (cCd != null)
            {
                // ADD A CELL
                UIZoneMenuItemDictionaryEntry uiItemCL = UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemDictionaryEntry>(prefabSlot, parentSlot, uiSlots);
                uiItemCL.gameObject.SetActive(true);
                uiItemCL.Init(cCd, true, colonistsCount);
            }
            else
            {
                if (items[i].PSIItem.IsBlockedByCombinedInfo)
                {
                    continue;
                }

                // ADD A CELL
                UIZoneMenuItemDictionaryEntry uiItemCL = UITools.CreateAndLinkPanelPrefab<UIZoneMenuItemDictionaryEntry>(prefabSlot, parentSlot, uiSlots);
                uiItemCL.gameObject.SetActive(true);
                uiItemCL.Init(items[i], true, colonistsCount);

                // Each colonist item produces two entries. The first visit sees count 0, sets it
                // to 1 and steps i back, so the same item is visited again. That second visit
                // creates an entry with count 1 and resets the count to 0 before moving on.
                if (items[i] is ItemColonist)
                {
                    if (colonistsCount == 0)
                    {
                        colonistsCount++;
                        i--;
                    }
                    else
                    {
                        colonistsCount = 0;
                    }
                }
            }


          
        }

        // Resizes once, after all entries exist.
        ReSize();
    }

    /// <summary>
    /// Unlike ReInitOpen, this keeps every entry hidden while the section is closed. When it is
    /// open, it hides the entries whose item is still explorer-locked for the main owner.
    /// </summary>
    public void ReInitExplorerMode()
    {
        foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
        {
            uiSlot.gameObject.SetActive(IsOpen && !ItemExplorationManager.IsItemExplorerLocked(uiSlot.Item, NTSettings.MAIN_OWNER_ID));
        }

        ReSize();
    }

    /// <summary>
    /// Toggles the section from a header click, plays the open or close sound, then asks the items
    /// panel to refresh its open/close buttons and recompute its layout from the new YSize.
    /// </summary>
    public void ButtonActionOpenClose()
    {
        IsOpen = !IsOpen;

        if (IsOpen)
        {
            AudioKeys.Play("aui_ui_click00");
        }
        else
        {
            AudioKeys.Play("aui_ui_click00_deep");
        }

        ReInitOpen();

        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ResetOpenCloseButtons();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInitSize();
    }

    /// <summary>
    /// Opens without sound or a parent relayout, and does nothing if the section is already open.
    /// </summary>
    public void TryOpenFromOutside()
    {
        if(IsOpen)
        {
            return;
        }

        IsOpen = true;

        ReInitOpen();
    }

    /// <summary>
    /// Closes without sound or a parent relayout, and does nothing if the section is already
    /// closed.
    /// </summary>
    public void TryCloseFromOutside()
    {
        if (!IsOpen)
        {
            return;
        }

        IsOpen = false;

        ReInitOpen();
    }

    /// <summary>
    /// Syncs the arrow icons and entry visibility with IsOpen. While open, entries whose item is
    /// explorer-locked for the main owner stay hidden.
    /// </summary>
    private void ReInitOpen()
    {
        if (IsOpen)
        {
            imageArrowUp.enabled = false;
            imageArrowDown.enabled = true;

            foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
            {
                uiSlot.gameObject.SetActive(!ItemExplorationManager.IsItemExplorerLocked(uiSlot.Item, NTSettings.MAIN_OWNER_ID));
            }
        }
        else
        {
            imageArrowUp.enabled = true;
            imageArrowDown.enabled = false;

            foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
            {
                uiSlot.gameObject.SetActive(false);
            }
        }

        ReSize();
    }

    /// <summary>
    /// Binds the section to a zone. The checkmarks and the quality slider are interactive just when
    /// the zone's identity is the main owner. Each entry is rebound, and the weapon slider and its
    /// label take the zone's stored range.
    /// </summary>
    public void ReInitFromTerrainZone(TerrainZoneItems terrainZoneItems)
    {
        this.TerrainZoneItems = terrainZoneItems;

        uiCheckMarkStateDefault.SetEnabled(TerrainZoneItems.NTIdentity.IsMainOwner());
        uiCheckMarkStateSpecial.SetEnabled(TerrainZoneItems.NTIdentity.IsMainOwner());

        foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
        {
            uiSlot.ReInitFromTerrainZone(terrainZoneItems);
        }

        ReInitSortStateType();

        if (ItemResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON)
        {
            uiDoubleRangeSliderQuality.SetRange(terrainZoneItems.QualityRangeWeapons.x, terrainZoneItems.QualityRangeWeapons.y);

            // Reads the label back from the slider's current values after SetRange, so it shows
            // what the slider actually holds.
            textQuality.text = ItemQualityManager.CreateQualityLevelRangeFromToString(new Vector2Byte((byte)uiDoubleRangeSliderQuality.CurrentMin, (byte)uiDoubleRangeSliderQuality.CurrentMax));

            uiDoubleRangeSliderQuality.SetEnabled(TerrainZoneItems.NTIdentity.IsMainOwner());
        }
    }

    /// <summary>
    /// Shows the zone's default and special sort states for this resource type, looked up by
    /// ItemResourceType in the zone's SortStateTypes.
    /// </summary>
    public void ReInitSortStateType()
    {
        if(TerrainZoneItems == null)
        {
            return;
        }

        SetImageAllowed(imageSortStateTypeDefault, TerrainZoneItems.SortStateTypes[ItemResourceType].SortStateTypeDefault, TerrainZoneItems.NTIdentity.IsMainOwner());
        SetImageAllowed(imageSortStateTypeSpecial, TerrainZoneItems.SortStateTypes[ItemResourceType].SortStateTypeSpecial, TerrainZoneItems.NTIdentity.IsMainOwner());
    }

    /// <summary>
    /// The entry layout is rebuilt first so entry activity is current, then the height is set and
    /// the section's own layout is rebuilt.
    /// </summary>
    private void ReSize()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentSlot);

        // For example, with yAdd 30 and four active entries, an open section is 30 + 4 × 30 = 150,
        // while a closed one is 30.
        YSize = yAdd + (IsOpen ? GetSize() : 0f);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, YSize);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }

    /// <summary>
    /// Counts activeSelf entries rather than activeInHierarchy, so an entry counts even if a parent
    /// object is inactive.
    /// </summary>
    private float GetSize()
    {
        float ySize = 0f;

        foreach (UIZoneMenuItemDictionaryEntry uiSlot in uiSlots)
        {
            if (uiSlot.gameObject.activeSelf)
            {
                ySize = ySize + yAdd;
            }
        }

        return ySize;
    }

    /// <summary>
    /// ALLOWED shows a yes mark and NOT_ALLOWED shows a no mark. Any other state falls to the maybe
    /// mark. Each mark uses its normal or disabled color depending on isEnabled.
    /// </summary>
    private void SetImageAllowed(Image image, TerrainZoneItems.SORT_TYPE_STATE state, bool isEnabled)
    {
        if (TerrainZoneItems == null)
        {
            return;
        }

        if (state == TerrainZoneItems.SORT_TYPE_STATE.ALLOWED)
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_YES;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        }
        else if (state == TerrainZoneItems.SORT_TYPE_STATE.NOT_ALLOWED)
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_NO;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_X_NORMAL : MainManager.Constants.COLOR_CHECKMARK_X_DISABLED;
        }
        else
        {
            image.sprite = MainManager.Constants.SPRITE_CHECKMARK_MAYBE;
            image.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_M_NORMAL : MainManager.Constants.COLOR_CHECKMARK_M_DISABLED;
        }
    }

    /// <summary>
    /// Ignored without a zone or for a zone the main owner does not own. The default checkmark
    /// changes sort state index 0, and any other checkmark changes index 1. The whole items panel
    /// is then reinitialised to show the result.
    /// </summary>
    public void ButtonActionChangeStortStateType(UIButtonCheckMark u)
    {
        if (TerrainZoneItems == null || !TerrainZoneItems.NTIdentity.IsMainOwner())
        {
            return;
        }

        if(u == uiCheckMarkStateDefault)
        {
            TerrainZoneItems.ChangeSortStateType(ItemResourceType, 0);
        }
        else
        {
            TerrainZoneItems.ChangeSortStateType(ItemResourceType, 1);
        }

        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInit();
        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Casts the slider's current min and max to bytes, writes them into the label, and stores them
    /// on the zone as its weapon quality range.
    /// </summary>
    public void DoubleSliderActionQuality(UIDoubleRangeSlider u)
    {
        textQuality.text = ItemQualityManager.CreateQualityLevelRangeFromToString(new Vector2Byte((byte)uiDoubleRangeSliderQuality.CurrentMin, (byte)uiDoubleRangeSliderQuality.CurrentMax));
        TerrainZoneItems.ChangeQualityRangeWeapons(new Vector2Byte((byte)uiDoubleRangeSliderQuality.CurrentMin, (byte)uiDoubleRangeSliderQuality.CurrentMax));

        AudioKeys.Play("aui_ui_slider00");
    }

}

/// <summary>
/// Header strip of a section. A click toggles the section, and the hover state switches the panel
/// between two background colors.
/// </summary>
public class UIZoneMenuItemDictionarySectionHead :
    MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TextMeshProUGUI textTitle;
    
    [SerializeField] private Image imagePanel;

    public UIZoneMenuItemDictionarySection uSec;

    private bool isPointerIn;

    /// <summary>
    /// Must be called before any click, since OnPointerClick forwards to uSec.
    /// </summary>
    public void Init(UIZoneMenuItemDictionarySection u)
    {
        uSec = u;
        UpdateSelected();
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        uSec.ButtonActionOpenClose();
    }

    private void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_45; // 45
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_35; // 35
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

}

/// <summary>
/// Holds references for an item icon, its name text and its count text, with no behaviour of its
/// own.
/// </summary>
public class UIZoneMenuItemsItemCountPanelScript : MonoBehaviour
{
    [SerializeField] public Image ImageItem; 
    [SerializeField] public TextMeshProUGUI TextItem;
    [SerializeField] public TextMeshProUGUI TextCount;
}

/// <summary>
/// Clickable item icon with a yes/no mark. A left press reports its item to the callback given in
/// ReInit, and a right press opens the item info panel.
/// </summary>
public class UIZoneMenuItemSlotPanelScript : UIMainSelectButtonPanelScript, IPointerDownHandler
{
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imageMark;

    public Item Item;
    public System.Action<Item> Action;

    /// <summary>
    /// Sets the icon from the item's sprite and stores the callback used on a left press.
    /// </summary>
    public void ReInit(Item item, System.Action<Item> action)
    {
        Item = item;
        imageItem.sprite = Item.PSIItem.ItemSprite;
        Action = action;
    }

    /// <summary>
    /// Picks the yes or no mark, with the color depending on the enabled state. Call it again after
    /// SetEnabled so the color matches.
    /// </summary>
    public void SetOnOff(bool isOnOff)
    {
        if (isOnOff)
        {
            imageMark.sprite = MainManager.Constants.SPRITE_CHECKMARK_YES;
            imageMark.color = IsEnabled ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
        }
        else
        {
            imageMark.sprite = MainManager.Constants.SPRITE_CHECKMARK_NO;
            imageMark.color = IsEnabled ? MainManager.Constants.COLOR_CHECKMARK_X_NORMAL : MainManager.Constants.COLOR_CHECKMARK_X_DISABLED;
        }
    }

    public override void SetEnabled(bool isEnabled)
    {
        base.SetEnabled(isEnabled);
        
    }

    /// <summary>
    /// Reacts on pointer down rather than click, and ignores all buttons while disabled.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsEnabled)
        {
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Action.Invoke(Item);
            AudioKeys.Play("aui_ui_click00");
        } 
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            {
                // Opens the info panel for this item at the item-zone-menu position, passing -1 as
                // the third argument.
                MainManager.UIManager.UIItemInfoPanelScript.ReInit(Item,
                  UIManager.POSITION_ITEMZONEMENU_NORMAL, -1f);

                AudioKeys.Play("aui_ui_click00_deep");
            }
        }
    }
}
