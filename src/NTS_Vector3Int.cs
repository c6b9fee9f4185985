/*
 * Mirrors a Vector3Int as a struct with int fields X, Y and Z; both conversions copy every
 * component unchanged.
 */
using UnityEngine;

public struct NTS_Vector3Int
{
    public int X;
    public int Y;
    public int Z;

    public static NTS_Vector3Int ConvertFrom(Vector3Int vec)
    {
        NTS_Vector3Int nTS_Vector3Int = new NTS_Vector3Int()
        {
            X = vec.x,
            Y = vec.y,
            Z = vec.z,
		};
        return nTS_Vector3Int;
    }
    public static Vector3Int ConvertTo(NTS_Vector3Int nts)
    {
        Vector3Int vec = new Vector3Int()
        {
            x = nts.X,
            y = nts.Y,
            z = nts.Z,
        };
        return vec;
    }
}
