/*
 * Holds the Image tinted on or off for one page indicator dot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITutorialPageSwitchSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    public Image ImagePoint;
}
