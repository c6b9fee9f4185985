/*
 * Wraps UnityEngine.Random's single global generator with helpers for seeding, ranges and picking
 * from collections, so every draw here advances the same shared stream. SaveStateAndInitNew and
 * InitState store the previous generator state and RestoreState brings it back, letting a seeded
 * block run without disturbing other draws. When DEBUGON is set, most helpers log a fixed numeric
 * id through PrintDebug until maxCounter lines are written; ResetDebugCounter restarts the count.
 * The collection helpers share one static scratch list, Is.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public static class TRandom
{
    // Debug
    public static bool DEBUGON = false;
    public static int checkCounter = 0;
    public static int maxCounter = 200;

    private const int divider = 1000000;

    public static void ResetDebugCounter()
    {
        checkCounter = 0;
    }

    private static void PrintDebug(int value)
    {
        if (DEBUGON == false) return;

        if (checkCounter < maxCounter)
        {
            Log.Writeln("DEBUG HERE " + value);
            checkCounter++;
        }
    }

    private static UnityEngine.Random.State stateSaved;
    public static void SaveStateAndInitNew(ref int currentSeed)
    {
        stateSaved = UnityEngine.Random.state;
        UnityEngine.Random.InitState(currentSeed);
        // The new seed is drawn from the just-seeded stream, so the same input seed yields the
        // same next seed, giving callers a repeatable seed chain.
        currentSeed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue); 
    }

    public static void RestoreState()
    {
        UnityEngine.Random.state = stateSaved;
    }

    public static void InitState(int currentSeed)
    {
        // Also saves the old state, so RestoreState works after this too.
        stateSaved = UnityEngine.Random.state;
        UnityEngine.Random.InitState(currentSeed);
    }

    public static void PrintState(string msg)
    {
        Log.Writeln(Log.INFO, "TRANDOM STATE: " + RandomMaxInt() + " | " + msg);
    }

    public static Vector3 UnitSphere01()
    {
        return UnityEngine.Random.insideUnitSphere;
    }

    public static int RandomMaxInt()
    {
        PrintDebug(0);
        // Integer Range excludes its maximum, so Int32.MaxValue is never returned.
        return UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
    }

    public static float RandomMaxFloat()
    {
        PrintDebug(1);
        return UnityEngine.Random.Range(float.MinValue, float.MaxValue);
    }

    public static int GetRandomSeedNetwork()
    {
        PrintDebug(2);
        return UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
    }

    public static void SetRandomSeedNetwork(int seed)
    {
        PrintDebug(3);
        UnityEngine.Random.InitState(seed);
    }

    public static int MapULongToInt(long value)
    {
        // C# keeps the sign in %, so non-negative inputs give -500000..499999 and negative ones go
        // as low as -1499999; for example 1234567 gives 234567-500000=-265433.
        return ((int)(value % 1000000)) - 500000;
    }

    public static bool GetRandomCheck01(float check)
    { // 0 == impossible | 1 == always true

        PrintDebug(4);
        // Returning early for 0 draws no number, so the stream is not advanced; float Range can
        // return 1, so a check of 1 always passes.
        if (check == 0) return false;
        return Range(0f, 1f) <= check;
    }

    public static float Random01()
    {
        PrintDebug(5);
        return UnityEngine.Random.Range(0f, 1f);
    }

    public static float Range(float min, float max)
    {
        PrintDebug(6);
        return UnityEngine.Random.Range(min, max);
    }

    public static int Range(int min, int max)
    {
        PrintDebug(7);
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Scratch list shared by the dictionary and hash-set helpers; each call clears and refills it.
    /// </summary>
    static List<object> Is = new List<object>();

    public static int RangeIntList(List<int> list)
    {
        if (list.Count == 0) return 0;
        if (list.Count == 1) return list[0];
        // Treats the first two entries as an inclusive min and max and ignores any more; {3, 6}
        // returns 3 to 6.
        return UnityEngine.Random.Range(list[0], list[1] + 1);
    }

    public static int Range(long min, long max)
    {
        PrintDebug(8);
        // Casting to int drops the high bits of values outside the int range.
        return UnityEngine.Random.Range((int)min, (int)max);
    }

    public static float Range(Vector2 range)
    {
        PrintDebug(9);
        return UnityEngine.Random.Range(range.x, range.y);
    }

    public static int Range(Vector2Int range, bool useLast = false)
    {
        PrintDebug(10);
        // useLast makes y reachable: (2, 5) gives 2..4, or 2..5 with useLast.
        return UnityEngine.Random.Range(range.x, useLast ? (range.y + 1) : range.y);
    }

    public static T GetRandomValueOfList<T>(List<T> list)
    {
        PrintDebug(11);
        if (list.Count == 0) return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetRandomValueOfEnum<T>(int startIndex = 0)
    {
        PrintDebug(12);
        System.Array values = System.Enum.GetValues(typeof(T));
        // startIndex skips that many leading entries of Enum.GetValues.
        return (T)values.GetValue(TRandom.Range(startIndex, values.Length));
    }

    public static T GetRandomValueOfDictionary<I, T>(Dictionary<I, T> dict, I expectThis)
    {
        PrintDebug(13);
        Is.Clear();
        foreach (var item in dict)
        {
            Is.Add(item.Key);
        }
        // Removes the first matching key so it cannot be picked.
        Is.Remove(expectThis);
        return dict[(I)TRandom.GetRandomValueOfList(Is)];
    }

    public static T GetRandomValueOfDictionary<I, T>(Dictionary<I, T> dict)
    {
        PrintDebug(13);
        Is.Clear();
        foreach (var item in dict)
        {
            Is.Add(item.Key);
        }
        return dict[(I)TRandom.GetRandomValueOfList(Is)];
    }

    public static I GetRandomKeyOfDictionary<I, T>(Dictionary<I, T> dict)
    {
        PrintDebug(13);
        Is.Clear();
        foreach (var item in dict)
        {
            Is.Add(item.Key);
        }
        return (I)TRandom.GetRandomValueOfList(Is);
    }

    public static I GetFirstKeyOfDictionary<I, T>(Dictionary<I, T> dict)
    {
        PrintDebug(13);
        Is.Clear();
        foreach (var item in dict)
        {
            Is.Add(item.Key);
            break;
        }
        // Expects a non-empty dictionary; with none, Is[0] is out of range.
        return (I)Is[0];
    }

    public static T GetRandomValueOfHashSet<T>(HashSet<T> set, T expectThis)
    {
        PrintDebug(13);
        Is.Clear();
        foreach (var item in set)
        {
            Is.Add(item);
        }
        Is.Remove(expectThis);
        return (T)TRandom.GetRandomValueOfList(Is);
    }

    public static List<T> GetRandomListValueOfHashSet<T>(HashSet<T> set)
    {
        PrintDebug(13);
        // A fresh list rather than Is, so the caller can keep it.
        List<T> IsRand = new List<T>();
        foreach (var item in set)
        {
            IsRand.Add(item);
        }
        ShuffleListRandom(IsRand);
        return IsRand;
    }

    public static void GetRandomValuesOfList<T, L>(List<T> listMain, List<L> listFill, int count)
    {
        PrintDebug(14);
        for (int i = 0; i < listMain.Count; i++)
        {
            // Selection sampling: each element is taken with chance (still needed)/(still unseen),
            // which gives each element equal odds. For example, picking 2 from 4 starts at 2/4,
            // and once needed equals unseen the chance is 1, so the rest are forced. Entries
            // already in listFill count toward count.
            float chance = (float)(count - listFill.Count) / (listMain.Count - i);
            float r01 = Random01();
            if (chance >= r01)
            {
                listFill.Add((L)(object)listMain[i]);
                if (listFill.Count >= count) break;
            }
        }
        // Selection keeps source order, so the picks are shuffled afterwards.
        ShuffleListRandom(listFill);
    }

    public static void ShuffleListRandom<T>(List<T> l)
    {
        PrintDebug(15);
        for (int i = 0; i < l.Count; i++)
        {
            // Fisher–Yates: index i swaps with a random index from i to the end, possibly itself.
            int randomIndex = TRandom.Range(i, l.Count);
            T value1 = l[i];
            T value2 = l[randomIndex];
            l[i] = value2;
            l[randomIndex] = value1;
        }
    }

    public static float CreateRandomDegreeStep(float degree, int maxOuts)
    {
        // Picks a whole multiple from -maxOuts to maxOuts; degree 15 with maxOuts 2 yields -30,
        // -15, 0, 15 or 30.
        int multi = TRandom.Range(-maxOuts, maxOuts + 1);
        return degree * multi;
    }
}
