/*
 * Pushes a rect left as its shifting panel nears the shifted-in position, chaining with a previous
 * slider so that their offsets add up.
 */
using UnityEngine;

public class UIShiftSliderPanelScript : MonoBehaviour
{
    [SerializeField]
    public RectTransform RectTransformShift;

    [SerializeField]
    public UIShiftPanelScript UIShiftPanelScript;

    [SerializeField]
    public UIShiftSliderPanelScript PrevUIShiftSliderPanelScript;

    public float CurrentFac;

    [SerializeField]
    public float SizeX = 25;

    public virtual void LateUpdate()
    {
        float offFac = 0;

        if (this.PrevUIShiftSliderPanelScript != null)
        {
            // Updates the previous slider first so its CurrentFac is from this frame, whatever
            // order Unity runs LateUpdate in.
            this.PrevUIShiftSliderPanelScript.LateUpdate();

            offFac = this.PrevUIShiftSliderPanelScript.CurrentFac;
        }

        float differnce = this.UIShiftPanelScript.UIShiftInfo.PositionShiftIn.x - this.UIShiftPanelScript.UIShiftInfo.CurrentShiftPosition.x;

        if (differnce < offFac + SizeX)
        {
            // Example: SizeX 25, a previous offset of 15 and a distance of 30 give 15 + 25 - 30 =
            // 10, so the rect sits at x -10.
            CurrentFac = offFac + (SizeX - differnce);

            RectTransformShift.anchoredPosition = new Vector2(-this.CurrentFac, RectTransformShift.anchoredPosition.y);
        }
        else
        {
            CurrentFac = 0;

            RectTransformShift.anchoredPosition = new Vector2(0, RectTransformShift.anchoredPosition.y);
        }


    }
}
