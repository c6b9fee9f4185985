/*
 * Copies each collected TextMeshProUGUI's raycastTarget flag onto its TMP_SubMeshUI children.
 * OnTransformChildrenChanged adds the object to the shared static GOS list, and UpdateLater later
 * drains that list. An object whose children change twice before a drain is listed and processed
 * twice.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UITextMeshTools
/// </summary>
[ExecuteInEditMode]
public class UITextMeshTools : MonoBehaviour
{
    public static List<GameObject> GOS = new List<GameObject>();

    public static void UpdateLater()
    {
        if (GOS.Count == 0)
        {
            return;
        }
        foreach (GameObject p in GOS)
        {
            if (p == null || p.Equals(null))
            {
                continue;
            }
            TextMeshProUGUI t = p.GetComponent<TextMeshProUGUI>();
            if (t == null)
            {
                continue;
            }
            // Only direct children are visited; deeper sub-meshes are not touched.
            foreach (Transform pC in t.transform)
            {
                TMP_SubMeshUI tSM = pC.GetComponent<TMP_SubMeshUI>();
                if (tSM != null)
                {
                    tSM.raycastTarget = t.raycastTarget;
                }
            }
        }
        Log.Writeln("Language Raycasters updated: " + GOS.Count);
        // Clearing after the pass means each queued object is handled once per change.
        GOS.Clear();
    }

    private void OnTransformChildrenChanged()
    {
        GOS.Add(this.gameObject);
    }
}
