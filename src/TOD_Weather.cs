using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The game's weather, kept beside the sky. The weathers of the list follow one another, each for a
/// few minutes. A change comes in two steps: first the rain stops and the clouds of the next
/// weather gather (changeWeather), CHANGE_TIME seconds later the weather itself comes, with rain if
/// it is a rainy one. At the latest every RAIN_EVERY changes it rains. Rain is made by
/// RainController, through its target Intensity and its FogRange.
/// </summary>
public class TOD_Weather : MonoBehaviour
{
    [Serializable]
    public class WeatherTemplate
    {
        public TOD_WeatherType Weather;
        public TOD_CloudType Clouds;
        public bool rain;

        public WeatherTemplate(TOD_WeatherType weather, TOD_CloudType clouds, bool rain)
        {
            Weather = weather;
            Clouds = clouds;
            this.rain = rain;
        }
    }

    /// <summary>
    /// The weathers in turn; each has clouds of its own, so the clouds tell which one is coming.
    /// </summary>
    public static WeatherTemplate[] weathers =
    {
        new WeatherTemplate(TOD_WeatherType.Clear, TOD_CloudType.Few, false),
        new WeatherTemplate(TOD_WeatherType.Fog, TOD_CloudType.Broken, false),
        new WeatherTemplate(TOD_WeatherType.Storm, TOD_CloudType.Overcast, true),
    };

    private const float MIN_TIME = 180f;
    private const float MAX_TIME = 600f;
    private const float CHANGE_TIME = 30f;
    private const int RAIN_EVERY = 4;
    /// <summary>
    /// Rain rate that RainController eases to (its maximum is 2000), and its fog range factor.
    /// </summary>
    private const float RAIN_INTENSITY = 1000f;
    private const float RAIN_FOG = 0.5f;

    public TOD_CloudType Clouds;
    public TOD_WeatherType Weather;
    /// <summary>
    /// Seconds until the next step of the weather.
    /// </summary>
    public float timer;
    public bool isRainNow;
    /// <summary>
    /// True between the clouds of a new weather and the weather itself.
    /// </summary>
    public bool changeWeather;
    /// <summary>
    /// Changes since it last rained.
    /// </summary>
    public int countWeather;
    public RainController rainController;

    /// <summary>
    /// The sky's time at the last step, to see it pass midnight.
    /// </summary>
    private DateTime skyTime;

    /// <summary>
    /// The weather of a new game: clear, dry, no change under way.
    /// </summary>
    public void Init()
    {
        Clouds = weathers[0].Clouds;
        Weather = weathers[0].Weather;
        timer = Random.Range(MIN_TIME, MAX_TIME);
        isRainNow = false;
        changeWeather = false;
        countWeather = 0;
        rainController.intensity = 0;
        UpdateRain();
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            if (changeWeather)
            {
                WeatherTemplate next = GetTemplate(Clouds);
                Weather = next.Weather;
                isRainNow = next.rain;
                changeWeather = false;
                timer = Random.Range(MIN_TIME, MAX_TIME);
            }
            else
            {
                Clouds = NextWeather().Clouds;
                isRainNow = false;
                changeWeather = true;
                timer = CHANGE_TIME;
            }
        }
        UpdateRain();
        CountDays();
    }

    /// <summary>
    /// Each midnight the sky passes is one more day on the island, which SURVIVE quests count. A
    /// jump of the sky (a game loaded, the hour set) is no day.
    /// </summary>
    void CountDays()
    {
        DateTime now = TOD_Sky.Instance.Cycle.DateTime;
        if (now.Date > skyTime.Date && now - skyTime < TimeSpan.FromHours(1))
        {
            MyPlayer.instance.daysCount++;
            MyPlayer.instance.quests.AddProgress(QuestsType.SURVIVE);
        }
        skyTime = now;
    }

    /// <summary>
    /// Another weather than now, picked at random, or a rainy one when it has been dry too long.
    /// </summary>
    WeatherTemplate NextWeather()
    {
        WeatherTemplate next;
        if (countWeather + 1 >= RAIN_EVERY)
        {
            next = Array.Find(weathers, w => w.rain);
        }
        else
        {
            do
            {
                next = weathers[Random.Range(0, weathers.Length)];
            } while (next.Weather == Weather);
        }

        countWeather = next.rain ? 0 : countWeather + 1;
        return next;
    }

    WeatherTemplate GetTemplate(TOD_CloudType clouds)
    {
        WeatherTemplate w = Array.Find(weathers, t => t.Clouds == clouds);
        return w ?? weathers[0];
    }

    void UpdateRain()
    {
        rainController.Intensity = isRainNow ? RAIN_INTENSITY : 0;
        rainController.FogRange = isRainNow ? RAIN_FOG : 1;
    }
}
