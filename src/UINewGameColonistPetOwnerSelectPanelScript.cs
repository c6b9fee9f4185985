/*
 * Lists the possible owners for a pet as clickable slots: a none slot first, then one slot per
 * starting colonist, with the current owner marked. Init builds MAX_START_NPCS_COUNT + 1 slots
 * once. Each ReInit hides them all, shows only as many as there are starting colonists, rebinds
 * them to NPC indices and refits the scroll content. Clicking a slot sends its index to the pet
 * edit panel's ButtonActionChangePetOwner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UINewGameColonistPetOwnerSelectPanelScript : MonoBehaviour
{
    [SerializeField] private UIShiftHider uiShiftHider;

    [SerializeField] public GameObject prefabUISlot;
    [SerializeField] public RectTransform parentUISlot;
    [SerializeField] public RectTransform rectTransformContent;
    /// <summary>
    /// Filled by Init through UITools.CreateAndLinkPanelPrefab. Position 0 is the none slot, and
    /// position i + 1 shows colonist i.
    /// </summary>
    [SerializeField] public List<UINewGameColonistPetOwnerSelectSlotPanelScript> uiSlots = new List<UINewGameColonistPetOwnerSelectSlotPanelScript>();

    public void Init()
    {
        for (int i = 0; i < NpcMainManager.MAX_START_NPCS_COUNT + 1; i++)
        {
            UINewGameColonistPetOwnerSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINewGameColonistPetOwnerSelectSlotPanelScript>(prefabUISlot, parentUISlot, uiSlots);
            uiNewGameColonistPetSelectSlotPanelScript.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Needs START_NPC_COUNT to be at most MAX_START_NPCS_COUNT, because uiSlots has only
    /// MAX_START_NPCS_COUNT + 1 entries. With 3 colonists, slots 0 to 3 are shown with indices -1,
    /// 0, 1 and 2, and the rest stay hidden.
    /// </summary>
    private void ReInitSlots()
    {
        foreach (UINewGameColonistPetOwnerSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript in uiSlots)
        {
            uiNewGameColonistPetSelectSlotPanelScript.gameObject.SetActive(false);
        }

        UINewGameColonistPetOwnerSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScriptNone = uiSlots[0];
        uiNewGameColonistPetSelectSlotPanelScriptNone.gameObject.SetActive(true);
        uiNewGameColonistPetSelectSlotPanelScriptNone.ReInit(-1);

        for (int i = 0; i < NpcMainManager.START_NPC_COUNT; i++)
        {
            UINewGameColonistPetOwnerSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript = uiSlots[i + 1];
            uiNewGameColonistPetSelectSlotPanelScript.gameObject.SetActive(true);

            uiNewGameColonistPetSelectSlotPanelScript.ReInit(i);
        }

        // Force update layout
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentUISlot);
        // The parent is rebuilt first so its height matches the shown slots. The content then gets
        // that height and is rebuilt, so the scroll area fits the list.
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, parentUISlot.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }

    /// <summary>
    /// Compares each slot's Index with CreatureOwnerID, so an owner of -1 marks the none slot.
    /// </summary>
    public void ReInit(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        ReInitSlots();

        foreach (UINewGameColonistPetOwnerSelectSlotPanelScript uiNewGameColonistPetSelectSlotPanelScript in uiSlots)
        {
            uiNewGameColonistPetSelectSlotPanelScript.SetMarked(uiNewGameColonistPetSelectSlotPanelScript.Index == petMainMenuInitInfo.AnimalInitInfo.CreatureOwnerID);
        }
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
/// One owner choice. Index is -1 for none or an index into NpcMainMenuInitInfos, and ReInit sets it
/// before the slot can be clicked.
/// </summary>
public class UINewGameColonistPetOwnerSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image imagePanel;
    [SerializeField] private UINpcFaceSetPanelScript uiNpcFaceSetPanelScript;
    [SerializeField] private TextMeshProUGUI textName;

    private bool isPointerIn = false;

    // Stuff
    public int Index = -1;
    [SerializeField] private Image imageMark;

    public void ReInit(int index)
    {
        Index = index;

        // -1 shows an empty face and the none label. Both branches clear the mark, and the picker
        // sets it afterwards through SetMarked.
        if (Index == -1)
        {
            uiNpcFaceSetPanelScript.ReInitFromCreature(null);
            textName.text = LanguageManager.GetEntry("ui_newgame_menu_world_final_pets_selected_none");
            imageMark.enabled = false;
        }
        else
        {
            uiNpcFaceSetPanelScript.ReInitFromNpcInitInfo(NpcMainManager.NpcMainMenuInitInfos[Index]);
            textName.text = NpcMainManager.NpcMainMenuInitInfos[Index].NpcInitInfo.FirstName;
            imageMark.enabled = false;
        }

        UpdateSelected();
    }

    public void SetMarked(bool isMarked)
    {
        imageMark.enabled = isMarked;
    }

    /// <summary>
    /// Hovering brightens the panel by adding COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC to the base color.
    /// The mark is a separate image, so marking does not change the panel color.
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
    /// Sends Index, including -1, to the edit panel, which closes this picker and applies the
    /// owner.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.ButtonActionChangePetOwner(Index);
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
