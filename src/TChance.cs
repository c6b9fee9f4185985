/*
 * Keeps a static list of weighted entries and picks one at random in proportion to its weight.
 * Entries are added with a raw weight, Calculate turns the weights into cumulative thresholds, and
 * the GetWithProbability overloads compare a random draw against those thresholds, so Calculate
 * has to run after the list changes and before drawing. GetProbabilityList repeats calculate, draw
 * and remove to build an order without repeats, and it empties the shared list as it goes. A
 * separate list of item chances splits a whole count among entries by their fractions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TChance {

    private static List<TChanceMember> tProbabilityMembers = new List<TChanceMember>();

    /// <summary>
    /// Reused result of GetProbabilityList; each call clears it, so a caller holding the returned
    /// list sees it change on the next call.
    /// </summary>
    private static List<object> objects = new List<object>();

    /// <summary>
    /// TPVal is the cumulative share up to and including this entry, and TPReal is the entry's own
    /// share; both are set by Calculate.
    /// </summary>
    public class TChanceMember {
        public object ReferencedObject;
        public float TPVal;
        public float ProbabilityValue;
        public float TPReal;
    }

    public static void AddTProbability(object referencedObject, float probabilityValue) {
        tProbabilityMembers.Add(new TChanceMember { ReferencedObject = referencedObject, ProbabilityValue = probabilityValue });
    }

    /// <summary>
    /// Removes only the first entry whose reference equals the given object; later duplicates stay.
    /// </summary>
    public static void RemoveProbability(object referencedObject) {
        for (int i = 0; i < tProbabilityMembers.Count; i++) {
            if (tProbabilityMembers[i].ReferencedObject == referencedObject) {
                tProbabilityMembers.RemoveAt(i--);
                return;
            }
        }
    }

    public static void Clear() {
        tProbabilityMembers.Clear();
    }

    public static bool IsEmpty() {
        return tProbabilityMembers.Count == 0;
    }

    /// <summary>
    /// Each weight v becomes 1/v, so weights 2 and 4 become 0.5 and 0.25, which now favours the
    /// entry that had the lower value; run Calculate afterwards.
    /// </summary>
    public static void ReverseProbabilities() {
        foreach (TChanceMember member in tProbabilityMembers) {
            member.ProbabilityValue = 1f / member.ProbabilityValue;
        }
    }

    /// <summary>
    /// Example: weights 1 and 3 give a total of 4, so TPVal becomes 0.25 and 1.0 and TPReal becomes
    /// 0.25 and 0.75.
    /// </summary>
    public static void Calculate() {
        float max = 0f;
        foreach (TChanceMember member in tProbabilityMembers) {
            max += member.ProbabilityValue;
        }
        float current = 0f;
        foreach (TChanceMember member in tProbabilityMembers) {
            current += member.ProbabilityValue;
            member.TPVal = current / max;
            member.TPReal = member.ProbabilityValue / max;
        }
    }

    /// <summary>
    /// Returns the first entry whose cumulative threshold is above the draw, so with thresholds
    /// 0.25 and 1.0 a draw of 0.5 picks the second. A draw of 1 or more, which no threshold
    /// exceeds, falls back to the last entry; any other unmatched draw gives null.
    /// </summary>
    private static object GetWithProbability(List<TChanceMember> ts, float probability) {
        foreach (TChanceMember t in ts) {
            if (probability < t.TPVal) {
                return t.ReferencedObject;
            }
        }
        if (probability >= 1f && ts.Count != 0) {
            return ts[ts.Count - 1].ReferencedObject;
        }
        return null;
    }

    private static object GetWithProbability(float probability) {
        return GetWithProbability(tProbabilityMembers, probability);
    }

    public static System.Object GetWithProbability() {
        float probability = TRandom.Range(0f, 1f);
        return GetWithProbability(probability);
    }

    public static System.Object GetWithProbability(List<TChanceMember> ts) {
        float probability = TRandom.Range(0f, 1f);
        return GetWithProbability(ts, probability);
    }

    /*
     * Max iterations is 100. Not more.
     */
    public static List<object> GetProbabilityList() {
        objects.Clear();
        // Recalculating each round renormalises the remaining weights after the previous pick is
        // removed, so a picked entry cannot be drawn again.
        for (int i = 0; i < 100 && tProbabilityMembers.Count != 0; i++) {
            Calculate();
            object o = GetWithProbability();
            objects.Add(o);
            RemoveTChanceMemeberByObject(o);
        }
        return objects;
    }

    private static void RemoveTChanceMemeberByObject(object o) {
        for (int i = 0; i < tProbabilityMembers.Count; i++) {
            if (tProbabilityMembers[i].ReferencedObject == o) {
                tProbabilityMembers.RemoveAt(i);
                return;
            }
        }
    }

    public static void PrintResults() {
        foreach (TChanceMember member in tProbabilityMembers) {
            Log.Writeln(member.ReferencedObject + " | " + member.TPReal);
        }
    }

    public static List<TChanceMember> GetChanceMembers() {
        return tProbabilityMembers;
    }

    public static List<TChanceMember> GetChanceMembersCopy() {
        // Builds a new list that holds the same member objects, so removals from it leave the
        // shared list intact, but field edits show in both.
        List<TChanceMember> l = new List<TChanceMember>(tProbabilityMembers);
        return l;
    }

    public static void TryPrintResults() {
        // Logs only the listed types, each by its title or title key, and skips any other object.
        foreach (TChanceMember member in tProbabilityMembers) {
            if (member.ReferencedObject is Item) {
                Log.Writeln(((Item)member.ReferencedObject).PSIItem.Title + " | " + member.TPReal);
            }
            if (member.ReferencedObject is NpcTraitInfo) {
                Log.Writeln(((NpcTraitInfo)member.ReferencedObject).Title + " | " + member.TPReal);
            }
            if (member.ReferencedObject is StatusBodyPartInfo.StatusBodyPart) {
                Log.Writeln(((StatusBodyPartInfo.StatusBodyPart)member.ReferencedObject).TitleKey + " | " + member.TPReal);
            }
            if (member.ReferencedObject is StatusBodyPartInfo.StatusBodyPartHitInfo) {
                Log.Writeln(((StatusBodyPartInfo.StatusBodyPartHitInfo)member.ReferencedObject).StatusBodyPart.TitleKey + " | " + member.TPReal);
            }
            if (member.ReferencedObject is AIHerdSpawnInfoContainer) {
                Log.Writeln(((AIHerdSpawnInfoContainer)member.ReferencedObject).ItemCreature.PSIItem.Title + " | " + member.TPReal);
            }
        }
    }

    /*
     * ITEMCHANCE
     */

    public static List<TChanceItemChance> TChanceItemChances = new List<TChanceItemChance>();

    public class TChanceItemChance {
        public object ReferencedObject;
        public int Count;
        public float Value;
        public float OverFlow;
    }

    public static void ClearItemChances() {
        TChanceItemChances.Clear();
    }

    public static void AddItemChance(object referencedObect, float chance) {
        TChanceItemChances.Add(new TChanceItemChance { ReferencedObject = referencedObect, Value = chance });
    }

    /// <summary>
    /// Splits maxValue by largest remainder: each entry first gets its truncated product, then the
    /// entries with the biggest fractions gain one each until the sum reaches maxValue. For
    /// example, maxValue 6 and values 0.25, 0.25 and 0.5 give 1.5, 1.5 and 3, so the counts are 1,
    /// 1 and 3 with a sum of 5, and the first entry after the sort rises to 2, making the total 6.
    /// </summary>
    public static void CalculateItemChances(int maxValue) {
        foreach (TChanceItemChance itemChance in TChanceItemChances) {
            float val = maxValue * itemChance.Value;
            itemChance.OverFlow = val % 1;
            itemChance.Count = (int)val;
        }
        int sum = 0;
        foreach (TChanceItemChance itemChance in TChanceItemChances) {
            sum += itemChance.Count;
        }
        // Sorts the shared list in place, so earlier index positions no longer hold.
        TChanceItemChances.Sort(delegate (TChanceItemChance x, TChanceItemChance y) {
            return y.OverFlow.CompareTo(x.OverFlow);
        });
        for (int i = 0; i < TChanceItemChances.Count; i++) {
            if (sum >= maxValue) {
                break;
            }
            TChanceItemChances[i].Count += 1;
            sum += 1;
        }
    }

    /// <summary>
    /// Recomputes every entry, then returns the first one whose reference matches, or null if none
    /// does.
    /// </summary>
    public static TChanceItemChance CalculateTItemChanceFor(object referencedObect, int maxValue) {
        CalculateItemChances(maxValue);
        foreach (TChanceItemChance i in TChanceItemChances) {
            if (i.ReferencedObject == referencedObect) {
                return i;
            }
        }
        return null;
    }

}
