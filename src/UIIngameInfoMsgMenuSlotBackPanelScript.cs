/*
 * Holds a message slot's background parts, its rect, image and canvas group, which the slot
 * resizes, recolors and fades together with itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIngameInfoMsgMenuSlotBackPanelScript : MonoBehaviour
{
    [SerializeField] public RectTransform RectTransform;
    [SerializeField] public Image ImagePanel;
    [SerializeField] public CanvasGroup CanvasGroup;
}
