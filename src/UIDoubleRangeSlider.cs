/*
 * Implements an integer range slider with two handles over the range 0 to MaxValue. Each handle
 * component forwards its drag events together with its ID. The slider stores the pointer positions
 * in its drag callbacks. Each frame, Update turns the horizontal drag offset into whole steps and
 * applies them through SetRange, which orders and clamps the values and moves both handles and the
 * fill bar. eventChange fires when the range differs from the last frame. Colors come from
 * UpdateSelected and depend on IsEnabled, IsDark and whether the range has collapsed to one value.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIDoubleRangeSlider : MonoBehaviour
{
	/// <summary>
	/// These are the local pointer positions at drag start and at the latest drag event. Update
	/// uses only the difference of their x values, and both reset to zero when the drag ends.
	/// </summary>
	private Vector2 onBeginHandleDragPosition;
	private Vector2 onDragHandleDragPosition;

	[SerializeField]
	public Color ColorGreen;

	[SerializeField]
	public int MaxValue = 5;

	[SerializeField]
	private UIDoubleRangeSliderHandle uiHandle0;

	[SerializeField]
	private UIDoubleRangeSliderHandle uiHandle1;

	[SerializeField]
	public Image ImageBackGround;

	[SerializeField]
	public Image ImageFillArea;

	[SerializeField]
	private RectTransform rectTransformSliders;

	/// <summary>
	/// When set through Init or SetRange, the range lies within 0 to MaxValue and CurrentMin is
	/// never above CurrentMax.
	/// </summary>
	[NonSerialized]
	public int CurrentMin;

	[NonSerialized]
	public int CurrentMax = 5;

	[SerializeField]
	public UnityEvent eventChange;

	public bool IsDark;

	public bool IsEnabled = true;

	/// <summary>
	/// This is true from the start of a drag to its end. Update does nothing while it is false.
	/// </summary>
	private bool isHandlActive;

	private int currentHandleID;

	/// <summary>
	/// Value of the dragged handle when the drag began. The handle's new value is this value minus
	/// the step count.
	/// </summary>
	private int ValueDragStart;

	/// <summary>
	/// Value of the other handle when the drag began, held fixed while dragging. If the dragged
	/// handle passes it, SetRange swaps the two.
	/// </summary>
	private int ValueDragFix;

	/// <summary>
	/// Range as of the previous frame, so that eventChange fires only on a real change.
	/// </summary>
	private int oldCurrentMin;

	private int oldCurrentMax;

    public UIDoubleRangeSlider()
    {
        this.onBeginHandleDragPosition = Vector2.zero;
        this.onDragHandleDragPosition = Vector2.zero;
    }

    /// <summary>
    /// Assigns each handle its slider and ID, 0 for the minimum and 1 for the maximum, and resets
    /// the range to the full span. It only recolors and does not move the handles, so a SetRange
    /// call is needed to place them.
    /// </summary>
    public void Init()
	{
		this.uiHandle0.Init(this, 0);
		this.uiHandle1.Init(this, 1);
		this.CurrentMin = 0;
		this.CurrentMax = this.MaxValue;
		this.UpdateSelected();
	}

	/// <summary>
	/// Changes only the upper bound. The current values, handle positions and fill bar stay as they
	/// are until the next SetRange call.
	/// </summary>
	public void SetMaxLimit(int max)
	{
		this.MaxValue = max;
	}

	/// <summary>
	/// Swaps reversed bounds, clamps both into 0 to MaxValue, and then places the handles and the
	/// fill. Example: SetRange(7, 2) with MaxValue 5 gives CurrentMin 2 and CurrentMax 5.
	/// </summary>
	public void SetRange(int min, int max)
	{
		if (min > max)
		{
			int smaller = max;
			max = min;
			min = smaller;
		}
		this.CurrentMin = Mathf.Clamp(min, 0, this.MaxValue);
		this.CurrentMax = Mathf.Clamp(max, 0, this.MaxValue);
		this.SetSliderAtPosition(this.uiHandle0, this.CurrentMin);
		this.SetSliderAtPosition(this.uiHandle1, this.CurrentMax);
		this.RecalculateFilledArea();
		this.UpdateSelected();
	}

	private void RecalculateFilledArea()
	{
		// The fill bar starts at the minimum's share of the background width and spans the range's
		// share. Example: width 200, MaxValue 5 and range 1 to 3 give offset 40 and width 80.
		float minShare = (float)this.CurrentMin / (float)this.MaxValue;
		float fillOffset = this.ImageBackGround.rectTransform.sizeDelta.x * minShare;
		this.ImageFillArea.rectTransform.anchoredPosition = new Vector2(fillOffset, 0f);
		int rangeSize = this.CurrentMax - this.CurrentMin;
		float rangeShare = (float)rangeSize / (float)this.MaxValue;
		float fillWidth = this.ImageBackGround.rectTransform.sizeDelta.x * rangeShare;
		this.ImageFillArea.rectTransform.sizeDelta = new Vector2(fillWidth, this.ImageFillArea.rectTransform.sizeDelta.y);
	}

	private void SetSliderAtPosition(UIDoubleRangeSliderHandle uiHandle, int postion)
	{
		// Handle x is the value's share of the width of rectTransformSliders. Example: 3 of 5 on a
		// width of 250 gives 150.
		float positionShare = (float)postion / (float)this.MaxValue;
		float handleX = this.rectTransformSliders.sizeDelta.x * positionShare;
		uiHandle.RectTransform.anchoredPosition = new Vector2(handleX, 0f);
	}

	public void SetEnabled(bool isEnabled)
	{
		this.IsEnabled = isEnabled;
		this.UpdateSelected();
	}

	/// <summary>
	/// Colors are set in two passes. The first pass gives every part its disabled or normal tone.
	/// When the slider is enabled, the second pass overrides both handle outlines: they get the
	/// valid color if CurrentMin equals CurrentMax, and the normal handle color otherwise.
	/// </summary>
	public void UpdateSelected()
	{
		if (this.uiHandle0 != null)
		{
			this.uiHandle0.ImageHandle.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_HANDLE_DISABLED : MainManager.Constants.COLOR_QUALITY_SLIDER_HANDLE_VALID);
		}
		if (this.uiHandle0 != null)
		{
			this.uiHandle0.ImageHandleInner.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_HANDLEFILL_DISABLED : MainManager.Constants.COLOR_SLIDER_HANDLEFILL_NORMAL);
		}
		if (this.uiHandle1 != null)
		{
			this.uiHandle1.ImageHandle.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_HANDLE_DISABLED : MainManager.Constants.COLOR_QUALITY_SLIDER_HANDLE_VALID);
		}
		if (this.uiHandle1 != null)
		{
			this.uiHandle1.ImageHandleInner.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_HANDLEFILL_DISABLED : MainManager.Constants.COLOR_SLIDER_HANDLEFILL_NORMAL);
		}
		if (this.ImageBackGround != null)
		{
			// The background uses the dark variant only when the slider is enabled and IsDark is
			// set.
			this.ImageBackGround.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_BACKGOUND_DISABLED : ((!this.IsDark) ? MainManager.Constants.COLOR_SLIDER_BACKGOUND_NORMAL : MainManager.Constants.COLOR_QUALITY_BACKGROUN_DARK));
		}
		if (this.ImageFillArea != null)
		{
			this.ImageFillArea.color = ((!this.IsEnabled) ? MainManager.Constants.COLOR_SLIDER_BAR_DISABLED : MainManager.Constants.COLOR_QUALITY_SLIDER_BAR);
		}
		if (this.IsEnabled)
		{
			if (this.CurrentMin == this.CurrentMax)
			{
				if (this.uiHandle0 != null)
				{
					this.uiHandle0.ImageHandle.color = MainManager.Constants.COLOR_QUALITY_SLIDER_HANDLE_VALID;
				}
				if (this.uiHandle1 != null)
				{
					this.uiHandle1.ImageHandle.color = MainManager.Constants.COLOR_QUALITY_SLIDER_HANDLE_VALID;
				}
			}
			else
			{
				if (this.uiHandle0 != null)
				{
					this.uiHandle0.ImageHandle.color = MainManager.Constants.COLOR_SLIDER_HANDLE_NORMAL;
				}
				if (this.uiHandle1 != null)
				{
					this.uiHandle1.ImageHandle.color = MainManager.Constants.COLOR_SLIDER_HANDLE_NORMAL;
				}
			}
		}
	}

	/// <summary>
	/// Converts the screen point into the local space of ImageBackGround, passing no camera, and
	/// then starts the drag bookkeeping.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData, int handleID)
	{
		Vector2 position;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.ImageBackGround.rectTransform, eventData.position, null, out position);
		this.ResetOnDrag(position, handleID);
	}

	private void ResetOnDrag(Vector2 position, int handleID)
	{
		this.isHandlActive = true;
		this.currentHandleID = handleID;
		this.onBeginHandleDragPosition = position;
		this.onDragHandleDragPosition = position;
		// Handle 0 drags the minimum against a fixed maximum. Any other ID drags the maximum
		// against a fixed minimum.
		if (this.currentHandleID == 0)
		{
			this.ValueDragStart = this.CurrentMin;
			this.ValueDragFix = this.CurrentMax;
		}
		else
		{
			this.ValueDragStart = this.CurrentMax;
			this.ValueDragFix = this.CurrentMin;
		}
        // This snapshot means the first Update of the drag fires eventChange only if the value
        // actually moves.
        this.oldCurrentMin = this.CurrentMin;
        this.oldCurrentMax = this.CurrentMax;
    }

	public void OnDrag(PointerEventData eventData, int handleID)
	{
		Vector2 onDragHandleDragPosition;
		// Only the latest position is stored here. The range is recomputed in Update.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransformSliders, eventData.position, null, out onDragHandleDragPosition);
		this.onDragHandleDragPosition = onDragHandleDragPosition;
	}

	public void OnEndDrag(PointerEventData eventData, int handleID)
	{
		// Stops Update from moving the handles. The range stays where the last Update left it.
		this.isHandlActive = false;
		this.onBeginHandleDragPosition = Vector2.zero;
		this.onDragHandleDragPosition = Vector2.zero;
	}

	private void Update()
	{
		if (!this.isHandlActive)
		{
			return;
		}
		// The offset is the start position minus the current one, so dragging right gives a
		// negative value.
		float dragOffset = (this.onBeginHandleDragPosition - this.onDragHandleDragPosition).x;
		float stepWidth = this.rectTransformSliders.sizeDelta.x / (float)this.MaxValue;
		// Adds half a step away from zero so that the integer cast rounds to the nearest step.
		// Example: width 250 and MaxValue 5 give a step of 50; a drag right by 30 gives -30 - 25 =
		// -55, which casts to -1 step.
		if (dragOffset < 0f)
		{
			dragOffset -= stepWidth / 2f;
		}
		else
		{
			dragOffset += stepWidth / 2f;
		}
		int steps = (int)(dragOffset / stepWidth);
		if (this.currentHandleID == 0)
		{
			// Subtracting a negative step count moves the value right. Example: start 2 with steps
			// -1 gives 3, which SetRange then clamps and orders.
			int min = this.ValueDragStart - steps;
			this.SetRange(min, this.ValueDragFix);
		}
		else
		{
			int max = this.ValueDragStart - steps;
			this.SetRange(this.ValueDragFix, max);
		}
        // The event fires only when the range differs from the previous frame, so holding still
        // during a drag raises no events.
        if (this.oldCurrentMin != this.CurrentMin || this.oldCurrentMax != this.CurrentMax)
        {
            this.eventChange.Invoke();
        }
        this.oldCurrentMin = this.CurrentMin;
        this.oldCurrentMax = this.CurrentMax;
    }
}
