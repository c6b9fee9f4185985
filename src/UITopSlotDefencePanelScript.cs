/*
 * Drives the top-bar defence slot. It shows the combined defence as an integer and colours the
 * text and icon red when the final mood is negative. It also refreshes the detail panel, shows
 * that panel on hover or click, and hides it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Databrain.Attributes;

public class UITopSlotDefencePanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField, LabeledObject(HeaderName = "Defence Text Components")]
    private TextMeshProUGUI textDefence;
    [SerializeField, LabeledObject(HeaderName = "Defence Image Components")]
    private Image imageDefence;
    [SerializeField, LabeledObject(HeaderName = "Defence Outside Panels")]
    private UITopSlotDefenceInfoPanelScript uiTopSlotDefenceInfoPanelScript;

    private bool isPointerIn;

    /// <summary>
    /// The detail panel starts hidden through its alpha.
    /// </summary>
    void Awake()
    {
        uiTopSlotDefenceInfoPanelScript.SetVisible(false);
    }

    public void ReInit()
    {
        // Without a main player there is nothing to show, so the slot keeps its previous values.
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        MoodFunctions.GlobalDefenceInfo globalMood = MoodManager.GlobalDefenceInfos[NTSettings.MAIN_OWNER_ID];
        // The int cast truncates toward zero: 12.9 shows "12" and -3.7 shows "-3".
        textDefence.text = ((int)globalMood.CombinedDefenceValue).ToString();

        uiTopSlotDefenceInfoPanelScript.ReInit();

        // A mood of exactly zero counts as non-negative and gets the general colours.
        textDefence.color = globalMood.FinalMoodValue < 0 ? MainManager.Constants.COLOR_TEXT_GENERAL_RED : MainManager.Constants.COLOR_TEXT_GENERAL;
        imageDefence.color = globalMood.FinalMoodValue < 0 ? MainManager.Constants.COLOR_IMAGE_RED : MainManager.Constants.COLOR_IMAGE_GREEN;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        uiTopSlotDefenceInfoPanelScript.SetVisible(true);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        uiTopSlotDefenceInfoPanelScript.SetVisible(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        uiTopSlotDefenceInfoPanelScript.SetVisible(false);
    }
}
