/*
 * Holds the title and value texts of one row in the info panel.
 */
using TMPro;
using UnityEngine;

public class UITopDiplomacyFactionInfoSlotInfoSlotPanelScript : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI TextTitle = default;
    [SerializeField] public TextMeshProUGUI TextValue = default;
}
