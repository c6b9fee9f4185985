using System;
using System.Collections.Generic;

/// <summary>
/// Queue of one kind of state update: only the newest state per key is sent, in first-queued order.
/// </summary>
public class NTStateUpdateController<T> : NTStateUpdateControllerBase where T : struct
{
    private readonly Func<T, NTMessageBase> createMsg;
    private readonly List<int> keys = new List<int>();
    private readonly Dictionary<int, T> stateUpdates = new Dictionary<int, T>();

    public NTStateUpdateController(Func<T, NTMessageBase> createMsg)
    {
        this.createMsg = createMsg;
    }

    public void AddStateUpdate(int id, T nts)
    {
        if (!stateUpdates.ContainsKey(id))
        {
            keys.Add(id);
        }
        stateUpdates[id] = nts;
    }

    /// <summary>
    /// Empties the queue before sending, because on the host a handler runs at once and may queue again.
    /// </summary>
    public override void SendStateUpdates(NetworkMsgManager networkMsgManager)
    {
        if (keys.Count == 0)
        {
            return;
        }
        List<T> toSend = new List<T>(keys.Count);
        foreach (int key in keys)
        {
            toSend.Add(stateUpdates[key]);
        }
        keys.Clear();
        stateUpdates.Clear();

        foreach (T nts in toSend)
        {
            networkMsgManager.SendMsgToHost(createMsg(nts), NTSettings.CHANNEL_RELIABLE_STATE_UPDATE);
        }
    }

    public override void ResetToNull()
    {
        keys.Clear();
        stateUpdates.Clear();
    }
}
