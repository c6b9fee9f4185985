/*
 * Fades a group of UI renderers with FadeOutTimer. Init collects the CanvasRenderers under this
 * transform, and every Unity Update advances the timer and sets each renderer's alpha to its
 * current time. SetActive(true) activates the timer and sets HoldEnd; SetActive(false) clears
 * HoldEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIActionPanelItemInteract : MonoBehaviour
{
    [SerializeField]
    private Image imageItem;

    [SerializeField]
    private Text textItemTitle;

    [SerializeField]
    private Text textItemCount;

    [SerializeField]
    public TimerZeroOne FadeOutTimer;

    private ItemUnit linkedItemUnit;
    private List<CanvasRenderer> CanvasRenderers = new List<CanvasRenderer>();

    public void Init()
    {
        // Must run before Update has anything to fade; renderers added later are not collected.
        Tools.GetAllComponentsOfType(this.transform, CanvasRenderers);
    }

    public void ReInitWithItemUnit(ItemUnit itemUnit)
    {

    }

    public void Update()
    {
        FadeOutTimer.Update();

        foreach (var renderer in CanvasRenderers)
        {
            renderer.SetAlpha(FadeOutTimer.CurrentTime);
        }
    }

    public void SetActive(bool active)
    {
        if(active)
        {
            FadeOutTimer.Activate();
            FadeOutTimer.HoldEnd = true;
        }
        else
        {
            FadeOutTimer.HoldEnd = false;
        }
    }
}
