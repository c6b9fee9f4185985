/*
 * Hover panel showing the main player's current science field title and its progress as a rounded
 * percentage, or placeholders when no field is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Databrain.Attributes;

public class UITopSlotScienceInfoPanelScript : UIHoverPanel
{
    [SerializeField, LabeledObject(HeaderName = "Science Texts")]
    private TextMeshProUGUI textScienceProgress;
    [SerializeField, LabeledObject(HeaderName = "Science Texts")]
    private TextMeshProUGUI textCurrentScienceField;

    public void ReInit()
    {
        // The progress info is fetched again on each use below rather than stored.
        if (MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain() == null)
        {
            textCurrentScienceField.text = "nothing selected";
            textScienceProgress.text = "-";
        }
        else
        {
            textCurrentScienceField.text = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain().ItemSF.Title;
            // The factor is scaled to a percentage and rounded: 0.456 becomes 45.6, which shows as
            // "46%". Mathf.Round sends exact .5 values to the even number.
            textScienceProgress.text = Mathf.Round(MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain().GetProgressFactor() * 100).ToString() + "%";
        }
    }
}
