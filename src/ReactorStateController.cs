/*
 * Drives the reactor's visible and world state among NORMAL, DAMAGED and EXPLODED as updates
 * arrive through UpdateFromNTS. Damage, Explode and Repair each start from Reset, then apply the
 * target state's mesh, material, lights, smoke and radiation, plus server-side radiation
 * explosions, AI events and terrain cover removal. An explosion has two phases: ExplodePre marks
 * it pending and spawns the blast, and UpdateServer clears the pending flag once ntTimerDelay
 * elapses. Load rebuilds the looks of a saved state without replaying blasts or server events, and
 * Destroy removes the radiation sources and AI events.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ReactorStateController
{
    /// <summary>
    /// Stored in saves and sent in state updates; each value selects its own mesh, material,
    /// lights, smoke and radiation.
    /// </summary>
    public enum STATE
    {
        NORMAL,
        DAMAGED,
        EXPLODED
    }
    [SerializeField]
    private MeshFilter MeshFilter;
    [SerializeField]
    private Mesh MeshNormal;
    [SerializeField]
    private Material MaterialNormal;
    [SerializeField]
    private Mesh MeshDamaged;
    [SerializeField]
    private Material MaterialDamaged;
    [SerializeField]
    private Mesh MeshExploded;
    [SerializeField]
    private Material MaterialExploded;
    [SerializeField]
    private TParticleSystem TParticleSystemSmokeDamaged;
    [SerializeField]
    private TParticleSystem TParticleSystemSmokeExploded;
    [SerializeField]
    private Light LightDamaged;
    [SerializeField]
    private Light LightExploded;
    [SerializeField]
    private Transform transformPointExplosionDamaged;
    [SerializeField]
    private Transform transformPointExplosionExploded;
    [SerializeField]
    private List<Renderer> renderersNotMaterialChange;

    // RADIATION SOURCE
    [SerializeField]
    private RadiationSourceInfo radiationSourceInfoDamaged = new RadiationSourceInfo();
    [SerializeField]
    private RadiationSourceInfo radiationSourceInfoExploded = new RadiationSourceInfo();

    public STATE State;
    public bool IsExplosionStarted;
    /// <summary>
    /// Set by ExplodePre and cleared either by UpdateServer when ntTimerDelay elapses or by Reset;
    /// IsExplosionStarted stays set until Reset.
    /// </summary>
    public bool IsWaitingForExplosion;

    // AI EVENTS
    [SerializeField]
    private int EventIDDamaged = -1;
    [SerializeField]
    private int EventIDExploded = -1;

    [SerializeField]
    public NTTimerCoolDown ntTimerDelay = new NTTimerCoolDown(800); // explosion delay

    /// <summary>
    /// Readies both smoke systems and starts with both state lights off.
    /// </summary>
    public void Init()
    {
        TParticleSystemSmokeDamaged.Init();
        TParticleSystemSmokeExploded.Init();
        LightDamaged.enabled = false;
        LightExploded.enabled = false;
    }
    public void Load(SaveReactorStateController save, BuildComponentReactorComponent b)
    {
        // Repeats Init's setup before the saved particle state is applied.
        TParticleSystemSmokeDamaged.Init();
        TParticleSystemSmokeExploded.Init();
        LightDamaged.enabled = false;
        LightExploded.enabled = false;

        TParticleSystemSmokeDamaged.Load(save.TParticleSystemSmokeDamaged);
        TParticleSystemSmokeExploded.Load(save.TParticleSystemSmokeExploded);

        ntTimerDelay.Load(save.ntTimerDelay);
        State = save.State;
        IsExplosionStarted = save.IsExplosionStarted;
        IsWaitingForExplosion = save.IsWaitingForExplosion;
        EventIDDamaged = save.EventIDDamaged;
        EventIDExploded = save.EventIDExploded;

        // Rebuilds only the lasting look of the saved state: no smoke is played, no blast is
        // spawned and no server event is created, since the event IDs were restored from the save.
        if(State == STATE.DAMAGED)
        {
            // set mat
            b.BuildComponentTransparentConroller.ReInitNewMaterialsExpect(MaterialDamaged, renderersNotMaterialChange);
            MeshFilter.sharedMesh = MeshDamaged;

            // if full rod then animate
            if (!b.FuelRodController.IsEmpty())
            {
                // As in Damage, the light and radiation of a damaged reactor appear only while a
                // fuel rod is present.
                LightDamaged.enabled = true;
                RadiationManager.AddRadiationSource(
                    radiationSourceInfoExploded,
                    ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationSourceDamaged,
                    b.BuildComponentStatusController.GetAimMiddlePosition(),
                    b.NTIdentity.OwnerID,
                    null);
            }
        }
        if(State == STATE.EXPLODED)
        {
            // set mat
            b.BuildComponentTransparentConroller.ReInitNewMaterialsExpect(MaterialExploded, renderersNotMaterialChange);
            MeshFilter.sharedMesh = MeshExploded;
            LightExploded.enabled = true;
            RadiationManager.AddRadiationSource(
                radiationSourceInfoExploded,
                ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationSourceExploded,
                b.BuildComponentStatusController.GetAimMiddlePosition(),
                b.NTIdentity.OwnerID,
                null);
        }
    }
    public SaveReactorStateController Save()
    {
        return new SaveReactorStateController()
        {
            TParticleSystemSmokeDamaged = TParticleSystemSmokeDamaged.Save(false),
            TParticleSystemSmokeExploded = TParticleSystemSmokeExploded.Save(false),
            ntTimerDelay = ntTimerDelay.Save(),
            State = State,
            IsExplosionStarted = IsExplosionStarted,
            IsWaitingForExplosion = IsWaitingForExplosion,
            EventIDDamaged = EventIDDamaged,
            EventIDExploded = EventIDExploded
        };
    }
    // SERVER
    public void UpdateServer()
    {
        // Counts only while an explosion is pending; once ntTimerDelay elapses, the timer is set
        // to its minimum and the pending flag is cleared, closing the window that ExplodePre
        // opened.
        if (!IsWaitingForExplosion) return;
        // update explosion pre
        ntTimerDelay.Update();
        if (ntTimerDelay.Check())
        {
            ntTimerDelay.SetMin();
            IsWaitingForExplosion = false;
        }
    }
    // NTSystem
    public void UpdateFromNTS(BuildComponentReactorComponent b, NTS_BuildComponentReactorReactorStateUpdate nts)
    {
        // A pre-explosion message is handled on its own and its State is ignored; otherwise
        // exactly one of the checks below matches.
        if (nts.IsPreExplosion)
        {
            ExplodePre(b);
            return;
        }
        if (nts.State == STATE.DAMAGED)
        {
            Damage(b);
        }
        if (nts.State == STATE.EXPLODED)
        {
            Explode(b);
        }
        if (nts.State == STATE.NORMAL)
        {
            Repair(b);
        }
    }

    private void Damage(BuildComponentReactorComponent b)
    {
        // Reset runs first so the previous state's lights, smoke and radiation sources are gone
        // before the damaged state is applied.
        Reset(b);
        this.State = STATE.DAMAGED;
        // set mat
        b.BuildComponentTransparentConroller.ReInitNewMaterialsExpect(MaterialDamaged, renderersNotMaterialChange);
        MeshFilter.sharedMesh = MeshDamaged;
        // alarm
        b.ReactorAlarmController.EnableAlarmLight(true);

        // if full rod then animate
        if (!b.FuelRodController.IsEmpty())
        {
            // Everything in this block needs a fuel rod in the reactor; an empty damaged reactor
            // only changes its mesh, material and alarm light.
            LightDamaged.enabled = true;
            TParticleSystemSmokeDamaged.Play();
            CombatManager.TryAddSpawnExplosionDirect(transformPointExplosionDamaged.position, ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIExplosionDamaged, -1, -1);
            RadiationManager.AddRadiationSource(
                radiationSourceInfoExploded,
                ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationSourceDamaged,
                b.BuildComponentStatusController.GetAimMiddlePosition(),
                b.NTIdentity.OwnerID,
                null);

            // Server-only effects are a fuel rod update call with false, a radiation explosion,
            // and a damage AI event whose ID is kept for later removal. The server also deals half
            // of the current health as direct damage, so 600 health takes 300.
            if (NTSettings.IsServer())
            {
                // create convert event
                b.NTBuildComponentReactorFuelRodUpdateServer(false);
                // radiation explosion
                RadiationManager.NTSpawnRadiationExplosionServer(
                    ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationExplosionDamaged, 
                    b.BuildComponentStatusController.GetAimMiddlePosition(),
                    null);
                // add ai event
                this.EventIDDamaged = AIEventManager.TryAddAIEventReactorDamageServer(b);
                // add debri
                CombatManager.DamageBuildComponentDirectServer(b, b.BuildComponentStatusController.GetCurrentHealth() / 2f, null);
                // remove terrain cover
                TerrainJobManager.TryDestroyTerrainJobDestroyBuildComponenServer(b);

            }
        }
        // The log message is added only for the component's main owner.
        if (b.NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(
                LanguageManager.CreateMsg(
                    "ui_ingame_logmsg_reactor_damaged", new LMColorMsg[]
                    {
                        new LMColorMsg(b.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_RED)
                    }), b);
        }


        // reinit cs
        PlayerBuildComponentController.TryReInitBuildComponent(b);
        // The console and cooling components linked through ReactorComponentConnector are
        // reinitialised along with the reactor.
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentConsole);
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentCooling);
    }
    private void Explode(BuildComponentReactorComponent b)
    {
        Reset(b);
        this.State = STATE.EXPLODED;
        // set mat
        b.BuildComponentTransparentConroller.ReInitNewMaterialsExpect(MaterialExploded, renderersNotMaterialChange);
        MeshFilter.sharedMesh = MeshExploded;
        // set explosion
        LightExploded.enabled = true;
        // Unlike Damage, the exploded look and radiation need no fuel rod. The alarm light is then
        // hidden and health is set to 90% of the maximum, so 1000 gives 900, whatever it was
        // before.
        TParticleSystemSmokeExploded.Play();
        RadiationManager.AddRadiationSource(
            radiationSourceInfoExploded,
            ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationSourceExploded,
            b.BuildComponentStatusController.GetAimMiddlePosition(),
            b.NTIdentity.OwnerID,
            null);
        // alarm
        b.ReactorAlarmController.EnableAlarmLight(false);
        // provide new health
        b.BuildComponentStatusController.CurrentHealth = b.BuildComponentStatusController.MaxHealth * 0.9f;
        // On the server the damage AI event is replaced by an exploded one whose ID is kept,
        // alongside a radiation explosion and terrain cover removal.
        if (NTSettings.IsServer())
        {
            // radiation explosion
            RadiationManager.NTSpawnRadiationExplosionServer(
                ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIRadiationExplosionExploded, 
                b.BuildComponentStatusController.GetAimMiddlePosition(),
                null);
            // remove ai event
            AIEventManager.NT_TryAIEventRemoveServer(EventIDDamaged, AIEvent.REMOVE_REASON.FINISHED);
            // add ai event
            EventIDExploded = AIEventManager.TryAddAIEventReactorExplodedServer(b);
            // remove terrain cover
            TerrainJobManager.TryDestroyTerrainJobDestroyBuildComponenServer(b);
        }

        if (b.NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(
                LanguageManager.CreateMsg(
                    "ui_ingame_logmsg_reactor_exploded", new LMColorMsg[]
                    {
                        new LMColorMsg(b.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_RED)
                    }), b);
        }

        // reinit cs
        PlayerBuildComponentController.TryReInitBuildComponent(b);
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentConsole);
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentCooling);
    }
    public void ExplodePre(BuildComponentReactorComponent b)
    {
        // Opens the delay window that UpdateServer closes and spawns the blast with the reactor's
        // network ID and owner, but leaves State as it is.
        IsWaitingForExplosion = true;
        IsExplosionStarted = true;
        CombatManager.TryAddSpawnExplosionDirect(transformPointExplosionExploded.position, ((ItemBuildComponentReactorComponent)b.ItemBuildComponent).PSIBuildComponentReactorComponent.PSIExplosionExploded, b.NTIdentity.ID, b.NTIdentity.OwnerID);
        PlayerBuildComponentController.TryReInitBuildComponent(b);
    }
    private void Reset(BuildComponentReactorComponent b)
    {
        // Returns to the normal look, removes both radiation sources and clears both explosion
        // flags; the alarm light, which Explode hides, is shown again.
        this.State = STATE.NORMAL;
        // set mat
        b.BuildComponentTransparentConroller.ReInitNewMaterialsExpect(MaterialNormal, renderersNotMaterialChange);
        MeshFilter.sharedMesh = MeshNormal;
        // set explosion
        LightDamaged.enabled = false;
        LightExploded.enabled = false;
        TParticleSystemSmokeDamaged.Stop();
        TParticleSystemSmokeExploded.Stop();
        // radiation
        RadiationManager.RemoveRadiationSource(radiationSourceInfoDamaged);
        RadiationManager.RemoveRadiationSource(radiationSourceInfoExploded);

        // alarm
        b.ReactorAlarmController.EnableAlarmLight(true);
        IsWaitingForExplosion = false;
        IsExplosionStarted = false;

        // reinit cs
        PlayerBuildComponentController.TryReInitBuildComponent(b);
    }
    public void Repair(BuildComponentReactorComponent b)
    {
        Reset(b);
        // On the server, repair also removes both stored AI events, while their IDs stay in the
        // fields.
        if (NTSettings.IsServer())
        {
            // remove ai event
            AIEventManager.NT_TryAIEventRemoveServer(EventIDDamaged, AIEvent.REMOVE_REASON.FINISHED);
            AIEventManager.NT_TryAIEventRemoveServer(EventIDExploded, AIEvent.REMOVE_REASON.FINISHED);
        }

        PlayerBuildComponentController.TryReInitBuildComponent(b);
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentConsole);
        PlayerBuildComponentController.TryReInitBuildComponent(b.ReactorComponentConnector.BuildComponentCooling);
    }

    public void SetAllSpeeds(float speedModifier)
    {
        // Applies one speed modifier to both smoke systems.
        TParticleSystemSmokeDamaged.SetSimulationSpeed(speedModifier);
        TParticleSystemSmokeExploded.SetSimulationSpeed(speedModifier);
    }

    public void Destroy()
    {
        // Teardown drops both radiation sources on every side and, on the server, both AI events.
        RadiationManager.RemoveRadiationSource(radiationSourceInfoDamaged);
        RadiationManager.RemoveRadiationSource(radiationSourceInfoExploded);
        if (NTSettings.IsServer())
        {
            // remove ai event
            AIEventManager.NT_TryAIEventRemoveServer(EventIDDamaged, AIEvent.REMOVE_REASON.FINISHED);
            AIEventManager.NT_TryAIEventRemoveServer(EventIDExploded, AIEvent.REMOVE_REASON.FINISHED);
        }
    }
}
