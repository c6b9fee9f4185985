/*
 * Lists the pet species a colonist may start with as clickable slots. A none slot comes first,
 * then one slot for each allowed pet ID that resolves to an item. Unlike the owner picker, the
 * slots are built only once in Init. ReInit just re-marks the slot that matches the edited pet and
 * refits the scroll content. Clicking a slot passes its item and its none flag to the pet edit
 * panel's ButtonActionChangePet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UINewGameColonistPetSelectPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] public GameObject prefabUISlot;
    [SerializeField] public RectTransform parentUISlot;
    [SerializeField] public RectTransform rectTransformContent;
    [SerializeField] public List<UINewGameColonistPetSelectSlotPanelScript> uiSlots = new List<UINewGameColonistPetSelectSlotPanelScript>();

    public void Init()
    {
        // The none slot is given the first allowed pet's item because a slot's ReInit ignores a
        // null item; it is IsNone, not the item, that makes it the none choice. If that item
        // cannot be found, the none slot keeps no item and IsNone stays false.
        UINewGameColonistPetSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScriptNone = UITools.CreateAndLinkPanelPrefab<UINewGameColonistPetSelectSlotPanelScript>(prefabUISlot, parentUISlot, uiSlots);
        uiNewGameColonistPetSelectSlotPanelScriptNone.gameObject.SetActive(true);
        uiNewGameColonistPetSelectSlotPanelScriptNone.ReInit(ItemDataBase.GetItemByID<ItemAnimal>(NpcMainManager.ALLOWED_PET_IDS[0]), true);

        for (int i = 0; i < NpcMainManager.ALLOWED_PET_IDS.Count; i++)
        {
            ItemAnimal itemAnimal = ItemDataBase.GetItemByID<ItemAnimal>(NpcMainManager.ALLOWED_PET_IDS[i]);
            // IDs with no matching ItemAnimal get no slot, so the list can be shorter than
            // ALLOWED_PET_IDS plus one.
            if (itemAnimal == null)
            {
                continue;
            }

            UINewGameColonistPetSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINewGameColonistPetSelectSlotPanelScript>(prefabUISlot, parentUISlot, uiSlots);
            uiNewGameColonistPetSelectSlotPanelScript.gameObject.SetActive(true);

            uiNewGameColonistPetSelectSlotPanelScript.ReInit(itemAnimal, false);
        }

        // Force update layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentUISlot);
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, parentUISlot.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    // UpdateMarked
    public void ReInit(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        // Turning the picker's own GameObject off and on makes Unity run its disable and enable
        // callbacks before the marks are set.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        foreach (UINewGameColonistPetSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript in uiSlots)
        {
            // The none slot is marked only for a none pet. Any other slot is marked when its item
            // is the same reference as the pet's ItemPet and neither side is none. The slot's
            // !IsNone check matters because the none slot carries the first allowed pet's item;
            // without it, a pet of that species would also mark the none slot.
            if (uiNewGameColonistPetSelectSlotPanelScript.IsNone && petMainMenuInitInfo.AnimalInitInfo.IsNone)
            {
                uiNewGameColonistPetSelectSlotPanelScript.SetMarked(true);
            }
            else
            {
                uiNewGameColonistPetSelectSlotPanelScript.SetMarked(uiNewGameColonistPetSelectSlotPanelScript.ItemPet == petMainMenuInitInfo.ItemPet && !petMainMenuInitInfo.AnimalInitInfo.IsNone && !uiNewGameColonistPetSelectSlotPanelScript.IsNone);
            }
        }

        // Force update layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentUISlot);
        // Same two-pass rebuild as in Init: the parent first for its height, then the content
        // sized to match it.
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, parentUISlot.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    public void SetActive()
    {
        uiShiftHider.SetActive(true);
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(false);
    }

    public void ButtonActionClose()
    {
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }
}

/// <summary>
/// One species choice. ItemPet is the animal item, and IsNone flags the none slot, which still
/// carries an item.
/// </summary>
public class UINewGameColonistPetSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image imagePanel;
    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField] private TextMeshProUGUI textName;

    private bool isPointerIn = false;

    // Stuff
    public ItemAnimal ItemPet;
    public bool IsNone;
    [SerializeField] private Image imageMark;

    public void ReInit(ItemAnimal item, bool isNone)
    {
        // A null item leaves the slot's previous ItemPet, IsNone and visuals untouched.
        if (item == null)
        {
            return;
        }

        ItemPet = item;
        IsNone = isNone;

        if (IsNone)
        {
            uiNpcFaceSetPanelScript.ReInitFromCreature(null);
            textName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
            imageMark.enabled = false;
        }
        else
        {
            uiNpcFaceSetPanelScript.ReInitFromItemAnimal(item, true);
            textName.text = item.PSIItem.Title;
            imageMark.enabled = false;
        }

        UpdateSelected();
    }

    public void SetMarked(bool isMarked)
    {
        imageMark.enabled = isMarked;
    }

    /// <summary>
    /// Hover changes only the panel color. The mark image is separate and is set only through
    /// SetMarked.
    /// </summary>
    private void UpdateSelected()
    {
        if (isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    /// <summary>
    /// Sends the item together with IsNone, so the edit panel can tell the none slot apart even
    /// though it holds an item.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.ButtonActionChangePet(ItemPet, IsNone);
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
