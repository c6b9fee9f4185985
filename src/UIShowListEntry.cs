/*
 * Holds the references one list entry exposes: its text and two rect transforms.
 */
using TMPro;

using UnityEngine;

public class UIShowListEntry : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI textMsg;
    [SerializeField]
    public RectTransform rectTransformText;
    [SerializeField]
    public RectTransform rectTransformThis;
}
