using UnityEngine;

/// <summary>
/// One entry of TDistanceSearch: the object searched for, where it stands and the distance values
/// a search or sort fills in. A struct, so list entries are replaced, not changed in place.
/// </summary>
public struct TDistanceMember
{
    public object ReferencedObject;
    public Vector3 Position;
    public float SqrDistance;
    public float IndividualDistacne;
    public int Priority;
    public float SortDistance;
}
