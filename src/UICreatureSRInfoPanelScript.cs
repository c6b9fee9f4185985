/*
 * Shows the detailed relationship entries one NPC holds toward another, and rebuilds its rows
 * every frame while it is active. ReInit stores the NPC and relationship info, makes the panel
 * visible and fills it at once. After that, Update calls ReInitSlots each frame. ReInitSlots
 * copies the entries, lets AIRelationShipManager group them into info structs, fills one pooled
 * slot per struct with mood-coloured texts and a love icon, then resizes and repositions the panel
 * to fit. SetNull hides the panel and stops the rebuild, and Init must run first so the slot
 * template stays hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICreatureSRInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private TextMeshProUGUI textValue;

    [SerializeField]
    private GameObject prefabSlot;

    [SerializeField]
    private Transform parentSlot;

    [SerializeField]
    private RectTransform rectTransformContent;

    /// <summary>
    /// Pool of row slots in creation order. It grows whenever a rebuild needs more rows than it
    /// holds, and unused rows are only hidden, never removed.
    /// </summary>
    [SerializeField]
    private List<UICreatureSRInfoSlotPanelScript> uiSlots = new List<UICreatureSRInfoSlotPanelScript>();

    /// <summary>
    /// Extra height added to the content height when sizing the panel. For example, content of 200
    /// gives a panel height of 300.
    /// </summary>
    [SerializeField]
    private float yOffSet = 100;

    public bool isActive = false;

    public Npc Npc;

    public NpcRelationShipInfo NpcRelationShipInfo;

    /// <summary>
    /// Reused buffer for the entries of the current relationship. It is cleared and refilled on
    /// each rebuild.
    /// </summary>
    List<SRBase> srsB = new List<SRBase>();

    /// <summary>
    /// Struct count from the previous rebuild. When the count changes, every slot is hidden and the
    /// needed ones are shown again.
    /// </summary>
    private int lastCount;

    // Initialize method
    public void Init()
    {
        // The template stays inactive so only its clones appear as rows.
        prefabSlot.gameObject.SetActive(false);
    }

    // ReInitialize method
    public void ReInit(Npc npc, NpcRelationShipInfo npcRelationShipInfo)
    {
        // The panel is shown through CanvasGroup alpha, not activation. Its Update keeps running
        // either way and is gated by isActive.
        canvasGroup.alpha = 1;
        isActive = true;
        Npc = npc;
        NpcRelationShipInfo = npcRelationShipInfo;
        // Fills the slots in this same call instead of waiting for the next frame's Update.
        Update();
    }

    public void ReInitSlots()
    {
        // With no relationship info, every row is hidden and the method returns before the header
        // value or the panel size is touched.
        if (NpcRelationShipInfo == null)
        {
            foreach (UICreatureSRInfoSlotPanelScript uiSlot in uiSlots)
            {
                uiSlot.gameObject.SetActive(false);
            }

            return;
        }
        srsB.Clear();
        foreach (SRBase sr in NpcRelationShipInfo.SRs)
        {
            srsB.Add(sr);
        }
        // An empty entry list gets the SR_NOT_MET placeholder, so one row always appears.
        if (srsB.Count == 0)
        {
            srsB.Add(AIRelationShipManager.SR_NOT_MET);
        }

        // The returned structs are only read inside the loop below, before DestroySRInfoStructs is
        // called after it.
        List<SRInfoStruct> srInfoStructs = AIRelationShipManager.CreateSMInfoStructs(Npc, srsB);
        // Slots are reset only on a count change, so an unchanged count keeps each slot's active
        // state. For example, going from 3 structs to 2 hides all slots, shows the first two
        // again, and leaves the third hidden.
        bool isAdd = srInfoStructs.Count != lastCount;
        lastCount = srInfoStructs.Count;

        if (isAdd)
        {
            foreach (UICreatureSRInfoSlotPanelScript uiSlot in uiSlots)
            {
                uiSlot.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < srInfoStructs.Count; i++)
        {
            // Reuses slot i if it exists, otherwise clones the template. The pool list is passed
            // to the helper, which the next iteration relies on through uiSlots.Count.
            UICreatureSRInfoSlotPanelScript uiSlot = i < uiSlots.Count ? uiSlots[i] : UITools.CreateAndLinkPanelPrefab<UICreatureSRInfoSlotPanelScript>(prefabSlot, parentSlot, uiSlots);
            if (isAdd)
            {
                uiSlot.gameObject.SetActive(true);
            }
            // Even rows get one shade and odd rows the other.
            uiSlot.SetColor(i % 2 == 0);

            // For a struct that reports IsNull, only the row shade is set, and its texts keep
            // whatever they showed before.
            if (srInfoStructs[i].IsNull())
            {
                continue;
            }

            SRInfoStruct srInfoStruct = srInfoStructs[i];
            // The first entry of the group decides the love icon and which title rule applies.
            SRBase sr = srInfoStruct.SRs[0];

            // mood color
            Color moodColor = MoodManager.GetMoodColor(srInfoStruct.TotalRSValue);
            // The alpha from the expire time is applied to both texts, so an entry close to
            // expiring is drawn more faded.
            float alpha = srInfoStruct.CaluclateAlphaByExpireTime();
            moodColor.a = alpha;
            uiSlot.textTitle.color = moodColor;
            uiSlot.textValue.color = moodColor;


            uiSlot.textTitle.text = srInfoStruct.GetName();

            MoodManager.CreateMoodText(ref uiSlot.textValue, srInfoStruct.TotalRSValue);
            // The mood colour is applied again after CreateMoodText has built the value text, so
            // the faded colour is the one that stays.
            uiSlot.textValue.color = moodColor;

            // Love
            if (sr.ItemSR.ID == AIRelationShipManager.ID_RSPARTNER_MARRRIAGE)
            {
                uiSlot.imageLove.enabled = true;
                uiSlot.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_MARRIAGE;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiSlot.textValue.rectTransform);
            }
            else if (sr.ItemSR.ID == AIRelationShipManager.ID_RSPARTNER_PARTNER)
            {
                uiSlot.imageLove.enabled = true;
                uiSlot.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_PARTNER;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiSlot.textValue.rectTransform);
            }
            else if (sr.ItemSR.ID == AIRelationShipManager.ID_RSPARTNER_BREAKUP)
            {
                uiSlot.imageLove.enabled = true;
                uiSlot.imageLove.sprite = MainManager.Constants.SPRITE_SRMENU_RELATIONSHIP_BREAKUP;
                LayoutRebuilder.ForceRebuildLayoutImmediate(uiSlot.textValue.rectTransform);
            }
            else
            {
                uiSlot.imageLove.enabled = false;
            }

            // Special entries substitute trait titles into the localised name. The partner check
            // runs last, so for a partner item it overrides any trait-based title with the other
            // NPC's first name.
            if (sr is SRSpecial srSpecial)
            {
                ItemSRSpecial item = srSpecial.ItemSR as ItemSRSpecial;

                if (item.IsShowAction0Trait && !item.IsShowAction1Trait)
                {
                    uiSlot.textTitle.text = LanguageManager.ReplaceValues(srInfoStruct.GetName(), NpcTraitManager.GetNpcTraitInfoByID(srSpecial.ActionID0).Title);
                }
                if (item.IsShowAction0Trait && item.IsShowAction1Trait)
                {
                    uiSlot.textTitle.text = LanguageManager.ReplaceValues(srInfoStruct.GetName(), NpcTraitManager.GetNpcTraitInfoByID(srSpecial.ActionID0).Title, NpcTraitManager.GetNpcTraitInfoByID(srSpecial.ActionID1).Title);
                }
                if (srSpecial.ItemSR.ID == AIRelationShipManager.ID_RSPARTNER_PARTNER)
                {
                    uiSlot.textTitle.text = LanguageManager.ReplaceValues(srInfoStruct.GetName(), NpcRelationShipInfo.Npc.CreatureControlInfo.FirstName);
                }
            }
            else if (sr is SRExpire srExpire)
            {
                // Grouped expiring entries get a count suffix. For example, 3 entries in one
                // struct produce the name followed by the DEF_TIMES_X_S entry filled with "3".
                uiSlot.textTitle.text = srInfoStruct.GetName() + (srInfoStruct.SRs.Count > 1 ? LanguageManager.GetEntryAndReplaceValues(PCT.DEF_TIMES_X_S, (srInfoStruct.SRs.Count) + string.Empty) : string.Empty);
            }

            // The text layout is rebuilt first so the row panel can copy its measured height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiSlot.rectTransformText);
            uiSlot.rectTransformPanel.sizeDelta = new Vector2(uiSlot.rectTransformPanel.sizeDelta.x, uiSlot.rectTransformText.sizeDelta.y);
        }
        // Releases the structs created above once every row has been filled.
        AIRelationShipManager.DestroySRInfoStructs();
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
        // Panel height is the rebuilt content height plus yOffSet.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransformContent.sizeDelta.y + yOffSet);

        // A panel taller than 353 is moved up by its height minus 351. For example, a height of
        // 400 gives y = 49, while any height up to 353 gives y = 2.
        if (rectTransform.sizeDelta.y>353)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (-351) + rectTransform.sizeDelta.y);
        }
        else
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 2);
        }
        textValue.text = NpcRelationShipInfo.GetValue().ToString();
        // Formats the header from the same relationship value that was written on the line above.
        MoodManager.CreateMoodText(ref textValue, NpcRelationShipInfo.GetValue());
    }

    /// <summary>
    /// Hides the panel and stops the per-frame rebuild. Npc and NpcRelationShipInfo are kept as
    /// they were.
    /// </summary>
    public void SetNull()
    {
        canvasGroup.alpha = 0;
        isActive = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // The rebuild runs only while the panel is active and has relationship info.
        if (NpcRelationShipInfo == null || !isActive)
        {
            return;
        }
        ReInitSlots();
    }
}
