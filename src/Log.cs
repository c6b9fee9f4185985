/*
 * Routes diagnostic text to the Unity console and an in-game log panel, and builds the stacked
 * notices shown in the in-game info panel. Log.Writeln picks a title for the tag it is given and
 * hands it to GenerateLog, which writes according to two switches that Init sets from the game
 * mode. LogInfo keeps a shared list of entries, LIs; the merging AddMsg methods look up an earlier
 * entry of the same kind and key, add to its count, rebuild its text and pass it to the panel
 * again, so repeats collapse into one line. Entries and referenced objects can be turned into a
 * world position, to which the main player is then moved.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Log
{
    /// <summary>
    /// Switches read by GenerateLog: the first sends output to the Unity console, the second to the
    /// in-game log panel; Init overwrites both.
    /// </summary>
    public static bool IS_GENERATE_LOGS = true;
    public static bool IS_GENERATE_DEBUGS = true;
    public static bool IS_WRITE_NT_MSGS = true;

    /// <summary>
    /// Tags are told apart by reference, not by value, so Writeln only recognises these exact
    /// instances; setting a tag's Enabled to false silences it.
    /// </summary>
    public static Tag INIT = new Tag(true);
    public static Tag CLEAR = new Tag(true);
    public static Tag INFO = new Tag(true);
    public static Tag LOAD = new Tag(true);
    public static Tag ITEM = new Tag(true);
    public static Tag ERROR = new Tag(true);
    public static Tag WARN = new Tag(true);
    public static Tag PIPE = new Tag(true);
    public static Tag POWER = new Tag(true);
    public static Tag PLCMD = new Tag(true);
    public static Tag EXCMD = new Tag(true);
    public static Tag NTWORK = new Tag(true);
    public static Tag NTINFO = new Tag(true);
    public static Tag NTERR = new Tag(true);
    public static Tag HINT = new Tag(true);
    public static Tag SAVE = new Tag(true);
    public static Tag NTIDERR = new Tag(true);
    public static Tag STEAM = new Tag(true);
    public static Tag ERR_LI = new Tag(true);
    public static Tag ATTSTS = new Tag(true);
    public static Tag CLOUD = new Tag(true);

    public static void Init()
    {
        // Outside game mode both outputs are on; in game mode the panel log is off and console
        // output is switched back on, so after Init IS_GENERATE_DEBUGS is true either way.
        IS_GENERATE_LOGS = !Settings.IS_GAMEMODE;
        IS_GENERATE_DEBUGS = !Settings.IS_GAMEMODE;

        if (Settings.IS_GAMEMODE)
        {
            IS_GENERATE_DEBUGS = true;
        }
    }

    public static void Writeln(string msg)
    {
        // Untagged messages bypass every tag switch and are passed to GenerateLog with a [DEFAULT]
        // title.
        GenerateLog("[DEFAULT]", msg);
    }

    /// <summary>
    /// Compares the tag against each static tag in turn and logs at most once; a tag that is
    /// disabled, or is not one of the statics, produces no output.
    /// </summary>
    public static void Writeln(Tag tag, string msg)
    {
        // INIT is tested in its own if, ahead of the else-if chain, but since the INIT instance
        // matches no later tag it still logs only once.
        if (tag == INIT && INIT.Enabled)
        {
            // Coloured titles carry a Unity rich-text colour tag ahead of the bracketed name, and
            // the message text follows the title with no separator.
            GenerateLog("<color=#FFD800>[INIT]", msg);
        }
        if (tag == WARN && WARN.Enabled)
        {
            GenerateLog("<color=#FFD800>[WARN]", msg);
        }
        else if (tag == CLEAR && CLEAR.Enabled)
        {
            GenerateLog("[CLEAR]", msg);
        }
        else if (tag == INFO && INFO.Enabled)
        {
            GenerateLog("<color=#10D600>[INFO]", msg);
        }
        else if (tag == LOAD && LOAD.Enabled)
        {
            GenerateLog("[LOAD]", msg);
        }
        else if (tag == ITEM && ITEM.Enabled)
        {
            GenerateLog("[ITEM]", msg);
        }
        else if (tag == ERROR && ERROR.Enabled)
        {
            GenerateLog("<color=#FF0000>[ERROR]", msg);
        }
        else if (tag == PIPE && PIPE.Enabled)
        {
            GenerateLog("[PIPE]", msg);
        }
        else if (tag == POWER && POWER.Enabled)
        {
            GenerateLog("[POWER]", msg);
        }
        else if (tag == PLCMD && PLCMD.Enabled)
        {
            GenerateLog("<color=#FF00F8>[PLCMD]", msg);
        }
        else if (tag == NTWORK && NTWORK.Enabled)
        {
            GenerateLog("<color=#00B5FF>[NTWORK]", msg);
        }
        else if (tag == NTINFO && NTINFO.Enabled)
        {
            GenerateLog("<color=#FFD800>[NTINFO]", msg);
        }
        else if (tag == NTERR && NTERR.Enabled)
        {
            GenerateLog("<color=#FF0000>[NTERR]", msg);
        }
        else if (tag == EXCMD && EXCMD.Enabled)
        {
            GenerateLog("[EXCMD]", msg);
        }
        else if (tag == HINT && HINT.Enabled)
        {
            GenerateLog("[HINT]", msg);
        }
        else if (tag == SAVE && SAVE.Enabled)
        {
            GenerateLog("[SAVE]", msg);
        }
        else if (tag == NTIDERR && NTIDERR.Enabled)
        {
            // Unknown identity IDs are printed under the NTERR title with a fixed prefix, yet are
            // switched on and off by NTIDERR.Enabled, not NTERR.Enabled.
            string txt = "Found unknown NTIdentidy ID! - " + msg;
            GenerateLog("[NTERR]", txt);
        }
        else if (tag == STEAM && STEAM.Enabled)
        {
            GenerateLog("<color=#999999>[STEAM]", msg);
        }
        else if (tag == ERR_LI && ERR_LI.Enabled)
        {
            GenerateLog("<color=#FF0000>[ERR_LI]", msg);
        }
        else if (tag == ATTSTS && ATTSTS.Enabled)
        {
            GenerateLog("<color=#EE6F00FF>[ATTSTS]", msg);
        }
        else if (tag == CLOUD && CLOUD.Enabled)
        {
            GenerateLog("<color=#00B5FF>[CLOUD]", msg);
        }
    }

    /// <summary>
    /// WARNING! - DO NOT ADD OTHER "DEBUG" CALLS IN HERE, ALSO THIS IS NOT THE RIGHT WAY TO LOG THINGS! - PLEASE USE "LOG.Writeln" INSTEAD!
    /// </summary>
    private static void GenerateLog(string title, string msg)
    {
        // Console and panel are gated independently, so a message can reach either, both or
        // neither; the console gets title and message joined, the panel gets them separately.
        if (IS_GENERATE_DEBUGS)
        {
            Debug.Log(title + msg);
        }

        if (IS_GENERATE_LOGS)
        {
            // MainManager.UIManager and its log panel must exist whenever IS_GENERATE_LOGS is
            // true, since nothing here checks them for null.
            MainManager.UIManager.UILogPanelScript.AddLog(title, msg);
        }

    }

    private static void SaveLogString(string logMsg)
    {
    }

    /// <summary>
    /// Mutable on/off switch whose identity is what Writeln matches on; a newly created Tag is one
    /// that Writeln ignores.
    /// </summary>
    public class Tag
    {
        public bool Enabled;

        public Tag(bool enabled)
        {
            this.Enabled = enabled;
        }
    }
}

public static partial class LogInfo
{
    /// <summary>
    /// Shared list of the stackable entries that the merge methods search; entries stay until
    /// TryRemoveLI, Clear or DestroyAll removes them.
    /// </summary>
    public static List<LIBase> LIs = new List<LIBase>();

    /// <summary>
    /// Base entry passed to the info panel; a GetLinkedPosition result of Vector3.zero means there
    /// is no target, which TryGoToTargetPositionFromLI treats as failure.
    /// </summary>
    public class LIBase
    {
        public string Msg;

        public LIBase()
        {

        }

        public virtual Vector3 GetLinkedPosition()
        {
            return Vector3.zero;
        }
    }

    public partial class LIRotten : LIBase
    {
        /// <summary>
        /// Item, and Type when set, form the merge key; Count is the running total and LastPosition
        /// the latest container's position, used as the jump target.
        /// </summary>
        public Item Item;
        public int Count;
        public int Type;
        public Vector3 LastPosition;

        public LIRotten()
        {

        }

        public override Vector3 GetLinkedPosition()
        {
            return LogInfo.TryGetLinkedPositionOfObject(LastPosition);
        }
    }

    public partial class LIPosition : LIBase
    {
        public Vector3 Position;

        public LIPosition()
        {

        }

        public override Vector3 GetLinkedPosition()
        {
            return LogInfo.TryGetLinkedPositionOfObject(Position);
        }
    }

    public class LILinkedPosition : LIBase
    {
        /// <summary>
        /// The position is resolved each time it is asked for, not when the entry is made, so it
        /// follows a moving creature and becomes zero once the object is destroyed.
        /// </summary>
        public object ReferencedObject;

        public LILinkedPosition()
        {

        }

        public override Vector3 GetLinkedPosition()
        {
            return LogInfo.TryGetLinkedPositionOfObject(ReferencedObject);
        }
    }

    public partial class LIBuildFailed : LIBase
    {
        /// <summary>
        /// Item is the merge key; Count counts failed calls, not item amounts.
        /// </summary>
        public Item Item;
        public int Count;
        public Vector3 LastPosition;

        public LIBuildFailed()
        {

        }

        public override Vector3 GetLinkedPosition()
        {
            return LogInfo.TryGetLinkedPositionOfObject(LastPosition);
        }
    }

    /// <summary>
    /// Merged by CustomID alone; it has no GetLinkedPosition override, so its position is zero and
    /// it offers no jump target.
    /// </summary>
    public class LIResourceRemoved : LIBase
    {
        public int CustomID;
        public int Count;

        public LIResourceRemoved()
        {

        }
    }

    /// <summary>
    /// Only the list is emptied, so the next message of any kind starts a new entry instead of
    /// adding to an old one; Clear does the same.
    /// </summary>
    public static void DestroyAll()
    {
        LIs.Clear();
    }

    public static void AddMsg(string msg)
    {
        // Unstacked message; nothing is recorded in LIs.
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsg(msg);
    }

    /// <summary>
    /// Merges into the first LIRotten with the same Item and Type, or appends a new one, then adds
    /// the container's count and rebuilds the message from the total. Example: containers of one
    /// item holding 3 and then 4 with the same type give one entry with Count 7, whose text comes
    /// from GetMsgString(7) in the given colour.
    /// </summary>
    public static void AddMsgItemContainerDestroyed(string msgKey, ItemContainer itemContainer, int type, Color color)
    {
        LIRotten li = null;

        for (int i = 0; i < LIs.Count; i++)
        {
            if (LIs[i] is LIRotten && ((LIRotten)LIs[i]).Item == itemContainer.ItemSlot.ItemUnit.Item && ((LIRotten)LIs[i]).Type == type)
            {
                li = (LIRotten)LIs[i];
                break;
            }
        }

        if (li == null)
        {
            li = new LIRotten()
            {
                Item = itemContainer.ItemSlot.ItemUnit.Item,
                Type = type
            };

            LIs.Add(li);
        }

        li.Count += itemContainer.ItemSlot.ItemUnit.Count;
        li.LastPosition = itemContainer.transform.position;
        // The text is rebuilt from scratch on every merge, so only the latest total and colour are
        // kept.
        li.Msg = LanguageManager.CreateMsg(msgKey, new LMColorMsg(itemContainer.ItemSlot.ItemUnit.GetMsgString(li.Count), color));

        // The entry is handed to the panel again on every merge, not only when it is created.
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    public static void AddMsgRotten(ItemContainer itemContainer)
    {
        // Items whose ItemUnit refers to an Npc get a one-off message built with GetMsgString(-1)
        // and never touch LIs.
        if (itemContainer.ItemSlot.ItemUnit.ReferencedObject is Npc)
        {
            string m2 = CreateDecayMsg(itemContainer.ItemSlot.ItemUnit.Item, itemContainer.ItemSlot.ItemUnit.GetMsgString(-1));
            MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsg(m2);
            return;
        }

        LIRotten li = null;

        for (int i = 0; i < LIs.Count; i++)
        {
            // Matches on Item only, whatever its Type, so a decay report can add onto an entry
            // made by AddMsgItemContainerDestroyed; entries created here keep Type 0.
            if (LIs[i] is LIRotten && ((LIRotten)LIs[i]).Item == itemContainer.ItemSlot.ItemUnit.Item)
            {
                li = (LIRotten)LIs[i];
                break;
            }
        }

        if (li == null)
        {
            li = new LIRotten()
            {
                Item = itemContainer.ItemSlot.ItemUnit.Item
            };

            LIs.Add(li);
        }

        li.Count += itemContainer.ItemSlot.ItemUnit.Count;
        li.LastPosition = itemContainer.transform.position;
        // Example: a container of 2 added to an entry already at 3 gives the text "Title (5)",
        // with Title taken from the item's PSIItem.
        string txt = li.Item.PSIItem.Title + " (" + li.Count + ")";
        li.Msg = CreateDecayMsg(itemContainer.ItemSlot.ItemUnit.Item, txt);
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    public static void AddMsgBuildFailed(BuildComponentPre buildComponent)
    {
        LIBuildFailed li = null;

        // Each call counts one failure for the component's ItemBuildComponent.
        for (int i = 0; i < LIs.Count; i++)
        {
            if (LIs[i] is LIBuildFailed && ((LIBuildFailed)LIs[i]).Item == buildComponent.ItemBuildComponent)
            {
                li = (LIBuildFailed)LIs[i];
                break;
            }
        }

        if (li == null)
        {
            li = new LIBuildFailed()
            {
                Item = buildComponent.ItemBuildComponent
            };

            LIs.Add(li);
        }

        li.Count++;
        li.LastPosition = buildComponent.transform.position;
        string m2 = LanguageManager.CreateMsg("ui_ingame_logmsg_construction_build_fail", MainManager.Constants.COLOR_LM_RED, li.Item.PSIItem.Title);

        // The count suffix appears from the second failure on; a third failure of the same item
        // appends " (x3)".
        if (li.Count > 1)
        {
            m2 += " (x" + li.Count + ")";
        }

        li.Msg = m2;
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    /// <summary>
    /// Works like the other overload but is keyed by the job's replacement item and placed at the
    /// job's BuildComponent; both overloads share an entry when the item is the same.
    /// </summary>
    public static void AddMsgBuildFailed(TerrainJobReplaceBuildComponent terrainJob)
    {
        LIBuildFailed li = null;

        for (int i = 0; i < LIs.Count; i++)
        {
            if (LIs[i] is LIBuildFailed && ((LIBuildFailed)LIs[i]).Item == terrainJob.ItemBuildComponentReplace)
            {
                li = (LIBuildFailed)LIs[i];
                break;
            }
        }

        if (li == null)
        {
            li = new LIBuildFailed()
            {
                Item = terrainJob.ItemBuildComponentReplace
            };

            LIs.Add(li);
        }

        li.Count++;
        li.LastPosition = terrainJob.BuildComponent.transform.position;
        string m2 = LanguageManager.CreateMsg("ui_ingame_logmsg_construction_build_fail", MainManager.Constants.COLOR_LM_RED, li.Item.PSIItem.Title);

        if (li.Count > 1)
        {
            m2 += " (x" + li.Count + ")";
        }

        li.Msg = m2;
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    public static void AddMsgResourceRemoved(Item item, int count, int customID)
    {
        LIResourceRemoved li = null;

        // Searches from the end so the newest entry for this CustomID is found, since older
        // entries with the same ID can remain in the list.
        for (int i = LIs.Count - 1; i >= 0; i--)
        {
            if (LIs[i] is LIResourceRemoved && ((LIResourceRemoved)LIs[i]).CustomID == customID)
            {
                li = (LIResourceRemoved)LIs[i];
                break;
            }
        }

        if (li != null)
        {
            int pos = MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.GetLIPosition(li);

            // An existing entry is reused only while the panel reports a position below 5;
            // otherwise a fresh entry is started and the old one stays in LIs. Example: an entry
            // with Count 4 at position 2 grows to 4 plus count, while at position 5 the new entry
            // starts from count alone.
            if (pos >= 5)
            {
                li = null;
            }
        }

        if (li == null)
        {
            li = new LIResourceRemoved()
            {
                CustomID = customID
            };

            LIs.Add(li);
        }

        li.Count += count;
        string m = string.Empty;

        // Currency totals are formatted by AITradeManager; other items use the singular key when
        // the total is exactly 1 and the plural key otherwise, then go through ReplaceColors with
        // orange.
        if (item.IsCurrency())
        {
            m = LanguageManager.CreateMsg("ui_ingame_logmsg_item_removed_zone_currency", new LMColorMsg(AITradeManager.ConvertToCurrencyString(li.Count), MainManager.Constants.COLOR_LM_ORANGE));
        }
        else
        {
            m = LanguageManager.CreateMsg(li.Count == 1 ? "ui_ingame_logmsg_item_removed_zone_resource" : "ui_ingame_logmsg_item_removed_zone_resources", new LMColorMsg(li.Count.ToString(), MainManager.Constants.COLOR_LM_ORANGE));
            m = LanguageManager.ReplaceColors(m, true, MainManager.Constants.COLOR_LM_ORANGE);
        }

        li.Msg = m;
        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    private static string CreateDecayMsg(ItemResource item, string m)
    {
        // Only the last decay stage is used, so PSIDecaySingleInfos must hold at least one entry;
        // an empty list makes the index -1 and the lookup throws.
        var sInfo = item.PSIDecay.PSIDecaySingleInfos[item.PSIDecay.PSIDecaySingleInfos.Count - 1];
        // ROT, SPOIL and DECOMPOSE each have their own key; any other type falls back to the
        // generic decayed key, all shown in red.
        if (sInfo.DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.ROT)
        {
            return LanguageManager.CreateMsg("ui_ingame_logmsg_rotten", new LMColorMsg(m, MainManager.Constants.COLOR_LM_RED));
        }
        else if (sInfo.DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.SPOIL)
        {
            return LanguageManager.CreateMsg("ui_ingame_logmsg_spoiled", new LMColorMsg(m, MainManager.Constants.COLOR_LM_RED));
        }
        else if(sInfo.DecayRotType == ItemContainerManager.DECAY_ROT_TYPE.DECOMPOSE)
        {
            return LanguageManager.CreateMsg("ui_ingame_logmsg_decomposed", new LMColorMsg(m, MainManager.Constants.COLOR_LM_RED));
        }
        else
        {
            return LanguageManager.CreateMsg("ui_ingame_logmsg_decayed", new LMColorMsg(m, MainManager.Constants.COLOR_LM_RED));
        }
    }

    public static void AddMsgPosition(string msg, Vector3 position)
    {
        // Not added to LIs, so each call shows its own entry with a fixed position that is never
        // merged.
        LIPosition li = new LIPosition()
        {
            Msg = msg,
            Position = position
        };

        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    public static void AddMsgLinkedPosition(string msg, object referencedObject)
    {
        // The position is looked up later through TryGetLinkedPositionOfObject, so
        // referencedObject is useful only if it is one of the types handled there.
        LILinkedPosition li = new LILinkedPosition()
        {
            Msg = msg,
            ReferencedObject = referencedObject
        };

        MainManager.UIManager.UIIngameInfoMsgMenuPanelScript.AddTextMsgStacked(li);
    }

    public static void TryRemoveLI(LIBase li)
    {
        // Removes the first matching reference; an entry not in the list is ignored.
        LIs.Remove(li);
    }

    public static void Clear()
    {
        LIs.Clear();
    }

    public static Vector3 TryGetLinkedPositionOfObject(object referencedObject)
    {
        // The Equals(null) check also catches Unity objects that have been destroyed while a
        // reference is still held, since those compare equal to null.
        if (referencedObject == null || referencedObject.Equals(null))
        {
            return Vector3.zero;
        }
        else if (referencedObject is Vector3)
        {
            return (Vector3)referencedObject;
        }
        else if (referencedObject is Creature)
        {
            return ((Creature)referencedObject).transform.position;
        }
        else if (referencedObject is TerrainTree)
        {
            return ((TerrainTree)referencedObject).transform.position;
        }
        else if (referencedObject is BuildComponentBase)
        {
            return ((BuildComponentBase)referencedObject).transform.position;
        }
        else if (referencedObject is TerrainZone)
        {
            return ((TerrainZone)referencedObject).MiddlePoint;
        }
        else if (referencedObject is ItemContainer)
        {
            return ((ItemContainer)referencedObject).transform.position;
        }
        else if (referencedObject is AIFactionController)
        {
            // Faction and List<int> references open the diplomacy menu as a side effect and still
            // return zero, so the go-to methods report false after opening it.
            MainManager.UIManager.UITopMainPanelScript.OpenDiplomacyMenu(referencedObject as AIFactionController, true);
        }
        else if (referencedObject is List<int>)
        {
            MainManager.UIManager.UITopMainPanelScript.OpenDiplomacyMenu(referencedObject as List<int>, true);
        }

        return Vector3.zero;
    }

    public static bool TryGoToTargetPositionFromLI(LIBase li)
    {
        // GetLinkedPosition runs once for the check and again for the jump; for a linked object
        // the position is resolved afresh each time.
        if (li == null || li.GetLinkedPosition() == Vector3.zero || MainManager.MainPlayer == null)
        {
            return false;
        }
        else
        {
            TryGoToTargetPosition(li.GetLinkedPosition());
            return true;
        }
    }

    public static bool TryGoToTargetPositionFromObject(object referencedObject)
    {
        Vector3 position = TryGetLinkedPositionOfObject(referencedObject);

        if (position == Vector3.zero || MainManager.MainPlayer == null)
        {
            return false;
        }
        else
        {
            TryGoToTargetPosition(position);
            return true;
        }
    }

    public static void TryGoToTargetPosition(Vector3 position)
    {
        // Nothing is checked here; the Try methods test MainPlayer for null before calling, but
        // the visualiser is assumed to exist.
        MainManager.VisualisationManager.VisualizerLogInfoTarget.ReInit(position);
        MainManager.MainPlayer.PlayerMoveController.JumpToPosition(position);
    }
}
