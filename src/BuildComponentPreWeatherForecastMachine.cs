/*
 * Only supplies its type; its behaviour comes from BuildComponentPreConsumer.
 */
using UnityEngine;

public class BuildComponentPreWeatherForecastMachine : BuildComponentPreConsumer
{
	public BuildComponentPreWeatherForecastMachine()
    {
        
    }
}
