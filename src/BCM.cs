/*
 * Holds the module controllers of one BuildComponent (fuel, fuel rods, produce slots, power
 * generator, battery and consumer, over-power, decay, weather, forbid, switch state, reward, burn)
 * and the effect components found under its transform. InitBCM builds the modules from the item's
 * PSIBuildModules data and enlists the component for per-tick UpdateBCM calls, which poll fuel,
 * over-power and power capacity. The NT* methods apply a change on the server, send it, and
 * clients replay it through the same private action method. Fuel and power changes feed each other
 * through the two Make*ChangeAction methods, which then recompute which effects are in use. Save
 * tags each effect's state with its index in BCMEffects, and Load expects InitBCM to have built
 * the same modules and effect order first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Aggregates the module controllers of a single BuildComponent; most module fields stay null when
/// the item data does not enable that module, and methods here check for null before using them.
/// </summary>
public class BCM
{
    /// <summary>
    /// Static, so one list is shared by every instance; TryGetBCMEffectsByFindID clears and refills
    /// it, so the list it returns is overwritten by the next call on any instance and must be
    /// copied if kept.
    /// </summary>
    static List<BCMEffectBase> bcmsFound = new List<BCMEffectBase>();

    /// <summary>
    /// Owning component, set by both Init and InitBCM; used for item data, network identity and
    /// change callbacks.
    /// </summary>
    public BuildComponent buildComponent;


    /// <summary>
    /// One controller per entry of PSIBuildFuelInfos, in the same order; Load, refuel messages and
    /// fuel state updates address them by that index.
    /// </summary>
    public List<BCMFuelController> BCMFuelControllers = new List<BCMFuelController>();
    /// <summary>
    /// Addressed by position in the fuel rod refill and state-update methods; the receiving side
    /// skips indexes outside the list.
    /// </summary>
    public List<BCMFuelRodController> BCMFuelRodControllers = new List<BCMFuelRodController>();

    //power
    public BCMOverPoweredController BCMOverPoweredController;
    /// <summary>
    /// Created in InitBCM only when the item has non-zero producing units, and reset to null if its
    /// Init returns false; the battery and consumer fields below follow the same rule.
    /// </summary>
    public BCMPowerGeneratorController BCMPowerGeneratorController;
    public BCMPowerBatteryController BCMPowerBatteryController;
    /// <summary>
    /// Only the consumer feeds IsPowerValid and the power-required icon; generator and battery do
    /// not gate effects through it.
    /// </summary>
    public BCMPowerConsumerController BCMPowerConsumerController;

    /// <summary>
    /// Not created by InitBCM; only Load, when the save marks decay active, or InitBCMDecay creates
    /// it, and both also enlist the component for updates.
    /// </summary>
    public BCMDecayController BCMDecayController;
    /// <summary>
    /// Present only when PSIBuildWeatherInfo is active; its presence decides weather manager
    /// registration in CheckUpdate and removal in DestroyBCM.
    /// </summary>
    public BCMWeatherController BCMWeatherController;
    /// <summary>
    /// Holds the world position of the lightning strike point, set only when the item's strike
    /// probability is non-zero.
    /// </summary>
    public BCMLightingProtecorInfo BCMLightingProtecorInfo;
    /// <summary>
    /// Set to each BCMEffectStatusView met while InitBCM walks BCMEffects, so with several of them
    /// the last in list order is kept.
    /// </summary>
    public BCMEffectStatusView BCMEffectStatusView;
    /// <summary>
    /// Created only when the item allows switching state; SetSwitchState does nothing without it.
    /// </summary>
    public BCMSwitchStateController BCMSwitchStateController;
    /// <summary>
    /// Created by LinkBCMRewardInfo or by Load when the saved reward controller reports IsInit;
    /// once set, LinkBCMRewardInfo leaves it unchanged.
    /// </summary>
    public BCMRewardController BCMRewardController;
    /// <summary>
    /// Its existence is what IsForbidAllowed reports; created only when the item data allows
    /// forbidding.
    /// </summary>
    public BCMForbidController BCMForbidController;
    /// <summary>
    /// Icon panel over the building; stays null when none of InitBCM's six panel conditions hold,
    /// and the UI refresh methods return early in that case.
    /// </summary>
    public UIIconFuelRequiredPanelScript UIIconFuelRequiredPanelScript;

    /// <summary>
    /// Set by TrySetIsInUseColonist and by Load; read by the COLONIST_IN_USE rules in
    /// ResetBCMEffectsInUse and written by Save.
    /// </summary>
    public bool IsInUseColonist { get; private set; }
    /// <summary>
    /// Set by TrySetIsInUseComponent and by Load; read by the COMPONENT_IN_USE rule and written by
    /// Save.
    /// </summary>
    public bool IsInUseComponent { get; private set; }
    /// <summary>
    /// True once the component is enlisted with BuildingManager for UpdateBCM calls; DestroyBCM
    /// reads it to unregister.
    /// </summary>
    public bool IsToUpdate { get; private set; }
    public int IsInUseLinkedID { get; private set; }

    /// <summary>
    /// Replaced by a fresh instance in Init before its own Init call; its CheckIsFunctional drives
    /// the repair icon and the PCV_IF_FV rule.
    /// </summary>
    public BCMEffectTypeController BCMEffectTypeController = new BCMEffectTypeController();
    /// <summary>
    /// Initialised in Init and restored in Load together with the component reference.
    /// </summary>
    public BCMPriorityController BCMPriorityController = new BCMPriorityController();
    /// <summary>
    /// Always present: InitBCM, Load, Save and the fire methods call it without null checks.
    /// </summary>
    public BCMBurnController BCMBurnController = new BCMBurnController();
    /// <summary>
    /// One per PSIProduceInfos entry, in that order; produce loot messages address them by
    /// SlotIndex.
    /// </summary>
    public List<BCMProduceController> BCMProduceControllers = new List<BCMProduceController>();
    /// <summary>
    /// Filled from the BCMEffectBase components under the building transform; Save and Load
    /// identify an effect only by its position here, so the order must match between saving and
    /// loading.
    /// </summary>
    public List<BCMEffectBase> BCMEffects = new List<BCMEffectBase>();


    /// <summary>
    /// Light setup binding the component to the effect type and priority controllers; InitBCM
    /// builds the remaining modules, and its closing ResetBCMEffectsInUse can query
    /// BCMEffectTypeController through the PCV_IF_FV rule, so Init is expected to run before it.
    /// </summary>
    public void Init(BuildComponent buildComponent)
    {
        this.buildComponent = buildComponent;

        // A new controller is made on every Init, dropping any state held by the field
        // initializer's instance or an earlier Init.
        BCMEffectTypeController = new BCMEffectTypeController();
        BCMEffectTypeController.Init(buildComponent);
        BCMPriorityController.Init(buildComponent);
    }

    /// <summary>
    /// Builds every module from the item's PSIBuildModules data; timeStamp only seeds the produce
    /// controllers, while the final effect reset uses the current game time.
    /// </summary>
    public void InitBCM(BuildComponent buildComponent, long timeStamp)
    {
        this.buildComponent = buildComponent;

        //UIIconFuelRequiredPanel
        if (buildComponent.ItemBuildComponent.PSIBuildModules.PSIBuildFuelInfos.Count != 0 || IsItemPowerUser(buildComponent.ItemBuildComponent) ||
            (buildComponent.ItemBuildComponent.PSIBuildWeatherInfo != null && buildComponent.ItemBuildComponent.PSIBuildWeatherInfo.IsActive) ||
            buildComponent.ItemBuildComponent.PSIBuildModules.IsSwitchStatePossible || buildComponent.ItemBuildComponent.PSIBuildModules.IsCreateUIIconPanel ||
            buildComponent.ItemBuildComponent.PSIBuildGeneral.IsMoveAllowed)
        {
            // The panel is made when any one of the six conditions above holds; its anchor is the
            // item's PositionInfoIcon point mapped onto this component.
            UIIconFuelRequiredPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconFuelRequiredPanelScript();
            UIIconFuelRequiredPanelScript.LinkedPosition = BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildGeneral.PositionInfoIcon);
            UIIconFuelRequiredPanelScript.Init(buildComponent);
        }

        //BCMFuelInfos
        foreach (PSIBuildFuelInfo psiBuildFuelInfo in buildComponent.ItemBuildComponent.PSIBuildModules.PSIBuildFuelInfos)
        {
            // Added in PSIBuildFuelInfos order, which Load relies on when it pairs save entry i
            // with fuel info i.
            BCMFuelController bcmFuelController = new BCMFuelController();
            bcmFuelController.Init(this, psiBuildFuelInfo);
            BCMFuelControllers.Add(bcmFuelController);
        }

        //BCMProduceControllers
        foreach (PSIProduceInfo psiProduceInfo in buildComponent.ItemBuildComponent.PSIBuildModules.PSIProduceInfos)
        {
            BCMProduceController bpac = new BCMProduceController();
            // timeStamp is handed to each produce controller so its timing starts from the build
            // moment.
            bpac.Init(psiProduceInfo, this, timeStamp);
            BCMProduceControllers.Add(bpac);
        }

        //PSIMBuildPowerGeneratorInfo
        if (buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerGeneratorInfo != null && buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits != 0)
        {
            // Each of the three power branches creates a fresh BCMOverPoweredController, so an
            // item with several power modules keeps only the last one, and it stays even when the
            // power controller below fails to initialise.
            BCMOverPoweredController = new BCMOverPoweredController();

            BCMPowerGeneratorController = new BCMPowerGeneratorController();
            // A false return means the generator could not be set up; the field is reset to null
            // so the rest of the class treats the item as having no generator.
            bool isInit = BCMPowerGeneratorController.Init(this, buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerGeneratorInfo, buildComponent.ItemBuildComponent.PSIBuildFunctionInfo);
            if (!isInit)
            {
                BCMPowerGeneratorController = null;
            }
        }

        //PSIMBuildPowerBatteryInfo
        if (buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerBatteryInfo != null && buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits > 0)
        {
            // Same pattern as the generator: over-power controller first, then the battery,
            // dropped again if its Init fails.
            BCMOverPoweredController = new BCMOverPoweredController();

            BCMPowerBatteryController = new BCMPowerBatteryController();
            bool isInit = BCMPowerBatteryController.Init(this, buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerBatteryInfo, buildComponent.ItemBuildComponent.PSIBuildFunctionInfo);
            if (!isInit)
            {
                BCMPowerBatteryController = null;
            }
        }

        //PSIMBuildPowerConsumerInfo
        if (buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerConsumerInfo != null && buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits > 0)
        {
            // Same pattern for the consumer, which needs RequiredUnits above zero.
            BCMOverPoweredController = new BCMOverPoweredController();

            BCMPowerConsumerController = new BCMPowerConsumerController();
            bool isInit = BCMPowerConsumerController.Init(this, buildComponent.ItemBuildComponent.PSIBuildModules.PSIMBuildPowerConsumerInfo);
            if (!isInit)
            {
                BCMPowerConsumerController = null;
            }
        }

        //BCMLightingProtecorInfo
        if (buildComponent.ItemBuildComponent.PSIBuildStatus.LightningStrikeProbablity != 0)
        {
            BCMLightingProtecorInfo = new BCMLightingProtecorInfo();
            // The strike point is stored as a world position computed once from
            // LightningStrikePosition relative to the component.
            BCMLightingProtecorInfo.Position = BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildStatus.LightningStrikePosition);
        }

        //BCMWeatherController
        if (buildComponent.ItemBuildComponent.PSIBuildWeatherInfo != null && buildComponent.ItemBuildComponent.PSIBuildWeatherInfo.IsActive)
        {
            BCMWeatherController = new BCMWeatherController();
            // Registered with the weather manager later in CheckUpdate, which tests this field.
            BCMWeatherController.Init(buildComponent);
        }

        //BCMSwitchStateController
        if (buildComponent.ItemBuildComponent.PSIBuildModules.IsSwitchStatePossible)
        {
            BCMSwitchStateController = new BCMSwitchStateController();
        }

        //BCMForbidController
        if (buildComponent.ItemBuildComponent.PSIBuildModules.IsForbidAllowed)
        {
            BCMForbidController = new BCMForbidController();
        }

        //BCMEffects
        Tools.GetAllComponentsOfType<BCMEffectBase>(buildComponent.transform, BCMEffects);
        // Every effect receives this BCM through Init before the in-use reset at the end of
        // InitBCM touches it.
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            bcmEffect.Init(this);
            if (bcmEffect is BCMEffectStatusView)
            {
                BCMEffectStatusView = (BCMEffectStatusView)bcmEffect;
            }
        }

        //BCMBurnController
        BCMBurnController.Init(buildComponent);

        //Additional
        CheckUpdate();
        // Sets the first in-use state of every effect from the modules just built; it has to come
        // after the effects' Init calls and after the fuel and power controllers exist.
        ResetBCMEffectsInUse(NTTimeManager.NTTimeGame);
    }







    /// <summary>
    /// Empties the produce list without touching controller state; afterwards produce loot messages
    /// for any slot fall outside the bounds check in NTBCMProduceControllerLoot and are ignored.
    /// </summary>
    public void ClearProduceControllers()
    {
        BCMProduceControllers.Clear();
    }

    //###
    public void SetVisible(bool isVisible)
    {
        // Forwards visibility to each effect; module state is unchanged.
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            bcmEffect.SetVisible(isVisible);
        }
    }
    /// <summary>
    /// Tears down the effects only; DestroyBCM calls it last, after unregistering the component and
    /// destroying the power controllers and panel.
    /// </summary>
    public void DestroyAll()
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            bcmEffect.DestroyAll();
        }
    }
    /// <summary>
    /// Refreshes the panel's over-power, power-required, forbid and repair flags from current
    /// module state; does nothing when there is no panel.
    /// </summary>
    public void RecheckUIShowPanel()
    {
        if (UIIconFuelRequiredPanelScript == null)
        {
            return;
        }

        //Recheck OVERPOWERED
        if (BCMOverPoweredController != null)
        {
            if (IsOverPowered())
            {
                // The controller's Type is passed with the flag in both branches, so the panel
                // always gets the current over-power kind.
                UIIconFuelRequiredPanelScript.SetIsOverPowered(true, BCMOverPoweredController.Type);
            } else
            {
                UIIconFuelRequiredPanelScript.SetIsOverPowered(false, BCMOverPoweredController.Type);
            }
        }

        //recheck power
        if (BCMPowerConsumerController != null && !BCMPowerConsumerController.HasPower && BCMPowerConsumerController.IsOnCurrent() && !IsOverPowered())
        {
            // Power is flagged as required only for a consumer that is switched on, lacks power
            // and is not over-powered; a switched-off or over-powered consumer shows no
            // power-required icon.
            UIIconFuelRequiredPanelScript.SetIsPowerRequired(true);
        } else
        {
            UIIconFuelRequiredPanelScript.SetIsPowerRequired(false);
        }

        //recheck FORBID
        if (BCMForbidController != null)
        {
            // Forbid icon follows the controller's current flag; items without forbid leave the
            // icon as it is.
            UIIconFuelRequiredPanelScript.SetIsForbid(BCMForbidController.IsForbid);
        }

        // Repair state is refreshed at the end of every panel recheck.
        CheckRepairRequiredUI();
    }
    public void CheckRepairRequiredUI()
    {
        if (UIIconFuelRequiredPanelScript == null)
        {
            return;
        }

        // Repair icon is the inverse of CheckIsFunctional, so a non-functional building shows it.
        UIIconFuelRequiredPanelScript.SetIsRepairRequired(!BCMEffectTypeController.CheckIsFunctional());
    }

    /// <summary>
    /// Static so it works on item data alone. Returns true when generator producing units, battery
    /// max units or consumer required units are non-zero; e.g. a consumer with RequiredUnits 5 and
    /// no other power data gives true. A null item gives false.
    /// </summary>
    public static bool IsItemPowerUser(ItemBuildComponent item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.PSIBuildModules.PSIMBuildPowerGeneratorInfo != null && item.PSIBuildModules.PSIMBuildPowerGeneratorInfo.ProducingUnits != 0)
        {
            return true;
        }
        if (item.PSIBuildModules.PSIMBuildPowerBatteryInfo != null && item.PSIBuildModules.PSIMBuildPowerBatteryInfo.MaxUnits != 0)
        {
            return true;
        }
        if (item.PSIBuildModules.PSIMBuildPowerConsumerInfo != null && item.PSIBuildModules.PSIMBuildPowerConsumerInfo.RequiredUnits != 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns the connector block of the first power controller present, checked in generator,
    /// battery, consumer order; null when the item has none.
    /// </summary>
    public TerrainBlock GetAnyPowerConnectorTerrainBlock()
    {
        if (BCMPowerGeneratorController != null)
        {
            return BCMPowerGeneratorController.TerrainBlockConnector;
        }
        else if (BCMPowerBatteryController != null)
        {
            return BCMPowerBatteryController.TerrainBlockConnector;
        }
        else if (BCMPowerConsumerController != null)
        {
            return BCMPowerConsumerController.TerrainBlockConnector;
        }
        return null;
    }



    //Check Update
    void CheckUpdate()
    {
        // Only fuel consumers and power users are enlisted for UpdateBCM here; decay enlists the
        // component itself in Load or InitBCMDecay.
        IsToUpdate = false;

        //fuels
        if (BCMFuelControllers.Count != 0 || IsItemPowerUser(buildComponent.ItemBuildComponent))
        {
            IsToUpdate = true;
        }

        if (IsToUpdate)
        {
            // The manager calls UpdateBCM for components on this list; DestroyBCM removes it again
            // when IsToUpdate is set.
            MainManager.BuildingManager.AddBuildComponentBCMUpdate(buildComponent);
        }

        if (BCMWeatherController != null)
        {
            // Weather-affected components are tracked by BuildWeatherManager for as long as the
            // controller exists.
            BuildWeatherManager.AddWeatherInflucencedComponent(buildComponent);
        }
    }



    /// <summary>
    /// Reverses InitBCM: leaves the update and weather lists under the same conditions used to join
    /// them, destroys the power controllers and the icon panel, then the effects.
    /// </summary>
    public void DestroyBCM()
    {
        if (IsToUpdate)
        {
            MainManager.BuildingManager.RemoveBuildComponentBCMUpdate(buildComponent);
        }
        if (BCMWeatherController != null)
        {
            BuildWeatherManager.RemoveWeatherInflucencedComponent(buildComponent);
        }

        if (BCMPowerGeneratorController != null)
        {
            BCMPowerGeneratorController.Destroy();
        }
        if (BCMPowerBatteryController != null)
        {
            BCMPowerBatteryController.Destroy();
        }
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.Destroy();
        }

        if (UIIconFuelRequiredPanelScript != null)
        {
            MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconFuelRequiredPanelScript(UIIconFuelRequiredPanelScript);
        }

        DestroyAll();
    }


    //Buildings Load Save
    public void Load(SaveBCM save)
    {
        //status
        IsInUseColonist = save.IsInUseColonist;
        // Restores state only into controllers InitBCM already built for the same item, so it must
        // run after InitBCM; it does not recompute effect in-use state itself.
        IsInUseComponent = save.IsInUseComponent;

        //fuelcontroller
        for (int i = 0; i < BCMFuelControllers.Count; i++)
        {
            // Save entry i is paired with fuel controller i and fuel info i, so the saved list
            // needs at least as many entries as there are fuel controllers.
            BCMFuelControllers[i].Load(save.SaveBCMFuelControllers[i], buildComponent.ItemBuildComponent.PSIBuildModules.PSIBuildFuelInfos[i]);
        }

        if (BCMOverPoweredController != null)
        {
            // Each power section is restored only when the matching controller was built; saved
            // data for absent controllers is ignored.
            BCMOverPoweredController.Load(save.SaveBCMOverPoweredController);
        }
        if (BCMPowerGeneratorController != null)
        {
            BCMPowerGeneratorController.Load(save.SaveBCMFPowerGeneratorController);
        }
        if (BCMPowerBatteryController != null)
        {
            BCMPowerBatteryController.Load(save.SaveBCMFPowerBatteryController);
        }
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.Load(save.SaveBCMFPowerConsumerController);
        }

        //decay
        if (save.SaveBCMDecayController.IsActive == true)
        {
            // Decay comes from the save rather than from item data, and the component is enlisted
            // for updates even when CheckUpdate had not enlisted it.
            BCMDecayController = new BCMDecayController();
            BCMDecayController.Load(save.SaveBCMDecayController);

            IsToUpdate = true;
            MainManager.BuildingManager.AddBuildComponentBCMUpdate(buildComponent);
        }

        //BCMPriorityController
        if (BCMPriorityController != null)
        {
            // The priority controller also receives the component, as it does in Init.
            BCMPriorityController.Load(save.SaveBCMPriorityController, buildComponent);
        }

        //weather
        if (BCMWeatherController != null)
        {
            // Weather state is loaded only for items whose data activates weather.
            BCMWeatherController.Load(save.SaveBCMWeatherController);
        }

        //BCMForbidController
        if (BCMForbidController != null)
        {
            BCMForbidController.Load(save.SaveBCMForbidController);
        }

        //reward
        if (save.SaveBCMRewardController.IsInit == true)
        {
            // The reward controller exists after loading only if the save says it had been
            // initialised.
            BCMRewardController = new BCMRewardController();
            BCMRewardController.Load(this, save.SaveBCMRewardController);
        }

        //BCMProduceControllers
        for (int i = 0; i < save.SaveBCMProduceControllers.Count; i++)
        {
            // Saved produce entries are applied by position onto the controllers InitBCM made, so
            // the save must not list more entries than there are controllers.
            BCMProduceControllers[i].Load(save.SaveBCMProduceControllers[i], this);
        }
        // A save with no produce entries clears all produce controllers, so a building saved after
        // ClearProduceControllers loads without produce slots.
        if (save.SaveBCMProduceControllers.Count == 0)
        {
            BCMProduceControllers.Clear();
        }

        //BCMBurnController
        BCMBurnController.Load(save.SaveBCMBurnController);

        //EMISSION
        foreach (SaveBCMEffectEmission saveBCMEffectEmission in save.SaveBCMEffectEmission)
        {
            ((BCMEffectEmission)BCMEffects[saveBCMEffectEmission.Index]).Load(saveBCMEffectEmission);
        }
        //NBCMEffectLightSource
        foreach (SaveBCMEffectLightSource saveBCMEffectLightSource in save.SaveBCMEffectLightSource)
        {
            ((BCMEffectLightSource)BCMEffects[saveBCMEffectLightSource.Index]).Load(saveBCMEffectLightSource);
        }
        //BCMEffectParticleSystem
        foreach (SaveBCMEffectParticleSystem saveBCMEffectParticleSystem in save.SaveBCMEffectParticleSystem)
        {
            ((BCMEffectParticleSystem)BCMEffects[saveBCMEffectParticleSystem.Index]).Load(saveBCMEffectParticleSystem);
        }
        //BCMEffectTransformUpdater
        foreach (SaveBCMEffectTransformUpdater saveBCMEffectTransformUpdater in save.SaveBCMEffectTransformUpdater)
        {
            ((BCMEffectTransformUpdater)BCMEffects[saveBCMEffectTransformUpdater.Index]).Load(saveBCMEffectTransformUpdater);
        }
        //BCMEffectSolarPanel
        foreach (SaveBCMEffectSolarPanel saveBCMEffectSolarPanel in save.SaveBCMEffectSolarPanel)
        {
            ((BCMEffectSolarPanel)BCMEffects[saveBCMEffectSolarPanel.Index]).Load(saveBCMEffectSolarPanel);
        }
        //BCMEffectStatusView
        foreach (SaveBCMEffectStatusView saveBCMEffectStatusView in save.SaveBCMEffectStatusView)
        {
            ((BCMEffectStatusView)BCMEffects[saveBCMEffectStatusView.Index]).Load(saveBCMEffectStatusView);
        }
        //BCMEffectToolMesh
        foreach (SaveBCMEffectToolMesh saveBCMEffectToolMesh in save.SaveBCMEffectToolMesh)
        {
            ((BCMEffectToolMesh)BCMEffects[saveBCMEffectToolMesh.Index]).Load(saveBCMEffectToolMesh);
        }
        //BCMEffectAudio
        foreach (SaveBCMEffectAudio saveBCMEffectAudio in save.SaveBCMEffectAudio)
        {
            ((BCMEffectAudio)BCMEffects[saveBCMEffectAudio.Index]).Load(saveBCMEffectAudio);
        }
        //BCMEffectAudioStatic
        foreach (SaveBCMEffectAudioStatic saveBCMEffectAudioStatic in save.SaveBCMEffectAudioStatic)
        {
            ((BCMEffectAudioStatic)BCMEffects[saveBCMEffectAudioStatic.Index]).Load(saveBCMEffectAudioStatic);
        }
        //BCMEffectRenderers
        foreach (SaveBCMEffectRenderers saveBCMEffectRenderers in save.SaveBCMEffectRenderers)
        {
            ((BCMEffectRenderers)BCMEffects[saveBCMEffectRenderers.Index]).Load(saveBCMEffectRenderers);
        }

        //Additional
        if (BCMBurnController.IsBurned())
        {
            // The burned look is reapplied from the loaded burn state, the same call AddFireDamage
            // makes when damage burns the building.
            BCMBurnController.TrySetMaterialBurned();
        }
        // Icons are refreshed only after every module holds its loaded state.
        RecheckUIShowPanel();
    }

    //Buildings Save
    public SaveBCM Save()
    {
        // Mirrors Load: modules are saved only when present, and each effect's data carries its
        // index in BCMEffects so Load can cast the entry at that index back to the same effect
        // type.
        SaveBCM save = new SaveBCM();

        //status
        save.IsInUseColonist = IsInUseColonist;
        save.IsInUseComponent = IsInUseComponent;

        //fuelcontroller
        for (int i = 0; i < BCMFuelControllers.Count; i++)
        {
            // Fuel controller state is saved in list order, matching the index pairing Load uses.
            save.SaveBCMFuelControllers.Add(BCMFuelControllers[i].Save());
        }

        if (BCMOverPoweredController != null)
        {
            // Over-power state is written only when an over-power controller exists; otherwise
            // SaveBCM keeps its own default.
            save.SaveBCMOverPoweredController = BCMOverPoweredController.Save();
        }
        if (BCMPowerGeneratorController != null)
        {
            save.SaveBCMFPowerGeneratorController = BCMPowerGeneratorController.Save();
        }
        if (BCMPowerBatteryController != null)
        {
            save.SaveBCMFPowerBatteryController = BCMPowerBatteryController.Save();
        }
        if (BCMPowerConsumerController != null)
        {
            save.SaveBCMFPowerConsumerController = BCMPowerConsumerController.Save();
        }

        //decay
        if (BCMDecayController != null)
        {
            // Written only when decay was started; Load recreates decay only when this saved data
            // reports IsActive.
            save.SaveBCMDecayController = BCMDecayController.Save();
        }

        //BCMPriorityController
        if (BCMPriorityController != null)
        {
            save.SaveBCMPriorityController = BCMPriorityController.Save();
        }

        //weather
        if (BCMWeatherController != null)
        {
            save.SaveBCMWeatherController = BCMWeatherController.Save();
        }

        //reward
        if (BCMRewardController != null)
        {
            // Written only when a reward controller exists; Load checks IsInit on this data before
            // recreating it.
            save.SaveBCMRewardController = BCMRewardController.Save();
        }

        //BCMForbidController
        if (BCMForbidController != null)
        {
            save.SaveBCMForbidController = BCMForbidController.Save();
        }

        //BCMBurnController
        save.SaveBCMBurnController = BCMBurnController.Save();

        //BCMProduceControllers
        for (int i = 0; i < BCMProduceControllers.Count; i++)
        {
            // Produce controllers are saved in list order; an empty list here makes Load clear all
            // produce controllers.
            save.SaveBCMProduceControllers.Add(BCMProduceControllers[i].Save());
        }

        //BCMEffects
        for (int i = 0; i < BCMEffects.Count; i++)
        {
            // Each effect matches the first type in this chain it is an instance of, so it is
            // saved once under the earliest matching branch; effects of other types are not saved.
            BCMEffectBase bcmEffect = BCMEffects[i];

            if (bcmEffect is BCMEffectEmission)
            {
                SaveBCMEffectEmission saveBCMEffectEmission = ((BCMEffectEmission)bcmEffect).Save();
                saveBCMEffectEmission.Index = i;
                // The per-type list is created here if SaveBCM left it null, and the same holds
                // for every branch below.
                if (save.SaveBCMEffectEmission == null)
                {
                    save.SaveBCMEffectEmission = new List<SaveBCMEffectEmission>();
                }
                save.SaveBCMEffectEmission.Add(saveBCMEffectEmission);
            }
            else if (bcmEffect is BCMEffectLightSource)
            {
                SaveBCMEffectLightSource saveBCMEffectLightSource = ((BCMEffectLightSource)bcmEffect).Save();
                saveBCMEffectLightSource.Index = i;
                if (save.SaveBCMEffectLightSource == null)
                {
                    save.SaveBCMEffectLightSource = new List<SaveBCMEffectLightSource>();
                }
                save.SaveBCMEffectLightSource.Add(saveBCMEffectLightSource);
            }
            else if (bcmEffect is BCMEffectParticleSystem)
            {
                SaveBCMEffectParticleSystem saveBCMEffectParticleSystem = ((BCMEffectParticleSystem)bcmEffect).Save();
                saveBCMEffectParticleSystem.Index = i;
                if (save.SaveBCMEffectParticleSystem == null)
                {
                    save.SaveBCMEffectParticleSystem = new List<SaveBCMEffectParticleSystem>();
                }
                save.SaveBCMEffectParticleSystem.Add(saveBCMEffectParticleSystem);

            }
            else if (bcmEffect is BCMEffectTransformUpdater)
            {
                SaveBCMEffectTransformUpdater saveBCMEffectTransformUpdater = ((BCMEffectTransformUpdater)bcmEffect).Save();
                saveBCMEffectTransformUpdater.Index = i;
                if (save.SaveBCMEffectTransformUpdater == null)
                {
                    save.SaveBCMEffectTransformUpdater = new List<SaveBCMEffectTransformUpdater>();
                }
                save.SaveBCMEffectTransformUpdater.Add(saveBCMEffectTransformUpdater);
            }
            else if (bcmEffect is BCMEffectSolarPanel)
            {
                SaveBCMEffectSolarPanel saveBCMEffectSolarPanel = ((BCMEffectSolarPanel)bcmEffect).Save();
                saveBCMEffectSolarPanel.Index = i;
                if (save.SaveBCMEffectSolarPanel == null)
                {
                    save.SaveBCMEffectSolarPanel = new List<SaveBCMEffectSolarPanel>();
                }
                save.SaveBCMEffectSolarPanel.Add(saveBCMEffectSolarPanel);
            }
            else if (bcmEffect is BCMEffectStatusView)
            {
                SaveBCMEffectStatusView saveBCMEffectStatusView = ((BCMEffectStatusView)bcmEffect).Save();
                saveBCMEffectStatusView.Index = i;
                if (save.SaveBCMEffectStatusView == null)
                {
                    save.SaveBCMEffectStatusView = new List<SaveBCMEffectStatusView>();
                }
                save.SaveBCMEffectStatusView.Add(saveBCMEffectStatusView);
            }
            else if (bcmEffect is BCMEffectToolMesh)
            {
                SaveBCMEffectToolMesh saveBCMEffectToolMesh = ((BCMEffectToolMesh)bcmEffect).Save();
                saveBCMEffectToolMesh.Index = i;
                if (save.SaveBCMEffectToolMesh == null)
                {
                    save.SaveBCMEffectToolMesh = new List<SaveBCMEffectToolMesh>();
                }
                save.SaveBCMEffectToolMesh.Add(saveBCMEffectToolMesh);
            }
            else if (bcmEffect is BCMEffectAudio)
            {
                SaveBCMEffectAudio saveBCMEffectAudio = ((BCMEffectAudio)bcmEffect).Save();
                saveBCMEffectAudio.Index = i;
                if (save.SaveBCMEffectAudio == null)
                {
                    save.SaveBCMEffectAudio = new List<SaveBCMEffectAudio>();
                }
                save.SaveBCMEffectAudio.Add(saveBCMEffectAudio);
            }
            else if (bcmEffect is BCMEffectAudioStatic)
            {
                SaveBCMEffectAudioStatic saveBCMEffectAudioStatic = ((BCMEffectAudioStatic)bcmEffect).Save();
                saveBCMEffectAudioStatic.Index = i;
                if (save.SaveBCMEffectAudioStatic == null)
                {
                    save.SaveBCMEffectAudioStatic = new List<SaveBCMEffectAudioStatic>();
                }
                save.SaveBCMEffectAudioStatic.Add(saveBCMEffectAudioStatic);
            }
            else if (bcmEffect is BCMEffectRenderers)
            {
                SaveBCMEffectRenderers saveBCMEffectRenderers = ((BCMEffectRenderers)bcmEffect).Save();
                saveBCMEffectRenderers.Index = i;
                if (save.SaveBCMEffectRenderers == null)
                {
                    save.SaveBCMEffectRenderers = new List<SaveBCMEffectRenderers>();
                }
                save.SaveBCMEffectRenderers.Add(saveBCMEffectRenderers);
            }
        }

        // The returned object holds only state snapshots; nothing is written until the caller
        // stores it.
        return save;
    }




    /// <summary>
    /// Passes the changed item only to renderer effects; other effect types are skipped.
    /// </summary>
    public void UpdateBCMOnBCIItemChance(ItemUnitResource itemUnit)
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            if (bcmEffect is BCMEffectRenderers)
            {
                bcmEffect.SetOnBCIItemChange(itemUnit);
            }
        }
    }



    //Tools
    public T TryGetBCMEffect<T>() where T : BCMEffectBase
    {
        // Returns the first effect of type T in BCMEffects order, or null when there is none.
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            if (bcmEffect is T)
            {
                return (T)bcmEffect;
            }
        }
        return null;
    }
    public List<BCMEffectBase> TryGetBCMEffectsByFindID(int id)
    {
        // Clearing the shared static list means a previous result from any instance is emptied by
        // this call.
        bcmsFound.Clear();

        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            if (bcmEffect.FindID == id)
            {
                bcmsFound.Add(bcmEffect);
            }
        }

        // Returns the shared list itself; callers that keep it should copy it first.
        return bcmsFound;
    }



    //Update
    public void UpdateBCM()
    {
        //fuels
        for (int i = 0; i < BCMFuelControllers.Count; i++)
        {
            // OnFuelChange holds the fuel state seen on the previous tick, so comparing it with
            // HasFuel catches the moment fuel runs out.
            BCMFuelController bcmFuelController = BCMFuelControllers[i];
            bool hadFuel = bcmFuelController.OnFuelChange;
            bool hasFuel = bcmFuelController.HasFuel(NTTimeManager.NTTimeGame);
            // Only a change from fuel to no fuel on the server sends the empty message; e.g.
            // previous true, current false on the server triggers
            // NTEmptyBCMFuelControllerServer(i), while refilling or any client-side change only
            // updates the stored state.
            if (hadFuel != hasFuel && !hasFuel && NTSettings.IsServer())
            {
                NTEmptyBCMFuelControllerServer(i);
            }
            // Stored after the check so the next tick compares against this tick's value.
            bcmFuelController.OnFuelChange = hasFuel;
        }

        //overpowered
        if (BCMOverPoweredController != null)
        {
            // Same edge detection as fuel: the server broadcasts only when over-power ends, not
            // when it starts.
            bool wasActive = BCMOverPoweredController.IsActive;
            bool isActive = BCMOverPoweredController.IsStillActive(NTTimeManager.NTTimeGame);
            if (wasActive != isActive && !isActive && NTSettings.IsServer())
            {
                NTSetOverPoweredOffServer();
            }
            // Stored after the check so the next tick compares against this tick's value.
            BCMOverPoweredController.IsActive = isActive;
        }

        //power
        if (BCMPowerGeneratorController != null)
        {
            // Generator and battery capacity follow the building's health, read as a value from 0
            // to 1, on every tick.
            BCMPowerGeneratorController.UpdateAllowedProducingUnits(buildComponent.BuildComponentStatusController.GetHealthValue01());
        }
        if (BCMPowerBatteryController != null)
        {
            BCMPowerBatteryController.UpdateAllowedPowerUnits(buildComponent.BuildComponentStatusController.GetHealthValue01());
        }
    }



    //Fire
    public float GetFinalPossibleFireDamage(float fireDamage)
    {
        // Returns 0 when the burn controller reports that fire damage does not apply, otherwise
        // the burn controller's own figure for the given damage.
        if (!BCMBurnController.IsFireDamageValid())
        {
            return 0f;
        }
        return BCMBurnController.GetFinalPossibleFireDamage(fireDamage);
    }
    public void AddFireDamage(float fireDamage)
    {
        // AddFireDamage returns true when the building is burned, and only then is the burned
        // material applied.
        bool isBurned = BCMBurnController.AddFireDamage(fireDamage);
        if (isBurned)
        {
            BCMBurnController.TrySetMaterialBurned();
        }
    }



    //Produce loot
    public ItemUnitResource NTBCMProduceControllerLootServer(int index)
    {
        // The item is read before Loot runs so the caller receives what the slot held.
        ItemUnitResource itemUnit = BCMProduceControllers[index].GetItemUnit();

        // The server builds the message, sends it, then applies it locally through the same method
        // clients use, so both sides loot with the same timestamp.
        NTS_BuildComponentBCMProduceLoot nts = new NTS_BuildComponentBCMProduceLoot();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.SlotIndex = index;

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBCMProduceLootServer(nts);
        NTBCMProduceControllerLoot(nts);

        return itemUnit;
    }
    public void NTBCMProduceControllerLootClient(NTS_BuildComponentBCMProduceLoot nts)
    {
        NTBCMProduceControllerLoot(nts);
    }
    public void NTBCMProduceControllerLoot(NTS_BuildComponentBCMProduceLoot nts)
    {
        // Out-of-range slots are ignored, which covers receivers whose produce list was cleared or
        // differs in length.
        if (nts.SlotIndex < 0 || nts.SlotIndex >= BCMProduceControllers.Count)
        {
            return;
        }

        BCMProduceControllers[nts.SlotIndex].Loot(nts.TimeStamp);
        // The local player's open building modules are re-initialised so the UI shows the looted
        // slot.
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);
    }



    //OverPowered
    void NTSetOverPoweredOffServer()
    {
        // Sent when UpdateBCM sees over-power expire; Time 0 and Value false switch the controller
        // off, and the local apply always uses type LS.
        NTS_BuildComponentBCMSetOverPowered nts = new NTS_BuildComponentBCMSetOverPowered();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Time = 0f;
        nts.Value = false;

        NTSetOverPowered(nts, BCMOverPoweredController.TYPE.LS);
        // Applied locally before sending, so the server's power and UI state change first.
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBCMSetOverPoweredServer(nts);
    }
    /// <summary>
    /// Local entry point with a caller-chosen type; the message built here is not sent and carries
    /// no component ID.
    /// </summary>
    public void NTSetOverPoweredFromLightingStrike(long timeStamp, float time, BCMOverPoweredController.TYPE type)
    {
        NTS_BuildComponentBCMSetOverPowered nts = new NTS_BuildComponentBCMSetOverPowered();
        nts.TimeStamp = timeStamp;
        nts.Time = time;
        nts.Value = true;

        NTSetOverPowered(nts, type);
    }
    /// <summary>
    /// Clients always apply with type LS, whatever type the server used locally.
    /// </summary>
    public void NTSetOverPoweredClient(NTS_BuildComponentBCMSetOverPowered nts)
    {
        NTSetOverPowered(nts, BCMOverPoweredController.TYPE.LS);
    }
    void NTSetOverPowered(NTS_BuildComponentBCMSetOverPowered nts, BCMOverPoweredController.TYPE type)
    {
        // A Time of -1 is treated as a no-op, and items without an over-power controller ignore
        // the message.
        if (BCMOverPoweredController == null || nts.Time == -1f)
        {
            return;
        }

        // IsActive and ReInit come before the power change action, which reads IsOverPowered
        // through the fuel and generator links.
        BCMOverPoweredController.IsActive = nts.Value;
        BCMOverPoweredController.ReInit(nts.TimeStamp, nts.Time, type);

        // Refreshes the fuel and generator in-use links, panel and effects, then the component's
        // own power callback; the panel is rechecked once more afterwards.
        MakeBuildComponentOnPowerChangeAction(nts.TimeStamp);
        buildComponent.OnBCMPowerChangeAction(nts.TimeStamp);
        RecheckUIShowPanel();
    }

    /// <summary>
    /// Reports the first power controller, in generator, battery, consumer order, that needs a
    /// state update and writes its wanted on/off state into on; on is left untouched when false is
    /// returned.
    /// </summary>
    public bool IsStateUpdateRequired(ref bool on)
    {
        if (BCMPowerGeneratorController != null && BCMPowerGeneratorController.IsStateUpdateRequired())
        {
            on = BCMPowerGeneratorController.IsOnWant();
            return true;
        }
        if (BCMPowerBatteryController != null && BCMPowerBatteryController.IsStateUpdateRequired())
        {
            on = BCMPowerBatteryController.IsOnWant();
            return true;
        }
        if (BCMPowerConsumerController != null && BCMPowerConsumerController.IsStateUpdateRequired())
        {
            on = BCMPowerConsumerController.IsOnWant();
            return true;
        }
        return false;
    }



    //Fuel
    public void NTReFillBCMFuelControllerServer(ItemUnitResource itemUnit, int index)
    {
        // The fuel controller adds the item count on the server, and the value AddItemUnitServer
        // returns is what clients receive in Value.
        NTS_BuildComponentRefuel nts = new NTS_BuildComponentRefuel();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Index = index;
        nts.Value = BCMFuelControllers[index].AddItemUnitServer(itemUnit.Count, NTTimeManager.NTTimeGame);

        // The fuel change action runs before the power systems are rechecked, so the generator's
        // in-use state is current when NTSRecheckPowerSystemsServer computes the state changes
        // sent with the message.
        MakeBuildComponentOnFuelChangeAction(BCMFuelControllers[index], nts.TimeStamp);
        // A fuel-driven generator reconnects to its power system before the recheck.
        TrySetBCMOnPowerSystem();
        nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRefuel(nts);
        // NPC jobs waiting on this refuel are finished after the message has been sent.
        NpcJobManager.ExecuteNpcJobFinishControllerServer();
    }
    public void NTEmptyBCMFuelControllerServer(int index)
    {
        // Uses the refuel message with Value 0, which is how the client handler recognises an
        // empty event and logs it.
        NTS_BuildComponentRefuel nts = new NTS_BuildComponentRefuel();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.Index = index;
        nts.Value = 0f;

        MakeBuildComponentOnFuelChangeAction(BCMFuelControllers[index], nts.TimeStamp);
        TrySetBCMOnPowerSystem();
        nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentRefuel(nts);
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        // Only the main owner gets the empty-fuel log; this server path logs directly, and clients
        // log in NTReFillBCMFuelControllerClient.
        if (buildComponent.NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_fuel_empty", new LMColorMsg[] { new LMColorMsg(buildComponent.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_YELLOW) }), buildComponent);
        }
    }
    public void NTReFillBCMFuelControllerClient(NTS_BuildComponentRefuel nts)
    {
        // Invalid indexes are dropped before any logging or fuel change.
        if (nts.Index < 0 || nts.Index >= BCMFuelControllers.Count)
        {
            return;
        }

        if (nts.Value == 0f && buildComponent.NTIdentity.IsMainOwner())
        {
            LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_fuel_empty", new LMColorMsg[] { new LMColorMsg(buildComponent.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_YELLOW) }), buildComponent);
        }

        BCMFuelControllers[nts.Index].AddItemUnitClient(nts.Value, nts.TimeStamp);
        MakeBuildComponentOnFuelChangeAction(BCMFuelControllers[nts.Index], nts.TimeStamp);
        // Applies the power system changes the server computed instead of rechecking the power
        // systems locally.
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
    }



    //Fuel rods
    public ItemContainer NTReFillBCMFuelRodControllerServer(TerrainBlock terrainBlock, ItemUnitResource itemUnit, int index, bool isClear)
    {
        // Swaps the rod in slot index: a non-empty slot's current item is spawned at terrainBlock
        // first, then the new item, or a null item when isClear, is applied locally and sent.
        NTS_BuildComponentFuelRod nts = new NTS_BuildComponentFuelRod();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_ItemUnitResource = isClear ? NTS_ItemUnitResource.Null() : NTS_ItemUnitResource.ConvertFrom(itemUnit);
        nts.Index = index;
        nts.IsClear = isClear;

        // Cleared so that, when no spawn happens, the returned container is null rather than one
        // left from an earlier spawn.
        ItemCreator.ITEMCONTAINER_LASTSPAWNED = null;
        if (!BCMFuelRodControllers[index].IsEmpty())
        {
            ItemCreator.TrySpawnItemUnitServer(BCMFuelRodControllers[index].GetItemUnit(), terrainBlock, buildComponent.NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
        }
        // Read right after the spawn attempt; it may still be null if the spawn did not set it.
        ItemContainer itemContainer = ItemCreator.ITEMCONTAINER_LASTSPAWNED;

        // Applied locally before the message is sent, in the same way clients apply it.
        NTReFillBCMFuelRodController(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentFuelRod(nts);

        return itemContainer;
    }
    public void NTReFillBCMFuelRodControllerClient(NTS_BuildComponentFuelRod nts)
    {
        NTReFillBCMFuelRodController(nts);
    }
    void NTReFillBCMFuelRodController(NTS_BuildComponentFuelRod nts)
    {
        if (nts.Index < 0 || nts.Index >= BCMFuelRodControllers.Count)
        {
            return;
        }

        // A cleared slot receives the converted null item, and IsClear is passed on to both the
        // controller and the component callback.
        ItemUnitResource itemUnit = NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnitResource);
        BCMFuelRodControllers[nts.Index].Refuel(itemUnit, nts.IsClear);
        buildComponent.OnBCMFuelRodChangeAction(BCMFuelRodControllers[nts.Index], itemUnit, nts.IsClear, nts.TimeStamp);
    }

    /// <summary>
    /// Only a generator of type IN_USE_FUEL reconnects to its power system after a fuel change.
    /// </summary>
    void TrySetBCMOnPowerSystem()
    {
        if (BCMPowerGeneratorController != null && BCMPowerGeneratorController.Type == BCMPowerGeneratorController.TYPE.IN_USE_FUEL)
        {
            BCMPowerGeneratorController.SetBCMConnectorOnPowerSystem();
        }
    }



    //State update fuel module
    public void NTSendStateUpdateuildFuelModule()
    {
        // Only the main owner sends fuel module state; other callers return without sending.
        if (!buildComponent.NTIdentity.IsMainOwner())
        {
            return;
        }

        NTS_StateUpdateBuildFuelModule nts = new NTS_StateUpdateBuildFuelModule();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        // Arrays are sized and filled by controller index, so the receiver maps entry i to fuel
        // controller i.
        nts.CurrentMaxFillCount = new int[BCMFuelControllers.Count];
        nts.CurrentRefuelLimitCount = new int[BCMFuelControllers.Count];
        for (int i = 0; i < BCMFuelControllers.Count; i++)
        {
            nts.CurrentMaxFillCount[i] = BCMFuelControllers[i].CurrentMaxFillCount;
            nts.CurrentRefuelLimitCount[i] = BCMFuelControllers[i].CurrentRefuelLimitCount;
        }

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildFuelModule.AddStateUpdate(buildComponent.NTIdentity.ID, nts);
    }
    public void NTUpdateStateBuildFuelModule(NTS_StateUpdateBuildFuelModule nts)
    {
        if (nts.CurrentMaxFillCount == null || nts.CurrentRefuelLimitCount == null)
        {
            return;
        }

        // Uses the shortest of the two arrays and the controller list; e.g. arrays of 3 and 2 with
        // 4 controllers update only controllers 0 and 1.
        int count = Math.Min(Math.Min(nts.CurrentMaxFillCount.Length, nts.CurrentRefuelLimitCount.Length), BCMFuelControllers.Count);
        for (int i = 0; i < count; i++)
        {
            BCMFuelControllers[i].NTUpdateStateAction(nts, i);
        }
        // Re-opens the module UI so the local player sees the new limits.
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);
    }

    //State update fuel rod module
    public void NTSendStateUpdateuildFuelRodModule()
    {
        // Only the main owner sends fuel rod module state.
        if (!buildComponent.NTIdentity.IsMainOwner())
        {
            return;
        }

        NTS_StateUpdateBuildFuelRodModule nts = new NTS_StateUpdateBuildFuelRodModule();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        // Both arrays follow fuel rod controller order, one entry per controller.
        nts.CurrentRefuelLimitCount = new float[BCMFuelRodControllers.Count];
        nts.IsEnabled = new bool[BCMFuelRodControllers.Count];
        for (int i = 0; i < BCMFuelRodControllers.Count; i++)
        {
            nts.CurrentRefuelLimitCount[i] = BCMFuelRodControllers[i].RefuelLimit;
            nts.IsEnabled[i] = BCMFuelRodControllers[i].IsEnabled;
        }

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildFuelRodModule.AddStateUpdate(buildComponent.NTIdentity.ID, nts);
    }
    public void NTUpdateStateBuildFuelRodModule(NTS_StateUpdateBuildFuelRodModule nts)
    {
        if (nts.CurrentRefuelLimitCount == null || nts.IsEnabled == null)
        {
            return;
        }

        // Same shortest-length rule as the fuel module update, so mismatched lengths update only
        // the common leading entries.
        int count = Math.Min(Math.Min(nts.CurrentRefuelLimitCount.Length, nts.IsEnabled.Length), BCMFuelRodControllers.Count);
        for (int i = 0; i < count; i++)
        {
            BCMFuelRodControllers[i].NTUpdateStateAction(nts, i);
        }
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);
    }



    //Reward
    public void LinkBCMRewardInfo(List<ItemUnitResource> itemUnits)
    {
        // Only the first call creates a reward controller; later calls keep the existing rewards
        // and ignore itemUnits.
        if (BCMRewardController != null)
        {
            return;
        }

        BCMRewardController = new BCMRewardController();
        BCMRewardController.Init(this, itemUnits);
    }



    //Forbid
    public void SetBCMForbid(bool isForbid, long timeStamp)
    {
        // Ignored for items that do not allow forbidding.
        if (BCMForbidController == null)
        {
            return;
        }

        // The component is told about the new flag with the caller's timestamp.
        BCMForbidController.IsForbid = isForbid;
        buildComponent.OnForbidChangeAction(BCMForbidController, timeStamp);
    }
    public bool IsForbidAllowed()
    {
        return BCMForbidController != null;
    }
    public bool IsForbid()
    {
        return BCMForbidController != null && BCMForbidController.IsForbid;
    }
    public void SendNTUpdateStateBuildForbidModuleClient()
    {
        if (BCMForbidController == null)
        {
            return;
        }

        // Toggles locally first, then queues the new value as a state update and applies the same
        // action locally, so the sender's UI changes without waiting for a reply.
        BCMForbidController.IsForbid = !BCMForbidController.IsForbid;

        NTS_StateUpdateBuildForbidModule nts = new NTS_StateUpdateBuildForbidModule();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.IsForbid = BCMForbidController.IsForbid;

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildForbidModule.AddStateUpdate(buildComponent.NTIdentity.ID, nts);
        NTUpdateStateBuildForbidModuleAction(nts);
    }
    public void NTUpdateStateBuildForbidModule(NTS_StateUpdateBuildForbidModule nts)
    {
        // Received updates for items without forbid support are ignored.
        if (BCMForbidController == null)
        {
            return;
        }

        NTUpdateStateBuildForbidModuleAction(nts);
    }
    /// <summary>
    /// Shared by the local toggle and received updates; only the server rechecks the NPCs affected
    /// by the forbid change.
    /// </summary>
    void NTUpdateStateBuildForbidModuleAction(NTS_StateUpdateBuildForbidModule nts)
    {
        BCMForbidController.IsForbid = nts.IsForbid;
        if (UIIconFuelRequiredPanelScript != null)
        {
            UIIconFuelRequiredPanelScript.SetIsForbid(BCMForbidController.IsForbid);
        }
        // The building's open UI is re-initialised so it shows the new forbid state.
        PlayerBuildComponentController.TryReInitBuildComponentOpen(buildComponent);

        if (NTSettings.IsServer())
        {
            NpcJobManager.CheckAllNpcsAffectedByBuildComponentForbid(buildComponent);
        }
    }



    //Power on off
    public void NTPowerOnOffBCMPowerControllerServer()
    {
        // IsOn[0], [1] and [2] hold the wanted states of generator, battery and consumer, with
        // false for absent controllers.
        NTS_BuildComponentSetPowerOnOff nts = new NTS_BuildComponentSetPowerOnOff();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.IsOn = new bool[3];
        nts.IsOn[0] = BCMPowerGeneratorController == null ? false : BCMPowerGeneratorController.IsOnWant();
        nts.IsOn[1] = BCMPowerBatteryController == null ? false : BCMPowerBatteryController.IsOnWant();
        nts.IsOn[2] = BCMPowerConsumerController == null ? false : BCMPowerConsumerController.IsOnWant();

        // Applied locally first so the power system recheck sees the new current states before
        // building the changes sent to clients.
        NTPowerOnOffAction(nts);
        nts.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);

        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentSetPowerOnOff(nts);
        // Power jobs are executed after the message has gone out.
        MainManager.BuildingManager.BuildPowerManager.ExectueJobUpdate();
    }
    public void NTPowerOnOffBCMFuelControllerClient(NTS_BuildComponentSetPowerOnOff nts)
    {
        // Messages with fewer than three flags are dropped, since NTPowerOnOffAction reads indexes
        // 0 to 2.
        if (nts.IsOn == null || nts.IsOn.Length < 3)
        {
            return;
        }

        NTPowerOnOffAction(nts);
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(nts.NTS_PowerSystemStateChanges);
    }
    /// <summary>
    /// Copies wanted states into current states and updates the power-off icon; with several power
    /// controllers present, the last one checked decides the icon.
    /// </summary>
    void NTPowerOnOffAction(NTS_BuildComponentSetPowerOnOff nts)
    {
        if (BCMPowerGeneratorController != null)
        {
            BCMPowerGeneratorController.SetCurrentStateIsOn(nts.IsOn[0]);
            UIIconFuelRequiredPanelScript.SetIsPowerOff(!BCMPowerGeneratorController.IsOnCurrent());
        }
        if (BCMPowerBatteryController != null)
        {
            BCMPowerBatteryController.SetCurrentStateIsOn(nts.IsOn[1]);
            UIIconFuelRequiredPanelScript.SetIsPowerOff(!BCMPowerBatteryController.IsOnCurrent());
        }
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.SetCurrentStateIsOn(nts.IsOn[2]);
            UIIconFuelRequiredPanelScript.SetIsPowerOff(!BCMPowerConsumerController.IsOnCurrent());
        }

        MakeBuildComponentOnPowerChangeAction(nts.TimeStamp);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);

        // The switch sound is skipped when instant build is on.
        if (!DebugSettings.IS_INSTANT_BUILD)
        {
            AudioKeys.Play("aui_terrainjob_switchstate", buildComponent.BuildComponentStatusController.GetAimMiddlePosition());
        }
    }
    /// <summary>
    /// Sets only the consumer's current state, without any network message; the fuel and power
    /// links, panel and effects are still refreshed.
    /// </summary>
    public void SetPowerConsumerOnOffDirect(bool isOn, long timeStamp)
    {
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.SetCurrentStateIsOn(isOn);
            UIIconFuelRequiredPanelScript.SetIsPowerOff(!BCMPowerConsumerController.IsOnCurrent());
        }

        MakeBuildComponentOnPowerChangeAction(timeStamp);
        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);
    }

    //State update power module
    public void NTSendStateUpdateBuildPowerModule()
    {
        // Only the main owner sends power module state.
        if (!buildComponent.NTIdentity.IsMainOwner())
        {
            return;
        }

        // Carries wanted states, not current ones; receivers store them with SetWantStateIsOn, and
        // the actual switch happens later through NTPowerOnOffBCMPowerControllerServer.
        NTS_StateUpdateBuildPowerModule nts = new NTS_StateUpdateBuildPowerModule();
        nts.NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID;
        nts.IsOn = new bool[3];
        nts.IsOn[0] = BCMPowerGeneratorController == null ? false : BCMPowerGeneratorController.IsOnWant();
        nts.IsOn[1] = BCMPowerBatteryController == null ? false : BCMPowerBatteryController.IsOnWant();
        nts.IsOn[2] = BCMPowerConsumerController == null ? false : BCMPowerConsumerController.IsOnWant();

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildPowerModule.AddStateUpdate(buildComponent.NTIdentity.ID, nts);

        // With instant build on the server, the wanted state is applied at once.
        if (NTSettings.IsServer() && DebugSettings.IS_INSTANT_BUILD)
        {
            NTPowerOnOffBCMPowerControllerServer();
        }
    }
    public void NTUpdateStateBuildPowerModule(NTS_StateUpdateBuildPowerModule nts)
    {
        // Messages with fewer than three flags are dropped before any controller is changed.
        if (nts.IsOn == null || nts.IsOn.Length < 3)
        {
            return;
        }

        // Stores wanted states only; current states stay as they are until the power on/off action
        // runs.
        if (BCMPowerGeneratorController != null)
        {
            BCMPowerGeneratorController.SetWantStateIsOn(nts.IsOn[0]);
        }
        if (BCMPowerBatteryController != null)
        {
            BCMPowerBatteryController.SetWantStateIsOn(nts.IsOn[1]);
        }
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.SetWantStateIsOn(nts.IsOn[2]);
        }

        MainManager.MainPlayer.PlayerBuildComponentController.TryReInitBuildComponentModules(buildComponent);

        // With instant build on the server, the received wanted state is applied at once as well.
        if (NTSettings.IsServer() && DebugSettings.IS_INSTANT_BUILD)
        {
            NTPowerOnOffBCMPowerControllerServer();
        }
    }



    //States
    public bool IsFuelConsumer()
    {
        // A building is a fuel consumer when it has at least one fuel controller.
        return BCMFuelControllers.Count != 0;
    }
    public bool IsPowerConsumer()
    {
        return BCMPowerConsumerController != null;
    }
    /// <summary>
    /// Every fuel controller must have fuel; e.g. two controllers where one is empty give false,
    /// and no controllers also give false.
    /// </summary>
    public bool HasFuel()
    {
        if (BCMFuelControllers.Count == 0)
        {
            return false;
        }

        bool hasFuel = true;
        foreach (BCMFuelController bcmFuelController in BCMFuelControllers)
        {
            if (!bcmFuelController.HasFuel(NTTimeManager.NTTimeGame))
            {
                hasFuel = false;
            }
        }
        return hasFuel;
    }
    /// <summary>
    /// True only when every fuel controller is consuming at timeStamp; no controllers give false,
    /// and every controller is queried even after one fails.
    /// </summary>
    public bool IsFuelConsumeActive(long timeStamp)
    {
        if (BCMFuelControllers.Count == 0)
        {
            return false;
        }

        bool isActive = true;
        foreach (BCMFuelController bcmFuelController in BCMFuelControllers)
        {
            if (!bcmFuelController.IsFuelConsumeActive(timeStamp))
            {
                isActive = false;
            }
        }
        return isActive;
    }
    /// <summary>
    /// Non-consumers count as valid, so fuel-gated effects still run on items without fuel.
    /// </summary>
    public bool IsFuelValid()
    {
        if (!IsFuelConsumer())
        {
            return true;
        }
        return HasFuel();
    }
    public bool IsOverPowered()
    {
        return BCMOverPoweredController != null && BCMOverPoweredController.IsActive;
    }
    /// <summary>
    /// Non-consumers count as valid; a consumer needs power, must be switched on and not
    /// over-powered.
    /// </summary>
    public bool IsPowerValid()
    {
        if (!IsPowerConsumer())
        {
            return true;
        }
        return BCMPowerConsumerController.HasPower && BCMPowerConsumerController.IsOnCurrent() && !IsOverPowered();
    }



    //Change actions
    void TrySetFuelControllerInUseFromPower(long timeStamp)
    {
        // Fuel controllers are in use from power only while the generator is switched on and not
        // over-powered; without a generator nothing changes.
        if (BCMPowerGeneratorController != null)
        {
            foreach (BCMFuelController bcmFuelController in BCMFuelControllers)
            {
                bcmFuelController.TrySetInUsePower(BCMPowerGeneratorController.IsOnCurrent() && !IsOverPowered(), timeStamp);
            }
        }
    }
    void TrySetPowerControllerInUseFromFuel(long timeStamp)
    {
        // The generator is in use only while all fuel controllers are actively consuming at
        // timeStamp.
        if (BCMPowerGeneratorController != null)
        {
            BCMPowerGeneratorController.TrySetInUseFuel(IsFuelConsumeActive(timeStamp), timeStamp);
        }
    }
    /// <summary>
    /// Fuel gets the power state first, then the generator reads fuel activity after that step; the
    /// component callback and effect reset run last.
    /// </summary>
    void MakeBuildComponentOnFuelChangeAction(BCMFuelController bcmFuelController, long timeStamp)
    {
        TrySetFuelControllerInUseFromPower(timeStamp);
        TrySetPowerControllerInUseFromFuel(timeStamp);
        buildComponent.OnBCMFuelChangeAction(bcmFuelController);
        ResetBCMEffectsInUse(timeStamp);
    }
    /// <summary>
    /// Same link update as for fuel, followed by a panel recheck and effect reset instead of the
    /// fuel callback.
    /// </summary>
    void MakeBuildComponentOnPowerChangeAction(long timeStamp)
    {
        TrySetFuelControllerInUseFromPower(timeStamp);
        TrySetPowerControllerInUseFromFuel(timeStamp);
        RecheckUIShowPanel();
        ResetBCMEffectsInUse(timeStamp);
    }



    //In use
    public void TrySetIsInUseColonist(bool isInUse, long timeStamp)
    {
        // Fuel controllers are told about colonist use before effects are reset.
        IsInUseColonist = isInUse;
        foreach (BCMFuelController bcmFuelController in BCMFuelControllers)
        {
            bcmFuelController.SetInUseColonist(IsInUseColonist, timeStamp);
        }
        ResetBCMEffectsInUse(timeStamp);
    }
    public void TrySetIsInUseComponent(bool isInUse, long timeStamp)
    {
        IsInUseComponent = isInUse;
        // Only effects with the COMPONENT_IN_USE rule read this flag during the reset.
        ResetBCMEffectsInUse(timeStamp);
    }
    /// <summary>
    /// Changes only effects listing LINKED_ID whose LinkedID matches; ResetBCMEffectsInUse skips
    /// such effects, so within this class only this method sets them.
    /// </summary>
    public void TrySetInUseLinkedID(bool isInUse, int linkedID, long timeStamp)
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            bool isLinked = false;
            foreach (BCMEffectBase.USE_TYPE useType in bcmEffect.UseTypes)
            {
                if (useType == BCMEffectBase.USE_TYPE.LINKED_ID && bcmEffect.LinkedID == linkedID)
                {
                    isLinked = true;
                    break;
                }
            }
            if (!isLinked)
            {
                continue;
            }
            bcmEffect.SetInUse(isInUse);
        }
    }
    /// <summary>
    /// Recomputes SetInUse for each effect from its UseTypes. Effects with no use types are in use
    /// only when their FindID is -1. Otherwise every listed rule must hold: the loop stops at the
    /// first false rule, and IGNORE or LINKED_ID met before that leaves the effect unchanged.
    /// </summary>
    void ResetBCMEffectsInUse(long timeStamp)
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            if (bcmEffect.UseTypes.Count == 0)
            {
                bcmEffect.SetInUse(bcmEffect.FindID == -1);
                continue;
            }

            // Starts true; e.g. rules FUEL_CONSUMER then COLONIST_IN_USE with fuel active but no
            // colonist end as false, while any use type not handled below leaves the value
            // unchanged.
            bool isInUse = true;
            bool isIgnored = false;
            foreach (BCMEffectBase.USE_TYPE useType in bcmEffect.UseTypes)
            {
                if (useType == BCMEffectBase.USE_TYPE.FUEL_CONSUMER)
                {
                    isInUse = IsFuelConsumeActive(timeStamp);
                }
                else if (useType == BCMEffectBase.USE_TYPE.POWER_CONSUMER)
                {
                    isInUse = IsPowerValid();
                }
                else if (useType == BCMEffectBase.USE_TYPE.PCV_IF_FV)
                {
                    // PCV_IF_FV needs valid power, valid fuel and a functional building together.
                    isInUse = IsPowerValid() && IsFuelValid() && BCMEffectTypeController.CheckIsFunctional();
                }
                else if (useType == BCMEffectBase.USE_TYPE.COLONIST_IN_USE)
                {
                    isInUse = IsInUseColonist;
                }
                else if (useType == BCMEffectBase.USE_TYPE.COMPONENT_IN_USE)
                {
                    isInUse = IsInUseComponent;
                }
                else if (useType == BCMEffectBase.USE_TYPE.COLONIST_IN_USE_ITEMSLOT)
                {
                    // Asks the component about this effect's item slot only when a colonist is in
                    // use, since the && short-circuits.
                    isInUse = IsInUseColonist && buildComponent.OnSetInColonistItemUseActionFromBCM(bcmEffect);
                }
                else if (useType == BCMEffectBase.USE_TYPE.COLONIST_TRIGGER)
                {
                    // Trigger effects are switched off here; ColonistTriggerAction fires them
                    // instead.
                    isInUse = false;
                }
                else if (useType == BCMEffectBase.USE_TYPE.TOOL_MESH)
                {
                    // Tool mesh effects are switched off here; ToolMeshVisibleAction controls them
                    // instead.
                    isInUse = false;
                }
                else if (useType == BCMEffectBase.USE_TYPE.IGNORE || useType == BCMEffectBase.USE_TYPE.LINKED_ID)
                {
                    // Marks the effect as managed elsewhere, so SetInUse is skipped for it.
                    isIgnored = true;
                    break;
                }
                else if (useType == BCMEffectBase.USE_TYPE.COLONIST_IN_USE_CRAFTJOB_ITEMID)
                {
                    BuildComponentCraft buildComponentCraft = buildComponent as BuildComponentCraft;
                    // In use only for a craft component whose first craft job holds an item with
                    // ID equal to the effect's LinkedID while a colonist uses it; e.g. LinkedID
                    // 12, first job item ID 12 and a colonist present give true.
                    isInUse = buildComponentCraft != null && buildComponentCraft.CraftInfo.CraftJobs.Count != 0 &&
                        !buildComponentCraft.CraftInfo.CraftJobs[0].CraftItem.ItemUnit.IsNull() &&
                        buildComponentCraft.CraftInfo.CraftJobs[0].CraftItem.ItemUnit.Item.PSIItem.ID == bcmEffect.LinkedID &&
                        IsInUseColonist;
                }

                // A false rule ends the loop, so later rules cannot turn the effect back on.
                if (!isInUse)
                {
                    break;
                }
            }

            if (isIgnored)
            {
                continue;
            }
            bcmEffect.SetInUse(isInUse);
        }
    }
    /// <summary>
    /// Triggers an effect once per COLONIST_TRIGGER entry in its UseTypes, so an entry listed twice
    /// triggers twice.
    /// </summary>
    public void ColonistTriggerAction()
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            foreach (BCMEffectBase.USE_TYPE useType in bcmEffect.UseTypes)
            {
                if (useType == BCMEffectBase.USE_TYPE.COLONIST_TRIGGER)
                {
                    bcmEffect.Trigger();
                }
            }
        }
    }
    /// <summary>
    /// Tool mesh effects get the requested visibility together with the component's current
    /// transparency visibility.
    /// </summary>
    public void ToolMeshVisibleAction(bool isVisible)
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            foreach (BCMEffectBase.USE_TYPE useType in bcmEffect.UseTypes)
            {
                if (useType == BCMEffectBase.USE_TYPE.TOOL_MESH && bcmEffect is BCMEffectToolMesh)
                {
                    ((BCMEffectToolMesh)bcmEffect).SetToolVisible(isVisible, buildComponent.BuildComponentTransparentConroller.IsVisible);
                }
            }
        }
    }
    /// <summary>
    /// Power from the network reaches only the consumer; the component callback and effect reset
    /// run even without one.
    /// </summary>
    public void SetPower(long timeStamp, bool isPowerOn)
    {
        if (BCMPowerConsumerController != null)
        {
            BCMPowerConsumerController.SetHasPower(isPowerOn);
        }
        buildComponent.OnBCMPowerChangeAction(timeStamp);
        ResetBCMEffectsInUse(timeStamp);
    }
    /// <summary>
    /// Forwards the same speed to every effect.
    /// </summary>
    public void SetBCMEffectSpeeds(float speed)
    {
        foreach (BCMEffectBase bcmEffect in BCMEffects)
        {
            bcmEffect.SetSpeed(speed);
        }
    }



    //Power tools
    public static TerrainBlock GetTerrainBlockConnector(BuildComponent buildComponent, ref bool isWallSlot)
    {
        // Returns the first affected block that is a power connector of either kind and reports
        // the kind through isWallSlot; isWallSlot is left untouched when null is returned.
        foreach (TerrainBlock terrainBlock in buildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
        {
            if (MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(terrainBlock, null) == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR)
            {
                isWallSlot = false;
                return terrainBlock;
            }
            if (MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(terrainBlock, null) == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR_WALL_SLOT)
            {
                isWallSlot = true;
                return terrainBlock;
            }
        }
        return null;
    }
    /// <summary>
    /// Grey for non-owners; otherwise the concrete controller picks the colour, and other
    /// controller types get the off colour. Ownership is read through the controller's own BCM, not
    /// this instance.
    /// </summary>
    public Color GetRightPowerButtonColor(BCMPowerController bcm)
    {
        if (!bcm.BCM.buildComponent.NTIdentity.IsMainOwner())
        {
            return MainManager.Constants.COLOR_POWER_SIGN_GREY;
        }

        if (bcm is BCMPowerGeneratorController)
        {
            return ((BCMPowerGeneratorController)bcm).GetRightButtonColor();
        }
        if (bcm is BCMPowerBatteryController)
        {
            return ((BCMPowerBatteryController)bcm).GetRightButtonColor();
        }
        if (bcm is BCMPowerConsumerController)
        {
            return ((BCMPowerConsumerController)bcm).GetRightButtonColor();
        }
        return MainManager.Constants.COLOR_POWER_SIGN_OFF;
    }



    //Decay
    public void InitBCMDecay(float value, long timeStamp)
    {
        // Reuses an existing decay controller and re-initialises it; every call enlists the
        // component for updates.
        if (BCMDecayController == null)
        {
            BCMDecayController = new BCMDecayController();
        }
        BCMDecayController.Init(value, timeStamp);

        IsToUpdate = true;
        MainManager.BuildingManager.AddBuildComponentBCMUpdate(buildComponent);
        // The building's UI is re-initialised so it shows the decay.
        PlayerBuildComponentController.TryReInitBuildComponent(buildComponent);
    }



    //Switch state
    public void SetSwitchState(bool isStateToSwitch)
    {
        // Ignored for items that cannot switch state.
        if (BCMSwitchStateController == null)
        {
            return;
        }

        BCMSwitchStateController.IsStateToSwitch = isStateToSwitch;
        PlayerBuildComponentController.TryReInitBuildComponentOpen(buildComponent);
        // The switch-state icon follows the same flag as the controller.
        UIIconFuelRequiredPanelScript.SetIsStateToSwitch(isStateToSwitch);
    }



    //Produce
    public void ResetBCMPruduceControllersNewGame(float factor, long timeStamp)
    {
        // Sets every produce timer to the given fraction; e.g. factor 0.5 puts each slot half way
        // to full at timeStamp.
        foreach (BCMProduceController bcmProduceController in BCMProduceControllers)
        {
            bcmProduceController.NTTimerFull.SetToValue01(factor, timeStamp);
        }
    }
}
