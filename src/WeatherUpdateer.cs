using UnityEngine;

/// <summary>
/// The admin panel's forced weather: while use is on, the scene's TOD_Weather is held at these
/// values, after its own step of each frame.
/// </summary>
public class WeatherUpdateer : MonoBehaviour
{
    public bool use;
    public bool isRainNow;
    public TOD_WeatherType Weather;
    public TOD_CloudType Clouds;

    private TOD_Weather weather;

    void LateUpdate()
    {
        if (!use)
            return;

        if (weather == null)
            weather = FindObjectOfType<TOD_Weather>();

        weather.Weather = Weather;
        weather.Clouds = Clouds;
        weather.isRainNow = isRainNow;
        weather.changeWeather = false;
    }
}
