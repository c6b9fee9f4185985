/*
 * Displays one attribute entry (icon, number and message) and grows the panel's height to fit the
 * message text, never going below minSizeY. It keeps the entry's attribute modifier so that its
 * tooltip can list what causes that modifier. The causes are looked up when the tooltip is
 * requested, not when the slot is filled.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICreatureATOverviewSlotPanelScript : MonoBehaviour
{

    [SerializeField] public UIToolTopPanelListener UIToolTipListener = default;

    [SerializeField] private Image imageAtt = default;
    [SerializeField] private TextMeshProUGUI textNum = default;
    [SerializeField] private TextMeshProUGUI textAtt = default;
    [SerializeField] private RectTransform rectTransformText = default;
    [SerializeField] private RectTransform rectTransformPanel = default;

    /// <summary>
    /// Set by each ReInit and read later by ToolTipFunc, so the tooltip follows the most recent
    /// entry shown in this slot.
    /// </summary>
    private NpcAttributeManager.ATT_MOD attMod;

    [SerializeField] private float minSizeY = 20f;



    public void ReInit(Sprite sprite, string num, string msg, NpcAttributeManager.ATT_MOD attMod)
    {
        this.attMod = attMod;

        imageAtt.sprite = sprite;
        textNum.text = num;
        textAtt.text = msg;

        // The text layout is rebuilt before its height is read. A text height of 14 gives a panel
        // height of 20 when minSizeY is 20, while a height of 36 stays 36.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
        float height = Mathf.Max(rectTransformText.sizeDelta.y, minSizeY);
        rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, height);
    }

    public string ToolTipFunc()
    {
        // The creature comes from the NPC action panel's current creature at the moment the
        // tooltip is built, because the slot does not store a creature.
        List<NpcAttributeManager.NpcAttributeCauseInfoStruct> causes = NpcAttributeManager.GetCauseMsgsOfAllAttModCombined(attMod, MainManager.UIManager.UINpcActionPanelScript.CreatureCurrent);

        // The result is a localized title line followed by one line per cause, and each line ends
        // in a newline. With no causes, only the title line is returned.
        string s = LanguageManager.GetEntry("ui_ingame_creaturemenu_attributes_cause_title") + "\n";
        foreach (NpcAttributeManager.NpcAttributeCauseInfoStruct cause in causes)
        {
            s += cause.Msg + "\n";
        }
        return s;
    }
}
