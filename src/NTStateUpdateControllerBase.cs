/// <summary>
/// Common face of the state update queues, so NetworkStateUpdateManager can flush and clear them all.
/// </summary>
public abstract class NTStateUpdateControllerBase
{
    public abstract void SendStateUpdates(NetworkMsgManager networkMsgManager);

    public abstract void ResetToNull();
}
