/*
 * Holds the references and flag for one on-screen icon tied to a terrain job; it has no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIconTerrainJobPanelScript : MonoBehaviour
{
    // World point the icon follows on screen.
    public Vector3 LinkedPosition;

    [SerializeField]
    public CanvasGroup CanvasGroup;
    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public Image ImageIcon;

    [SerializeField]
    public bool IsVisibleFromJob = true;
}
