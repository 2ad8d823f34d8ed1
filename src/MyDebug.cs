/*
 * Logs only when BuildSettings.isDebug is true, and then does not log at once: the message is
 * captured in a delegate and handed to DoOnMainThread.AddAction.
 */
using UnityEngine;

public class MyDebug
{
    public MyDebug()
    {

    }
    public static void Log(string str)
    {
        if (BuildSettings.isDebug)
        {
            DoOnMainThread.AddAction(
                delegate
                {
                    UnityEngine.Debug.Log(str);
                }
            );
        }
    }

    public static void LogError(string str)
    {
        if (BuildSettings.isDebug)
        {
            DoOnMainThread.AddAction(
                delegate
                {
                    UnityEngine.Debug.LogError(str);
                }
            );
        }
    }
}
