/*
 * While it rains, this picks one exposed, powered building component from time to time and spawns
 * a short circuit on it. SetRaining switches the state and resets both timers from difficulty
 * settings. UpdateServer then checks the wait timer first and the next timer second, and a
 * successful MakeShortCircuitAction restarts the wait. IsRaining and both timers are saved; the
 * candidate list is rebuilt on every attempt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIETShortCircuitController
{
    public bool IsRaining = false;

    public NTTimerCoolDown NTTimerNext = new NTTimerCoolDown(4000);
    public NTTimerCoolDown NTTimerWait = new NTTimerCoolDown(2000);

    /// <summary>
    /// A reused scratch list, cleared at the start of each attempt.
    /// </summary>
    private List<BuildComponent> buildComponents = new List<BuildComponent>();

    public void Load(SaveAIETShortCircuitController save)
    {
        IsRaining = save.IsRaining;

        NTTimerNext.Load(save.NTTimerNext);
        NTTimerWait.Load(save.NTTimerWait);
    }

    public SaveAIETShortCircuitController Save()
    {
        return new SaveAIETShortCircuitController
        {
            IsRaining = IsRaining,

            NTTimerNext = NTTimerNext.Save(),
            NTTimerWait = NTTimerWait.Save()
        };
    }

    public void UpdateServer()
    {
        if(!IsRaining)
        {
            return;
        }

        NTTimerWait.Update();
        if(!NTTimerWait.Check())
        {
            return;
        }

        NTTimerNext.Update();
        // An attempt that comes due restarts the next timer whether or not it finds a target; only
        // a success touches the wait timer.
        if(NTTimerNext.Check())
        {
            NTTimerNext.SetMin();
            //generate/try short circuit action at random object

            bool result = MakeShortCircuitAction();

            if(result)
            {
                NTTimerWait.SetMin();
            }
        }

    }

    /// <summary>
    /// Called when rain starts and when it stops; both timer durations are read again and scaled by
    /// 1000. Example: a draw of 12.5 from the probability range gives a next-timer duration of
    /// 12500.
    /// </summary>
    public void SetRaining(bool isRaining)
    {
        IsRaining = isRaining;

        //init the random timing value
        NTTimerNext.ReInit((long)(TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_SHORTCIRCUIT_PROBABILITY) * (float)1000));
        NTTimerNext.SetMin();

        NTTimerWait.ReInit((long)(AIDifficultyManager.DIFF_MODIFIER_SHORTCIRCUIT_COOLDOWN * (float)1000));
        NTTimerWait.SetMax();
    }

    //try to make a shortcircuit action
    public bool MakeShortCircuitAction()
    {
        // This uses two random stages. Each component that is outdoors, has valid power and has
        // every power controller it carries switched on is rolled against its own short-circuit
        // probability, and a probability of zero skips the roll. One component that passed is then
        // picked at random. A null pick returns false and leaves the wait timer as it was.
        buildComponents.Clear();
        foreach(KeyValuePair<Vector2Int, BuildWeatherManager.BuildComponentLocationInfo> keyValuePair in BuildWeatherManager.BuildComponentWILocationInfos)
        {
            foreach(BuildComponent buildComponent in keyValuePair.Value.BuildComponents)
            {
                if (buildComponent.BCM.BCMWeatherController.IsUnderRoof)
                {
                    continue;
                }

                if (!buildComponent.BCM.IsPowerValid())
                {
                    continue;
                }

                if(buildComponent.BCM.BCMPowerGeneratorController != null)
                {
                    if(!buildComponent.BCM.BCMPowerGeneratorController.IsOnCurrent())
                    {
                        continue;
                    }
                }
                if(buildComponent.BCM.BCMPowerBatteryController != null)
                {
                    if (!buildComponent.BCM.BCMPowerBatteryController.IsOnCurrent())
                    {
                        continue;
                    }
                }
                if(buildComponent.BCM.BCMPowerConsumerController != null)
                {
                    if (!buildComponent.BCM.BCMPowerConsumerController.IsOnCurrent())
                    {
                        continue;
                    }
                }

                float probability = buildComponent.BCM.BCMEffectTypeController.GetShortCircuitProbability();

                float val = TRandom.Random01();

                if(probability != (float)0 && TRandom.Random01() < probability)
                {
                    buildComponents.Add(buildComponent);
                }

            }
        }

        BuildComponent randomBuildComponent = TRandom.GetRandomValueOfList(buildComponents);
        if(randomBuildComponent == null)
        {
            Log.Writeln("SC: null");
            return false;
        }

        AIEventManager.SpawnShortCircuitOnObject(randomBuildComponent);

        Log.Writeln("SC: " + randomBuildComponent.ItemBuildComponent.PSIItem.Title);

        return true;
    }
}
