/*
 * Shows an attached hover panel once the pointer has rested on this object for the timer's delay,
 * or at once on a click, and hides it when the pointer leaves. Update advances the timer only
 * while the pointer is in and the panel is not yet shown. Enter and click count only when the
 * raycast hit is this object itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIHoverTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IEventSystemHandler
{
    [SerializeField]
    private TimerCD timerCD;

    [SerializeField]
    public UIHoverPanel UIHoverPanel;

    private bool isPointerIn;

    private bool isActivated;

    public UIHoverTrigger()
    {
    }

    private void Awake()
    {
        this.Init();
    }

    private void Init()
    {
        this.timerCD.ReInit(0.45f);
    }

    private void Update()
    {
        if (!this.isPointerIn)
        {
            return;
        }
        if (this.isActivated)
        {
            return;
        }
        this.timerCD.Update();
        if (this.timerCD.Check())
        {
            this.Activate();
        }
    }

    public virtual void Activate()
    {
        this.timerCD.SetMax();
        this.UIHoverPanel.SetVisible(1f);
        this.isActivated = true;
    }

    public virtual void DeActivate()
    {
        // Resetting the timer makes each new hover wait the full delay again.
        this.timerCD.SetMin();
        this.UIHoverPanel.SetVisible(0f);
        this.isActivated = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.UIHoverPanel == null)
        {
            return;
        }
        if (eventData.pointerCurrentRaycast.gameObject != base.gameObject)
        {
            return;
        }
        this.Activate();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (this.UIHoverPanel == null)
        {
            return;
        }
        if (eventData.pointerCurrentRaycast.gameObject != base.gameObject)
        {
            return;
        }
        this.isPointerIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (this.UIHoverPanel == null)
        {
            return;
        }
        // Exit skips the raycast check that the other handlers use, so any exit hides the panel
        // and resets the timer.
        this.isPointerIn = false;
        this.DeActivate();
    }

    /// <summary>
    /// True only when the pointer is in and the panel has been shown.
    /// </summary>
    public bool IsActiveted()
    {
        return this.isPointerIn && this.isActivated;
    }
}
