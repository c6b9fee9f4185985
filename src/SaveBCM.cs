/*
 * Gathers all saved BCM state of one build component into a single object. The fuel and produce
 * controller lists start empty. The priority, reward, forbid and burn controllers start created,
 * so a new instance already carries them. The overpowered, power, decay and weather controllers
 * and every effect list stay null until assigned. Each effect list holds entries that derive from
 * SaveBCMEffectBase. The three power controller fields share the SaveBCMFPowerController base with
 * its current and wanted on-state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveBCM
{
    public bool IsInUseColonist;
    public bool IsInUseComponent;
    public SaveBCMOverPoweredController SaveBCMOverPoweredController;
    public SaveBCMFPowerGeneratorController SaveBCMFPowerGeneratorController;
    public SaveBCMFPowerBatteryController SaveBCMFPowerBatteryController;
    public SaveBCMFPowerConsumerController SaveBCMFPowerConsumerController;
    public SaveBCMDecayController SaveBCMDecayController;
    public SaveBCMWeatherController SaveBCMWeatherController;
    public List<SaveBCMFuelController> SaveBCMFuelControllers = new List<SaveBCMFuelController>();
    public List<SaveBCMProduceController> SaveBCMProduceControllers = new List<SaveBCMProduceController>();
    public List<SaveBCMEffectEmission> SaveBCMEffectEmission;
    public List<SaveBCMEffectLightSource> SaveBCMEffectLightSource;
    public List<SaveBCMEffectParticleSystem> SaveBCMEffectParticleSystem;
    public List<SaveBCMEffectTransformUpdater> SaveBCMEffectTransformUpdater;
    public List<SaveBCMEffectSolarPanel> SaveBCMEffectSolarPanel;
    public List<SaveBCMEffectStatusView> SaveBCMEffectStatusView;
    public List<SaveBCMEffectToolMesh> SaveBCMEffectToolMesh;
    public List<SaveBCMEffectAudio> SaveBCMEffectAudio;
    public List<SaveBCMEffectAudioStatic> SaveBCMEffectAudioStatic;
    public List<SaveBCMEffectRenderers> SaveBCMEffectRenderers;
    public SaveBCMPriorityController SaveBCMPriorityController = new SaveBCMPriorityController();
    public SaveBCMRewardController SaveBCMRewardController = new SaveBCMRewardController();
    public SaveBCMForbidController SaveBCMForbidController = new SaveBCMForbidController();
    public SaveBCMBurnController SaveBCMBurnController = new SaveBCMBurnController();
}
