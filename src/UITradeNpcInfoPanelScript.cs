/*
 * Fills the trade screen's NPC detail panel: face, name, a price label, one slot per skill, one
 * slot per trait, and an age slot plus a final price computed by AITF.CaluclateNpcPrice. ReInit is
 * the trade view; ReInitDialog fills the same skill and trait slots but shows the age instead of
 * prices. A null NPC hides the panel, and SetNull or ButtonActionClose also hide it.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;

public class UITradeNpcInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private UINpcFaceSetPanelScript uiNpcFacePanel;
    [SerializeField]
    private TextMeshProUGUI textNpc;
    [SerializeField]
    private TextMeshProUGUI textNpcPrice;

    [SerializeField]
    private UITradeNpcInfoPriceSlotPanelScript uiSlotAgeMod;
    [SerializeField]
    private UITradeNpcInfoPriceSlotPanelScript uiSlotFinal;

    [SerializeField]
    private List<UITradeNpcInfoPriceSlotPanelScript> uiSlotsSkill = new List<UITradeNpcInfoPriceSlotPanelScript>();
    [SerializeField]
    private List<UITradeNpcInfoPriceSlotPanelScript> uiSlotsTrait = new List<UITradeNpcInfoPriceSlotPanelScript>();

    /// <summary>
    /// Only deactivates when the panel is active, so calling it on a hidden panel does nothing.
    /// </summary>
    public void SetNull()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void ReInit(Npc npc)
    {
        if (npc == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        uiNpcFacePanel.ReInitFromCreature(npc, false);
        textNpc.text = npc.CreatureControlInfo.GetFullName();
        decimal price = 225;
        textNpcPrice.text = AITradeManager.ConvertToCurrencyString(price);

        // Skills fill slots from the end backwards: with three skills, the first goes to slot 2
        // and the last to slot 0. uiSlotsSkill must hold at least as many slots as there are
        // skills, and slots left unused keep whatever they showed before.
        int i = npc.NpcAttributeController.SkillValues.Count - 1;
        foreach (var item in npc.NpcAttributeController.SkillValues)
        {
            // Skill price is level times 5 plus talent times 10, so level 4 with talent 1 gives
            // 30.
            uiSlotsSkill[i--].ReInitSkill(item.Value.Title, item.Value.Level, item.Value.TalentLevel, item.Value.Level * 5 + item.Value.TalentLevel * 10);
        }

        i = 0;
        // Traits fill slots from index 0, and the loop after this one hides every remaining slot
        // so traits from a previously shown NPC disappear.
        foreach (var item in npc.NpcAttributeController.NpcTraitInfos)
        {
            uiSlotsTrait[i].gameObject.SetActive(true);
            uiSlotsTrait[i++].ReInitTrait(item.Title, decimal.Round((decimal)item.Price, 2));
        }
        for (; i < uiSlotsTrait.Count; i++)
        {
            uiSlotsTrait[i].gameObject.SetActive(false);
        }

        decimal priceAge = AITF.CaluclateNpcPrice(npc, true);
        decimal priceAgeMod = AITF.CaluclateNpcPrice(npc, false);

        // The age row shows the price from CaluclateNpcPrice with false minus the price with true.
        uiSlotAgeMod.ReInitSo(LanguageManager.GetEntry("ui_ingame_tradingmenu_npcinfo_from_oldage"), priceAgeMod - priceAge);
        uiSlotFinal.ReInitFinal(LanguageManager.GetEntry("ui_ingame_tradingmenu_npcinfo_final"), AITF.CaluclateNpcPrice(npc, false));

    }

    public void ReInitDialog(Npc npc)
    {
        if (npc == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        int i = npc.NpcAttributeController.SkillValues.Count - 1;
        foreach (var item in npc.NpcAttributeController.SkillValues)
        {
            uiSlotsSkill[i--].ReInitSkill(item.Value.Title, item.Value.Level, item.Value.TalentLevel, item.Value.Level * 5 + item.Value.TalentLevel * 10);
        }

        i = 0;
        foreach (var item in npc.NpcAttributeController.NpcTraitInfos)
        {
            uiSlotsTrait[i].gameObject.SetActive(true);
            uiSlotsTrait[i++].ReInitTrait(item.Title, decimal.Round((decimal)item.Price, 2));
        }
        for (; i < uiSlotsTrait.Count; i++)
        {
            uiSlotsTrait[i].gameObject.SetActive(false);
        }

        // In the dialog view the age slot shows the NPC's age as a count rather than a price.
        uiSlotAgeMod.ReInitAgeSkill(LanguageManager.GetEntry("ui_ingame_tradingmenu_npcinfo_age"), npc.NpcStatusController.StatusAgeController.Age);
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
}
