/*
 * Exposes one background section's rect, title and back image so
 * UITopScienceBackGroundListener.Init can size, label and color it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopScienceBackGroundSectionPanelScript : MonoBehaviour
{
    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public TextMeshProUGUI TextTitle;

    [SerializeField]
    public Image ImageBack;
}
