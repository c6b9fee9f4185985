/*
 * Holds the text fields of one statistics row, written by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopStatisticsWorldTextSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public List<TextMeshProUGUI> Texts = new List<TextMeshProUGUI>();
}
