/*
 * Holds the parts of a world-anchored debug icon: its canvas group, rect, background image, text
 * lines, an ID and an active flag, with no behaviour.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIIconDebugPanelScript : MonoBehaviour
{
    // World point the icon follows on screen.
    public Vector3 LinkedPosition;

    [SerializeField]
    public CanvasGroup CanvasGroup;
    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public Image ImagePanel;

    [SerializeField]
    public List<TextMeshProUGUI> Texts;

    public int ID;

    public bool IsActive;
}
