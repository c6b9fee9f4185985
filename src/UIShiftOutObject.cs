/*
 * Places a rect at PositionIn while active and at PositionOut otherwise. SetActive ignores calls
 * that repeat the current state except the first, so the start position is applied once even when
 * that state is inactive. UpdatePosition places the rect again without changing the state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UIShiftOutObject : MonoBehaviour
{
    // Anchored position while shown and while hidden.
    [SerializeField]
    private Vector2 PositionIn;
    [SerializeField]
    private Vector2 PositionOut;

    [SerializeField]
    private RectTransform rectTransform;

    public bool IS_ACTIVE { get; private set; }

    public virtual void SetActive(bool isActive)
    {
        if (isActive == this.IS_ACTIVE && !first)
        {
            return;
        }

        first = false;

        this.IS_ACTIVE = isActive;

        this.UpdatePosition();
    }

    public void UpdatePosition()
    {
        if (this.IS_ACTIVE)
        {
            rectTransform.anchoredPosition = this.PositionIn;
        }
        else
        {
            rectTransform.anchoredPosition = this.PositionOut;
        }
    }

    private bool first = true;
}
