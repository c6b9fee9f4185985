/*
 * Shows a summary of one faction-relation item (ItemFR) of an AI faction toward the main owner. It
 * has a title with the total diplomacy value in a mood color, and one row per entry with a label
 * and a time or dash. The public ReInit stores the controller and item, makes the panel visible,
 * fills it at once through Update and then fits the panel height. Unity then calls Update every
 * frame to rebuild FRInfoStruct and refresh the rows while the panel is visible. The private
 * ReInit picks one layout method from the first entry's type, the item ID or the item class. Each
 * layout method sizes the row pool with ReCreateUISlots, sorts the entries and fills the rows.
 * SetNull hides the panel by setting alpha to 0, which also stops the per-frame refresh.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITopDiplomacyFactionInfoSlotInfoPanelScript : MonoBehaviour
{
    /// <summary>
    /// Alpha doubles as the visibility flag: Update does nothing while it is 0.
    /// </summary>
    [SerializeField] private CanvasGroup canvasGroup = default;
    [SerializeField] private RectTransform rectTransformThis = default;
    [SerializeField] private RectTransform rectTransformSlots = default;
    [SerializeField] private Image imageTitle = default;
    [SerializeField] private TextMeshProUGUI textTitleCount = default;
    [SerializeField] private GameObject prefabUISlot = default;
    [SerializeField] private Transform parentUISlots = default;
    /// <summary>
    /// Extra height added below the slot list by ResetSize, e.g. a 120-high slot list gives a
    /// 140-high panel.
    /// </summary>
    [SerializeField] private float YOffset = 20f;

    /// <summary>
    /// Row pool that only grows; rows beyond the current entry count are deactivated, not
    /// destroyed.
    /// </summary>
    private List<UITopDiplomacyFactionInfoSlotInfoSlotPanelScript> uiSlots = new List<UITopDiplomacyFactionInfoSlotInfoSlotPanelScript>();

    public FRInfoStruct FRInfoStruct = new FRInfoStruct();
    public bool isActive;
    private System.Action<object, string> ActionChange;
    public AIFactionController AIFactionController;
    public ItemFR ItemFR;
    private int lastCount = -1;

    /// <summary>
    /// Alpha must be set to 1 before Update runs, because Update returns early at alpha 0.
    /// ResetSize comes last so the layout measures the rows Update just filled.
    /// </summary>
    public void ReInit(AIFactionController aiFactionController, ItemFR itemFR)
    {
        isActive = true;
        canvasGroup.alpha = 1f;
        AIFactionController = aiFactionController;
        ItemFR = itemFR;
        Update();
        ResetSize();
    }

    void ResetSize()
    {
        // The slot list is rebuilt first so its sizeDelta.y reflects the current rows before the
        // panel height is derived from it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        float height = rectTransformSlots.sizeDelta.y + YOffset;
        rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, height);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
    }


    /// <summary>
    /// Called by Unity each frame and directly from the public ReInit. It returns early without a
    /// controller or item, or while the panel is hidden.
    /// </summary>
    private void Update()
    {
        if (AIFactionController == null || canvasGroup.alpha == 0f || ItemFR == null)
            return;
        // FRInfoStruct is reused every call, and the checks and display below read it afterwards.
        AIFactionManager.RecreateSpecialFRInfoStruct(AIFactionController, NTSettings.MAIN_OWNER_ID, ItemFR, FRInfoStruct);
        if (FRInfoStruct.IsNull())
        {
            // After SetNull, alpha is 0, so later frames skip the refresh until the public ReInit
            // shows the panel again.
            SetNull();
            return;
        }
        // Because the second argument is an FRInfoStruct, this resolves to the private overload,
        // not the public one.
        ReInit(AIFactionController, FRInfoStruct);
    }

    /// <summary>
    /// The prefix puts "+" on zero and positive totals, e.g. 5 gives "+5", 0 gives "+0" and -3
    /// gives "-3". The branches are tried in order and only the first match runs. A trade or barter
    /// first entry wins over the ID and class checks, and the two item IDs win over the class
    /// checks. FRs[0] is read without a count check, so FRs needs at least one entry here.
    /// </summary>
    void ReInit(AIFactionController aiFactionController, FRInfoStruct f)
    {
        Color c = MoodManager.GetMoodColor(f.TotalDiplomacyValue);
        imageTitle.color = c;
        textTitleCount.text = (f.TotalDiplomacyValue >= 0 ? "+" : string.Empty) + f.TotalDiplomacyValue;
        textTitleCount.color = c;
        if (f.FRs[0].Type == FRBase.TYPE.TRADE || f.FRs[0].Type == FRBase.TYPE.BARTER)
        {
            InitAsTradeOrBarter(f, c);
        }
        else if (f.ItemFR.ID == 211)
        {
            InitAsFRHospitable(f, c);
        }
        else if (f.ItemFR.ID == 210)
        {
            InitAsSEGroup(f, c);
        }
        else if (f.ItemFR is ItemFRSpecial)
        {
            InitAsFRSpecial(f, c);
        }
        else if (f.ItemFR is ItemFRExpire)
        {
            InitAsSEAction(f, c);
        }
    }

    /// <summary>
    /// All rows are hidden, then the first count are shown. A row is created only when the pool
    /// holds exactly a rows. For example, with 3 pooled rows and count 5, rows 0–2 are reused and
    /// two are created. Count 0 leaves every row hidden.
    /// </summary>
    void ReCreateUISlots(int count)
    {
        if (lastCount == count)
            return;
        foreach (UITopDiplomacyFactionInfoSlotInfoSlotPanelScript u in uiSlots)
            u.gameObject.SetActive(false);
        for (int a = 0; a < count; a++)
        {
            UITopDiplomacyFactionInfoSlotInfoSlotPanelScript u;
            if (uiSlots.Count == a)
                u = UITools.CreateAndLinkPanelPrefab(prefabUISlot, parentUISlots, uiSlots);
            else
                u = uiSlots[a];
            u.gameObject.SetActive(true);
        }
    }


    private void InitAsTradeOrBarter(FRInfoStruct f, Color color)
    {
        ReCreateUISlots(f.FRs.Count);
        // The sort orders FRs by expiry time, highest first, and changes f.FRs in place. The rows
        // are sized before the loop, so uiSlots[a] exists for every index.
        f.FRs.Sort((x, y) => { return y.GetTimeExpire().CompareTo(x.GetTimeExpire()); });
        for (int a = 0; a < f.FRs.Count; a++)
        {
            // The direct cast requires every trade or barter entry to be an FRExpire.
            uiSlots[a].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("aifaction_fr_sum_info_group_trade", f.FRs[a].ReferencedID.ToString(), AITradeManager.ConvertToCurrencyString(((FRExpire)f.FRs[a]).ValueInt));
            uiSlots[a].TextTitle.color = color;
            uiSlots[a].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(f.FRs[a].GetTimeExpire());
            uiSlots[a].TextValue.color = color;
        }
    }

    private void InitAsSEAction(FRInfoStruct f, Color color)
    {
        ReCreateUISlots(f.FRs.Count);
        f.FRs.Sort((x, y) => { return y.GetTimeExpire().CompareTo(x.GetTimeExpire()); });
        for (int a = 0; a < f.FRs.Count; a++)
        {
            // Rows are numbered by position after sorting, starting at 0.
            uiSlots[a].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("aifaction_fr_sum_info_action", a.ToString());
            uiSlots[a].TextTitle.color = color;
            uiSlots[a].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(f.FRs[a].GetTimeExpire());
            uiSlots[a].TextValue.color = color;
        }
    }

    private void InitAsSEGroup(FRInfoStruct f, Color color)
    {
        ReCreateUISlots(f.FRs.Count);
        f.FRs.Sort((x, y) => { return y.GetTimeExpire().CompareTo(x.GetTimeExpire()); });
        for (int a = 0; a < f.FRs.Count; a++)
        {
            uiSlots[a].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("aifaction_fr_sum_info_group", a.ToString());
            uiSlots[a].TextTitle.color = color;
            uiSlots[a].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(f.FRs[a].GetTimeExpire());
            uiSlots[a].TextValue.color = color;
        }
    }

    private void InitAsFRHospitable(FRInfoStruct f, Color color)
    {
        ReCreateUISlots(f.FRs.Count);
        f.FRs.Sort((x, y) => { return y.GetTimeExpire().CompareTo(x.GetTimeExpire()); });
        for (int a = 0; a < f.FRs.Count; a++)
        {
            FRExpire l = f.FRs[a] as FRExpire;
            // ValueFloat is truncated, e.g. 2.9 shows as "2". The sign prefix needs a value above
            // 0, so a zero diplomacy value shows "0", not "+0" as in the title.
            uiSlots[a].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("aifaction_fr_sum_info_group_hospitable", ((int)l.ValueFloat).ToString(), l.ValueInt.ToString(), (l.DiplomacyValue > 0 ? "+" : string.Empty) + l.DiplomacyValue.ToString());
            uiSlots[a].TextTitle.color = color;
            uiSlots[a].TextValue.text = NTTimeManager.ConvertToCoolMappedValue(f.FRs[a].GetTimeExpire());
            uiSlots[a].TextValue.color = color;
        }
    }

    private void InitAsFRSpecial(FRInfoStruct f, Color color)
    {
        ReCreateUISlots(f.FRs.Count);
        f.FRs.Sort((x, y) => { return y.GetTimeExpire().CompareTo(x.GetTimeExpire()); });
        for (int a = 0; a < f.FRs.Count; a++)
        {
            FRExpire fRExpire = f.FRs[a] as FRExpire;
            uiSlots[a].TextTitle.text = LanguageManager.GetEntryAndReplaceValues("aifaction_fr_sum_info_action", a.ToString());
            uiSlots[a].TextTitle.color = color;
            // Special entries show a dash instead of a remaining time.
            uiSlots[a].TextValue.text = ("-");
            uiSlots[a].TextValue.color = color;
        }
    }


    private void InitAsSEPermanent(FRInfoStruct s, Color color)
    {
        ReCreateUISlots(1);
        uiSlots[0].TextTitle.text = LanguageManager.GetEntry("ui_ingame_sepanel_se_recovers");
        uiSlots[0].TextTitle.color = color;
        uiSlots[0].TextValue.color = color;
        uiSlots[0].TextValue.text = ("-");
    }

    /// <summary>
    /// Hides the panel and marks it inactive; nothing refreshes until the public ReInit runs.
    /// </summary>
    public void SetNull()
    {
        canvasGroup.alpha = 0f;
        isActive = false;
    }

}
