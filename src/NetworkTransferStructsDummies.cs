/*
 * Holds plain transfer structs that carry game state as primitive arrays and flags. ConvertFrom
 * flattens an NpcJobController's three job-section lists into parallel arrays. NTS_NTCoopUpdate
 * offers Null() as an explicit empty-state marker.
 */
using UnityEngine;

public struct NTS_StateUpdateNpcJobSections
{
    public int NpcID;
    public byte[] Priorities;
    public bool[] IsOn;

    public byte[] PrioritiesSubDoctor;
    public bool[] IsOnSubDoctor;

    public byte[] PrioritiesSubPrisonGuard;
    public bool[] IsOnSubPrisonGuard;

    /// <summary>
    /// Each list maps to a byte array and a bool array of its own length, with index i in both
    /// describing element i. With three sections, Priorities and IsOn each get length 3. Empty
    /// lists give zero-length arrays, and a null n throws when NpcID is read.
    /// </summary>
    public static NTS_StateUpdateNpcJobSections ConvertFrom(NpcJobController n)
    {
        NTS_StateUpdateNpcJobSections nTS_StateUpdateNpcJobSections = new NTS_StateUpdateNpcJobSections()
        {
            NpcID = n.Npc.NTIdentity.ID,

            Priorities = new byte[n.NpcJobSections.Count],
            IsOn = new bool[n.NpcJobSections.Count],

            PrioritiesSubDoctor = new byte[n.NpcJobSubSectionsDoctor.Count],
            IsOnSubDoctor = new bool[n.NpcJobSubSectionsDoctor.Count],

            PrioritiesSubPrisonGuard = new byte[n.NpcJobSubSectionsPrisonGuard.Count],
            IsOnSubPrisonGuard = new bool[n.NpcJobSubSectionsPrisonGuard.Count],
        };
        for (int i = 0; i < n.NpcJobSections.Count; i++)
        {
            nTS_StateUpdateNpcJobSections.Priorities[i] = n.NpcJobSections[i].Priority;
            nTS_StateUpdateNpcJobSections.IsOn[i] = n.NpcJobSections[i].IsOn;
        }
        for (int i = 0; i < n.NpcJobSubSectionsDoctor.Count; i++)
        {
            nTS_StateUpdateNpcJobSections.PrioritiesSubDoctor[i] = n.NpcJobSubSectionsDoctor[i].Priority;
            nTS_StateUpdateNpcJobSections.IsOnSubDoctor[i] = n.NpcJobSubSectionsDoctor[i].IsOn;
        }
        for (int i = 0; i < n.NpcJobSubSectionsPrisonGuard.Count; i++)
        {
            nTS_StateUpdateNpcJobSections.PrioritiesSubPrisonGuard[i] = n.NpcJobSubSectionsPrisonGuard[i].Priority;
            nTS_StateUpdateNpcJobSections.IsOnSubPrisonGuard[i] = n.NpcJobSubSectionsPrisonGuard[i].IsOn;
        }
        return nTS_StateUpdateNpcJobSections;
    }
}

public struct NTS_NTCoopUpdate
{
    public int AIPlayerIDThis;
    public byte CoopMode;
    /// <summary>
    /// Set only by Null(). A default-constructed value reads as non-null, with AIPlayerIDThis 0,
    /// CoopMode 0 and NTS_ShareTypes null.
    /// </summary>
    public bool IsNull;
    public NTS_ShareType[] NTS_ShareTypes;

    public static NTS_NTCoopUpdate Null()
    {
        return new NTS_NTCoopUpdate() { IsNull = true };
    }
}
