using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tracks whether the pointer is over this panel through one static flag shared by all instances,
/// so the last enter or exit event wins.
/// </summary>
public class UIGameClickAllowedPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public static bool IS_ON = false; // Wird als Schalter genutzt, falls die Maus auf einem UI Element ist
    public void OnPointerEnter(PointerEventData eventData)
    {
        IS_ON = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IS_ON = false;
    }
}
