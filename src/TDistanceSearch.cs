/*
 * Filters and orders objects by distance from a point, using one static list that every caller
 * shares. Callers add members with a position, then SearchSL removes the members outside the
 * chosen range and sorts the rest in place, returning that same list; SortBy instead orders
 * members that were added with a plain sort value. The CreateSorted helpers wrap this sequence for
 * common types and clear the shared list before and after, so members that other code added
 * earlier are lost.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class TDistanceSearch {

    public enum MODE {
        SEARCH_3D,
        SEARCH_Y_PLANE,
        SEARCH_3D_INDIVIDUAL,
        SEARCH_Y_PLANE_INDIVIDUAL,
        SEARCH3D_WITHHEIGHT
    }

    public enum SORTMODE {
        LOWEST, HIGHEST
    }

    /// <summary>
    /// This is also the list SearchSL returns, so its contents last only until the next Clear or
    /// Add.
    /// </summary>
    public static List<TDistanceMember> TDistanceMembers;

    static TDistanceSearch() {
        TDistanceMembers = new List<TDistanceMember>();
    }

    /// <summary>
    /// Returns a new list with the current entries, which later Add, Clear or search calls on the
    /// shared list leave untouched.
    /// </summary>
    public static List<TDistanceMember> CreateCopyList() {
        List<TDistanceMember> tDistanceMembersCopy = new List<TDistanceMember>(TDistanceMembers);
        return tDistanceMembersCopy;
    }

    /// <summary>
    /// individualDistance is the per-member radius, used only by the INDIVIDUAL modes; if it stays
    /// 0, such a member is always removed there, because no squared distance is below 0.
    /// </summary>
    public static void Add(object referencedObject, Vector3 position, float individualDistance = 0) {
        TDistanceMembers.Add(new TDistanceMember { ReferencedObject = referencedObject, Position = position, IndividualDistacne = individualDistance });
    }

    public static void AddWithDistanceCheck(object referencedObject, Vector3 position, Vector3 positionCheck, float maxDistance) {
        // Compares squared lengths to avoid a square root; a point exactly at maxDistance is still
        // added.
        if ((position - positionCheck).sqrMagnitude > maxDistance * maxDistance) {
            return;
        }
        TDistanceMembers.Add(new TDistanceMember { ReferencedObject = referencedObject, Position = position, IndividualDistacne = 0 });
    }

    /// <summary>
    /// Priority is read only by the SEARCH3D_WITHHEIGHT sort.
    /// </summary>
    public static void AddBCSearch(object referencedObject, Vector3 position, int priority) {
        TDistanceMembers.Add(new TDistanceMember { ReferencedObject = referencedObject, Position = position, Priority = priority });
    }

    public static List<TDistanceMember> SearchSL(Vector3 position, MODE mode = MODE.SEARCH_3D, bool debug = false) {
        return SearchSLFinal(position, float.MaxValue, mode, debug);
    }

    public static List<TDistanceMember> SearchSL(Vector3 position, float maxDistance, MODE mode = MODE.SEARCH_3D, bool debug = false) {
        return SearchSLFinal(position, maxDistance, mode, debug);
    }

    private static List<TDistanceMember> SearchSLFinal(Vector3 position, float maxDistance, MODE mode = MODE.SEARCH_3D, bool debug = false) {
        // Squaring float.MaxValue would overflow to infinity, so the no-limit case keeps it as it
        // is.
        float sqrDist = maxDistance == float.MaxValue ? float.MaxValue : maxDistance * maxDistance;
        float sqrD = 0;
        float sqrICurrent = 0;
        // Out-of-range members are removed with RemoveAt(i--), so the loop revisits the index the
        // next member shifts into; a member exactly at the limit is dropped because the test is
        // strictly less than.
        for (int i = 0; i < TDistanceMembers.Count; i++) {
            switch (mode) {
                case MODE.SEARCH_3D:
                    sqrD = Vector3.SqrMagnitude(position - TDistanceMembers[i].Position);
                    if (sqrD < sqrDist) {

                        // A kept member is rebuilt with only its object, position and squared
                        // distance, so IndividualDistacne, SortDistance and, outside
                        // SEARCH3D_WITHHEIGHT, Priority fall back to their defaults after a
                        // search.
                        TDistanceMembers[i] = new TDistanceMember {
                            ReferencedObject = TDistanceMembers[i].ReferencedObject,
                            Position = TDistanceMembers[i].Position,
                            SqrDistance = sqrD
                        };
                    } else {
                        TDistanceMembers.RemoveAt(i--);
                    }
                    break;
                case MODE.SEARCH_Y_PLANE:
                    // Uses only x and z, so differences in height do not count.
                    sqrD = Vector2.SqrMagnitude(new Vector2(position.x, position.z) - new Vector2(TDistanceMembers[i].Position.x, TDistanceMembers[i].Position.z));
                    if (sqrD < sqrDist) {
                        TDistanceMembers[i] = new TDistanceMember {
                            ReferencedObject = TDistanceMembers[i].ReferencedObject,
                            Position = TDistanceMembers[i].Position,
                            SqrDistance = sqrD
                        };
                    } else {
                        TDistanceMembers.RemoveAt(i--);
                    }
                    break;
                case MODE.SEARCH_3D_INDIVIDUAL:
                    sqrD = Vector3.SqrMagnitude(position - TDistanceMembers[i].Position);
                    // The INDIVIDUAL modes ignore maxDistance and test each member against its own
                    // radius instead.
                    sqrICurrent = (TDistanceMembers[i].IndividualDistacne) * (TDistanceMembers[i].IndividualDistacne);
                    if (sqrD < sqrICurrent) {
                        TDistanceMembers[i] = new TDistanceMember {
                            ReferencedObject = TDistanceMembers[i].ReferencedObject,
                            Position = TDistanceMembers[i].Position,
                            SqrDistance = sqrD
                        };
                    } else {
                        TDistanceMembers.RemoveAt(i--);
                    }
                    break;
                case MODE.SEARCH_Y_PLANE_INDIVIDUAL:
                    sqrD = Vector2.SqrMagnitude(new Vector2(position.x, position.z) - new Vector2(TDistanceMembers[i].Position.x, TDistanceMembers[i].Position.z));
                    sqrICurrent = (TDistanceMembers[i].IndividualDistacne) * (TDistanceMembers[i].IndividualDistacne);
                    if (sqrD < sqrICurrent) {
                        TDistanceMembers[i] = new TDistanceMember {
                            ReferencedObject = TDistanceMembers[i].ReferencedObject,
                            Position = TDistanceMembers[i].Position,
                            SqrDistance = sqrD
                        };
                    } else {
                        TDistanceMembers.RemoveAt(i--);
                    }
                    break;
                // Same 3D test as SEARCH_3D, but Priority is kept for the layered sort below.
                case MODE.SEARCH3D_WITHHEIGHT:
                    sqrD = Vector3.SqrMagnitude(position - TDistanceMembers[i].Position);
                    if (sqrD < sqrDist) {
                        TDistanceMembers[i] = new TDistanceMember {
                            ReferencedObject = TDistanceMembers[i].ReferencedObject,
                            Position = TDistanceMembers[i].Position,
                            Priority = TDistanceMembers[i].Priority,
                            SqrDistance = sqrD
                        };
                    } else {
                        TDistanceMembers.RemoveAt(i--);
                    }
                    break;
            }
        }
        if (mode == MODE.SEARCH3D_WITHHEIGHT) {
            // Orders by height ascending, then lower Priority, then nearer distance; for example,
            // two members at equal y with priorities 1 and 2 put priority 1 first even if it is
            // farther away.
            TDistanceMembers.Sort(delegate (TDistanceMember x, TDistanceMember y) {
                if (x.Position.y == y.Position.y) {
                    if (x.Priority == y.Priority) {
                        return x.SqrDistance.CompareTo(y.SqrDistance);
                    } else {
                        return x.Priority.CompareTo(y.Priority);
                    }
                }
                return x.Position.y.CompareTo(y.Position.y); 
            });
        } else {
            // Every other mode orders nearest first.
            TDistanceMembers.Sort(delegate (TDistanceMember x, TDistanceMember y) {
                return x.SqrDistance.CompareTo(y.SqrDistance);
            });
        }
        if (debug) {
            foreach (TDistanceMember m in TDistanceMembers) {
                // Logs the squared distance, not the distance.
                Log.Writeln(m.ReferencedObject + " " + m.SqrDistance + " " + m.Position + " " + position);
            }
        }
        return TDistanceMembers;
    }

    public static void AddSortMember(object referencedObject, float distance) {
        // Position stays at its default zero, so SearchSL would measure these members from the
        // origin; SortBy uses SortDistance instead.
        TDistanceMembers.Add(new TDistanceMember { ReferencedObject = referencedObject, SortDistance = distance });
    }

    /// <summary>
    /// Sorts the shared list in place by SortDistance, ascending for LOWEST and descending for
    /// HIGHEST; nothing is removed.
    /// </summary>
    public static void SortBy(SORTMODE sortMode) {
        switch (sortMode) {
            case SORTMODE.LOWEST:
                TDistanceMembers.Sort(delegate (TDistanceMember x, TDistanceMember y) {
                    return x.SortDistance.CompareTo(y.SortDistance);
                });
                break;
            case SORTMODE.HIGHEST:
                TDistanceMembers.Sort(delegate (TDistanceMember x, TDistanceMember y) {
                    return y.SortDistance.CompareTo(x.SortDistance);
                });
                break;
        }
    }

    public static void Clear() {
        TDistanceMembers.Clear();
    }

    /// <summary>
    /// Reused output list that each call clears; copy it to keep a result past the next call.
    /// </summary>
    private static List<BuildComponent> buildComponentsSorted = new List<BuildComponent>();

    /// <summary>
    /// Uses SEARCH_3D with no distance limit, so every component is returned, nearest to position
    /// first. The shared search list is cleared before and after, which discards members that other
    /// code had added.
    /// </summary>
    public static List<BuildComponent> CreateSortedBuildComponentsListSL<T>(Vector3 position, List<T> buildComponents) where T : BuildComponent {
        TDistanceSearch.Clear();
        buildComponentsSorted.Clear();
        foreach (BuildComponent bc in buildComponents) {
            TDistanceSearch.Add(bc, bc.transform.position, 0);
        }
        TDistanceSearch.SearchSL(position);
        foreach (TDistanceMember m in TDistanceSearch.TDistanceMembers) {
            buildComponentsSorted.Add((BuildComponent)m.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return buildComponentsSorted;
    }

    private static List<Npc> npcsSorted = new List<Npc>();

    /// <summary>
    /// Follows the same pattern as the build component helper, ordering nearest first by transform
    /// position.
    /// </summary>
    public static List<Npc> CreateSortedNpcsListSL(Vector3 position, List<Npc> npcs) {
        TDistanceSearch.Clear();
        npcsSorted.Clear();
        foreach (Npc bc in npcs) {
            TDistanceSearch.Add(bc, bc.transform.position, 0);
        }
        TDistanceSearch.SearchSL(position);
        foreach (TDistanceMember m in TDistanceSearch.TDistanceMembers) {
            npcsSorted.Add((Npc)m.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return npcsSorted;
    }

    private static List<AIMapPoint> aiMapPointsSorted = new List<AIMapPoint>();

    public static List<AIMapPoint> CreateSortedAIMapPointListSL(Vector3 position, List<AIMapPoint> aiMapPoints) {
        TDistanceSearch.Clear();
        aiMapPointsSorted.Clear();
        foreach (AIMapPoint bc in aiMapPoints) {
            // Measured from the position returned for the point's terrain block, not from a
            // transform.
            TDistanceSearch.Add(bc, TF.GetTerrainBlockGlobalTopMiddlePosition(bc.TerrainBlock), 0);
        }
        TDistanceSearch.SearchSL(position);
        foreach (TDistanceMember m in TDistanceSearch.TDistanceMembers) {
            aiMapPointsSorted.Add((AIMapPoint)m.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return aiMapPointsSorted;
    }

    private static List<StatusController> statusControllersSorted = new List<StatusController>();

    public static List<StatusController> CreateSortedStatusControllerListSL(Vector3 position, List<object> damageDealers) {
        TDistanceSearch.Clear();
        statusControllersSorted.Clear();
        foreach (object o in damageDealers) {
            // Objects without a status controller are skipped, so the result can be shorter than
            // the input; the rest are ordered by aim middle position.
            StatusController sc = StatusController.GetStatusControllerOfObject(o);
            if (sc != null) {
                TDistanceSearch.Add(sc, sc.GetAimMiddlePosition(), 0);
            }
        }
        TDistanceSearch.SearchSL(position);
        foreach (TDistanceMember m in TDistanceSearch.TDistanceMembers) {
            statusControllersSorted.Add((StatusController)m.ReferencedObject);
        }
        TDistanceSearch.Clear();
        return statusControllersSorted;
    }

}
