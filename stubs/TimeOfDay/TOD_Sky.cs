// Stand-in for the Time of Day sky package (TOD_Sky, TOD_CycleParameters, TOD_CloudType,
// TOD_WeatherType): a plain sky that draws nothing. It holds the date and hour of the day cycle and
// moves them on with game time, one whole day every DayLengthInMinutes, and keeps the day and night
// light multipliers that the game sets. (TOD_Weather belongs to the game and is not here.)
using System;
using UnityEngine;

public enum TOD_CloudType { Custom, None, Few, Scattered, Broken, Overcast }

public enum TOD_WeatherType { Custom, Clear, Storm, Dust, Fog }

/// <summary>The date and the hour of the day (0 to 24) of the sky.</summary>
[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12f;
    public int Day = 1;
    public int Month = 1;
    public int Year = 2000;

    public DateTime DateTime
    {
        get
        {
            int year = Math.Clamp(Year, 1, 9999), month = Math.Clamp(Month, 1, 12);
            int day = Math.Clamp(Day, 1, DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day).AddHours(Math.Clamp(Hour, 0f, 24f));
        }
        set
        {
            Year = value.Year; Month = value.Month; Day = value.Day;
            Hour = (float)value.TimeOfDay.TotalHours;
        }
    }
}

/// <summary>Light settings for the day or the night.</summary>
[Serializable]
public class TOD_LightParameters
{
    public float ColorMultiplier = 1f;
    public float AmbientMultiplier = 1f;
}

public class TOD_Sky : MonoBehaviour
{
    static TOD_Sky instance;

    /// <summary>The sky of the scene.</summary>
    public static TOD_Sky Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<TOD_Sky>();
            return instance;
        }
    }

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_LightParameters Day = new TOD_LightParameters();
    public TOD_LightParameters Night = new TOD_LightParameters();

    /// <summary>Minutes of game time that one whole day of the sky takes.</summary>
    public float DayLengthInMinutes = 30f;

    void Awake() => instance = this;

    void Update()
    {
        if (DayLengthInMinutes <= 0) return;
        Cycle.DateTime = Cycle.DateTime.AddHours(Time.deltaTime / (DayLengthInMinutes * 60f) * 24f);
    }
}
