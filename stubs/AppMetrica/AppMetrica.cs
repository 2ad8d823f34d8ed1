// Stand-in for the AppMetrica analytics SDK (Io.AppMetrica): an analytics service. Each reported
// event is written to the log instead of being sent.
using UnityEngine;

namespace Io.AppMetrica
{
    public static class AppMetrica
    {
        public static void ReportEvent(string message) => Debug.Log("AppMetrica event: " + message);
        public static void ReportEvent(string message, string json) => Debug.Log("AppMetrica event: " + message + " " + json);
    }
}
