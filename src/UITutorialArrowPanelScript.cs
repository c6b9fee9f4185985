/*
 * While enabled, slides a tutorial arrow horizontally by offsetting RectTransformMove with an
 * animation curve sampled at the timer's current time.
 */
using TMPro;

using UnityEngine;

public class UITutorialArrowPanelScript : MonoBehaviour
{
    [SerializeField]
    private SyncTimerOneLoop syncTimer = new SyncTimerOneLoop(1);
    [SerializeField]
    public RectTransform RectTransform;
    [SerializeField]
    public TextMeshProUGUI TextMiddle;
    [SerializeField]
    public RectTransform RectTransformMove;
    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private float XRange = 10;
    private bool isTimerEnabled = false;

    public void ResetTimer()
    {
        // Returns the arrow to x = 0 along with the timer.
        syncTimer.SetTimeValue(0);
        RectTransformMove.anchoredPosition = new Vector2(0, RectTransformMove.anchoredPosition.y);
    }

    public void SetTimerEnabled(bool isTimerEnabled)
    {
        this.isTimerEnabled = isTimerEnabled;
    }

    void Update()
    {
        if (!isTimerEnabled)
        {
            return;
        }

        syncTimer.UpdateAsync();

        float temp = animationCurve.Evaluate(syncTimer.CurrentTime);

        // The curve value is negated and scaled by XRange, so a value of 0.5 with XRange 10 puts
        // the arrow at x = -5; y is kept.
        RectTransformMove.anchoredPosition = new Vector2(-temp * XRange, RectTransformMove.anchoredPosition.y);

    }
}
