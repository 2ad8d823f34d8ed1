/*
 * Fetches a reference time once, when the shared instance is first created, and then advances it
 * by unscaled game time so that pause and slow motion do not slow this clock. Debug builds use the
 * device clock instead of the network.
 */
using System;
using UnityEngine;

public class MyNetworkTime
{
    static MyNetworkTime _instance;

    public bool isNetworkTime;
    public DateTime networkTime = new DateTime();
    float _startTime;

    public MyNetworkTime()
    {
        networkTime = BuildSettings.isDebug ? DateTime.Now : NISTDate.GetNetworkTime();
        isNetworkTime = NISTDate.IsNetworkTime(networkTime);
        _startTime = Time.unscaledTime;
    }

    public static MyNetworkTime Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyNetworkTime();
            }
            return _instance;
        }
    }

    public DateTime GetTimeUTC()
    {
        // If the fetch failed, the 1900 epoch value is returned, so GetTimeUTCSecond then gives 0.
        if (!isNetworkTime)
        {
            return NISTDate.UTC_TIME;
        }
        // A time fetched at unscaled time 10 and read at 70 comes back as the fetched time plus 60
        // seconds.
        return networkTime.AddSeconds(Time.unscaledTime - _startTime);
    }

    public long GetTimeUTCSecond()
    {
        return (long)(GetTimeUTC() - NISTDate.UTC_TIME).TotalSeconds;
    }
}
