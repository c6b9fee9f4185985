/*
 * Fills a hover panel with the main player's colonist count and one first name per line, then
 * resizes the panel to fit the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static AIF;
using Databrain.Attributes;

public class UITopSlotColonistInfoPanel : UIHoverPanel
{
    [SerializeField, LabeledObject(HeaderName = "Colonist Info Classes")]
    private TextMeshProUGUI textNpcsCount;
    [SerializeField, LabeledObject(HeaderName = "Colonist Info Classes")]
    private TextMeshProUGUI textNpcs;
    [SerializeField, LabeledObject(HeaderName = "Colonist Info Classes")]
    private RectTransform rectTransformPanel;
    [SerializeField, LabeledObject(HeaderName = "Colonist Info Classes")]
    private RectTransform rectTransformText;

    public void ReInit()
    {
        textNpcsCount.text = NpcManager.NpcsMainPlayer.Count + string.Empty;
        string npcsFirstNames = string.Empty;
        foreach (Npc npc in NpcManager.NpcsMainPlayer)
        {
            // Every name is followed by a newline, so the text ends with a trailing line break.
            npcsFirstNames += npc.CreatureControlInfo.FirstName + "\n";
        }
        textNpcs.text = npcsFirstNames;
        // Forces the layout to rebuild now so the text rect's new height is available to the next
        // line; the panel height becomes text height plus 40 (for example, 120 becomes 160), and
        // its width is unchanged.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
        rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, rectTransformText.sizeDelta.y + 40);
    }
}
