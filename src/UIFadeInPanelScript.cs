/*
 * Fades a canvas group in after a delay. While fade-in is active, the cooldown runs, and once it
 * reports done the up-down timer is marked as going up for that frame. IsUp is cleared at the end
 * of every Update, so the upward direction must be set again each frame. Turning fade-in off
 * resets the delay, so the next activation waits again. Alpha follows the timer's CurrentTime.
 */
using UnityEngine;

public class UIFadeInPanelScript : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private SyncTimerCoolDown syncTimerCDBeforFadeIn = new SyncTimerCoolDown(0.65f);

	[SerializeField]
	private SyncTimerUpDown syncTimerUDFade = new SyncTimerUpDown(1f, 1f, SyncTimerUpDown.MODE.AUTOSWITCH);

	private float CurrentTime;

	private bool isFadeInActive;

    public UIFadeInPanelScript()
    {
    }

    private void Start()
	{
		// The panel starts fully transparent until the timer raises the alpha.
		this.canvasGroup.alpha = 0f;
	}

	public void SetFadeInActive(bool active)
	{
		this.isFadeInActive = active;
	}

    /// Update is called once per frame
    protected virtual void Update()
    {
        if (this.isFadeInActive)
        {
            this.syncTimerCDBeforFadeIn.UpdateAsync();
            if (this.syncTimerCDBeforFadeIn.Check())
            {
                this.syncTimerUDFade.IsUp = true;
            }
        }
        else
        {
            this.syncTimerCDBeforFadeIn.SetMin();
        }
        this.syncTimerUDFade.UpdateAsync();
        this.canvasGroup.alpha = this.syncTimerUDFade.CurrentTime;
        this.syncTimerUDFade.IsUp = false;
    }
}
