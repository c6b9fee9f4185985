/*
 * Places a trade between two AI players in the event list, holding both players and the trade's
 * ID. Clicking the slot while it is closed opens the trade panel for this event and plays a popup
 * sound. The event takes no direct commands and shows no countdown. Its own update never returns a
 * removal reason, so updating it never ends it.
 */
using UnityEngine;

public class AIEventPlayerTrade : AIEvent
{
    public enum COMMAND_TYPE
    {
        NULL = 0,
        OKAY = 1,
    }

    public enum TYPE
    {
        OFFER = 0,
        RECEIVE = 1,
        COUNTEROFFER = 2,
    }

    public TYPE Type;

    public AIPlayer AIPlayerOffer;
    public AIPlayer AIPlayerReceive;

    public int AIPlayerTradeID;

    public AIEventPlayerTrade()
        : base()
    {

    }

    public void AfterInit(TYPE type, AIPlayer aiPlayerOffer, AIPlayer aiPlayerReceive, int aiPlayerTradeID)
    {
        Type = type;

        AIPlayerOffer = aiPlayerOffer;
        AIPlayerReceive = aiPlayerReceive;

        AIPlayerTradeID = aiPlayerTradeID;
    }

    public void Load(SaveAIEventPlayerTrade save)
    {
        base.LoadBase(save);

        Type = save.Type;

        // Both players are saved by owner ID and mapped back through GetLoadMappedOwnerID, so they
        // resolve to the matching players after loading.
        AIPlayerOffer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerOffer));
        AIPlayerReceive = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerReceive));
        AIPlayerTradeID = save.AIPlayerTradeID;
    }

    public SaveAIEventPlayerTrade Save()
    {
        SaveAIEventPlayerTrade save = new SaveAIEventPlayerTrade();

        base.SaveBase(save);
        save.Type = Type;

        save.AIPlayerOffer = AIPlayerOffer.OwnerID;
        save.AIPlayerReceive = AIPlayerReceive.OwnerID;

        save.AIPlayerTradeID = AIPlayerTradeID;

        return save;
    }

    public override void OnNotOpenOnClickAction()
    {
        MainManager.UIManager.UITradeMainPanelScript.OpenFromAIEvent(this);

        AudioKeys.Play("aui_ui_popup00");
    }

    public override bool CheckOwnerTypeActionClientDirect(byte type)
    {
        if (IsWFSV())
        {
            return false;
        }

        // Every command is ignored and reports false.
        return false;
    }

    public override REMOVE_REASON UpdateAIEventAndCheckDestroy()
    {
        return REMOVE_REASON.NULL;
    }

    public override string TimeLeft()
    {
        return "-";
    }

    public override bool TryGoToLocation(int ownerID)
    {
        return base.TryGoToLocation(ownerID);
    }
}
