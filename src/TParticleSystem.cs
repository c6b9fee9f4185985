/*
 * Wraps a ParticleSystem and every particle system below it, so they can be played, stopped,
 * hidden, frozen and saved as one. Init walks the hierarchy once and records each system's
 * starting simulation speed. SetSimulationSpeed and SetSimulationSpeedTo1 work from those recorded
 * speeds, so before Init they change nothing. Save captures the stopped or playing state, the
 * elapsed time and the random seed. Load applies the seed, fast-forwards to the saved time and
 * then freezes speeds at zero. Play and Stop act only when the tracked State field differs from
 * the requested one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TParticleSystem
{
    [SerializeField]
    public ParticleSystem ParticleSystemMain;
    public STATE State;
    public bool IsInit = false;

    [SerializeField]
    protected List<TParticleSubSystem> tParticleSubsystems = new List<TParticleSubSystem>();

    public SPEED_MODE SpeedMode = SPEED_MODE.PARTICLE;

    public enum STATE
    {
        STOP,
        PLAY
    }

    public enum SPEED_MODE
    {
        DEFAULT,
        PARTICLE
    }

    /// <summary>
    /// Scratch list shared by all instances and filled only during Init; each Init clears it first,
    /// so its contents mean nothing outside that call.
    /// </summary>
    private static List<ParticleSystem> particleSystems = new List<ParticleSystem>();

    public TParticleSystem()
    {
    }

    public void Init()
    {
        if (ParticleSystemMain == null)
            return;

        // Init runs once per instance, so later changes to the hierarchy or to its speeds are not
        // picked up.
        if (IsInit == true)
            return;

        IsInit = true;

        particleSystems.Clear();
        tParticleSubsystems.Clear();

        Tools.GetAllParticleSystems(ParticleSystemMain.transform, particleSystems);

        for (int i = 0; i < particleSystems.Count; i++)
        {
            // Each wrapper keeps the system's simulation speed as it is now; later speed changes
            // multiply this stored value instead of replacing it.
            tParticleSubsystems.Add(new TParticleSubSystem(particleSystems[i]));
        }
    }

    /// <summary>
    /// Plays and then stops at once, leaving the system stopped; State is not changed.
    /// </summary>
    public void PreWarm()
    {
        if (ParticleSystemMain == null)
            return;

        ParticleSystemMain.Play();
        ParticleSystemMain.Stop();
    }

    /// <summary>
    /// Restores a snapshot from Save. A looping system saved as STOP is only stopped and frozen.
    /// Any other system is fast-forwarded to the saved time, played and frozen at speed zero, and
    /// it is stopped again if the snapshot says STOP.
    /// </summary>
    public void Load(SaveTParticleSystem save)
    {
        if (ParticleSystemMain == null)
            return;

        State = save.State;

        // The seed assignment is wrapped so that an exception from it does not end the load.
        try
        {
            ParticleSystemMain.randomSeed = save.Seed;
        }
        catch { }

        if (State == STATE.STOP)
        {
            if (ParticleSystemMain.main.loop)
            {
                ParticleSystemMain.Stop();
                SetSimulationSpeed(0);
                return;
            }
        }

        // Puts every subsystem back at its recorded speed, or at the fast-forward modifier in
        // PARTICLE mode, before fast-forwarding.
        SetSimulationSpeedTo1();

        // Simulate includes children and, by default, restarts before it advances by save.Time, so
        // the result does not depend on where playback was.
        ParticleSystemMain.Simulate(save.Time, true);

        ParticleSystemMain.Play();

        // In the default PARTICLE mode the zero argument is ignored and the special modifier is
        // applied instead.
        SetSimulationSpeed(0);

        if (State == STATE.STOP)
            ParticleSystemMain.Stop();
    }

    /// <summary>
    /// Alternative to Load() - without re-simulate
    /// </summary>
    public void LoadNotLoop(SaveTParticleSystem save)
    {
        if (ParticleSystemMain == null)
            return;

        State = save.State;
        
        // Only the saved State is taken and speed zero applied; time and seed are not restored,
        // and nothing is played or stopped.
        SetSimulationSpeed(0);
    }

    public SaveTParticleSystem Save(bool check = false)
    {
        // Without a main system, an empty snapshot is returned.
        if (ParticleSystemMain == null)
            return new SaveTParticleSystem();

        SaveTParticleSystem save = new SaveTParticleSystem();

        if (check)
            Log.Writeln(IsStopped() + " isStopped");

        // A system that has actually stopped is saved as STOP at time 0, whatever State says;
        // check only adds a log line.
        if (IsStopped())
        {
            save.State = STATE.STOP;
            save.Time = 0;
        }
        else
        {
            save.State = State;
            save.Time = ParticleSystemMain.time;
        }

        save.Seed = ParticleSystemMain.randomSeed;

        return save;
    }

    /// <summary>
    /// In DEFAULT mode speed scales each subsystem's recorded speed, so 0 freezes and 1 restores.
    /// In PARTICLE mode the argument is ignored and NTTimeManager.SPEED_MODIFIER_SPECIAL is used.
    /// Writing through the MainModule copy still reaches the system, because Unity's module structs
    /// forward to it.
    /// </summary>
    public void SetSimulationSpeed(float speed)
    {
        foreach (TParticleSubSystem tpSubSystem in tParticleSubsystems)
        {
            ParticleSystem.MainModule main = tpSubSystem.ParticleSytem.main;
            try
            {
                if (SpeedMode == SPEED_MODE.DEFAULT)
                    main.simulationSpeed = tpSubSystem.SimulationSpeed * speed;
                else
                    main.simulationSpeed = tpSubSystem.SimulationSpeed * NTTimeManager.SPEED_MODIFIER_SPECIAL;
            }
            catch { }
        }
    }

    /// <summary>
    /// Matches SetSimulationSpeed(1) only in DEFAULT mode; PARTICLE mode uses
    /// Settings.SPEED_MODIFIER_FF_SPECIAL here.
    /// </summary>
    public void SetSimulationSpeedTo1()
    {
        foreach (TParticleSubSystem tpSubSystem in tParticleSubsystems)
        {
            ParticleSystem.MainModule main = tpSubSystem.ParticleSytem.main;
            try
            {
                if (SpeedMode == SPEED_MODE.DEFAULT)
                    main.simulationSpeed = tpSubSystem.SimulationSpeed * 1;
                else
                    main.simulationSpeed = tpSubSystem.SimulationSpeed * Settings.SPEED_MODIFIER_FF_SPECIAL;
            }
            catch { }
        }
    }

    /// <summary>
    /// Toggles only the renderers, so simulation keeps running while hidden; subsystems without a
    /// ParticleSystemRenderer are skipped.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        foreach (TParticleSubSystem tpSubSystem in tParticleSubsystems)
        {
            ParticleSystemRenderer psr = tpSubSystem.ParticleSytem.gameObject.GetComponent<ParticleSystemRenderer>();

            if (psr != null)
                psr.enabled = isVisible;
        }
    }

    /// <summary>
    /// Acts on the system directly, neither checking nor updating State.
    /// </summary>
    public void RePlay()
    {
        ParticleSystemMain.Stop();
        ParticleSystemMain.Play();
    }

    /// <summary>
    /// Goes through the State-gated Stop and Play: from PLAY both act, from STOP only Play does,
    /// and State ends as PLAY.
    /// </summary>
    public void StopStart()
    {
        Stop();
        Play();
    }

    public void SimulateTime(float time)
    {
        if (ParticleSystemMain == null)
            return;

        ParticleSystemMain.Simulate(time, true);
    }

    public void Play()
    {
        if (ParticleSystemMain == null)
            return;

        // Gated on the tracked State, so a system that finished by itself while State stayed PLAY
        // is not restarted here.
        if (State == STATE.PLAY)
            return;

        ParticleSystemMain.Play();
        State = STATE.PLAY;
    }

    public void Stop()
    {
        if (ParticleSystemMain == null)
            return;

        if (State == STATE.STOP)
            return;

        ParticleSystemMain.Stop();
        State = STATE.STOP;
    }

    public void StopFull()
    {
        // Stops the whole hierarchy and clears its live particles, whatever State was.
        ParticleSystemMain.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        State = STATE.STOP;
    }

    /// <summary>
    /// Fast-forwards by one full duration from a restart, with subsystems at their normal speeds in
    /// DEFAULT mode, and then freezes them.
    /// </summary>
    public void LoadToMax()
    {
        if (ParticleSystemMain == null)
            return;

        SetSimulationSpeed(1);
        ParticleSystemMain.Simulate(ParticleSystemMain.main.duration, true, true);
        SetSimulationSpeed(0);
    }

    public bool IsStopped()
    {
        if (ParticleSystemMain == null)
        {
            // With no main system this reports not stopped.
            return false;
        }
        return ParticleSystemMain.isStopped;
    }

    [System.Serializable]
    protected class TParticleSubSystem
    {
        public ParticleSystem ParticleSytem;
        public float SimulationSpeed;

        /// <summary>
        /// The speed is read once, at creation.
        /// </summary>
        public TParticleSubSystem(ParticleSystem p)
        {
            ParticleSytem = p;

            ParticleSystem.MainModule main = p.main;

            SimulationSpeed = main.simulationSpeed;
        }
    }
}
