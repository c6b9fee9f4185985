/*
 * Serializable forecast machine state: calculating flag and an expiry timer.
 */
using System;

[Serializable]
public class SaveBuildComponentWeatherForecastMachine : SaveBuildComponent
{
	public bool IsCalculating;

	public SaveNTTimerExpire NTTimerExpireWeatherForecast = new SaveNTTimerExpire();
}
