/*
 * Marks one terrain block as inside a wind turbine zone; the manager drops the tile once
 * LinkedBuildComponentsWindTurbine is empty.
 */
using System;
using System.Collections.Generic;

using TMPro;
using UnityEngine;

public class WindTurbineZoneTile
{
    public TerrainBlock TerrainBlock;
    
    public bool IsValid = true;

    public List<BuildComponentPowerWindTurbine> LinkedBuildComponentsWindTurbine = new List<BuildComponentPowerWindTurbine>();
    public List<System.Object> LinkedBlockObjects = new List<System.Object>();
}
