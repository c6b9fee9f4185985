/*
 * Shows a trait description panel, made visible and hidden through CanvasGroup alpha rather than
 * by deactivating it. ReInit appends at most one colored status line, whose priority is locked,
 * then already selected, then conflicting, then isThis. The effect points string, after processing
 * by NpcTraitManager, is split on newlines into pooled slot panels. Each slot is sized to its
 * text, and the summed heights size both the slot container and the whole panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UINpcTraitInfoPanelScript : MonoBehaviour 
{
    [SerializeField] public RectTransform RectTransform;
    [SerializeField] public CanvasGroup CanvasGroup;

    [SerializeField] public TextMeshProUGUI TextDescription;
    [SerializeField] public RectTransform RectTransformText;

    [SerializeField] private GameObject prefabPoints;
    [SerializeField] private RectTransform parentPoints;

    /// <summary>
    /// Extra height added below the text when there are no effect points.
    /// </summary>
    [SerializeField] private float yOffSet = 25;
    /// <summary>
    /// Extra height added when points exist, on top of the points' summed height.
    /// </summary>
    [SerializeField] private float yOffSetWithList = 22;
    /// <summary>
    /// Gap between consecutive point slots. None is added after the last slot.
    /// </summary>
    [SerializeField] private float listSpace = 6;

    private List<UIItemInfoMsgSlotPanelScript> uiPoints = new List<UIItemInfoMsgSlotPanelScript>();
    public bool IsActive;
    private int lastCount = 0;

	public void ReInit(string msg, string effectPoints, NpcTraitInfo n, bool isThis = false, bool isSelected = false, bool isConflicting = false, bool isOpenMenuInfo = false, bool isLocked = false)
    {        
        IsActive = true;
        CanvasGroup.alpha = 1;

		// The else-if chain adds only the first matching status; a locked trait shows only the
		// locked line even if it is also selected.
		if (isLocked)
		{
			msg = msg + "\n<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_TEXT_GENERAL_INVALID) + ">[" + LanguageManager.GetEntry("ui_technology_lockedbyversion_title") + "]</color></b>";
		}
		else
		if (isSelected)
		{
			msg = msg + "\n<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">[" + LanguageManager.GetEntry("ui_ingame_traitmenu_info_already_selected") + "]</color></b>";
		}
		else
		if (isConflicting)
		{
			msg = msg + "\n<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">[" + LanguageManager.GetEntry("ui_ingame_traitmenu_info_conflicts") + "]</color></b>";
		}
		else
		if (isThis)
        {
            msg = msg + "\n<b><color=#" + ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT) + ">[" + LanguageManager.GetEntry("ui_ingame_traitmenu_info_change") + "]</color></b>";
        }

		TextDescription.text = msg;

        // The text is rebuilt now so its height is current when the panel is sized below.
        LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransformText);

        // The raw points string is processed together with the trait info before splitting.
        effectPoints = NpcTraitManager.CreateNpcTraitInfoPoints(effectPoints, n);

        // A null or empty result leaves zero lines, so no slots are shown.
        string[] split = new string[0];

        if(!string.IsNullOrEmpty(effectPoints))

            split = effectPoints.Split('\n');

        int count = split.Length;

        bool active = true;

        lastCount = count;
        if (active)
        {
            // Every pooled slot is hidden first, so slots beyond the new count stay hidden.
            foreach (UIItemInfoMsgSlotPanelScript uiPoint in uiPoints)
            {
                uiPoint.gameObject.SetActive(false);
            }
        }

        float sumHeights = 0;
        for(int i = 0; i < count; i++)
        {
            UIItemInfoMsgSlotPanelScript uiAt = i < uiPoints.Count ? uiPoints[i] : UITools.CreateAndLinkPanelPrefab<UIItemInfoMsgSlotPanelScript>(prefabPoints, parentPoints, uiPoints);

            if(active)
                uiAt.gameObject.SetActive(true);

            uiAt.ReInit(null, split[i]);

            // Rebuilding gives the wrapped text height, which becomes the slot height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(uiAt.textMsg.rectTransform);
            float f2 = uiAt.textMsg.rectTransform.sizeDelta.y;
            uiAt.RectTransform.sizeDelta = new Vector2(uiAt.RectTransform.sizeDelta.x, f2);
            sumHeights += f2;

            if(i != count - 1)
            {
                sumHeights += listSpace;
            }
        }

        // For heights 20 and 30 with listSpace 6, sumHeights is 56 and the panel becomes text
        // height + 56 + 22. With no points, it becomes text height + 25.
        float f1 = sumHeights == 0 ? yOffSet : sumHeights + yOffSetWithList;

        parentPoints.sizeDelta = new Vector2(parentPoints.sizeDelta.x, sumHeights);
        RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, RectTransformText.sizeDelta.y + f1);

        LayoutRebuilder.ForceRebuildLayoutImmediate(parentPoints);
    }

	/// <summary>
	/// Hides the panel by alpha only; the object stays active.
	/// </summary>
	public void SetNull()
    {
        IsActive = false;
        CanvasGroup.alpha = 0;
	}
}
