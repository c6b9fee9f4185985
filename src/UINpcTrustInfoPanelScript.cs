/*
 * Fills a panel for one trust level. The title text goes at the top and one message row per trust
 * action is listed below it. Rows are reused from a pool, and more are created through UITools
 * when the list grows. Each row's height comes from its rebuilt text, and the summed heights set
 * both the list container and the whole panel height. ReInit shows the panel through the canvas
 * group alpha and SetNull hides it again, with the objects left active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UINpcTrustInfoPanelScript : MonoBehaviour
{
    #region PUBLIC VARIABLES

    [SerializeField] public RectTransform RectTransform;
    [SerializeField] public CanvasGroup CanvasGroup;

    [SerializeField] public TextMeshProUGUI TextDescription;
    [SerializeField] public RectTransform RectTransformText;

    [SerializeField] private GameObject prefabPoints;
    [SerializeField] private RectTransform parentPoints;

    [SerializeField] private float yOffSet = 25;
    [SerializeField] private float yOffSetWithList = 22;
    [SerializeField] private float listSpace = 6;

    public bool IsActive;

    #endregion

    #region PRIVATE VARIABLES

    private int lastCount;

    #endregion

    #region POINTS

    private List<UIItemInfoMsgSlotPanelScript> uiPoints = new List<UIItemInfoMsgSlotPanelScript>();

    #endregion

    public void ReInit(NpcTrustInfo n, int index)
    {
        this.IsActive = true;

        CanvasGroup.alpha = 1f;

        this.TextDescription.text = n.Title;

        // Rebuilt first so that RectTransformText's height is current when the panel height is
        // computed below.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.RectTransformText);

        bool isWithList = true;

        lastCount = n.NpcTrustActions.Count;

        if (isWithList)
        {
            // All pooled rows are hidden first, so rows left over from a longer earlier list stay
            // hidden.
            foreach (var e in uiPoints)
            {
                e.gameObject.SetActive(false);
            }
        }

        float lastOffset = 0;

        // Rows are taken from the pool by index. An index past the pool's end creates a new row,
        // which CreateAndLinkPanelPrefab links into uiPoints.
        for (int i = 0; i < n.NpcTrustActions.Count; i++)
        {
            //POINTS
            UIItemInfoMsgSlotPanelScript t = i < this.uiPoints.Count ? this.uiPoints[i] : UITools.CreateAndLinkPanelPrefab<UIItemInfoMsgSlotPanelScript>(prefabPoints, parentPoints, uiPoints);
            if (isWithList)
            {
                t.gameObject.SetActive(true);
            }

            // An action without an icon shows the UNKNOWN text. Otherwise the description entry
            // gets the action time, truncated to an int, substituted as its value.
            if(n.NpcTrustActions[i].SpriteIcon == null)
            {
                t.ReInit(null, Settings.UNKNOWN);
            }
            else
            {
                var splitMsg = LanguageManager.GetEntryAndReplaceValues(n.NpcTrustActions[i].DescriptionMsg, new string[] { ((int)n.NpcTrustActions[i].Time).ToString() });
                t.ReInit(null, splitMsg);
            }

            // In demo mode, the panel with index 2 shows a single locked-by-version row: the text
            // is replaced here and the loop breaks after the first row.
            if(Settings.IS_DEMOMODE && index == 2)
            {
                t.ReInit(null, LanguageManager.GetEntry("ui_technology_lockedbyversion_title"));
            }

            // The text is rebuilt before its height is read, so the row can be sized to fit.
            LayoutRebuilder.ForceRebuildLayoutImmediate(t.textMsg.rectTransform);

            var sizeY = t.textMsg.rectTransform.sizeDelta.y;

            t.RectTransform.sizeDelta = new Vector2(t.RectTransform.sizeDelta.x, sizeY);

            lastOffset += sizeY;

            // Spacing goes only between rows. Three rows of 20 with listSpace 6 total 20+6+20+6+20
            // = 72.
            if(i != n.NpcTrustActions.Count - 1)
            {
                lastOffset += listSpace;
            }

            if (Settings.IS_DEMOMODE && index == 2)
            {
                break;
            }
        }

        // With no rows, the panel adds yOffSet (25 by default). With rows, it adds the list height
        // plus yOffSetWithList, for example 72+22 = 94.
        float offset = lastOffset == 0? yOffSet : lastOffset + yOffSetWithList;

        this.parentPoints.sizeDelta = new Vector2(this.parentPoints.sizeDelta.x, lastOffset);

        this.RectTransform.sizeDelta = new Vector2(this.RectTransform.sizeDelta.x, RectTransformText.sizeDelta.y + offset);

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentPoints);
    }

    public void SetNull()
    {
        this.IsActive = false;
        CanvasGroup.alpha = 0f;
    }
}
