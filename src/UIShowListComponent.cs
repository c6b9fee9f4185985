/*
 * Builds a list panel with one entry per line of a message, then rebuilds its content layout.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;

public class UIShowListComponent : UIShowComponentBase
{
    [SerializeField]
    private GameObject prefabEntry;
    [SerializeField]
    private RectTransform rectTransformContent;

    public List<UIShowListEntry> uiEntries = new List<UIShowListEntry>();

    public void ReInit(string msg)
    {
        // Splits on newline only, so "a\nb" yields two entries and a trailing newline adds an
        // extra empty entry.
        string[] splittemp = msg.Split('\n');
        for (int indexSplit = 0; indexSplit < splittemp.Length; indexSplit++)
        {
            UIShowListEntry uiSLE = UITools.CreateAndLinkPanelPrefab<UIShowListEntry>(prefabEntry, rectTransformContent, uiEntries);
            uiSLE.gameObject.SetActive(true);
            uiSLE.textMsg.text = splittemp[indexSplit];
        }

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }
}
