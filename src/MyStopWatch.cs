/*
 * Times code with one shared stopwatch through the static Start and Stop. Calling Start again
 * resets the same measurement, so two timings cannot overlap. Stop logs through MyDebug, so
 * results appear only in debug builds.
 */
using UnityEngine;

public class MyStopWatch
{
    static MyStopWatch _instance;
    System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

    public MyStopWatch()
    {

    }

    public static MyStopWatch instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyStopWatch();
            }
            return _instance;
        }
    }

    void StopwatchStart()
    {
        stopWatch.Reset();
        stopWatch.Start();
    }

    void StopwatchStop(string prefix)
    {
        stopWatch.Stop();
        double ticks = stopWatch.ElapsedTicks;
        // Ticks divided by Frequency give seconds: 25,000 ticks at a frequency of 10,000,000 is
        // 0.0025 s, or 2,500,000 ns.
        double nanoseconds = (ticks / System.Diagnostics.Stopwatch.Frequency) * 1000000000;
        MyDebug.Log(prefix + " " + stopWatch.ElapsedMilliseconds + " mSec " + nanoseconds + " nSec " + ticks + " ticks");
    }

    // static
    public static void Start()
    {
        instance.StopwatchStart();
    }

    public static void Stop(string prefix)
    {
        instance.StopwatchStop(prefix);
    }
}
