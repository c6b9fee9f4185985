/*
 * Serializable base record for saved AI events: event and item IDs, two UI panel values, an audio
 * flag, per-player info entries and a minimum-time expiry timer. Every saved event type here
 * derives from it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

[Serializable]
public class SaveAIEvent
{
    public int EventID;
    public int ItemAIEventID;
    public float UIPanelSwingValue;
    public float UIPanelShiftValue;
    public bool IsIgnoreWithAudio;
    public List<SaveAIEventPlayerInfo> SaveAIEventPlayerInfos = new List<SaveAIEventPlayerInfo>();
    public SaveNTTimerExpire NTTimerMinTime = new SaveNTTimerExpire();

    /// <summary>
    /// Per-player entry: owner ID, a one-byte type and whether it has been seen.
    /// </summary>
    [Serializable]
    public class SaveAIEventPlayerInfo
    {
        public int OwnerID;
        public byte Type;
        public bool IsSeen;
    }
}
