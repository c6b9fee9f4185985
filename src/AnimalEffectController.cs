/*
 * Plays and stops an animal's particle effect, chosen by TYPE, and the corpse-eating effect is the
 * only one wired up. Type records the active effect and is saved and loaded along with the
 * particle system state, while the base class saves and loads its own part.
 */
using UnityEngine;

public class AnimalEffectController : CreatureEffectController
{
    public enum TYPE
    {
        NULL,
        EAT_COPRSE,
    }

    [SerializeField]
    public TParticleSystem TParticleSystemEatCorpse;

    public Animal Animal { get; private set; }

    public TYPE Type;

    public void Init(Animal animal)
    {
        this.Animal = animal;
        TParticleSystemEatCorpse.Init();
    }

    public void Load(SaveAnimalEffectController save)
    {
        LoadBase(save);
        Type = save.Type;
        TParticleSystemEatCorpse.Load(save.SaveTParicleSystemEatCorpse);
    }

    public SaveAnimalEffectController Save()
    {
        SaveAnimalEffectController save = new SaveAnimalEffectController
        {
            Type = Type,
            SaveTParicleSystemEatCorpse = TParticleSystemEatCorpse.Save(false)
        };
        SaveBase(save);
        return save;
    }

    /// <summary>
    /// Type is set first because TryPlayEffect decides what to play from it.
    /// </summary>
    public void Play(TYPE type)
    {
        Type = type;
        TryPlayEffect();
    }

    public void Stop()
    {
        // The effect is stopped before Type is cleared, because TryStopEffect reads Type to choose
        // what to stop; clearing it first would leave the particles running.
        TryStopEffect();
        Type = TYPE.NULL;
    }

    private void TryPlayEffect()
    {
        if (Type == TYPE.EAT_COPRSE && TParticleSystemEatCorpse != null)
        {
            TParticleSystemEatCorpse.Play();
        }
    }

    private void TryStopEffect()
    {
        if (Type == TYPE.EAT_COPRSE && TParticleSystemEatCorpse != null)
        {
            TParticleSystemEatCorpse.Stop();
        }
    }

    /// <summary>
    /// The speed applies to the particle simulation whatever Type is.
    /// </summary>
    public override void SetFloatSpeed(float speed)
    {
        TParticleSystemEatCorpse.SetSimulationSpeed(speed);
    }
}
