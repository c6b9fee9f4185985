/*
 * Adds the weather forecast machine data block to a building component. The block is created with
 * each new instance.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ItemBuildComponentWeatherForecastMachine : ItemBuildComponent
{
    #region variable


    [SerializeField] public PSIBuildComponentWeatherForecastMachine
        PSIBuildComponentWeatherForecastMachine = new PSIBuildComponentWeatherForecastMachine();

    #endregion
}
