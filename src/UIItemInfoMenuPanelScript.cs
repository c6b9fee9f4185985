/*
 * Shows a detail panel for one linked item container: its sprite, title, count, quality, fuel-rod
 * charge, decay progress and decay reason, plus overtake and transport-type controls. Init must
 * run once to fill the fixed localized titles and hand the three transport-type callbacks to the
 * sub panel. After that, ReInit links a container and refreshes every part. Update then redraws
 * only the fuel and decay section each frame while the shift hider reports the panel active. Other
 * code calls the TryReInit methods to refresh only when the changed container is the one shown,
 * and closing goes through the mode change manager rather than by clearing the link.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class UIItemInfoMenuPanelScript : MonoBehaviour
{

    /// <summary>
    /// The per-frame refresh is gated on this hider's IS_ACTIVE flag, and SetActive forwards to it,
    /// so visibility and update work stay in step.
    /// </summary>
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private Image imageBar;
    [SerializeField]
    private Image imageFade;

    /// <summary>
    /// This back image, bar and the second-value texts form a group that is switched on only for
    /// fuel-rod items.
    /// </summary>
    [SerializeField]
    private Image imageBackSecond;
    [SerializeField]
    private Image imageBarSecond;
    [SerializeField]
    private TextMeshProUGUI textQuality;
	[SerializeField]
    private TextMeshProUGUI textCountTitle;
    [SerializeField]
    private TextMeshProUGUI textCountValue;
    [SerializeField]
    private TextMeshProUGUI textTemperaturTitle;
    [SerializeField]
    private TextMeshProUGUI textTemperaturCountValue;
    [SerializeField]
    private TextMeshProUGUI textDecayTitle;
    [SerializeField]
    private TextMeshProUGUI textDecayValue;
    [SerializeField]
    private TextMeshProUGUI textSecondValueTitle;
    [SerializeField]
    private TextMeshProUGUI textSecondValueValue;
    [SerializeField]
    private TextMeshProUGUI textReasonTitle;
    [SerializeField]
    private TextMeshProUGUI textReasonValue;
    [SerializeField]
    private UIItemTransportTypePanelScript uiItemTransportTypePanelScript;

    /// <summary>
    /// This is the container currently shown. It is null until the first ReInit. The per-frame
    /// refresh and the transport-type handlers return early while it is null.
    /// </summary>
    private ItemContainer linkedItemContainer;

	/// <summary>
	/// This button is shown only when UpdateOverTakeImage finds an overtake is allowed and none is
	/// already pending.
	/// </summary>
	[SerializeField]
	private	UIMainSelectButtonPanelScript uiButtonOverTake;

    /// <summary>
    /// The decay title set here is only a starting value, because UpdateItemContainer rewrites it
    /// on every refresh from the decay rot type. The callbacks are passed in the order forbid,
    /// priority, quest-marked.
    /// </summary>
    public void Init() {
        textCountTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_count");
        textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_in");
        textReasonTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_reason");
        textTemperaturTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_temperature");
        textSecondValueTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_fuelrod");
        uiItemTransportTypePanelScript.Init(ButtonActionItemTransportTypeForbid, ButtonActionItemTransportTypePriority, ButtonActionItemTransportTypeQuestMarked);
    }

    /// <summary>
    /// The container is stored first because UpdateItemContainer, UpdateOverTakeImage and
    /// UpdateTransportType all read linkedItemContainer rather than the argument.
    /// </summary>
    public void ReInit(ItemContainer itemContainer) {
        linkedItemContainer = itemContainer;

        ItemUnitResource itemUnit = itemContainer.ItemSlot.ItemUnit;
        imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
        textTitle.text = itemUnit.Item.PSIItem.Title;

        // The count is written only here, not per frame, so a changed count appears only after
        // another ReInit. Currency items are formatted by the trade manager, and others show the
        // plain integer.
        textCountValue.text = itemUnit.Item.IsCurrency() ? AITradeManager.ConvertToCurrencyString(itemUnit.Count) : itemUnit.Count.ToString();

        UpdateItemContainer();
        // The fade tint comes from the container owner's material colors, so panels of different
        // owners are tinted differently.
        imageFade.color = AIPlayerManager.GetGeneralMaterials(itemContainer.NTIdentity.OwnerID).MCs.ColorMenuNamePanels;

        UpdateOverTakeImage();
        UpdateTransportType();
        TryReInitLevel(itemContainer.ItemSlot.ItemUnit);
    }

    private void TryReInitLevel(ItemUnitResource item) {
        ItemQualityManager.CreateQualityLevelStringForTextGrey0(textQuality, item);
    }

    /// <summary>
    /// The separate null check matters: without it, a null argument would equal an unset link and
    /// ReInit would dereference null.
    /// </summary>
    public void TryReInitThis(ItemContainer itemContainer) {
        if (itemContainer == null) {
            return;
        }
        if (linkedItemContainer == itemContainer) {
            ReInit(itemContainer);
        }
    }

    /// <summary>
    /// This has the same rule as TryReInitThis, written as one condition: null never refreshes, and
    /// any other container refreshes only if it is the linked one.
    /// </summary>
    public void TryReInitFromItemContainer(ItemContainer itemContainer) {
        if (itemContainer != null && itemContainer == linkedItemContainer) {
            ReInit(itemContainer);
        }
    }

    /// <summary>
    /// Runs every frame, and a hidden panel skips all redraw work.
    /// </summary>
    private void Update() {
        if (!uiShiftHider.IS_ACTIVE) {
            return;
        }
        UpdateItemContainer();
    }

    /// <summary>
    /// For fuel rods, Status2 is used as a 0..1 fraction of PSIResourceSecond.Value. For example,
    /// 0.4 of 250 shows "100/250" with the bar 40% full. The reason text is moved down to -138 to
    /// clear the extra bar, and back to -117 otherwise.
    /// </summary>
    private void UpdateItemContainer() {
        if (linkedItemContainer == null) {
            return;
        }
        if (linkedItemContainer.ItemSlot.ItemUnit.Item.PSIResourceSecond.IsFuelRod) {
            imageBackSecond.enabled = true;
            imageBarSecond.enabled = true;
            textSecondValueTitle.enabled = true;
            textSecondValueValue.enabled = true;
            imageBarSecond.fillAmount = linkedItemContainer.ItemSlot.ItemUnit.Status.Status2;
            textSecondValueValue.text = (int)(linkedItemContainer.ItemSlot.ItemUnit.Status.Status2 * linkedItemContainer.ItemSlot.ItemUnit.Item.PSIResourceSecond.Value) + "/" + (int)linkedItemContainer.ItemSlot.ItemUnit.Item.PSIResourceSecond.Value;
            textReasonValue.rectTransform.anchoredPosition = new Vector2(textReasonValue.rectTransform.anchoredPosition.x, -138);
        } else {
            imageBackSecond.enabled = false;
            imageBarSecond.enabled = false;
            textSecondValueTitle.enabled = false;
            textSecondValueValue.enabled = false;
            textReasonValue.rectTransform.anchoredPosition = new Vector2(textReasonValue.rectTransform.anchoredPosition.x, -117);
        }

        // The main bar shows the container's decay as a 0..1 fill, while the text below shows the
        // full decay value converted to a time display.
        imageBar.fillAmount = linkedItemContainer.GetFullDecayValue01();
        textTemperaturCountValue.text = TemperatureManager.GetGlobalTemperatureMsg();
        // The decay info is sampled at the current game time. Its rot type picks the title
        // wording, and its place type picks the reason text.
        PSIDecaySingleInfo info = linkedItemContainer.ItemContainerDecayController.GetCurrentPSIDecayInfoAtTimeStamp(linkedItemContainer.ItemSlot.ItemUnit, NTTimeManager.NTTimeGame);
        // In the STATIC state the "not" variants of the title are used, the value is greyed with
        // the disabled color and the reason lines are hidden. Any other state uses the "in"
        // wording, the invalid color and a visible reason.
        if (linkedItemContainer.ItemContainerDecayController.DecayStatus == ItemContainerManager.DECAY_STATUS.STATIC) {
            textDecayTitle.enabled = true;
            textDecayValue.enabled = true;
            textReasonTitle.enabled = false;
            textReasonValue.enabled = false;
            textDecayValue.text = NTTimeManager.ConvertToCoolMappedValue(linkedItemContainer.GetFullDecayValue());
            textDecayValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            switch (info.DecayRotType) {
                case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_not");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_not");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_not");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.DECAY:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decays_not");
                    break;
            }
        } else {
            textDecayTitle.enabled = true;
            textDecayValue.enabled = true;
            textReasonTitle.enabled = true;
            textReasonValue.enabled = true;
            textDecayValue.text = NTTimeManager.ConvertToCoolMappedValue(linkedItemContainer.GetFullDecayValue());
            textDecayValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
            // A place type not listed here leaves the previous reason text in place.
            switch (info.DecayPlaceType) {
                case ItemContainerManager.DECAY_PLACE_TYPE.ITEMZONE:
                    textReasonValue.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_rots_reason0");
                    break;
                case ItemContainerManager.DECAY_PLACE_TYPE.ROOM:
                    textReasonValue.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_rots_reason1");
                    break;
                case ItemContainerManager.DECAY_PLACE_TYPE.ALWAYS:
                    textReasonValue.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_msg_rots_reason2");
                    break;
            }
            switch (info.DecayRotType) {
                case ItemContainerManager.DECAY_ROT_TYPE.ROT:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_rots_in");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decomposes_in");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.SPOIL:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_spoils_in");
                    break;
                case ItemContainerManager.DECAY_ROT_TYPE.DECAY:
                    textDecayTitle.text = LanguageManager.GetEntry("ui_ingame_iteminfomenu_title_decays_in");
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the panel's mode when the given container is the linked one. Passing null while
    /// nothing is linked also matches and clears the mode.
    /// </summary>
    public void TryDestroyIfItemContainerLinked(ItemContainer itemContainer) {
        if (linkedItemContainer == itemContainer) {
            SetNull();
        }
    }
	
    public void ButtonActionClose(){
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// This leaves linkedItemContainer set; only the UI mode is cleared.
    /// </summary>
    public void SetNull() {
        MainManager.ModeChangeManager.SetModeNull();
    }

    public void ButtonActionInfo(){
		
        if (linkedItemContainer == null) {
            return;
        }
        // Opens the shared item info panel for the linked unit at the normal container-menu
        // position.
        MainManager.UIManager.UIItemInfoPanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, UIManager.POSITION_ITEMCONTAINERMENU_NORMAL, 269);
        AudioKeys.Play("aui_ui_click00");
    }
	
	/// <summary>
	/// Visibility is re-evaluated right after sending, so the button follows whatever pending state
	/// ItemContainerManager now reports. No null guard is applied before the send.
	/// </summary>
	public void ButtonActionOverTake(){
		ItemContainerManager.TrySendOverTakeItemContainerClient(linkedItemContainer);
		UpdateOverTakeImage();
		AudioKeys.Play("aui_ui_click00");
	}
	
	
	
	private void UpdateOverTakeImage(){
		if (linkedItemContainer == null) {
            return;
        }
		// The button is visible only when the owner allows overtake by the main owner and
		// IsItemContainerOverTakeWFSV is false.
		uiButtonOverTake.gameObject.SetActive(linkedItemContainer != null && AIPlayerManager.IsItemOvertakeAllowed(linkedItemContainer.NTIdentity.OwnerID,NTSettings.MAIN_OWNER_ID) && !ItemContainerManager.IsItemContainerOverTakeWFSV(linkedItemContainer));
	}
	
    private void UpdateTransportType() {
        if (linkedItemContainer == null) {
            return;
        }
        // Transport controls are shown only for containers the main owner owns. The sub panel is
        // still reinitialized while hidden.
        uiItemTransportTypePanelScript.gameObject.SetActive(linkedItemContainer.NTIdentity.IsMainOwner());
        uiItemTransportTypePanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, linkedItemContainer);
    }

    /// <summary>
    /// The three handlers share one shape: send the new transport type through the same client
    /// call, then re-init the sub panel so its buttons show the chosen type.
    /// </summary>
    private void ButtonActionItemTransportTypeForbid() {
        if (linkedItemContainer == null) {
            return;
        }

        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN);
        uiItemTransportTypePanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, linkedItemContainer);
    }
    private void ButtonActionItemTransportTypePriority() {
        if (linkedItemContainer == null) {
            return;
        }

        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.PRIORITY);
        uiItemTransportTypePanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, linkedItemContainer);
    }
    private void ButtonActionItemTransportTypeQuestMarked() {
        if (linkedItemContainer == null) {
            return;
        }
        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED);
        uiItemTransportTypePanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, linkedItemContainer);
    }

    /// <summary>
    /// Only the hider is toggled; linkedItemContainer and the mode are untouched.
    /// </summary>
    public void SetActive(bool isActive) {
        uiShiftHider.SetActive(isActive);
    }

}
