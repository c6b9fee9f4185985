/*
 * Tracks whether the pointer is over the button and calls UpdateSelected after each enter or exit,
 * so an override can restyle itself from isPointerIn; click and UpdateSelected do nothing in this
 * class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMainButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected bool isPointerIn;

    public virtual void UpdateSelected()
    {
        
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;

        UpdateSelected();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;

        UpdateSelected();
    }
}
