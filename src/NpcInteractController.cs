/*
 * Manages an NPC's dialog state toward each AI player, keyed by player ID, along with its icon
 * settings and a record of the other NPCs it remembers. Init must run first to bind the Npc,
 * because Load, SetUpAIDialog and the query methods all read it. SetUpAIDialog or
 * ResetFromPrisonerSell create one dialog controller per player owner, and LinkAIEventInteraction
 * ties them all to an event. The IsInteraction checks combine the linked event, the controllers
 * and the NPC's state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcInteractController : CreatureInteractController
{
    public bool IsDefaultDialog;
    public UIIconNpcNamePanelScript.DIALOG_ICON_TYPE DialogIconType;
    public bool IsKeepIconAfterEvent;

    /// <summary>
    /// Maps an AI player ID to that player's dialog controller, at most one per player, since
    /// Dictionary.Add rejects a repeated key.
    /// </summary>
    public Dictionary<int, AIDialogController> AIDialogControllers = new Dictionary<int, AIDialogController>();

    public Npc Npc { get; private set; }

    public NpcRememberController NpcRememberController = new NpcRememberController();

    public void Init(Npc npc)
    {
        Npc = npc;

        base.InitBase(npc);
    }

    public void Load(SaveNpcInteractController save)
    {
        base.LoadBase(save);

        // Each saved controller is restored against this Npc and stored under its target player
        // ID, so Init must already have set Npc.
        foreach (SaveAIDialogController saveDialogController in save.SaveAIDialogControllers)
        {
            AIDialogController aiDialogController = new AIDialogController();
            aiDialogController.Load(Npc, saveDialogController);
            AIDialogControllers.Add(saveDialogController.AIPlayerIDTarget, aiDialogController);
        }

        this.NpcRememberController.Load(save.SaveNpcRememberController);

        this.DialogIconType = save.DialogIconType;
        this.IsOnWayToInteraction = save.IsOnWayToInteraction;
        this.IsInteracting = save.IsInteracting;
        this.IsDefaultDialog = save.IsDefaultDialog;
        this.InteractType = save.InteractType;
        this.IsKeepIconAfterEvent = save.IsKeepIconAfterEvent;

        // The icon is refreshed only when the NPC has a name panel; the restored icon type is kept
        // either way.
        if (Npc.UIIconNpcNamePanelScript != null)
            Npc.UIIconNpcNamePanelScript.SetQMSSprite(DialogIconType);
    }

    public SaveNpcInteractController Save()
    {
        SaveNpcInteractController save = new SaveNpcInteractController();
        save.SaveNpcRememberController = this.NpcRememberController.Save();
        save.IsOnWayToInteraction = IsOnWayToInteraction;
        save.IsInteracting = IsInteracting;
        save.IsDefaultDialog = IsDefaultDialog;
        save.DialogIconType = DialogIconType;
        save.InteractType = InteractType;
        save.IsKeepIconAfterEvent = IsKeepIconAfterEvent;

        foreach (KeyValuePair<int, AIDialogController> pair in AIDialogControllers)
        {
            save.SaveAIDialogControllers.Add(pair.Value.Save());
        }

        SaveBase(save);

        return save;
    }

    
    public AIDialogController GetAIDialogController(int aiPlayerID, bool rightID)
    {
        if (AIDialogControllers.ContainsKey(aiPlayerID))
        {
            return AIDialogControllers[aiPlayerID];
        }
      
        return null;
    }

    public void UpdateNpcInteractController()
    {
        foreach (KeyValuePair<int, AIDialogController> pair in AIDialogControllers)
        {
            pair.Value.Update();
        }
    }

    public void DialogActionOnClient(AIDialogController aiDialogController,
        AIDialogManager.ACTION_TYPE actionType, int actionValue, int type)
    {
        // NULL actions send nothing to the event manager.
        if (actionType == AIDialogManager.ACTION_TYPE.NULL)
        {
            return;
        }

        // The action type and type are narrowed to bytes before being sent with the controller's
        // event ID.
        AIEventManager.UIAIEventInteractionActionClient(
            aiDialogController.EventID, (byte)actionType,actionValue, (byte)type);
    }

    public void LinkAIEventInteraction(AIEventInteraction aiEvent)
    {
        // Every controller is pointed at the same event ID and then reset.
        foreach (KeyValuePair<int, AIDialogController> pair in AIDialogControllers)
        {
            pair.Value.EventID = aiEvent.EventID;
            pair.Value.Reset();
        }
    }

    public void SetUpAIDialog(string iconType, string interactType, bool isKeepIconAfterEvent, string keyMainPlayer, string keyOtherPlayer, List<int> mainPlayers, bool isDefault)
    {
        this.InteractType = GetInteractTypeOfKey(interactType);
        this.IsKeepIconAfterEvent = isKeepIconAfterEvent;

        // Without a name panel the icon key is not parsed, and DialogIconType keeps its previous
        // value.
        if (Npc.UIIconNpcNamePanelScript != null)
        {
            DialogIconType = UIIconNpcNamePanelScript.GetDialogIconTypeOfKey(iconType);
            Npc.UIIconNpcNamePanelScript.SetQMSSprite(DialogIconType);
        }

        // Creates one controller per player owner: players in mainPlayers get the keyMainPlayer
        // dialog and all others get keyOtherPlayer. Add throws if a player already has a
        // controller, so this expects the dictionary to hold none for these players.
        foreach (int aiPlayerID in AIPlayerManager.PlayerOwnerIDs)
        {
            if (mainPlayers.Contains(aiPlayerID))
            {
                AIDialogController aiDialogController = new AIDialogController();
                aiDialogController.Init(Npc, keyMainPlayer,aiPlayerID);

                AIDialogControllers.Add(aiPlayerID, aiDialogController);
            }
            else
            {
                AIDialogController aiDialogController = new AIDialogController();
                aiDialogController.Init(Npc, keyOtherPlayer, aiPlayerID);

                AIDialogControllers.Add(aiPlayerID, aiDialogController);
            }
        }

        this.IsDefaultDialog = isDefault;
    }

    public void ResetFromPrisonerSell(string keyOtherPlayer, int aiPlayerIDMainPlayer)
    {
        // Clearing first lets the loop re-add a controller for every player owner without
        // duplicate keys; each one gets the keyOtherPlayer dialog.
        AIDialogControllers.Clear();

        foreach (int aiPlayerID in AIPlayerManager.PlayerOwnerIDs)
        {
            AIDialogController aiDialogController = new AIDialogController();
            aiDialogController.Init(Npc, keyOtherPlayer, aiPlayerID);
            AIDialogControllers.Add(aiPlayerID, aiDialogController);
        }

        this.IsDefaultDialog = false;
    }

    public AIEvent GetLinkedEvent()
    {
        // Only NPCs driven by an AIControllerNpcGroup are linked to an event; any other
        // controller, or none, yields null.
        if (Npc.AIController is AIControllerNpcGroup)
        {
            return AIEventManager.GetAIEventByID(
                ((AIControllerNpcGroup)Npc.AIController).EventID);
        }
        else return null;
    }

    public string GetTimeLeft()
    {
        AIEvent aiEvent = GetLinkedEvent();
        if (aiEvent != null)
        {
            return aiEvent.TimeLeft();
        }
        // This is shown in place of a time when no event is linked.
        return "-";
    }

    public bool IsInteractionAllowed(int aiPlayerID)
    {
        // The checks run in order and the first failure denies: no AI controller, no linked event,
        // no dialog controller for this player, or the NPC reports interaction as blocked.
        if (Npc.AIController == null)
            return false;

        AIEvent aiEvent = GetLinkedEvent();

        if (aiEvent == null)
            return false;

        if (GetAIDialogController(aiPlayerID, false) == null)
            return false;

        if (Npc.IsInteractionBlocked())
            return false;

        return true;
    }

    public bool IsInteractionVisible()
    {
        // A default dialog hides the icon even when IsKeepIconAfterEvent is set; otherwise the
        // keep flag shows it even with no event.
        if (IsDefaultDialog)
            return false;

        if (IsKeepIconAfterEvent)
            return true;

        AIEvent aiEvent = GetLinkedEvent();

        if (aiEvent == null)
            return false;

        // Visibility is judged for the main owner only, whatever controllers other players have.
        if (GetAIDialogController(NTSettings.MAIN_OWNER_ID, false) == null)
            return false;

        return true;
    }

    public bool IsInteractionMainPlayer()
    {
        // With the keep flag set, an NPC attacking a target owned by the main owner counts as
        // involving the main player, even without a linked event.
        if (IsKeepIconAfterEvent && Npc.AIController is AIControllerNpcAttack &&
            ((AIControllerNpcAttack)Npc.AIController).AIPlayerTarget.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            return true;
        }

        AIEvent aiEvent = GetLinkedEvent();

        if (aiEvent == null)
            return false;

        return aiEvent.IsAffectedByMainPlayer();
    }

    public void AddRememberInfo(Npc npc)
    {
        // This only makes sure an entry exists; an existing entry keeps its flags.
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryAddEntry(npc);
    }

    public void AddRememberInfoName(Npc npc)
    {
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryAddEntry(npc);
        // The flag is set on the new or existing entry and is never cleared by these methods.
        npcInfo.IsRememberName = true;
    }

    public void AddRememberInfoColony(Npc npc)
    {
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryAddEntry(npc);
        npcInfo.IsRememberColony = true;
    }

    public bool IsRememberNpc(Npc npc)
    {
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryGetEntry(npc);

        // Any entry counts, whatever its IsRemember value.
        return npcInfo != null;
    }

    public bool IsRememberNpcName(Npc npc)
    {
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryGetEntry(npc);

        if (npcInfo == null)
            return false;

        return npcInfo.IsRememberName;
    }

    public bool IsRememberNpcColony(Npc npc)
    {
        NpcRememberController.NpcRemberInfo npcInfo = NpcRememberController.TryGetEntry(npc);

        if (npcInfo == null)
            return false;

        return npcInfo.IsRememberColony;
    }


}
