/*
 * Buffers messages tagged with sequence indices and runs their handlers in index order, whatever
 * order they arrive in. Execute stores an entry and calls TryExecuteInOrder. The subclass loops
 * find the entry whose index equals the expected one, run it, advance the index and rescan. The
 * general controller keeps its expected index in static fields and holds back NPC controllers
 * through a shared waiter list. An NPC message runs only once the general index reaches the
 * message's wait ID, and releasing a waiter moves the general index on by one. The attributes
 * controller prompts an attribute waiter after each message. NTLastUpdateController keeps only the
 * newest message instead of a sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NTSequenzedControllerBase
{
    /// <summary>
    /// One buffered message, with its sequence index and the handler that receives it.
    /// </summary>
    protected struct NTSequenzedInfo
    {
        public int Index;
        public NTMessageBase NTMsg;
        public NTMsgInfo MsgInfo;
        public Action<NTMessageBase, NTMsgInfo> Action;
    }

    public int CurrentIndex;
    protected List<NTSequenzedInfo> NTSequenzedInfos = new List<NTSequenzedInfo>();

    /// <summary>
    /// An entry whose index is ahead of the expected one stays in the list until the gap is filled.
    /// </summary>
    public virtual void Execute(int index, NTMessageBase ntMsg, NTMsgInfo msgInfo, Action<NTMessageBase, NTMsgInfo> action)
    {
        NTSequenzedInfos.Add(new NTSequenzedInfo()
        {
            Index = index,
            NTMsg = ntMsg,
            MsgInfo = msgInfo,
            Action = action
        });
        TryExecuteInOrder();
    }

    /// <summary>
    /// The base class never drains. Each subclass decides which entry may run next.
    /// </summary>
    public virtual void TryExecuteInOrder()
    {
    }

    /// <summary>
    /// The argument is a list position, not a sequence index. The handler runs before removal, so
    /// an entry whose handler throws stays in the list.
    /// </summary>
    protected virtual void ExecuteInOrder(int index)
    {
        NTSequenzedInfos[index].Action.Invoke(NTSequenzedInfos[index].NTMsg, NTSequenzedInfos[index].MsgInfo);
        NTSequenzedInfos.RemoveAt(index);
    }

    public virtual void ResetToNull()
    {
        CurrentIndex = 0;
        NTSequenzedInfos.Clear();

    }

    /// <summary>
    /// Returns the next index expected to run.
    /// </summary>
    public virtual int GetCurrentSequenzID() 
    {
        return CurrentIndex;
    }
}

/// <summary>
/// Its expected index, ID counter and waiter list are static, so every instance shares them. Only
/// the buffered messages belong to the instance.
/// </summary>
public class NTSequenzedControllerGeneral : NTSequenzedControllerBase
{
    /// <summary>
    /// A value of -1 means no NPC waiter ID has been reserved since the last CreateSequenzID.
    /// </summary>
    private static int NpcWaiterID = -1;
    private static NTSequenzedControllerGeneral activeController;
    public static int NTSequenzID { get; private set; }

    public static int NTCurrentIndex = 0;
    private static int check = 0;
    public static List<NTSequenzWaiterNpc> NTSequenzWaiterNpcs = new List<NTSequenzWaiterNpc>();

    /// <summary>
    /// Clears the reserved waiter ID, so the next CreateNpcWaiterID starts a new group.
    /// </summary>
    public static int CreateSequenzID()
    {
        int sequenzID = NTSequenzID;
        NTSequenzID++;
        NpcWaiterID = -1;
        return sequenzID;
    }

    /// <summary>
    /// Consecutive calls return the same ID, but each call still uses up one sequence number. With
    /// NTSequenzID at 5, two calls both return 5 and leave the counter at 7, and CreateSequenzID
    /// then returns 7. CheckWaiters accounts for 5 and 6 by advancing NTCurrentIndex once per
    /// released waiter.
    /// </summary>
    public static int CreateNpcWaiterID()
    {
        if (NpcWaiterID == -1)
        {
            NpcWaiterID = NTSequenzID;
            check = 0;
        }
        else
        {
            check++;
        }

        NTSequenzID++;
        return NpcWaiterID;
    }

    public override void TryExecuteInOrder()
    {
        base.TryExecuteInOrder();
        // Remembered so ExecuteNpcSequenzWaiter can resume draining when a waiter releases the
        // general index.
        activeController = this;

        if (NTSequenzedInfos.Count > 1)
            Log.Writeln(Log.INFO, "Msgs Waiting: " + (NTSequenzedInfos.Count - 1) + " | " + NTSequenzedInfos[0].Index + "," + NTCurrentIndex);

        for (int i = 0; i < NTSequenzedInfos.Count; i++)
        {
            if (NTSequenzedInfos[i].Index == NTCurrentIndex)
            {
                ExecuteInOrder(i);

                NTCurrentIndex++;

                // The loop's i++ turns -1 into 0, so the scan restarts after each removal because
                // earlier entries may now match.
                i = -1;

                // Releases NPC messages waiting on the new index before the next general message
                // runs.
                CheckWaiters(true);

            }
        }
    }

    public static bool CheckWaiters(bool fromBuild = false)
    {
        bool didExecute = false;

        for (int i = 0; i < NTSequenzWaiterNpcs.Count; i++)
        {
            // The check uses >=, so a waiter whose ID has already been passed is released at once.
            if (NTCurrentIndex >= NTSequenzWaiterNpcs[i].WaitIDGeneral)
            {
                // Each released waiter uses up one general index, matching the sequence number
                // reserved by CreateNpcWaiterID.
                NTCurrentIndex++;

                NTSequenzWaiterNpc tempNTSequenzWaiterNpc = NTSequenzWaiterNpcs[i];
                // The waiter is removed before the NPC controller drains, so IsNpcWaiting no
                // longer blocks that index. The i-- keeps the loop on the next waiter.
                NTSequenzWaiterNpcs.RemoveAt(i);
                i--;

                if (fromBuild)
                {
                    Log.Writeln(Log.WARN, "Npc waiter executed -> " + tempNTSequenzWaiterNpc.WaitIDNpc);
                }

                tempNTSequenzWaiterNpc.NTSequenzedControllerNpc.TryExecuteInOrder();

                didExecute = true;
            }
        }

        return didExecute;
    }

    /// <summary>
    /// If registering the waiter released anything, the general index has moved, and the last
    /// active general controller rescans its buffered messages.
    /// </summary>
    public static void ExecuteNpcSequenzWaiter(NTSequenzedControllerNpc ntSequenzSequenzedControllerNpc, int waitID, int npcIndex)
    {
        NTSequenzWaiterNpcs.Add(new NTSequenzWaiterNpc()
        {
            NTSequenzedControllerNpc = ntSequenzSequenzedControllerNpc,
            WaitIDGeneral = waitID,
            WaitIDNpc = npcIndex
        });

        if (!CheckWaiters())
        {
            Log.Writeln(Log.WARN, "Npc waiter created -> " + npcIndex);
        }
        else if (activeController != null)
        {
            activeController.TryExecuteInOrder();
        }
    }

    /// <summary>
    /// Matches by controller reference and NPC-local index.
    /// </summary>
    public static bool IsNpcWaiting(NTSequenzedControllerNpc ntSequenzSequenzedControllerNpc, int npcIndex)
    {
        for (int i = 0; i < NTSequenzWaiterNpcs.Count; i++)
        {
            if (NTSequenzWaiterNpcs[i].NTSequenzedControllerNpc == ntSequenzSequenzedControllerNpc
                && NTSequenzWaiterNpcs[i].WaitIDNpc == npcIndex)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Also clears the shared static state, which affects every general instance and drops all
    /// pending NPC waiters.
    /// </summary>
    public override void ResetToNull()
    {
        base.ResetToNull();

        NTCurrentIndex = 0;
        NTSequenzID = 0;
        NpcWaiterID = -1;
        NTSequenzWaiterNpcs.Clear();
    }
}

/// <summary>
/// Keeps its own NPC-local index sequence, and each message is additionally gated by a general
/// waiter.
/// </summary>
public class NTSequenzedControllerNpc : NTSequenzedControllerBase
{
    private int ntSequenzID;

    public int CreateSequenzID()
    {
        int sequenzID = ntSequenzID;
        ntSequenzID++;
        return sequenzID;
    }

    public override void ResetToNull()
    {
        base.ResetToNull();

        ntSequenzID = 0;
    }

    /// <summary>
    /// Unlike the base Execute, it does not drain directly. Draining happens only when CheckWaiters
    /// releases the waiter registered here.
    /// </summary>
    public void Execute(int index, NTMessageBase ntMsg, NTMsgInfo msgInfo, Action<NTMessageBase, NTMsgInfo> action, int waitID)
    {
        NTSequenzedInfos.Add(new NTSequenzedInfo()
        {
            Index = index,
            NTMsg = ntMsg,
            MsgInfo = msgInfo,
            Action = action
        });

        NTSequenzedControllerGeneral.ExecuteNpcSequenzWaiter(this, waitID, index);
    }

    public override void TryExecuteInOrder()
    {
        base.TryExecuteInOrder();

        if (NTSequenzedInfos.Count > 1)
            Log.Writeln(Log.INFO, "Msgs Waiting: " + (NTSequenzedInfos.Count - 1));

        for (int i = 0; i < NTSequenzedInfos.Count; i++)
        {
            if (NTSequenzedInfos[i].Index == CurrentIndex)
            {
                // Stops the whole drain while this index's waiter is pending, so later NPC
                // messages cannot overtake it.
                if (NTSequenzedControllerGeneral.IsNpcWaiting(this, CurrentIndex))
                {
                    Log.Writeln(Log.WARN, "Npc waits for general! " + CurrentIndex);
                    return;
                }

                ExecuteInOrder(i);

                CurrentIndex++;

                i = -1;

            }
        }
    }
}

/// <summary>
/// Holds at most one pending message: the one with the highest index seen so far. Execute(3)
/// followed by Execute(2) drops 2, while a second Execute(3) replaces the first.
/// </summary>
public class NTLastUpdateController
{
    protected struct NTLastUpdateInfo
    {
        public int Index;
        public NTMessageBase NTMsg;
        public NTMsgInfo MsgInfo;
        public Action<NTMessageBase, NTMsgInfo> Action;
    }

    private int lastUpdate;

    public int CurrentIndex;
    protected List<NTLastUpdateInfo> NTUpdateInfos = new List<NTLastUpdateInfo>();

    public int CreateLastUpdateID()
    {
        int lastUpdate = this.lastUpdate;
        this.lastUpdate++;
        return lastUpdate;
    }

    public void Execute(int index, NTMessageBase ntMsg, NTMsgInfo msgInfo, Action<NTMessageBase, NTMsgInfo> action)
    {
        if (index >= CurrentIndex)
        {
            CurrentIndex = index;
            NTUpdateInfos.Clear();
            NTUpdateInfos.Add(new NTLastUpdateInfo()
            {
                Index = index,
                NTMsg = ntMsg,
                MsgInfo = msgInfo,
                Action = action
            });
        }
    }

    /// <summary>
    /// Runs and removes the pending message. Does nothing when none is pending.
    /// </summary>
    public void TryExecute()
    {
        if (NTUpdateInfos.Count == 0)
            return;

        NTUpdateInfos[0].Action.Invoke(NTUpdateInfos[0].NTMsg, NTUpdateInfos[0].MsgInfo);
        NTUpdateInfos.RemoveAt(0);
    }

    public void ResetToNull()
    {
        CurrentIndex = 0;
        lastUpdate = 0;
    }
}

/// <summary>
/// After each message, it prompts NTNpcAttributeWaiter, which must be assigned before any message
/// can run.
/// </summary>
public class NTSequenzedControllerAttributes : NTSequenzedControllerBase
{
    private int ntSequenzID;
    public NTNpcAttributeWaiter NTNpcAttributeWaiter;


    public int CreateSequenzID()
    {
        int sequenzID = ntSequenzID;
        ntSequenzID++;
        return sequenzID;
    }

    public override void TryExecuteInOrder()
    {
        base.TryExecuteInOrder();

        if (NTSequenzedInfos.Count > 1)
            Log.Writeln(Log.INFO, "Attribute Msgs Waiting: " + (NTSequenzedInfos.Count - 1));

        for (int i = 0; i < NTSequenzedInfos.Count; i++)
        {
            if (NTSequenzedInfos[i].Index == CurrentIndex)
            {

                ExecuteInOrder(i);

                CurrentIndex++;

                i = -1;

                NTNpcAttributeWaiter.TryExecuteInOrder();
            }
        }
    }


    public override void ResetToNull()
    {
        base.ResetToNull();

        ntSequenzID = 0;
    }
}

public class NTSequenzedControllerNormal : NTSequenzedControllerBase
{
    private int ntSequenzID;

    public int CreateSequenzID()
    {
        int sequenzID = ntSequenzID;
        ntSequenzID++;
        return sequenzID;
    }

    public override void TryExecuteInOrder()
    {
        base.TryExecuteInOrder();

        if (NTSequenzedInfos.Count > 1)
            Log.Writeln(Log.INFO, "Msgs Waiting: " + (NTSequenzedInfos.Count - 1));

        for (int i = 0; i < NTSequenzedInfos.Count; i++)
        {
            if (NTSequenzedInfos[i].Index == CurrentIndex)
            {
                ExecuteInOrder(i);

                CurrentIndex++;

                i = -1;

            }
        }
    }

    /// <summary>
    /// Returns the next ID to hand out, not the next index expected to run as the base method does.
    /// </summary>
    public override int GetCurrentSequenzID()
    {
        return ntSequenzID;
    }

    public override void ResetToNull()
    {
        base.ResetToNull();


        ntSequenzID = 0;
    }
}
