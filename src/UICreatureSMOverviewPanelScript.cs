/*
 * Keeps the list of a creature's mood effects, one pooled slot row per grouped effect, plus a
 * total mood line, and links the rows to the detail panel. ReInit gets the grouped effect structs
 * from MoodManager, adds slots when there are more effects than slots, fills each slot's title,
 * colour and mood, and stores the controller and item on the slot. It then calls
 * DestroySMInfoStructs and sizes the scroll content. Each slot reports clicks and pointer enter or
 * exit back to the handlers here, which open, refresh or hide the detail panel.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class UICreatureSMOverviewPanelScript : MonoBehaviour
{
    /// <summary>
    /// Effect count from the previous ReInit. When the count changes, every slot is hidden and the
    /// first N are shown again. Going from 5 to 3 effects leaves slots 4 and 5 hidden but kept for
    /// reuse.
    /// </summary>
    private int lastSMCount;

    [SerializeField]
	private GameObject prefabCreatureStatusOverviewSlotPanel;
	[SerializeField]
	private Transform parentCreatureStatusOverviewSlots;
	[SerializeField]
	private RectTransform rectTransformSlots;
	[SerializeField]
	private RectTransform rectTransformSlotsContent;

	private List<UICreatureSMOverviewSlotPanelScript> uiCreatureSMOverviewSlotPanelScripts = new List<UICreatureSMOverviewSlotPanelScript>();

	[SerializeField]
	public TextMeshProUGUI TextMoodTitleTotal;
	[SerializeField]
	public Image ImageMoodTotal;
	[SerializeField]
	public TextMeshProUGUI TextMoodTotal;

	[SerializeField]
	public UICreatureSMInfoPanelScript UICreatureSMInfoPanelScript;

    /// <summary>
    /// The detail panel starts hidden until a slot is hovered or clicked.
    /// </summary>
    public void Init()
    {
        UICreatureSMInfoPanelScript.SetNull();
    }

    public void ReInit(CreatureStatusController statusController)
    {
        // Nothing is rebuilt unless the status controller reports a mood update.
        if (!statusController.IsMoodUpdate())
        {
            return;
        }

        //update the text box

        Npc npc = statusController.ReferencedObject as Npc;

        List<SMInfoStruct> sMInfoStructs = MoodManager.CreateSMInfoStructs(statusController);

        bool doUpdateSlotActive = false;

        if (lastSMCount != sMInfoStructs.Count)
        {
            SetAllCreatureStatusOverviewSlotsActiveFalse();

            doUpdateSlotActive = true;
        }

        lastSMCount = sMInfoStructs.Count;

        for (int i = 0; i < sMInfoStructs.Count; i++)
        {
            // The pool grows by one slot when index i is one past its end. The next line reads
            // index i, so the create call must add the new slot to this list.
            if(uiCreatureSMOverviewSlotPanelScripts.Count == i)
            {
                UICreatureSMOverviewSlotPanelScript uiCreatureSMOverviewSlotPanelScript = UITools.CreateAndLinkPanelPrefab<UICreatureSMOverviewSlotPanelScript>(prefabCreatureStatusOverviewSlotPanel, parentCreatureStatusOverviewSlots, uiCreatureSMOverviewSlotPanelScripts);
                uiCreatureSMOverviewSlotPanelScript.SetAction(this, (u) => ButtonActionSMSlot(u));

                // Set only when the slot is created. Even rows get true, and the slot uses it to
                // choose between its two background colours.
                uiCreatureSMOverviewSlotPanelScript.is2 = i % 2 == 0;
            }

            UICreatureSMOverviewSlotPanelScript uiCreatureSMOverviewSlotPanel = uiCreatureSMOverviewSlotPanelScripts[i];

            if (doUpdateSlotActive)
            {
                uiCreatureSMOverviewSlotPanel.gameObject.SetActive(true);
            }

            SMInfoStruct s = sMInfoStructs[i];

            ItemSM itemSM = s.ItemSM;

            // Stored on the slot so that a click or hover can pass the same pair to the detail
            // panel.
            uiCreatureSMOverviewSlotPanel.CreatureStatusController = statusController;
            uiCreatureSMOverviewSlotPanel.ItemSM = itemSM;

            // An item that is none of the three handled types gets an empty black title.
            string title = string.Empty;
            Color color = Color.black;

            if(itemSM is ItemSMSpecial)
            {
                // The stack count suffix comes from a language entry, and only when more than one
                // effect is stacked.
                title = s.GetName() + (s.SMs.Count > 1 ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { s.SMs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(s.GetTotalMood());      
            }
            else if(itemSM is ItemSMTemporary)
            {
                title = s.GetName() + (s.SMs.Count > 1 ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { s.SMs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(s.GetTotalMood());

                if (npc != null && itemSM.ID == 537)
                {
                    title = LanguageManager.ReplaceValues(s.GetName(), npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
                }
                if (npc != null && itemSM.ID == 540)
                {
                    title = LanguageManager.ReplaceValues(s.GetName(), npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
                }
                if (npc != null && itemSM.ID == 214)
                {
                    title = LanguageManager.ReplaceValues(s.GetName(), npc.NpcRelationShipController.NpcRelationShipPartnerController.GetLoveRelationShipName());
                }
            }
            else if(itemSM is ItemSMExpire)
            {
                title = s.GetName() + (s.SMs.Count > 1 ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, new string[] { s.SMs.Count + string.Empty }) : string.Empty);
                color = MoodManager.GetMoodColor(s.GetTotalMood());
            }

            uiCreatureSMOverviewSlotPanel.TextTitle.text = title;
            uiCreatureSMOverviewSlotPanel.TextTitle.color = color; 

            MoodManager.CreateMoodEffect(ref uiCreatureSMOverviewSlotPanel.ImageMood, ref uiCreatureSMOverviewSlotPanel.TextMood, s.GetTotalMood());

            LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSMOverviewSlotPanel.RectTransformText);
            uiCreatureSMOverviewSlotPanel.RectTransformThis.sizeDelta = new Vector2(uiCreatureSMOverviewSlotPanel.RectTransformThis.sizeDelta.x, uiCreatureSMOverviewSlotPanel.RectTransformText.sizeDelta.y);
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiCreatureSMOverviewSlotPanel.RectTransformThis);
        }

        // The structs are only read inside the loop above, so this call has to come after it.
        MoodManager.DestroySMInfoStructs();


        MoodManager.CreateMoodEffect(ref ImageMoodTotal, ref TextMoodTotal, statusController.StatusMoodController.TotalMood);
        TextMoodTitleTotal.color = MoodManager.GetMoodColor(statusController.StatusMoodController.TotalMood);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        // The slot layout is rebuilt first so that its height is current, and that height is then
        // copied to the scroll content.
        rectTransformSlotsContent.sizeDelta = new Vector2(rectTransformSlotsContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
    }

    #region IN PANEL
    private void Update()
    {
        // The flag is cleared every frame, so a pointer leaving a slot marks it only until the
        // next Update.
        inThisFrame = false;
    }
    #endregion

    #region BUTTONACTIONS
    private void SetAllCreatureStatusOverviewSlotsActiveFalse()
    {
        foreach (UICreatureSMOverviewSlotPanelScript uicosps in uiCreatureSMOverviewSlotPanelScripts)
        {
            uicosps.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// A click shows the detail panel for the slot's effect. For item 121 it also looks up the
	/// creature that caused the effect and moves the view there, and it plays a sound only if the
	/// move succeeded.
	/// </summary>
	public void ButtonActionSMSlot(UICreatureSMOverviewSlotPanelScript u)
	{
		//make info panel visible and init it
		UICreatureSMInfoPanelScript.ReInit(u.CreatureStatusController, u.ItemSM);

        if(u.ItemSM != null && u.ItemSM.ID == 121)
        {
            //go to the creature that caused this mood effect
            if(u.CreatureStatusController != null)
            {
                SMExpire sm = u.CreatureStatusController.GetSMBaseOfItemIDInSM(121) as SMExpire;

                if(sm != null)
                {
                    Creature c = NTIdentityManager.GetObjectAs<Creature>(sm.CauseObjectID);

                    if(LogInfo.TryGoToTargetPositionFromObject(c))
                    {
                        AudioKeys.Play("aui_ingame_gototarget");
                    }
                }
            }
        }
	}

	private bool inThisFrame;

	public void ButtonActionSMSlotPointerIn(UICreatureSMOverviewSlotPanelScript u)
	{
		if(inThisFrame)
		{
			UICreatureSMInfoPanelScript.ReInit(u.CreatureStatusController, u.ItemSM);
		}

		UICreatureSMInfoPanelScript.ReInit(u.CreatureStatusController, u.ItemSM);
	}

	/// <summary>
	/// The flag is set only if the detail panel was visible when the pointer left; the panel is
	/// then hidden in either case.
	/// </summary>
	public void ButtonActionSMSlotPointerOut()
	{
		if(UICreatureSMInfoPanelScript.isActive)
		{
			inThisFrame = true;
		}

		UICreatureSMInfoPanelScript.SetNull();
	}
	#endregion
}
