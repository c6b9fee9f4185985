/*
 * Relays status-related state from the server to clients. Each Send method wraps its payload in
 * the matching message type, stamps a SequenzID and hands it to NetworkMsgManager; each On handler
 * passes the received message, its ID and an Action method to an NTSequenzedController's Execute,
 * and each Action logs the message and applies the payload through a static manager. Damage and
 * the attribute, consume, corpse, fire and decay updates use NTSequenzedControllerGeneral, while
 * the remaining groups use the SE, SM and SR controllers held here. Init must run before any Send
 * or On call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkStatusManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by Init; every general-group handler reads NTSequenzedControllerGeneral from this
    /// object, so it must be non-null wherever those handlers run.
    /// </summary>
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    /// <summary>
    /// Every Send and Action method calls through this manager, so leaving it null makes them throw
    /// NullReferenceException.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Each group has its own instance created with the component: SE, SM and SR message IDs are
    /// made by one of these and executed against that same one, so a sender and its handler must
    /// always name the same field.
    /// </summary>
    public NTSequenzedControllerNormal NTSequenzedControllerSE = new NTSequenzedControllerNormal();
    public NTSequenzedControllerNormal NTSequenzedControllerSM = new NTSequenzedControllerNormal();
    public NTSequenzedControllerNormal NTSequenzedControllerSR = new NTSequenzedControllerNormal();

    /// <summary>
    /// Stores the three collaborators; no other method in this class assigns them, so call it
    /// before any Send or On method.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    /// <summary>
    /// Resets only the three controllers owned here; the general controller used by the damage and
    /// update handlers lives on NetworkMainClient and is left as it is.
    /// </summary>
    public void ResetToNull()
    {
        NTSequenzedControllerSE.ResetToNull();
        NTSequenzedControllerSM.ResetToNull();
        NTSequenzedControllerSR.ResetToNull();
    }

    /// <summary>
    /// Sending side: the ID comes from the static CreateSequenzID on the
    /// NTSequenzedControllerGeneral type, not from any controller field of this class. The trailing
    /// 0 is passed unchanged, as in every Send method here.
    /// </summary>
    public void SendDamageStatusControllerServer(NTS_DamageStatusControllerServer nts)
    {
        // The object initializer calls CreateSequenzID once per message, so every send consumes
        // exactly one ID from its source.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_DamageStatusControllerServer()
        {
            NTS_DamageStatusControllerServer = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Receiving side: instead of applying the payload at once, it gives the ID, message, info and
    /// Action method to Execute on NetworkMainClient's general controller and leaves the Action
    /// call to it.
    /// </summary>
    public void OnNTMS_DamageStatusControllerServer(NTMS_DamageStatusControllerServer ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_DamageStatusControllerServerAction);
    }

    /// <summary>
    /// All Action methods share this shape: the message arrives as NTMessageBase and is cast back
    /// to its concrete type, so registering an Action for the wrong message type throws
    /// InvalidCastException at the cast.
    /// </summary>
    public void OnNTMS_DamageStatusControllerServerAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        // Logging happens before the apply step, so the entry is written even when the static
        // manager call below throws.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // CombatManager is called by type name, as a static entry point; this is the only Action
        // here that applies through it.
        CombatManager.NT_DamageStatusController(((NTMS_DamageStatusControllerServer)ntMsg).NTS_DamageStatusControllerServer);
    }

    /// <summary>
    /// Attribute updates also take their ID from the general type rather than
    /// NTSequenzedControllerSE, so their handler below executes on NetworkMainClient's controller,
    /// not on the SE field.
    /// </summary>
    public void SendSECreatureAttributesUpdateServer(NTS_SECreatureAttributesUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SECreatureAttributesUpdate()
        {
            NTS_SECreatureAttributesUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Pairs with the send above through the general controller on NetworkMainClient.
    /// </summary>
    public void OnNTMS_SECreatureAttributesUpdate(NTMS_SECreatureAttributesUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SECreatureAttributesUpdateAction);
    }

    /// <summary>
    /// Applies via StatusManager; the component, consume, corpse, fire and decay Actions below keep
    /// the same log-then-apply order.
    /// </summary>
    public void OnNTMS_SECreatureAttributesUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSECreatureAttributesUpdateClient(((NTMS_SECreatureAttributesUpdate)ntMsg).NTS_SECreatureAttributesUpdate);
    }

    public void SendSESECreatureComponentsAttributesUpdateServer(NTS_SECreatureComponentsAttributesUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SECreatureComponentsAttributesUpdate()
        {
            NTS_SECreatureComponentsAttributesUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SECreatureComponentsAttributesUpdate(NTMS_SECreatureComponentsAttributesUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Same general controller as the attribute handler, so both update kinds pass through one
        // instance's Execute.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SECreatureComponentsAttributesUpdateAction);
    }

    public void OnNTMS_SECreatureComponentsAttributesUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSECreatureComponentsAttributesUpdateClient(((NTMS_SECreatureComponentsAttributesUpdate)ntMsg).NTS_SECreatureComponentsAttributesUpdate);
    }

    /// <summary>
    /// The consume, corpse, fire and decay sends repeat this structure; only the message type and
    /// the StatusManager method used by the Action change.
    /// </summary>
    public void SendSEConsumeControllerUpdateServer(NTS_SEConsumeControllerUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEConsumeControllerUpdate()
        {
            NTS_SEConsumeControllerUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Consume updates are executed on NetworkMainClient's general controller, like damage.
    /// </summary>
    public void OnNTMS_SEConsumeControllerUpdate(NTMS_SEConsumeControllerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEConsumeControllerUpdateAction);
    }

    public void OnNTMS_SEConsumeControllerUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSEConsumeControllerUpdateClient(((NTMS_SEConsumeControllerUpdate)ntMsg).NTS_SEConsumeControllerUpdate);
    }

    public void SendSECorpseControllerUpdateServer(NTS_SECorpseControllerUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SECorpseControllerUpdate()
        {
            NTS_SECorpseControllerUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SECorpseControllerUpdate(NTMS_SECorpseControllerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        // Corpse updates are executed on the general controller too, alongside damage and the
        // other updates in this group.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SECorpseControllerUpdateAction);
    }

    public void OnNTMS_SECorpseControllerUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSECorpseControllerUpdateClient(((NTMS_SECorpseControllerUpdate)ntMsg).NTS_SECorpseControllerUpdate);
    }

    public void SendSEFireControllerUpdateServer(NTS_SEFireControllerUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEFireControllerUpdate()
        {
            NTS_SEFireControllerUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Fire updates pass through the same general controller before the Action applies them.
    /// </summary>
    public void OnNTMS_SEFireControllerUpdate(NTMS_SEFireControllerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEFireControllerUpdateAction);
    }

    public void OnNTMS_SEFireControllerUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSEFireControllerUpdateClient(((NTMS_SEFireControllerUpdate)ntMsg).NTS_SEFireControllerUpdate);
    }

    /// <summary>
    /// Last send in the general group; every send from here on draws its ID from one of the three
    /// controller fields.
    /// </summary>
    public void SendSEDecayUpdateServer(NTS_SEDecayUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEDecayUpdate()
        {
            NTS_SEDecayUpdate = nts,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEDecayUpdate(NTMS_SEDecayUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEDecayUpdateAction);
    }

    public void OnNTMS_SEDecayUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSEDecayUpdateClient(((NTMS_SEDecayUpdate)ntMsg).NTS_SEDecayUpdate);
    }

    /// <summary>
    /// The SE group begins here: the ID comes from this component's NTSequenzedControllerSE
    /// instance, and OnNTMS_SEPermanent executes on that same instance, keeping creation and
    /// execution inside one controller.
    /// </summary>
    public void SendSEPermanentServer(NTS_SEPermanent nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEPermanent()
        {
            NTS_SEPermanent = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEPermanent(NTMS_SEPermanent ntMsg, NTMsgInfo msgInfo)
    {
        // Uses the local SE field rather than NetworkMainClient, matching where the sender created
        // the ID.
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEPermanentAction);
    }

    public void OnNTMS_SEPermanentAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // NT_SEPermanentFromNTS receives the unwrapped payload, not the message, so the ID and
        // info stop at this class.
        StatusManager.NT_SEPermanentFromNTS(((NTMS_SEPermanent)ntMsg).NTS_SEPermanent);
    }

    /// <summary>
    /// Injury adds share the SE controller with the permanent, burning, poisoning, removal, virus,
    /// recover, medicate and rest messages.
    /// </summary>
    public void SendSEInjuryAddServer(NTS_SEInjuryAdd nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEInjuryAdd()
        {
            NTS_SEInjuryAdd = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEInjuryAdd(NTMS_SEInjuryAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEInjuryAddAction);
    }

    public void OnNTMS_SEInjuryAddAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTAddSEInjuryClient(((NTMS_SEInjuryAdd)ntMsg).NTS_SEInjuryAdd);
    }

    /// <summary>
    /// Splits the payload with GetSplitList and sends each piece as its own message: a payload
    /// split into 3 pieces costs 3 CreateSequenzID calls and reaches the handler as 3 messages,
    /// while an empty list sends nothing.
    /// </summary>
    public void SendSEBurningsAddServer(NTS_SEBurningsAdd nts)
    {
        List<NTS_SEBurningsAdd> ntss = NTS_SEBurningsAdd.GetSplitList(nts);
        foreach (NTS_SEBurningsAdd ntsint in ntss)
        {
            // The ID is created inside the loop body, so no two pieces share one.
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEBurningsAdd()
            {
                NTS_SEBurningsAdd = ntsint,
                SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
            }, 0);
        }
    }

    public void OnNTMS_SEBurningsAdd(NTMS_SEBurningsAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEBurningsAddAction);
    }

    public void OnNTMS_SEBurningsAddAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Each piece is applied by its own call, so the client never handles the unsplit payload
        // as one object.
        StatusManager.NT_SEBurningsAddClient(((NTMS_SEBurningsAdd)ntMsg).NTS_SEBurningsAdd);
    }

    /// <summary>
    /// Unlike the burnings send, the poisoning infos go out whole, as one message with one SE ID.
    /// </summary>
    public void SendSEPoisoningsAddServer(NTS_SEPoisoningInfos nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEPoisoningsAdd()
        {
            NTS_SEPoisoningInfos = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Poisoning adds are executed on the SE controller, like burnings.
    /// </summary>
    public void OnNTMS_SEPoisoningsAdd(NTMS_SEPoisoningsAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEPoisoningsAddAction);
    }

    public void OnNTMS_SEPoisoningsAddAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTAddSEPoisoningsClient(((NTMS_SEPoisoningsAdd)ntMsg).NTS_SEPoisoningInfos);
    }

    public void SendSEPoisoningWithdrawalUpdateAddServer(NTS_SEPoisoningWithdrawalUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEPoisoningWithdrawalUpdate()
        {
            NTS_SEPoisoningWithdrawalUpdate = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Withdrawal updates are executed on the SE controller, the same instance that handles
    /// poisoning adds.
    /// </summary>
    public void OnNTMS_SEPoisoningWithdrawalUpdate(NTMS_SEPoisoningWithdrawalUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEPoisoningWithdrawalUpdateAction);
    }

    public void OnNTMS_SEPoisoningWithdrawalUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSEPoisoningWithdrawalUpdateClient(((NTMS_SEPoisoningWithdrawalUpdate)ntMsg).NTS_SEPoisoningWithdrawalUpdate);
    }

    /// <summary>
    /// Mass variant: the whole NTS_SEPoisiningInfosMass payload is sent as one message, with no
    /// splitting, and costs one SE ID.
    /// </summary>
    public void SendSEPoisoningsMassAddServer(NTS_SEPoisiningInfosMass nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEPoisoningsMassAdd()
        {
            NTS_SEPoisiningInfosMass = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEPoisoningsMassAdd(NTMS_SEPoisoningsMassAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEPoisoningsMassAddAction);
    }

    public void OnNTMS_SEPoisoningsMassAddAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTAddSEPoisoningsMassClient(((NTMS_SEPoisoningsMassAdd)ntMsg).NTS_SEPoisiningInfosMass);
    }

    /// <summary>
    /// Removals use the same SE controller as the adds, so adds and removals of this group all pass
    /// through one Execute.
    /// </summary>
    public void SendSERemoveServer(NTS_SERemove nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SERemove()
        {
            NTS_SERemove = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SERemove(NTMS_SERemove ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SERemoveAction);
    }

    public void OnNTMS_SERemoveAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTRemoveSEClient(((NTMS_SERemove)ntMsg).NTS_SERemove);
    }

    public void SendSEVirusAddServer(NTS_SEVirusAdd nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEVirusAdd()
        {
            NTS_SEVirusAdd = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Virus adds are executed on the SE controller like the other SE messages.
    /// </summary>
    public void OnNTMS_SEVirusAdd(NTMS_SEVirusAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEVirusAddAction);
    }

    public void OnNTMS_SEVirusAddAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
    }

    public void SendSEVirusChangeStateServer(NTS_SEVirusChangeState nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEVirusChangeState()
        {
            NTS_SEVirusChangeState = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEVirusChangeState(NTMS_SEVirusChangeState ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEVirusChangeStateAction);
    }

    public void OnNTMS_SEVirusChangeStateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
    }

    public void SendSEVirusSetRecoverServer(NTS_SEVirusSetRecover nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEVirusSetRecover()
        {
            NTS_SEVirusSetRecover = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SEVirusSetRecover(NTMS_SEVirusSetRecover ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEVirusSetRecoverAction);
    }

    public void OnNTMS_SEVirusSetRecoverAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
    }

    /// <summary>
    /// Recover requests use NTSequenzedControllerSE as well, like the injury and poisoning
    /// messages.
    /// </summary>
    public void SendSESetRecoverServer(NTS_SESetRecover nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SESetRecover()
        {
            NTS_SESetRecover = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SESetRecover(NTMS_SESetRecover ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SESetRecoverAction);
    }

    public void OnNTMS_SESetRecoverAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSetRecoverClient(((NTMS_SESetRecover)ntMsg).NTS_SESetRecover);
    }

    public void SendSEMedicateServer(NTS_SEMedicate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SEMedicate()
        {
            NTS_SEMedicate = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Medicate messages are executed on the SE controller; the Action applies them through
    /// StatusManager.
    /// </summary>
    public void OnNTMS_SEMedicate(NTMS_SEMedicate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SEMedicateAction);
    }

    public void OnNTMS_SEMedicateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTMedicateClient(((NTMS_SEMedicate)ntMsg).NTS_SEMedicate);
    }

    /// <summary>
    /// Rest-controller updates also belong to the SE group and take their ID from
    /// NTSequenzedControllerSE.
    /// </summary>
    public void SendSERestControllerUpdateServer(NTS_SERestControllerUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SERestControllerUpdate()
        {
            NTS_SERestControllerUpdate = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Same SE controller as the injury and poisoning handlers.
    /// </summary>
    public void OnNTMS_SERestControllerUpdate(NTMS_SERestControllerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SERestControllerUpdateAction);
    }

    public void OnNTMS_SERestControllerUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSESleepControllerUpdateClient(((NTMS_SERestControllerUpdate)ntMsg).NTS_SERestControllerUpdate);
    }

    public void SendSERestControllerAnimalGroupsUpdateServer(NTS_SERestControllerAnimalGroupsUpdate nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SERestControllerAnimalGroupsUpdate()
        {
            NTS_SERestControllerAnimalGroupsUpdate = nts,
            SequenzID = NTSequenzedControllerSE.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Animal-group rest updates share NTSequenzedControllerSE with the other rest updates.
    /// </summary>
    public void OnNTMS_SERestControllerAnimalGroupsUpdate(NTMS_SERestControllerAnimalGroupsUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSE.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SERestControllerAnimalGroupsUpdateAction);
    }

    public void OnNTMS_SERestControllerAnimalGroupsUpdateAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        StatusManager.NTSESleepControllerUpdateAnimalUpdateClient(((NTMS_SERestControllerAnimalGroupsUpdate)ntMsg).NTS_SERestControllerAnimalGroupsUpdate);
    }

    /// <summary>
    /// SM group: IDs come from NTSequenzedControllerSM, and the handlers below execute on that same
    /// instance.
    /// </summary>
    public void SendSMPermanentServer(NTS_SMTemporary nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SMPermanent()
        {
            NTS_SMPermanent = nts,
            SequenzID = NTSequenzedControllerSM.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SMPermanent(NTMS_SMPermanent ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSM.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SMPermanentAction);
    }

    public void OnNTMS_SMPermanentAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
    }

    public void SendSMExpireServer(NTS_SMExpire nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SMExpire()
        {
            NTS_SMExpire = nts,
            SequenzID = NTSequenzedControllerSM.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Executed on the SM controller, separate from the SE one, so SM and SE messages are not
    /// passed through one Execute.
    /// </summary>
    public void OnNTMS_SMExpire(NTMS_SMExpire ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSM.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SMExpireAction);
    }

    public void OnNTMS_SMExpireAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Applies through the static MoodManager rather than StatusManager.
        MoodManager.NTAddSMExpireClient(((NTMS_SMExpire)ntMsg).NTS_SMExpire);
    }

    /// <summary>
    /// Removals of SM entries share NTSequenzedControllerSM with the permanent, expire and sync
    /// messages.
    /// </summary>
    public void SendSMRemoveServer(NTS_SMRemove nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SMRemove()
        {
            NTS_SMRemove = nts,
            SequenzID = NTSequenzedControllerSM.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SMRemove(NTMS_SMRemove ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSM.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SMRemoveAction);
    }

    public void OnNTMS_SMRemoveAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        MoodManager.NTRemoveSMCLlient(((NTMS_SMRemove)ntMsg).NTS_SMRemove);
    }

    /// <summary>
    /// Splits like the burnings send but with an index loop: a list of ntss.Count pieces gives
    /// ntss.Count messages, each with a fresh SM ID, and a count of 0 sends nothing.
    /// </summary>
    public void SendSMSyncMoods(NTS_SMSyncMoods nts)
    {
        List<NTS_SMSyncMoods> ntss = NTS_SMSyncMoods.GetSplitList(nts);
        for (int i = 0; i < ntss.Count; i++)
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SMSyncMoods()
            {
                NTS_SMSyncMoods = ntss[i],
                SequenzID = NTSequenzedControllerSM.CreateSequenzID(),
            }, 0);
        }
    }

    /// <summary>
    /// Every split piece passes through the SM controller individually.
    /// </summary>
    public void OnNTMS_SMSyncMoods(NTMS_SMSyncMoods ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSM.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SMSyncMoodsAction);
    }

    public void OnNTMS_SMSyncMoodsAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Each piece is synced through MoodManager on its own.
        MoodManager.SyncMoodsFromNTS(((NTMS_SMSyncMoods)ntMsg).NTS_SMSyncMoods);
    }

    /// <summary>
    /// Same splitting as the mood sync, again drawing one SM ID per piece.
    /// </summary>
    public void SendSMSyncMorales(NTS_SMSyncMorales nts)
    {
        List<NTS_SMSyncMorales> ntss = NTS_SMSyncMorales.GetSplitList(nts);
        for (int i = 0; i < ntss.Count; i++)
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SMSyncMorales()
            {
                NTS_SMSyncMorales = ntss[i],
                SequenzID = NTSequenzedControllerSM.CreateSequenzID(),
            }, 0);
        }
    }

    public void OnNTMS_SMSyncMorales(NTMS_SMSyncMorales ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSM.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SMSyncMoralesAction);
    }

    public void OnNTMS_SMSyncMoralesAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Morale pieces are applied one at a time through MoodManager.
        MoodManager.SyncMoralesFromNTS(((NTMS_SMSyncMorales)ntMsg).NTS_SMSyncMorales);
    }

    /// <summary>
    /// SR group: expire and relationship-partner messages both take IDs from
    /// NTSequenzedControllerSR and execute on it.
    /// </summary>
    public void SendSRExpireServer(NTS_SRExpire nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_SRExpire()
        {
            NTS_SRExpire = nts,
            SequenzID = NTSequenzedControllerSR.CreateSequenzID(),
        }, 0);
    }

    public void OnNTMS_SRExpire(NTMS_SRExpire ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSR.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_SRExpireAction);
    }

    public void OnNTMS_SRExpireAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Applies through the static AIRelationShipManager.
        AIRelationShipManager.NTAddSRExpireClient(((NTMS_SRExpire)ntMsg).NTS_SRExpire);
    }

    /// <summary>
    /// Shares NTSequenzedControllerSR with the expire message above.
    /// </summary>
    public void SendAIRSManagerNpcRelationShipPartnerServer(NTS_AIRSManagerNpcRelationShipPartner nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_AIRSManagerNpcRelationShipPartner()
        {
            NTS_AIRSManagerNpcRelationShipPartner = nts,
            SequenzID = NTSequenzedControllerSR.CreateSequenzID(),
        }, 0);
    }

    /// <summary>
    /// Executed on the SR controller, the one the sender above used.
    /// </summary>
    public void OnNTMS_AIRSManagerNpcRelationShipPartner(NTMS_AIRSManagerNpcRelationShipPartner ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerSR.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_AIRSManagerNpcRelationShipPartnerAction);
    }

    public void OnNTMS_AIRSManagerNpcRelationShipPartnerAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Logs, casts and applies in the same order as the StatusManager and MoodManager Actions.
        AIRelationShipManager.NTAIRSManagerNpcRelationShipPartnerClient(((NTMS_AIRSManagerNpcRelationShipPartner)ntMsg).NTS_AIRSManagerNpcRelationShipPartner);
    }
}
