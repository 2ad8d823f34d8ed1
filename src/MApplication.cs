/*
 * Builds one shared application object the first time instance is read, and its constructor does
 * the startup work: it sets the screen sleep timeout and screen center, creates a game manager,
 * initializes ads and purchases, and applies the saved language and volumes. Pause and slow motion
 * both work by writing Time.timeScale, so each overwrites the other. A scene change always passes
 * through an intermediate scene, with the target name left in newSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MApplication
{
    private static MApplication _instance;
    public MyGameManager gameManager;
    public Vector3 ScreenCenter;

    private const float slowMoTime = .5f;

    public string newSceneName = "Menu";

    #region init
    private MApplication()
    {
        Screen.sleepTimeout = 50;

        Time.timeScale = 1f;
        // Integer division happens before the value is stored as a float, so a 1081-pixel height
        // gives 540, not 540.5.
        ScreenCenter.y = Screen.height/2;
        ScreenCenter.x = Screen.width/2;

        gameManager = new MyGameManager();
        // Ads and purchases are initialized once, because this constructor runs only when instance
        // first builds the object.
        MyAppodeal.instance.Init();
        MyIAP.instance.Init();

        Localization.instance.SetLanguage(MyGameManager.language, false);
        MySound.volume = MyGameManager.soundVolume;
        MyMusic.volume = MyGameManager.musicVolume;
    }

    #endregion

    #region Property

    public static MApplication instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MApplication();
            }
            return _instance;
        }
    }

    public bool pause
    {
        get
        {
            // True only at exactly zero, so slow motion reads as not paused.
            return Time.timeScale == 0;
        }
        set
        {
            // Unpausing always sets the scale to 1, which also ends any slow motion.
            Time.timeScale = value ? 0 : 1;
            if (value)
            {
                MySound.pauseAll(null);
            }
            else
            {
                MySound.resumeAll();
            }
        }
    }

    public bool SlowMo
    {
        get
        {
            // True only at exactly 0.5, so a pause reads as not slow motion.
            return Time.timeScale == slowMoTime;
        }
        set
        {
            Time.timeScale = value ? slowMoTime : 1;
            if (value)
            {
                // cameraSesitivity is an int, so 75 halves to 37.
                WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity / 2);
            }
            else
            {
                WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
            }
        }
    }

    #endregion

    #region Methods

    public void Init()
    {
    }

    public void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Only "LanchScreenInGame" is loaded here; the requested name is kept in newSceneName for
    /// whatever reads it later.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        newSceneName = sceneName;
        SceneManager.LoadScene("LanchScreenInGame");
    }

    #endregion
}
