/*
 * Row of page indicator dots: ReInit shows the requested number of dots, reusing existing ones,
 * and SetSelectedAtIndex colours the current page.
 */
using System.Collections.Generic;

using UnityEngine;

public class UITutorialPageSwitchPanelScript : MonoBehaviour
{

    [SerializeField]
    private Color colorOn;

    [SerializeField]
    private Color colorOff;

    [SerializeField]
    private GameObject prefabPoint;

    [SerializeField]
    private RectTransform parentPoints;

    private List<UITutorialPageSwitchSlotPanelScript> uiPoints = new List<UITutorialPageSwitchSlotPanelScript>();

    public void Init()
    {
        // Hides the prefab template so it does not show up as an extra dot.
        prefabPoint.gameObject.SetActive(false);
    }

    public void ReInit(int points, int index)
    {
        foreach (UITutorialPageSwitchSlotPanelScript item in uiPoints)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < points; i++)
        {
            // Indices below uiPoints.Count reuse an existing dot; higher indices are created from
            // prefabPoint under parentPoints.
            UITutorialPageSwitchSlotPanelScript uiPoint = i < uiPoints.Count ? uiPoints[i] : UITools.CreateAndLinkPanelPrefab<UITutorialPageSwitchSlotPanelScript>(prefabPoint, parentPoints, uiPoints);
            uiPoint.gameObject.SetActive(true);
        }

        SetSelectedAtIndex(index);
    }

    public void SetSelectedAtIndex(int index)
    {
        // With exactly one active dot, that dot is coloured off, so a single page shows no
        // highlight. An index outside the dots leaves every dot off.
        if (GetActivePointsCount() == 1)
        {
            uiPoints[0].ImagePoint.color = colorOff;
            return;
        }

        for (int i = 0; i < uiPoints.Count; i++)
        {
            uiPoints[i].ImagePoint.color = i == index ? colorOn : colorOff;
        }
    }

    int GetActivePointsCount()
    {
        int temp = 0;
        foreach (UITutorialPageSwitchSlotPanelScript item in uiPoints)
        {
            if (item.gameObject.activeSelf)
            {
                temp++;
            }
        }
        return temp;
    }
}
