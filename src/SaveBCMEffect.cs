/*
 * Saves effect state for each effect of a build component. Every class derives from
 * SaveBCMEffectBase, so each entry records an Index and an IsInUse flag beside the fields of its
 * own kind. Several kinds nest timer saves that start created. SaveBCMEffectAudioStatic adds no
 * fields, so only the base pair is kept for it.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveBCMEffectBase
{
    public int Index;
    public bool IsInUse;
}

[Serializable]
public class SaveBCMEffectEmission : SaveBCMEffectBase
{
    public SaveNTTimerUpDown SaveNTTimer = new SaveNTTimerUpDown();
}

[Serializable]
public class SaveBCMEffectAudio : SaveBCMEffectBase
{
    public BCMEffectAudio.SL_SATTE SLState;
    public float TimeAudio;
}

[Serializable]
public class SaveBCMEffectAudioStatic : SaveBCMEffectBase { }

[Serializable]
public class SaveBCMEffectLightSource : SaveBCMEffectBase
{
    public SaveNTTimerLoop SaveNTTimerLoop = new SaveNTTimerLoop();
    public bool LastState;
    public SaveNTTimerUpDown SaveNTTimerUpDown = new SaveNTTimerUpDown();
}

[Serializable]
public class SaveBCMEffectRenderers : SaveBCMEffectBase
{
    public bool IsEnabled;
    public bool IsVisisble;
}

[Serializable]
public class SaveBCMEffectParticleSystem : SaveBCMEffectBase
{
    public System.Collections.Generic.List<SaveTParticleSystem> TParticleSystems = new System.Collections.Generic.List<SaveTParticleSystem>();
}

[Serializable]
public class SaveBCMEffectTransformUpdater : SaveBCMEffectBase
{
    public float CurrentRot;
    public SaveNTTimerUpDown SaveNTTimerUpDown = new SaveNTTimerUpDown();
    public float shiftValue;
    /// <summary>
    /// Starts true, so a freshly created entry records an upward shift until set otherwise.
    /// </summary>
    public bool isShiftUp = true;
}

[Serializable]
public class SaveBCMEffectSolarPanel : SaveBCMEffectBase
{
    public int PanelsLightend;
    public int PanelsShadowed;
    public float ShadowFactor;
    /// <summary>
    /// Null on a new instance; its length is whatever array gets assigned.
    /// </summary>
    public bool[] LastValues;
}

[Serializable]
public class SaveBCMEffectStatusView : SaveBCMEffectBase
{
    /// <summary>
    /// Same four fields as SaveBCMEffectSolarPanel, declared separately rather than inherited.
    /// </summary>
    public int PanelsLightend;
    public int PanelsShadowed;
    public float ShadowFactor;
    public bool[] LastValues;
}

[Serializable]
public class SaveBCMEffectToolMesh : SaveBCMEffectBase
{
    /// <summary>
    /// Starts true, so a new entry is visible unless set otherwise.
    /// </summary>
    public bool IsVisible = true;
}
