// The start program: Unity's part. It builds the game scene's top objects with the game's real
// components, registers the prefabs that the game pulls by name, and starts the frame loop.
using System;
using System.IO;
using NtpServer;
using QuariToServer;
using UnityEngine;

namespace Host
{
    public static class Game
    {
        /// <summary>
        /// A fresh start, as when the app opens: objects and pending calls are cleared, persistent data
        /// is read from dataDir (a new temporary folder when null), and the scene is built.
        /// </summary>
        public static void Start(string dataDir = null)
        {
            Services();
            EngineHost.Reset();
            Statics.Restore();
            // The build has no ad key; the ads stand-in takes the one that the setting gives, else its own.
            BuildSettings.AppodealAppKey = Environment.GetEnvironmentVariable("APPODEAL_APP_KEY") ?? "stand-in";
            Application.persistentDataPath = dataDir ?? Path.Combine(Path.GetTempPath(), "survival-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            EngineHost.RegisterScene("Game", Scene.Build);
            EngineHost.RegisterScene("Island", Island.Build);
            // The loading scene that MApplication.LoadScene passes through: a camera and no more (the
            // scene wanted next is left in MApplication.newSceneName).
            EngineHost.RegisterScene("LanchScreenInGame", () => new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera");
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
            EngineHost.Frame();
        }

        static TimeServer timeServer;
        static BannerServer bannerServer;

        /// <summary>
        /// The network services that the game asks (the time servers, the house-ad server), as
        /// stand-ins on this machine, unless a setting already names one.
        /// </summary>
        static void Services()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(TimeServer.Setting))) timeServer ??= new TimeServer();
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(BannerServer.Setting))) bannerServer ??= new BannerServer();
        }

        /// <summary>What the engine does when the app closes.</summary>
        public static void Quit()
        {
            EngineHost.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
