/*
 * Pointer-driven button that reports down, up and click to C# callbacks, and down also to
 * inspector UnityEvents. IsInteractable and IsEnabled must both be true for callbacks to fire,
 * except in the right/left down mode. Enter and exit record whether the pointer is over the button
 * and call the virtual UpdateSelected so subclasses can redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public bool IsInteractable = true;
	public bool IsEnabled = true;

	/// <summary>
	/// When true, pointer-down only dispatches to the right or left event and skips the normal down
	/// handling.
	/// </summary>
	[SerializeField] bool isUseDownRightLeft = false;

	[SerializeField] UnityEvent onDownEvent = new UnityEvent();
	[SerializeField] UnityEvent onDownEventRight = new UnityEvent();
	[SerializeField] UnityEvent onDownEventLeft = new UnityEvent();

	public System.Action<UIButton> ActionOnPointerClick = null;
	public System.Action<UIButton> ActionOnPointerDown = null;
	public System.Action<UIButton> ActionOnPointerUp = null;
	
	/// <summary>
	/// Protected so subclasses can read hover state inside UpdateSelected.
	/// </summary>
	protected bool isPointerIn = false;
	
	public void OnPointerClick(PointerEventData eventData)
	{
		if (!IsInteractable) {return;}
		if (!IsEnabled) {return;}

		if (ActionOnPointerClick != null)
		{
			ActionOnPointerClick(this);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// This branch runs before the interactable and enabled checks, so right and left events
		// fire even on a disabled button; other mouse buttons do nothing here.
		if (this.isUseDownRightLeft)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				onDownEventRight.Invoke();
			}
			else if (eventData.button == PointerEventData.InputButton.Left)
			{
				onDownEventLeft.Invoke();
			}
			return;
		}

		if (!IsInteractable) {return;}
		if (!IsEnabled) {return;}

		if (ActionOnPointerDown != null)
		{
			ActionOnPointerDown(this);
		}	

		if (IsInteractable && IsEnabled)
		{
			this.onDownEvent.Invoke();
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!IsInteractable) {return;}
		if (!IsEnabled) {return;}

		if (ActionOnPointerUp != null)
		{
			ActionOnPointerUp(this);
		}
	}

	/// <summary>
	/// Empty hook called on every enter and exit; subclasses override it to show hover state.
	/// </summary>
	public virtual void UpdateSelected()
	{
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		isPointerIn = true;

		UpdateSelected();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isPointerIn = false;

		UpdateSelected();
	}
}
