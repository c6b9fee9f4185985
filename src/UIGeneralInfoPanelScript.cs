/*
 * Holds the time and date text fields that other code writes into.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class UIGeneralInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI TextTime;

    [SerializeField]
    public TextMeshProUGUI TextDate;
}
