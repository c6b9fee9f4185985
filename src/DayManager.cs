/*
 * Tracks the day-cycle time and whether it is night, with the server deciding night changes and
 * sending them to clients. UpdateValues stores the time. On the server only,
 * CheckWeatherUpdateServer classifies that time with EvaluateNightTime and, on a change, applies
 * it locally and sends it. Clients apply received updates through NTWeatherUpdateClient. Applying
 * a change logs it and has NpcTraitManager recalculate.
 */
using UnityEngine;

public class DayManager : MonoBehaviour
{
    public bool IsNightTime;
    public float DayTime = 0;

    public void Init(Weather weatherPrev, Weather weatherNext)
    {

    }

    public SaveDayManager Save()
    {
        SaveDayManager save = new SaveDayManager()
        {
            IsNightTime = IsNightTime,
            DayTime = DayTime,
        };
        return save;
    }
    public void Load(SaveDayManager save, Weather weatherPrev, Weather weatherNext)
    {
        IsNightTime = save.IsNightTime;
        DayTime = save.DayTime;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {

    }

    public void UpdateDayManager(float time, float factor)
    {
        UpdateValues(time, factor);
    }

    public void UpdateValues(float time, float factor)
    {
        DayTime = time;
    }

    public void CheckWeatherUpdateServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        // Comparing against the stored flag means only a change is applied and sent, not every
        // call.
        bool isNigthTime = EvaluateNightTime(DayTime);

        if (IsNightTime != isNigthTime)
        {
            NTS_WeatherUpdate nts_weatherUpdate = new NTS_WeatherUpdate()
            {
                TimeStamp = NTTimeManager.NTTimeGame,
                IsNightTime = isNigthTime,
            };
            // The server applies the change itself before sending, so its own state matches what
            // clients get.
            NTWeatherUpdate(nts_weatherUpdate);
            NetworkWeatherManager.SendWeatherUpdateServer(nts_weatherUpdate);
        }
    }

    public void NTWeatherUpdateClient(NTS_WeatherUpdate nts)
    {
        NTWeatherUpdate(nts);
    }
    private void NTWeatherUpdate(NTS_WeatherUpdate nts)
    {
        // A repeated value is ignored, so NPC traits are recalculated once per real change.
        if (this.IsNightTime == nts.IsNightTime)
        {
            return;
        }
        Log.Writeln(Log.INFO, "Weather Update - IsNightTime: " + nts.IsNightTime);
        this.IsNightTime = nts.IsNightTime;
        NpcTraitManager.RecalculateDayNightChange(nts.TimeStamp);
    }

    /// <summary>
    /// The cycle runs night, sunrise, day, sunset. The first half of sunrise still counts as night,
    /// and the second half of sunset already does. With night 100 and sunrise 20, time 105 is night
    /// and 115 is day. Any time past the full cycle returns night.
    /// </summary>
    private bool EvaluateNightTime(float time)
    {
        if (time < WeatherManager.NIGHTLENGTH)
        {
            return true;
        }
        if (time >= WeatherManager.NIGHTLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH)
        {
            time -= WeatherManager.NIGHTLENGTH;
            if(time < WeatherManager.SUNRISELENGTH / 2)
            {
                return true;
            }
            return false;
        }
        if (time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH)
        {
            return false;
        }
        if (time >= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH && time < WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH + WeatherManager.SUNSETLENGTH)
        {
            time -= WeatherManager.NIGHTLENGTH + WeatherManager.SUNRISELENGTH + WeatherManager.DAYLENGTH;
            if (time < WeatherManager.SUNSETLENGTH/2)
            {
                return false;
            }
            return true;
        }
        return true;
    }

    
}
