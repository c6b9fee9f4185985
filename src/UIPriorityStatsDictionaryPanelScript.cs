/*
 * Builds a vertical list of priority rows for a list of objects, reusing existing rows and
 * creating new ones from a prefab when the list grows. Rows are never destroyed. When the item
 * count changes, every row is hidden and only the first Count rows are shown again. The panel then
 * sets its own height to the sum of the row heights plus yAdd and rebuilds its layout immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TMPro;

public class UIPriorityStatsDictionaryPanelScript : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI TextTitle;
    /// <summary>
    /// Extra height added once after all rows; it defaults to 28.
    /// </summary>
    [SerializeField] private float yAdd = 26f + 2f;
    [SerializeField] private GameObject prefabUIEntry;
    [SerializeField] private RectTransform parentUIEntries; 
    [SerializeField] public List<UIPriorityStatsDictionaryEntryPanelScript> uiEntires = new List<UIPriorityStatsDictionaryEntryPanelScript>();   
    [SerializeField] private RectTransform rectTransformThis;
    /// <summary>
    /// Total height from the last ReInit, public so parent layouts can read it.
    /// </summary>
    public float YSize; 
    private int lastCountBCs;


    public void Init()
    {
        // Hides the template so it never shows as a row itself.
        this.prefabUIEntry.gameObject.SetActive(false);
    }

    public void ReInit<T>(List<T> buildComponents)
    {
        this.AddBuildComponents<T>(buildComponents);
    }


    /// <summary>
    /// Row activation is reset only when the count differs from the last call. For example, going
    /// from 5 rows to 3 items hides all 5 and re-shows the first 3. With an unchanged count, the
    /// active states are left as they are.
    /// </summary>
    private void AddBuildComponents<T>(List<T> buildComponents)
    {
        bool forceActive = false;
        if(this.lastCountBCs != buildComponents.Count)
        {
            forceActive = true;
        }
        this.lastCountBCs = buildComponents.Count;
        
        if(forceActive)
        {
            foreach(UIPriorityStatsDictionaryEntryPanelScript uiEntry in this.uiEntires)
            {
                uiEntry.gameObject.SetActive(false);
            }
        }

        this.YSize = 0;
        for(int i = 0; i < buildComponents.Count; i++)
        {
            UIPriorityStatsDictionaryEntryPanelScript uiEntry = null;
            if(i < this.uiEntires.Count)
            {
                uiEntry = this.uiEntires[i];
            }
            else
            {
                // New rows are built from the prefab under parentUIEntries with uiEntires passed
                // along, and they get Init so their priority buttons are wired.
                uiEntry = UITools.CreateAndLinkPanelPrefab<UIPriorityStatsDictionaryEntryPanelScript>(this.prefabUIEntry, this.parentUIEntries, this.uiEntires);
                uiEntry.Init();
            }
            if(forceActive)
            {
                uiEntry.gameObject.SetActive(true);
            }
            
            uiEntry.ReInit(buildComponents[i]);

            // Three rows 26 high give 78, plus yAdd 28, for a final height of 106.
            this.YSize += uiEntry.rectTransformThis.sizeDelta.y;
        }
        this.YSize += this.yAdd;
        this.rectTransformThis.sizeDelta = new Vector2(this.rectTransformThis.sizeDelta.x, this.YSize);
        // Forces the layout to take the new height now, not on the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformThis);
    }
}
