/*
 * Holds the settings for a hover message: its text, its color, an enabled flag and a spawn
 * cooldown timer. Update returns in every case without changing any state.
 */
using UnityEngine;

public partial class UIInfoPanelListener : MonoBehaviour
{
    private Vector2 saveMousePos;

    [SerializeField]
    private SyncTimerCoolDown syncTimerSpawn;

    private bool isActive;

    public string Msg;

    public Color ColorMsg;

    public bool IsEnabled;

    public UIInfoPanelListener()
    {
        this.syncTimerSpawn = new SyncTimerCoolDown(1f);
        this.saveMousePos = Vector2.zero;
        this.Msg = "Unknown msg oO";
        this.ColorMsg = Color.white;
        this.IsEnabled = true;
    }

    /// Update is called once per frame
    private void Update()
    {
        if (!this.IsEnabled)
        {
            return;
        }
    }
}
