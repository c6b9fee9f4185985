/*
 * Lists every relationship a selected NPC holds as hoverable rows, and drives the shared detail
 * panel and four visibility toggles. Init hides the row template, initialises and hides the detail
 * panel, syncs each toggle with its AIRelationShipManager flag and wires its handler. ReInit fills
 * one pooled row per sorted relationship info with face, name, mood text, owner colour and love
 * icon, then resizes the list content. Row pointer events come back through ButtonActionSRSlot,
 * ButtonActionSRSlotPointerIn and ButtonActionSRSlotPointerOut, which open or hide the detail
 * panel. The inThisFrame flag is set on pointer exit and cleared in Update.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICreatureSROverviewPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformSlots;

    [SerializeField]
    private RectTransform rectTransformSlotsContent;

    [SerializeField]
    private GameObject prefabCreatureStatusOverviewSlotPanel;

    [SerializeField]
    private Transform parentCreatureStatusOverviewSlots;

    public UICreatureSRInfoPanelScript UICreatureSRInfoPanelScript;

    /// <summary>
    /// Row count from the previous ReInit. A change hides every row before the needed ones are
    /// shown again.
    /// </summary>
    private int lastSRCount;

    /// <summary>
    /// Row pool in list order. Rows are created as needed and only ever hidden, never removed.
    /// </summary>
    private List<UICreatureSROverviewSlotPanelScript> uiCreatureSROverviewSlotPanelScripts = new List<UICreatureSROverviewSlotPanelScript>();

    public Npc Npc;

    [SerializeField]
    public UIButtonCheckMark uiButtonVisOwn;

    [SerializeField]
    public UIButtonCheckMark uiButtonVisAllied;

    [SerializeField]
    public UIButtonCheckMark uiButtonVisNeutral;
    
    [SerializeField]
    public UIButtonCheckMark uiButtonVisHostile;

    /// <summary>
    /// Set when the pointer leaves a row while the detail panel is open, and cleared by the next
    /// Update. ButtonActionSRSlotPointerIn only acts while it is set.
    /// </summary>
    private bool inThisFrame = false;

    // Initialize method
    public void Init()
    {
        prefabCreatureStatusOverviewSlotPanel.gameObject.SetActive(false);
        UICreatureSRInfoPanelScript.Init();
        // The detail panel stays hidden until a row is hovered or clicked.
        UICreatureSRInfoPanelScript.SetNull();
        // Each checkbox starts from the current static flag, and its handler flips that same flag.
        uiButtonVisOwn.SetOn(AIRelationShipManager.IS_VIS_OWN);
        uiButtonVisOwn.SetActionDown(ButtonActionVisOwn);
        uiButtonVisAllied.SetOn(AIRelationShipManager.IS_VIS_ALLIED);
        uiButtonVisAllied.SetActionDown(ButtonActionVisAllied);
        uiButtonVisNeutral.SetOn(AIRelationShipManager.IS_VIS_NEUTRAL);
        uiButtonVisNeutral.SetActionDown(ButtonActionVisNeutral);
        uiButtonVisHostile.SetOn(AIRelationShipManager.IS_VIS_HOSTILE);
        uiButtonVisHostile.SetActionDown(ButtonActionVisHostile);
    }

    // ReInitialize method
    public void ReInit(CreatureStatusController statusController)
    {
        // A referenced object that is not an Npc gives null, and every row is hidden.
        Npc = statusController.ReferencedObject as Npc;
        if (Npc == null)
        {
            SetAllCreatureStatusOverviewSlotsActiveFalse();
            return;
        }
        // For a dead NPC the returned list is cleared in place, so a count change hides all rows
        // and none are refilled.
        List<NpcRelationShipInfo> pinnedNpcRelationShipInfos = Npc.NpcRelationShipController.GetSortedNpcRelationShipInfos();
        if (Npc.NpcStatusController.IsDead())
        {
            pinnedNpcRelationShipInfos.Clear();
        }

        // Rows are reset only on a count change. With an unchanged count, rows keep their active
        // state and are only refilled.
        bool isAdd = lastSRCount != pinnedNpcRelationShipInfos.Count;
        if (isAdd)
        {
            SetAllCreatureStatusOverviewSlotsActiveFalse();
        }

        lastSRCount = pinnedNpcRelationShipInfos.Count;

        for (int i = 0; i < pinnedNpcRelationShipInfos.Count; i++)
        {
            // A new row is created only when the pool size equals i, so the pool grows one row at
            // a time in list order. Its click handler and its is2 shading are set once, at
            // creation, from index i.
            if (uiCreatureSROverviewSlotPanelScripts.Count == i)
            {
                // create new
                UICreatureSROverviewSlotPanelScript uiCreatureSROverviewSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UICreatureSROverviewSlotPanelScript>(prefabCreatureStatusOverviewSlotPanel, parentCreatureStatusOverviewSlots, uiCreatureSROverviewSlotPanelScripts);
                uiCreatureSROverviewSlotPanelScript.SetAction(this, ButtonActionSRSlot);
                uiCreatureSROverviewSlotPanelScript.is2 = i % 2 == 0;
            }
            UICreatureSROverviewSlotPanelScript uiCreatureSROverviewSlotPanelScript1 = uiCreatureSROverviewSlotPanelScripts[i];
            if (isAdd)
            {
                uiCreatureSROverviewSlotPanelScript1.gameObject.SetActive(true);
            }

            // values
            NpcRelationShipInfo npcRelationShipInfo = pinnedNpcRelationShipInfos[i];
            uiCreatureSROverviewSlotPanelScript1.Npc = npcRelationShipInfo.Npc;
            uiCreatureSROverviewSlotPanelScript1.uiNpcFacePanelScript.ReInitFromCreature(npcRelationShipInfo.Npc, false);
            uiCreatureSROverviewSlotPanelScript1.TextTitle.text = npcRelationShipInfo.Npc.CreatureControlInfo.GetFullName();
            MoodManager.CreateMoodText(ref uiCreatureSROverviewSlotPanelScript1.TextValue, npcRelationShipInfo.GetValue());
            uiCreatureSROverviewSlotPanelScript1.NpcRelationShipInfo = npcRelationShipInfo;

            uiCreatureSROverviewSlotPanelScript1.imageAIPlayerColor.color = AIF.GetNpcIconNamePanelColor(npcRelationShipInfo.Npc);
            // The player colour marker is hidden for NPCs of the main owner.
            uiCreatureSROverviewSlotPanelScript1.imageAIPlayerColor.enabled = !npcRelationShipInfo.Npc.NTIdentity.IsMainOwner();

            // Love
            if (npcRelationShipInfo.GetSRBaseByItemID(AIRelationShipManager.ID_RSPARTNER_MARRRIAGE) != null)
            {
                uiCreatureSROverviewSlotPanelScript1.imageLove.enabled = true;
                uiCreatureSROverviewSlotPanelScript1.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_MARRIAGE;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSROverviewSlotPanelScript1.TextValue.rectTransform);
            }
            else if (npcRelationShipInfo.GetSRBaseByItemID(AIRelationShipManager.ID_RSPARTNER_PARTNER) != null)
            {
                uiCreatureSROverviewSlotPanelScript1.imageLove.enabled = true;
                uiCreatureSROverviewSlotPanelScript1.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_PARTNER;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSROverviewSlotPanelScript1.TextValue.rectTransform);
            }
            else if (npcRelationShipInfo.GetSRBaseByItemID(AIRelationShipManager.ID_RSPARTNER_BREAKUP) != null)
            {
                uiCreatureSROverviewSlotPanelScript1.imageLove.enabled = true;
                uiCreatureSROverviewSlotPanelScript1.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_BREAKUP;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSROverviewSlotPanelScript1.TextValue.rectTransform);
            }
            else
            {
                uiCreatureSROverviewSlotPanelScript1.imageLove.enabled = false;
            }

            // Row height follows the rebuilt text height, and then the row itself is rebuilt.
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSROverviewSlotPanelScript1.RectTransformText);
            uiCreatureSROverviewSlotPanelScript1.RectTransformThis.sizeDelta = new Vector2(uiCreatureSROverviewSlotPanelScript1.RectTransformThis.sizeDelta.x, uiCreatureSROverviewSlotPanelScript1.RectTransformText.sizeDelta.y);
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSROverviewSlotPanelScript1.RectTransformThis);
        }

        // After the list layout is rebuilt, the content height is set to match the slot list
        // height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformSlotsContent.sizeDelta = new Vector2(rectTransformSlotsContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
    }

    // Update is called once per frame
    private void Update()
    {
        // Clears the pointer-exit mark once per frame.
        inThisFrame = false;
    }

    private void SetAllCreatureStatusOverviewSlotsActiveFalse()
    {
        foreach (UICreatureSROverviewSlotPanelScript item in uiCreatureSROverviewSlotPanelScripts)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when no NPC is set. Otherwise it opens the detail panel for the current NPC and
    /// the given relationship.
    /// </summary>
    public void ButtonActionSRSlot(NpcRelationShipInfo npcRelationShipInfo)
    {
        if (Npc != null)
        {
            UICreatureSRInfoPanelScript.ReInit(Npc, npcRelationShipInfo);
        }
    }

    /// <summary>
    /// Acts only between a pointer exit that closed an open detail panel and the next Update, as
    /// when moving straight from one row to another.
    /// </summary>
    public void ButtonActionSRSlotPointerIn(NpcRelationShipInfo npcRelationShipInfo)
    {
        if (inThisFrame)
        {
            if (Npc != null)
            {
                UICreatureSRInfoPanelScript.ReInit(Npc, npcRelationShipInfo);
            }
        }
    }

    /// <summary>
    /// Records whether the detail panel was open, then always hides it.
    /// </summary>
    public void ButtonActionSRSlotPointerOut()
    {
        if (UICreatureSRInfoPanelScript.isActive)
        {
            inThisFrame = true;
        }
        UICreatureSRInfoPanelScript.SetNull();
    }

    /// <summary>
    /// Each visibility handler flips its static AIRelationShipManager flag, shows the new state on
    /// the checkbox and plays the checkbox sound.
    /// </summary>
    private void ButtonActionVisOwn(UIButtonCheckMark u)
    {
        AIRelationShipManager.IS_VIS_OWN = !AIRelationShipManager.IS_VIS_OWN;
        u.SetOn(AIRelationShipManager.IS_VIS_OWN);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionVisAllied(UIButtonCheckMark u)
    {
        AIRelationShipManager.IS_VIS_ALLIED = !AIRelationShipManager.IS_VIS_ALLIED;
        u.SetOn(AIRelationShipManager.IS_VIS_ALLIED);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionVisNeutral(UIButtonCheckMark u)
    {
        AIRelationShipManager.IS_VIS_NEUTRAL = !AIRelationShipManager.IS_VIS_NEUTRAL;
        u.SetOn(AIRelationShipManager.IS_VIS_NEUTRAL);
        AudioKeys.Play("aui_ui_checkbox00");
    }

    private void ButtonActionVisHostile(UIButtonCheckMark u)
    {
        AIRelationShipManager.IS_VIS_HOSTILE = !AIRelationShipManager.IS_VIS_HOSTILE;
        u.SetOn(AIRelationShipManager.IS_VIS_HOSTILE);
        AudioKeys.Play("aui_ui_checkbox00");
    }
}
