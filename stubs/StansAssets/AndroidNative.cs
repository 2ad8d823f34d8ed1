// Stand-in for Stan's Assets Android Native (SA.Common.Pattern, AndroidSocialGate,
// AndroidNotificationManager): device services with no device. They log what they would do.
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>One shared instance of the type, made on first use.</summary>
    public abstract class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }
}

/// <summary>Shares through the device's share sheet.</summary>
public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string packageNamePattern = "") =>
        Debug.Log("Share stand-in: would share \"" + caption + "\": " + message);

    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "") =>
        Debug.Log("Share stand-in: would share \"" + caption + "\" with a " + texture.width + "x" + texture.height + " image: " + message);
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public void ShowToastNotification(string text) => Debug.Log("Toast stand-in: " + text);
}
