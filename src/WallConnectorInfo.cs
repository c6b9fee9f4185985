/*
 * Holds one wall connector's data: top and bottom visibility, one WallSidePlaneInfo for each of
 * the front, right, back and left sides, and four per-side global-connected flags with matching
 * getters. As a struct it is copied on assignment, so setting a flag on a copy leaves the stored
 * value unchanged.
 */
using UnityEngine;
using System;

//****BEGIN EDIT****// 
[System.Serializable()]
//****END EDIT****// 
public struct WallConnectorInfo
{
    public bool IsVisibleTop;
    public bool IsVisibleBottom;

    public WallSidePlaneInfo WallSidePlaneInfoFront;
    public WallSidePlaneInfo WallSidePlaneInfoRight;
    public WallSidePlaneInfo WallSidePlaneInfoBack;
    public WallSidePlaneInfo WallSidePlaneInfoLeft;

    //****BEGIN EDIT****// 
    public bool isGlobalConnectedF;
    public bool isGlobalConnectedR;
    public bool isGlobalConnectedB;
    public bool isGlobalConnectedL;
    //****END EDIT****// 

    /*****************************************************/
    /*********** Start Global Methods ********************/
    /*****************************************************/
    //****BEGIN EDIT****// 
    public bool IsGlobalConnectedF()
    {
        // The getters return the public fields unchanged; writes go to the fields directly.
        return isGlobalConnectedF;
    }

    public bool IsGlobalConnectedR()
    {
        return isGlobalConnectedR;
    }

    public bool IsGlobalConnectedB()
    {
        return isGlobalConnectedB;
    }

    public bool IsGlobalConnectedL()
    {
        return isGlobalConnectedL;
    }
    //****END EDIT****// 
}
/*****************************************************/
/************ End Global Methods *********************/
/*****************************************************/
