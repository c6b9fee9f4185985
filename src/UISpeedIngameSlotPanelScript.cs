/*
 * Moves one player's speed marker along a vertical track and sets its sprite and colour. A sync
 * up/down timer advances every frame, and its 0..1 value is mapped linearly onto posYRange;
 * TriggerAction sets it going up, and ForceExitAction puts it to its minimum.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class UISpeedIngameSlotPanelScript : MonoBehaviour
{
    // Lowest (x) and highest (y) position of the marker.
    [SerializeField] private Vector2 posYRange;

    [SerializeField] private RectTransform rectTransformImage;
    [SerializeField] public Image image;

    /// <summary>
    /// Set by the owning speed panel, which uses it to find this slot in TriggerNotify.
    /// </summary>
    public int OwnerID;

    [SerializeField] private SyncTimerUpDown syncTimerUD = new SyncTimerUpDown(3.0f, 3.0f, SyncTimerUpDown.MODE.UPDOWN1);

    public void ReInit(NTTimeManager.SPEEDMODE speedMode, Sprite sStop, Sprite sPlay, Sprite sFast)
    {
        if (speedMode == NTTimeManager.SPEEDMODE.STOP)
        {
            image.sprite = sStop;
        }
        else if (speedMode == NTTimeManager.SPEEDMODE.PLAY)
        {
            image.sprite = sPlay;
        }
        else if (speedMode == NTTimeManager.SPEEDMODE.FAST)
        {
            image.sprite = sFast;
        }
    }

    private void Update()
    {
        syncTimerUD.UpdateAsync();
        // For example, posYRange (-20, 40) with Value01 0.25 gives -20 + 60 * 0.25 = -5, while x
        // keeps its current value.
        float y = posYRange.x + ((posYRange.y - posYRange.x) * syncTimerUD.Value01());

        rectTransformImage.anchoredPosition = new Vector2(rectTransformImage.anchoredPosition.x, y);

    }

    public void SetColor(Color color)
    {
        image.color = color;
    }

    public void TriggerAction()
    {
        syncTimerUD.IsUp = true;
    }
    public void ForceExitAction()
    {
        syncTimerUD.SetMin();

       
        // Same mapping as in Update, applied now so the marker jumps to the timer's minimum
        // position without waiting a frame.
        float y = posYRange.x + ((posYRange.y - posYRange.x) * syncTimerUD.Value01());

        rectTransformImage.anchoredPosition = new Vector2(rectTransformImage.anchoredPosition.x, y);
    }
}
