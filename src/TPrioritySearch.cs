/*
 * Groups objects by an integer priority together with a position, and returns the members of one
 * priority in the order that TDistanceSearch leaves them after a 3D search from a given point.
 * TPrioritySearch keeps one global table. TPriorityInstance repeats the same logic with its own
 * table, but both use the static TDistanceSearch, clearing it before and after each query. The
 * returned list is the same object on every query of a table and is refilled each time, so callers
 * who keep results must copy them first.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TPrioritySearch
{
    /// <summary>
    /// Clear keeps the keys and empties only their lists, so repeated fill-and-clear cycles reuse
    /// the lists.
    /// </summary>
    private static Dictionary<int, List<TPriorityMember>> TPriorityTable = new Dictionary<int, List<TPriorityMember>>();

    /// <summary>
    /// Result buffer returned by every query; the next query clears and refills it.
    /// </summary>
    public static List<TPriorityMember> tPriorityMemersSL = new List<TPriorityMember>();

    public static void Clear()
    {
        foreach (var b in TPriorityTable)
        {
            b.Value.Clear();
        }
    }

    public static void Add(object referencedObject, int priority, Vector3 position)
    {
        TPriorityMember tp = new TPriorityMember()
        {
            ReferencedObject = referencedObject,
            Priority = priority,
            Position = position
        };

        // Duplicates are kept, so adding the same object twice lists it twice.
        if (TPriorityTable.ContainsKey(priority))
        {
            TPriorityTable[priority].Add(tp);
        }
        else
        {
            TPriorityTable.Add(priority, new List<TPriorityMember> { tp });
        }   
    }

    public static List<TPriorityMember> GetTPriorityMembersListByDistance(int priority, Vector3 position)
    {
        tPriorityMemersSL.Clear();

        // An unknown or emptied priority returns the empty buffer without touching
        // TDistanceSearch.
        if (TPriorityTable.ContainsKey(priority) == false)
            return tPriorityMemersSL;

        List<TPriorityMember> TPML = TPriorityTable[priority];

        if (TPML.Count == 0)
            return tPriorityMemersSL;

        // Wipes whatever TDistanceSearch held, so no other user may be between its own Add and its
        // read when this runs.
        TDistanceSearch.Clear();

        foreach (TPriorityMember b in TPML)
        {
            // Each member is itself registered as the referenced object, which lets the results be
            // cast back below.
            TDistanceSearch.Add(b, b.Position, 0);
        }

        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            // The cast holds because only TPriorityMember objects were added since the Clear
            // above.
            tPriorityMemersSL.Add((TPriorityMember)tdm.ReferencedObject);
        }

        TDistanceSearch.Clear();

        return tPriorityMemersSL;
    }
}

/// <summary>
/// Same behaviour as TPrioritySearch, but with a table and buffer per object; TDistanceSearch is
/// still shared.
/// </summary>
public class TPriorityInstance
{
    private Dictionary<int, List<TPriorityMember>> TPriorityTable = new Dictionary<int, List<TPriorityMember>>();
    public List<TPriorityMember> tPriorityMemersSL = new List<TPriorityMember>();

    public void Clear()
    {
        foreach (var b in TPriorityTable)
        {
            b.Value.Clear();
        }
    }

    public void Add(object referencedObject, int priority, Vector3 position)
    {
        TPriorityMember tp = new TPriorityMember()
        {
            ReferencedObject = referencedObject,
            Priority = priority,
            Position = position
        };

        if (TPriorityTable.ContainsKey(priority))
        {
            TPriorityTable[priority].Add(tp);
        }
        else
        {
            TPriorityTable.Add(priority, new List<TPriorityMember> { tp });
        }
    }

    public List<TPriorityMember> GetTPriorityMembersListByDistance(int priority, Vector3 position)
    {
        tPriorityMemersSL.Clear();

        if (TPriorityTable.ContainsKey(priority) == false)
            return tPriorityMemersSL;

        List<TPriorityMember> TPML = TPriorityTable[priority];

        if (TPML.Count == 0)
            return tPriorityMemersSL;

        TDistanceSearch.Clear();

        foreach (TPriorityMember b in TPML)
        {
            TDistanceSearch.Add(b, b.Position, 0);
        }

        TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            tPriorityMemersSL.Add((TPriorityMember)tdm.ReferencedObject);
        }

        TDistanceSearch.Clear();

        return tPriorityMemersSL;
    }
}

public partial class TPriorityMember
{
    /// <summary>
    /// One entry per Add; Priority repeats the table key it is stored under.
    /// </summary>
    public object ReferencedObject;
    public int Priority;
    public Vector3 Position;
}
