/*
 * Describes one side plane of a wall: whether it is visible, two indices, a texture wall index and
 * a corner material value.
 */
using UnityEngine;
using System;

[System.Serializable()]
public struct WallSidePlaneInfo
{
    public bool IsVisible;
    public int Index0;
    public int Index1;
    public int TextureWallIndex;
    public int CornerMat;

    /***************************************************/
    /*********** Start GLobal Methods ******************/
    /***************************************************/
    //****BEGIN EDIT****//
    public bool SameIndex0()
    {
        // True only when both indices are zero: Index0 0 with Index1 3 gives false.
        return Index0 == 0 && Index1 == 0;
    }
    //****END EDIT****// 
    /***************************************************/
    /************ End Global Methods *******************/
    /***************************************************/
}
