/*
 * Runs a list of particle systems as one effect. Init initializes each system, SetInUse plays or
 * stops them all, and Trigger restarts them all without changing the in-use flag. Speed and
 * visibility are passed on to each system. Load and Save carry the base in-use flag plus one save
 * entry per system.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectParticleSystem : BCMEffectBase
{
    [SerializeField]
    private List<TParticleSystem> tParticleSystems;

    public BCMEffectParticleSystem() : base()
    {
    }



    #region Init
    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            tps.Init();
        }
    }

    #endregion Init
    #region Load and Save 

    /// <summary>
    /// Saved entries are matched to systems by index, so the list must keep its order and hold at
    /// least as many systems as were saved.
    /// </summary>
    public void Load(SaveBCMEffectParticleSystem save)
    {
        Load(save as SaveBCMEffectBase);
        for (int i = 0; i < save.TParticleSystems.Count; i++)
        {
            this.tParticleSystems[i].Load(save.TParticleSystems[i]);
        }
    }

    public SaveBCMEffectParticleSystem Save()
    {
        SaveBCMEffectParticleSystem save = new SaveBCMEffectParticleSystem();
        Save(save as SaveBCMEffectBase);
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            save.TParticleSystems.Add(tps.Save(false));
        }
        return save;
    }

    #endregion Load and Save
    #region Update

    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
        // Uses the parameter rather than IsInUse, so its order relative to the base call does not
        // matter.
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            if (isInUse)
            {
                tps.Play();
            }
            else
            {
                tps.Stop();
            }
        }
    }

    public override void Trigger()
    {
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            tps.RePlay();
        }
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            tps.SetSimulationSpeed(speed);
        }
    }

        public override void SetVisible(bool isVisible)
    {
        foreach (TParticleSystem tps in this.tParticleSystems)
        {
            tps.SetVisible(isVisible);
        }
        base.SetVisible(isVisible);
    }

    #endregion Update
}
