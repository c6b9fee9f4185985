/*
 * Holds a static list of object–weight pairs, reshapes the weights with a modifier, and draws one
 * object through TChance. Callers call Clear, add entries with AddTPInfo, then call one of the
 * Get…ProbabilityObject methods; entries stay across draws until Clear is called. Calculate copies
 * the entries. With startModifier above 1 it raises below-average weights and cuts the rest, below
 * 1 it does the opposite, and then it rescales them to sum to 1. The draw methods refill TChance
 * from that result and clear TChance again afterwards, so it holds nothing between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class TProbability
{
    /// <summary>
    /// Entries added by AddTPInfo; Calculate reads them and writes only to copies.
    /// </summary>
    private static List<TProbabilityInfo> tProbabilityInfosCurrent = new List<TProbabilityInfo>();
    /// <summary>
    /// Reused result list for Calculate(float); each call overwrites it, so a returned list is only
    /// valid until the next call.
    /// </summary>
    private static List<TProbabilityInfo> tProbabilityInfosReturn = new List<TProbabilityInfo>();

    public static void Clear()
    {
        tProbabilityInfosCurrent.Clear();
    }

    public static void AddTPInfo(object referencedObject, float value)
    {
        tProbabilityInfosCurrent.Add(new TProbabilityInfo()
        {
            ReferencedObject = referencedObject,
            Value = value
        });
    }

    /// <summary>
    /// Draws an object weighted by the reshaped values as they are, with no filter and no
    /// TChance.ReverseProbabilities step.
    /// </summary>
    public static object GetNonReveredProbabilityObject(float startModifier, bool isPrintResults = false)
    {
        var probabilityInfos = Calculate(startModifier);
        TChance.Clear();
        foreach (var l in probabilityInfos)
        {
            TChance.AddTProbability(l.ReferencedObject, l.Value);
        }
        TChance.Calculate();
        if(isPrintResults)
        {
            Log.Writeln("------------------");
            TChance.TryPrintResults();
        }
        var returnValue = TChance.GetWithProbability();
        TChance.Clear();
        return returnValue;
    }

    /// <summary>
    /// Same draw as the non-reversed version, except that entries rejected by func are skipped and
    /// TChance.ReverseProbabilities runs after loading and before TChance.Calculate.
    /// </summary>
    public static object GetReveredProbabilityObject(float startModifier, Func<object, bool> func = null, bool isPrintResults = false)
    {
        var probabilityInfos = Calculate(startModifier);

        TChance.Clear();
        foreach (var l in probabilityInfos)
        {
            // A null func keeps every entry.
            if (func != null && func.Invoke(l.ReferencedObject) == false) continue;

            TChance.AddTProbability(l.ReferencedObject, l.Value);
        }
        TChance.ReverseProbabilities();
        TChance.Calculate();

        if(isPrintResults)
        {
            Log.Writeln("------------------");
            TChance.TryPrintResults();
        }

        var returnValue = TChance.GetWithProbability();
        TChance.Clear();
        return returnValue;
    }

    public static List<TProbabilityInfo> Calculate(float startModifier)
    {
        Calculate(tProbabilityInfosReturn, startModifier);
        return tProbabilityInfosReturn;
    }

    public static void Calculate(List<TProbabilityInfo> ts, float startModifier)
    {
        // Fills ts with copies, so the entries in tProbabilityInfosCurrent keep their raw values.
        ts.Clear();
        float totalProbabilitySum = 0f;

        foreach (var item in tProbabilityInfosCurrent)
        {
            ts.Add(new TProbabilityInfo() { ReferencedObject = item.ReferencedObject, Value = item.Value });
            totalProbabilitySum += item.Value;
        }

        // A modifier of exactly 1 returns the raw copies unnormalised, so they sum to whatever the
        // added values summed to.
        if (startModifier == 1f)
        {
            return;
        }

        // With no entries this is 0/0 (NaN), but the loops below then do nothing.
        float AveragePerObject = totalProbabilitySum / ts.Count;
        bool isIncreasePowerMore = startModifier > 1f;

        // Calculate influence based on mode
        // its not same as startModifier did. its different 0-1 range
        float influence = (isIncreasePowerMore) ? (1f / startModifier) : startModifier;
        // Influence is the fraction of change: modifiers 2 and 0.5 both give 0.5, and 4 and 0.25
        // both give 0.75, so the distance from 1 in either direction sets the strength.
        influence = 1 - influence; // twisted

        for (int i = 0; i < ts.Count; i++)
        {
            // Example, values 1 and 3 (sum 4, average 2) with modifier 2: 1 becomes
            // 1+(4-1)*0.5=2.5 and 3 becomes 3-3*0.5=1.5, which normalise to 0.625 and 0.375.
            if (isIncreasePowerMore)
            {
                // Decrease powerful probabilities and increase less powerful probabilities
                if (ts[i].Value < AveragePerObject)
                {
                    float offset = totalProbabilitySum - ts[i].Value;
                    ts[i].Value += offset * influence;
                }
                else
                {
                    var value = ts[i].Value;
                    ts[i].Value -= value * influence;
                }
            }
            else
            {
                // Increase powerful probabilities and decrease less powerful probabilities
                if (ts[i].Value < AveragePerObject)
                {
                    var value = ts[i].Value;
                    ts[i].Value -= value * influence;
                }
                else
                {
                    // With modifier 0.5 the same values give 1-1*0.5=0.5 and 3+(4-3)*0.5=3.5,
                    // which normalise to 0.125 and 0.875.
                    float offset = totalProbabilitySum - ts[i].Value;
                    ts[i].Value += offset * influence;
                }
            }
        }

        // Normalize the probabilities to keep the total probability the same
        float totalCalculatedProbability = 0f;

        for (int i = 0; i < ts.Count; i++)
        {
            totalCalculatedProbability += ts[i].Value;
        }

        for (int i = 0; i < ts.Count; i++)
        {
            // Divides by the new total so the results sum to 1; if every value is zero, the total
            // is zero and each result becomes NaN.
            ts[i].Value = ts[i].Value / totalCalculatedProbability;
        }
    }
}

/// <summary>
/// One object and its weight; Calculate copies these rather than sharing them.
/// </summary>
public class TProbabilityInfo
{
    public float Value;
    public object ReferencedObject;
}
