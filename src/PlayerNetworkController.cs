/*
 * Links the player and its camera holder to MainManager on Init and unlinks both when destroyed.
 * Each update ticks a 0.1-second cooldown and, when it fires, sends the player's data through the
 * network client.
 */
using UnityEngine;

public class PlayerNetworkController : MonoBehaviour
{
    private SyncTimerCoolDown syncTimerCDSendMovement = new SyncTimerCoolDown(0.1f);

    public Player Player { get; private set; }

    public void Init(Player player)
    {
        this.Player = player;
        MainManager.LinkMainCamera(this.Player.CameraHolder);
        MainManager.LinkMainPlayer(this.Player);
    }

    public void UpdatePlayerNetworkController()
    {
        syncTimerCDSendMovement.UpdateAsync();
        if (syncTimerCDSendMovement.CheckWithReset())
        {
            MainManager.NetworkMainManager.NetworkMainClient.SendPlayerData();
        }
    }

    private void OnDestroy()
    {
        MainManager.LinkMainCamera(null);
        MainManager.LinkMainPlayer(null);
    }
}
