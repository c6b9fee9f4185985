/*
 * Drives the colonist and pet part of the new-game menu. Init builds a pool of eight colonist
 * slots and three pet slots whose buttons call back into this panel. ReInit shows only as many
 * slots as NpcMainManager's start counts allow, binding slot i to NpcMainMenuInitInfos[i] or
 * PetMainMenuInitInfos[i]. Selecting a slot first sets the edit mode, which decides whether the
 * colonist editor or the pet editor is open, and then loads that entry into the editor.
 * CurrentNpcIndex and CurrentPetIndex keep the selection so the count buttons can select it again
 * after the start counts change, and the remaining buttons open the shared save/load pattern panel
 * for a given type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using UnityEngine.Events;

public class UINewGameColonistsPanelScript : MonoBehaviour
{
    [SerializeField] GameObject prefabUINewGameColonistSlotPanel;
    [SerializeField] Transform parentUINewGameColonistSlotPanels;
    /// <summary>
    /// Filled by Init. Index i of this list stands for start colonist i in ReInit and
    /// SetNpcSelectedAtIndex, and IndexOf on it turns a clicked slot back into that index.
    /// </summary>
    List<UINewGameColonistSlotPanelScript> uiNpcSlots = new List<UINewGameColonistSlotPanelScript>();
    [SerializeField] public UINewGameColonistEditPanelScript UINewGameColonistEditPanelScript;
    [SerializeField] TextMeshProUGUI textColonistsStartCount = null;
    [SerializeField] RectTransform rectCountPanel = null;
     
    [SerializeField] GameObject prefabUIPetSlot;
    [SerializeField] RectTransform parentUIPetSlot;
    [SerializeField] List<UINewGameColonistPetSlotPanelScript> uiPetSlots = new List<UINewGameColonistPetSlotPanelScript>();
    [SerializeField] public UINewGameColonistPetEditPanelScript UINewGameColonistPetEditPanelScript;
    [SerializeField] GameObject gameObjectsPets;
    [SerializeField] TextMeshProUGUI textPetsStartCount;
    [SerializeField] RectTransform rectPetsCountPanel = null;

    /// <summary>
    /// True while the colonist editor is the open one. SetNpcSelectedAtIndex highlights a slot only
    /// when this is true, and SetPetSelectedAtIndex only when it is false.
    /// </summary>
    public bool IsColonistEditEnabled = true;
    /// <summary>
    /// Kept after a count change so ButtonActionColonistsCount can select the same colonist again,
    /// clamped to the new count.
    /// </summary>
    public int CurrentNpcIndex;
    public int CurrentPetIndex;


    /// <summary>
    /// Must run before ReInit, because it creates the slots that ReInit and the selection handlers
    /// index into. Both editors are made active before SetNull and Init are called on them.
    /// </summary>
    public void Init()
    {
        this.UINewGameColonistEditPanelScript.gameObject.SetActive(true);
        this.UINewGameColonistPetEditPanelScript.gameObject.SetActive(true);

        this.UINewGameColonistEditPanelScript.SetNull();
        this.UINewGameColonistPetEditPanelScript.SetNull();

        this.UINewGameColonistEditPanelScript.Init();
        // Eight is the colonist slot cap: ReInit never shows more colonists than this, even when
        // START_NPC_COUNT is larger.
        for (int i = 0; i < 8; i++)
        {
            UINewGameColonistSlotPanelScript uiNewGameColonistSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINewGameColonistSlotPanelScript>(prefabUINewGameColonistSlotPanel, parentUINewGameColonistSlotPanels, uiNpcSlots);

            // The slot variable is declared inside the loop body, so each lambda captures its own
            // slot rather than the last one created.
            uiNewGameColonistSlotPanelScript.Button.onClick.AddListener(
            () =>
            {
                this.ButtonActionSelectColonist(uiNewGameColonistSlotPanelScript);
            }
            );

            uiNewGameColonistSlotPanelScript.gameObject.SetActive(true);
        }

        this.UINewGameColonistPetEditPanelScript.Init();
        // Three pet slots cap how many pets ReInit can show.
        for (int i = 0; i < 3; i++)
        {
            UINewGameColonistPetSlotPanelScript uiNewGameColonistPetSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UINewGameColonistPetSlotPanelScript>(prefabUIPetSlot, parentUIPetSlot, uiPetSlots);
            uiNewGameColonistPetSlotPanelScript.Button.onClick.AddListener(
            () =>
            {
                this.ButtonActionSelectPet(uiNewGameColonistPetSlotPanelScript);
            }
            );
            uiNewGameColonistPetSlotPanelScript.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the colonist and pet count panels, which hold the start-count texts, only when isDev
    /// is true.
    /// </summary>
    public void RGS(bool isDev)
    {
        rectCountPanel.gameObject.SetActive(isDev);
        rectPetsCountPanel.gameObject.SetActive(isDev);
    }

    /// <summary>
    /// Hides every slot, then enables the first min(start count, slot count) slots. Example: a
    /// START_NPC_COUNT of 5 shows colonist slots 0–4 and leaves 5–7 hidden; a count of 10 still
    /// shows only the eight existing slots.
    /// </summary>
    public void ReInit()
    {
        this.SetAllUINpcSlotPanelScriptsActiveFalse();
        for (int i = 0; i < NpcMainManager.START_NPC_COUNT && i < this.uiNpcSlots.Count; i++)
        {
            this.uiNpcSlots[i].ReInit(NpcMainManager.NpcMainMenuInitInfos[i]);
            this.uiNpcSlots[i].gameObject.SetActive(true);
        }

        this.SetAllUIPetSlotPanelScriptsActiveFalse();
        for (int i = 0; i < NpcMainManager.START_PET_COUNT && i < this.uiPetSlots.Count; i++)
        {
            this.uiPetSlots[i].ReInit(NpcMainManager.PetMainMenuInitInfos[i]);
            this.uiPetSlots[i].gameObject.SetActive(true);
        }

        textColonistsStartCount.text = NpcMainManager.START_NPC_COUNT.ToString();
        textPetsStartCount.text = NpcMainManager.START_PET_COUNT.ToString();
    }

    /// <summary>
    /// Refreshes every slot whose NpcMainMenuInitInfo equals the given info under ==, then opens
    /// the colonist editor on that info even when no slot matched.
    /// </summary>
    public void ReInitSpecificNpcInitInfo(NpcMainMenuInitInfo npcInitInfo)
    {
        for(int i = 0; i < uiNpcSlots.Count; i++)
        {
            if(uiNpcSlots[i].NpcMainMenuInitInfo == npcInitInfo)
            {
                uiNpcSlots[i].ReInit(npcInitInfo);
            }
        }
        this.UINewGameColonistEditPanelScript.SetActive();
        this.UINewGameColonistEditPanelScript.ReInit(npcInitInfo);
    }

    /// <summary>
    /// Pet counterpart: refreshes the matching pet slots and opens the pet editor on the given
    /// info.
    /// </summary>
    public void ReInitSpecificPetInitInfo(PetMainMenuInitInfo petInitInfo)
    {
        for (int i = 0; i < uiPetSlots.Count; i++)
        {
            if (uiPetSlots[i].PetMainMenuInitInfo == petInitInfo)
            {
                uiPetSlots[i].ReInit(petInitInfo);
            }
        }
        this.UINewGameColonistPetEditPanelScript.SetActive();
        this.UINewGameColonistPetEditPanelScript.ReInit(petInitInfo);
    }

    /// <summary>
    /// Only one of the two editors stays open; the other one gets SetNull.
    /// </summary>
    public void SetEditMode(bool isEditColonists)
    {
        this.IsColonistEditEnabled = isEditColonists;
        if (IsColonistEditEnabled)
        {
            this.UINewGameColonistEditPanelScript.SetActive();
            this.UINewGameColonistPetEditPanelScript.SetNull();
        }
        else
        {
            this.UINewGameColonistEditPanelScript.SetNull();
            this.UINewGameColonistPetEditPanelScript.SetActive();
        }
    }

    void SetAllUINpcSlotPanelScriptsActiveFalse()
    {
        foreach (UINewGameColonistSlotPanelScript uiNewGameColonistSlotPanelScript in uiNpcSlots)
        {
            uiNewGameColonistSlotPanelScript.gameObject.SetActive(false);
        }
    }
    void SetAllUINpcSlotPanelScriptsSelectedFalse()
    {
        foreach (UINewGameColonistSlotPanelScript uiNewGameColonistSlotPanelScript in uiNpcSlots)
        {
            uiNewGameColonistSlotPanelScript.SetSelected(false);
        }
    }
    void SetAllUIPetSlotPanelScriptsActiveFalse()
    {
        foreach (UINewGameColonistPetSlotPanelScript uiNewGameColonistSlotPanelScript in uiPetSlots)
        {
            uiNewGameColonistSlotPanelScript.gameObject.SetActive(false);
        }
    }
    void SetAllUIPetSlotPanelScriptsSelectedFalse()
    {
        foreach (UINewGameColonistPetSlotPanelScript uiNewGameColonistSlotPanelScript in uiPetSlots)
        {
            uiNewGameColonistSlotPanelScript.SetSelected(false);
        }
    }

    /// <summary>
    /// value is passed straight to NpcMainManager, which changes the start count and reinitialises,
    /// and the label then shows the resulting count. Selecting CurrentNpcIndex again pulls it down
    /// if the count shrank: index 4 with a new count of 3 becomes 2.
    /// </summary>
    public void ButtonActionColonistsCount(int value)
    {
        NpcMainManager.ChangeCountNpcsStartAndReInit(value);
        this.textColonistsStartCount.text = NpcMainManager.START_NPC_COUNT.ToString();

        this.SetNpcSelectedAtIndex(this.CurrentNpcIndex);

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }


    public void ButtonActionPetsCount(int value)
    {
        NpcMainManager.ChangeCountPetsStartAndReInit(value);
        this.textPetsStartCount.text = NpcMainManager.START_PET_COUNT.ToString();

        this.SetPetSelectedAtIndex(this.CurrentPetIndex);

        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    /// <summary>
    /// SetEditMode(true) has to come first, because SetNpcSelectedAtIndex only highlights a
    /// colonist slot while IsColonistEditEnabled is true. Any open cloth, trait or item-select menu
    /// is closed afterwards.
    /// </summary>
    public void ButtonActionSelectColonist(UINewGameColonistSlotPanelScript uiNewGameColonistSlotPanelScript)
    {
        this.SetEditMode(true);
        int uiNpcSlotIndex = this.uiNpcSlots.IndexOf(uiNewGameColonistSlotPanelScript);
        this.SetNpcSelectedAtIndex(uiNpcSlotIndex);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.SetAllSecondMenusNull();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    /// <summary>
    /// Same order as for colonists: leaving colonist mode first lets SetPetSelectedAtIndex
    /// highlight the pet slot.
    /// </summary>
    public void ButtonActionSelectPet(UINewGameColonistPetSlotPanelScript uiNewGameColonistPetSlotPanelScript)
    {
        this.SetEditMode(false);
        int uiPetSlotIndex = this.uiPetSlots.IndexOf(uiNewGameColonistPetSlotPanelScript);
        this.SetPetSelectedAtIndex(uiPetSlotIndex);
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.SetAllSecondMenusNull();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    /// <summary>
    /// Clamps only from above, to START_NPC_COUNT - 1. It clears every colonist highlight, and in
    /// colonist mode it also clears the pet highlights before marking the chosen slot. The colonist
    /// editor is reloaded from NpcMainMenuInitInfos at the clamped index in either mode.
    /// </summary>
    public void SetNpcSelectedAtIndex(int index)
    {
        this.CurrentNpcIndex = index;
        if (this.CurrentNpcIndex >= NpcMainManager.START_NPC_COUNT) this.CurrentNpcIndex = NpcMainManager.START_NPC_COUNT - 1;
        this.SetAllUINpcSlotPanelScriptsSelectedFalse();
        //P: lo tengo que hacer, o no se me pondra ninguno seleccionado
        if (this.IsColonistEditEnabled) this.SetAllUIPetSlotPanelScriptsSelectedFalse();
        if (this.IsColonistEditEnabled) this.uiNpcSlots[this.CurrentNpcIndex].SetSelected(true);

        NpcMainMenuInitInfo npcMainMenuInitInfo = NpcMainManager.NpcMainMenuInitInfos[this.CurrentNpcIndex];
        this.UINewGameColonistEditPanelScript.ReInit(npcMainMenuInitInfo);
    }

    /// <summary>
    /// Mirror of SetNpcSelectedAtIndex for pets. It clamps to START_PET_COUNT - 1 and only
    /// highlights while IsColonistEditEnabled is false; in that mode the colonist highlights are
    /// cleared too.
    /// </summary>
    public void SetPetSelectedAtIndex(int index)
    {
        this.CurrentPetIndex = index;
        if (this.CurrentPetIndex >= NpcMainManager.START_PET_COUNT) this.CurrentPetIndex = NpcMainManager.START_PET_COUNT - 1;
        this.SetAllUIPetSlotPanelScriptsSelectedFalse();
        //P: lo tengo que hacer, o no se me pondra ninguno seleccionado
        if (!this.IsColonistEditEnabled) this.SetAllUINpcSlotPanelScriptsSelectedFalse();
        if (!this.IsColonistEditEnabled) this.uiPetSlots[this.CurrentPetIndex].SetSelected(true);

        PetMainMenuInitInfo petMainMenuInitInfo = NpcMainManager.PetMainMenuInitInfos[this.CurrentPetIndex];
        this.UINewGameColonistPetEditPanelScript.ReInit(petMainMenuInitInfo);
    }

    /// <summary>
    /// This and the following pattern buttons differ only in the MODE (SAVE or LOAD) and the TYPE
    /// passed to the shared save pattern panel, which does the work.
    /// </summary>
    public void ButtonActionSaveColonistPattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.SAVE, UIMainSavePatternPanelScript.TYPE.COLONISTS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionLoadColonistPattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.LOAD, UIMainSavePatternPanelScript.TYPE.COLONISTS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionSaveStartItemsPattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.SAVE, UIMainSavePatternPanelScript.TYPE.STARTITEMS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionLoadStartItemsPattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.LOAD, UIMainSavePatternPanelScript.TYPE.STARTITEMS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionSaveColonistSinglePattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.SAVE, UIMainSavePatternPanelScript.TYPE.COLONIST_SINGLE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionLoadColonistSinglePattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.LOAD, UIMainSavePatternPanelScript.TYPE.COLONIST_SINGLE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionSaveAnimalSinglePattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.SAVE, UIMainSavePatternPanelScript.TYPE.ANIMAL_SINGLE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionLoadAnimalSinglePattern()
    {
        MainManager.UIManager.UIMainSavePatternPanelScript.ReInit(
            UIMainSavePatternPanelScript.MODE.LOAD, UIMainSavePatternPanelScript.TYPE.ANIMAL_SINGLE);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }
}
