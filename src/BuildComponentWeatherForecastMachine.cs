/*
 * Runs a timed forecast that only counts while the machine has valid power. One NTTimerExpire
 * holds the countdown, and IsCalculating records whether power was valid when the countdown last
 * restarted. IsCalulateWeatherForecastFinished needs both the timer finished and the flag set.
 * Each time power flips against the flag after scene load, the countdown restarts, so progress is
 * never kept across a power change. Save and Load carry the timer and the flag together.
 */
using UnityEngine;
using UnityEngine.UI;

//****BEGIN EDIT****// 
//****END EDIT****// 

public class BuildComponentWeatherForecastMachine : BuildComponentConsumer
{
    /******************************************************/
    /************** Start Timing Constants ****************/
    /******************************************************/
    public const long TIME_CALUCLATE_WEATHER_FORECAST = 1000 * 60;
    /******************************************************/
    /*************** End Timing Constants *****************/
    /******************************************************/

    /***************************************************/
    /********** Start Ini and ReIni Methods ************/
    /***************************************************/
    //****BEGIN EDIT****// 
    public NTTimerExpire NTTimerExpireWeatherForecast = new NTTimerExpire();
    /// <summary>
    /// When false, the finished check fails even after the timer has run out.
    /// </summary>
    private bool IsCalculating;
    //****END EDIT****// 

    public void InitBuildComponentWeatherForecastMachine(long timeStamp)
    {
        // The timer restarts before IsCalculating is read from current power. A machine placed
        // without power therefore has a running timer but cannot report finished until power
        // arrives, and that arrival restarts the timer.
        ReInitWeatherForecastTimer(timeStamp);
        //****BEGIN EDIT****// 
        IsCalculating = BCM.IsPowerValid();
        //****END EDIT****// 
    }

    private void ReInitWeatherForecastTimer(long timeStamp)
    {
        // Starts a fresh period of TIME_CALUCLATE_WEATHER_FORECAST (60000, in the units of
        // timeStamp) from timeStamp, then has the player component controller re-initialise this
        // component.
        NTTimerExpireWeatherForecast.ReInit(timeStamp, TIME_CALUCLATE_WEATHER_FORECAST);
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }
    /***************************************************/
    /************ End Ini and ReIni Methods ************/
    /***************************************************/

    /***************************************************/
    /*********** Start Weather Calculation *************/
    /***************************************************/
    public bool IsCalulateWeatherForecastFinished()
    {
        // For example, an expired timer with IsCalculating false gives false, and an expired timer
        // with power held throughout gives true.
        return NTTimerExpireWeatherForecast.IsFinished() && IsCalculating;
    }
    /***************************************************/
    /************ End Weather Calculation **************/
    /***************************************************/

    /*********************************************/
    /********** Start Save/Load Methods **********/
    /*********************************************/
    public void Load(SaveBuildComponentWeatherForecastMachine save)
    {
        NTTimerExpireWeatherForecast.Load(save.NTTimerExpireWeatherForecast);
        // The flag is restored from the save rather than from current power, so a countdown saved
        // midway resumes in the same state.
        IsCalculating = save.IsCalculating;
    }

    public SaveBuildComponentWeatherForecastMachine Save()
    {
        return new SaveBuildComponentWeatherForecastMachine()
        {
            NTTimerExpireWeatherForecast = NTTimerExpireWeatherForecast.Save(),
            IsCalculating = IsCalculating
        };
    }
    /*********************************************/
    /************ End Save/Load Methods **********/
    /*********************************************/

    /*********************************************/
    /********** Start BCM Power Change ***********/
    /*********************************************/
    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        // The base handling runs first, before the timer logic.
        base.OnBCMPowerChangeAction(timeStamp);

        //****BEGIN EDIT****// 
        if (!NTSettings.IS_SCENE_LOADED)
        {
            // Power notifications before the scene is loaded return here, so the timer and flag
            // restored by Load are not changed by this method.
            return;
        }

        // Only a mismatch between power and IsCalculating acts. Repeated notifications with an
        // unchanged power state leave the running timer alone.
        if (BCM.IsPowerValid() && (!IsCalculating))
        {
            IsCalculating = true;
            NTTimerExpireWeatherForecast.ReInit(timeStamp, TIME_CALUCLATE_WEATHER_FORECAST);
        }
        else if ((!BCM.IsPowerValid()) && IsCalculating)
        {
            IsCalculating = false;
            // Losing power also restarts the timer. Regaining power later restarts it again, so
            // the forecast always needs one full unbroken powered period.
            NTTimerExpireWeatherForecast.ReInit(timeStamp, TIME_CALUCLATE_WEATHER_FORECAST);
        }
        //****END EDIT****//
    }
    /*********************************************/
    /************ End BCM Power Change ***********/
    /*********************************************/
}
