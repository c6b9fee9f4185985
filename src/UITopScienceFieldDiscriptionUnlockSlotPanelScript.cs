/*
 * Holds the icon and two text fields of one unlock slot, which the description panel fills.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopScienceFieldDiscriptionUnlockSlotPanelScript : MonoBehaviour
{
    // set by Unity
    public Image ImageItem;
    public TextMeshProUGUI TextTitle;
    public TextMeshProUGUI TextType;
}
