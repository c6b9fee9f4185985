/*
 * Holds the text element that UIExceptionHandler fills with one log entry.
 */
using TMPro;
using UnityEngine;

public class UIExceptionHandlerSlot : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI TextTitle;

    public UIExceptionHandlerSlot()
    {
    }
}
