/*
 * Holds player settings kept in PlayerPrefs, each as a static property whose setter writes its key
 * and saves at once. Four settings are also cached in fields of a lazily created shared instance,
 * read from PlayerPrefs once and then served from memory; the others are read from PlayerPrefs on
 * every access. Booleans are stored inverted, 0 meaning true, so a key that was never set reads as
 * enabled.
 */
using UnityEngine;

public class MyGameManager 
{
    #region Constants
    /// <summary>
    /// Of these limits, only the distance ones are applied in this class, by the cameraDistance
    /// setter.
    /// </summary>
    public static int DefaultCameraSesitivity = 75;
    public static int MinCameraSesitivity = 10;
    public static int MaxCameraSesitivity = 200;
    public static int DefaultCameraDistance = 500;
    public static int MinCameraDistance = 300;
    public static int MaxCameraDistance = 1000;
    #endregion

    private static MyGameManager _instance;

    #region cashe
    /// <summary>
    /// Each IsInit flag records whether its paired field has been read from PlayerPrefs. Once the
    /// flag is true the field is returned directly, and the setter updates it together with the
    /// stored key.
    /// </summary>
    public bool _autoTargetIsInit;
    public bool _autoTarget;

    public bool _fogIsInit;
    public bool _fog;

    public bool _autoDistanceIsInit;
    public bool _autoDistance;

    public bool _cameraDistanceIsInit;
    public int _cameraDistance;
    #endregion

    #region Defult Value
    const float soundVolumeDefult = 1f;
    const float musicVolumeDefult = 1f;
    #endregion

    #region Initional
    public MyGameManager()
    {
        
    }
    #endregion

    #region Property
    public static MyGameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyGameManager();
            }
            return _instance;
        }
    }

    public static long offerTime
    {
        get
        {
            // Goes through PlayerPrefsX because PlayerPrefs has no long type.
            return PlayerPrefsX.GetLong(nameof(offerTime));
        }
        set
        {
            PlayerPrefsX.SetLong(nameof(offerTime), value);
            PlayerPrefs.Save();
        }
    }

    public static int rateUs
    {
        get
        {
            // Returns -1 when never set, which tells an unset value apart from any stored one.
            return PlayerPrefs.GetInt("rateUs", -1);
        }
        set
        {
            PlayerPrefs.SetInt("rateUs", value);
            save();
        }
    }

    public static string language
    {
        // Empty when never set; MApplication passes this to Localization at startup.
        get { return PlayerPrefs.GetString("language", string.Empty); }
        set { PlayerPrefs.SetString("language", value); save(); }
    }
    #endregion

    #region property GameSettings

    public static bool autoTarget
    {
        get
        {
            if (!instance._autoTargetIsInit)
            {
                instance._autoTargetIsInit = true;
                // A missing key reads as 0 and so enables the setting; setting it to false stores
                // 1.
                instance._autoTarget = PlayerPrefs.GetInt("autoTarget", 0) == 0 ? true : false;
            }
            return instance._autoTarget;
        }
        set { instance._autoTarget = value; PlayerPrefs.SetInt("autoTarget", value ? 0 : 1); save();}
    }

    public static bool fog
    {
        get
        {
            if (!instance._fogIsInit)
            {
                instance._fogIsInit = true;
                instance._fog = PlayerPrefs.GetInt("fog", 0) == 0 ? true : false;
            }
            return instance._fog;
        }
        set { instance._fog = value; PlayerPrefs.SetInt("fog", value ? 0 : 1); save(); }
    }

    public static int qualityLevel
    {
        get {
            // On first read this derives a level from the screen size and stores it before calling
            // UpdateQualityLevel. That method reads qualityLevel again, finds the key and returns
            // without coming back here.
            if (!PlayerPrefs.HasKey("qualityLevel"))
            {
                PlayerPrefs.SetInt("qualityLevel", getQualityLevel());
                save();
                UpdateQualityLevel();
            }
            return PlayerPrefs.GetInt("qualityLevel");
        }
        set { PlayerPrefs.SetInt("qualityLevel", value); save(); }
    }

    static int getQualityLevel()
    {
        int height = Screen.height;
        int width = Screen.width;
        // Both dimensions must be below a threshold to get that level. A 1200x700 screen gives 0.
        // A 1280x700 screen fails the first test because its width is not below 1280, and gets 1
        // from the second test. Every larger screen gives 2.
        if ((width < 1280) && (height < 720))
        {
            return 0;
        }
        if ((width < 1334) && (height < 750))
        {
            return 1;
        }
        if ((width < 1920) && (height < 1080))
        {
            return 2;
        }
        return 2;
    }

    /// <summary>
    /// Turns fog and auto distance on and saves both, then asks WorldEvents to refresh IK use. The
    /// quality level is read but does not change these values.
    /// </summary>
    public static void UpdateQualityLevel()
    {
        int qLevel = qualityLevel;
        fog = true;
        autoDistance = true;

        WorldEvents.UpdateUseIK();
    }

    public static int cameraSesitivity
    {
        get { return PlayerPrefs.GetInt("cameraSesitivity", DefaultCameraSesitivity); }
        set { PlayerPrefs.SetInt("cameraSesitivity", value); save(); }
    }


    public static bool autoDistance
    {
        get
        {
            if (!instance._autoDistanceIsInit)
            {
                instance._autoDistanceIsInit = true;
                instance._autoDistance = PlayerPrefs.GetInt("autoDistance", 0) == 0 ? true : false;
            }
            return instance._autoDistance;
        }
        set { instance._autoDistance = value; PlayerPrefs.SetInt("autoDistance", value ? 0 : 1); save(); }
    }

    public static int cameraDistance
    {
        get
        {
            if (!instance._cameraDistanceIsInit)
            {
                instance._cameraDistanceIsInit = true;
                instance._cameraDistance = PlayerPrefs.GetInt("cameraDistance", DefaultCameraDistance);
            }
            return instance._cameraDistance;
        }
        set
        {
            // Clamps to the range 300 to 1000 before caching and storing, so 250 becomes 300 and
            // 1200 becomes 1000.
            int clamped = value < MinCameraDistance ? MinCameraDistance : value > MaxCameraDistance ? MaxCameraDistance : value;
            instance._cameraDistance = clamped;
            PlayerPrefs.SetInt("cameraDistance", clamped);
            save();
        }
    }

    #endregion


    #region Sound Volume
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("soundVolume", soundVolumeDefult); }
        set
        {
            // Copies the current stored level into soundVolumeLast before overwriting it, so
            // setting 1 and then 0 leaves soundVolumeLast at 1.
            soundVolumeLast = soundVolume;
            PlayerPrefs.SetFloat("soundVolume", value);
            save();
        }
    }

    public static float soundVolumeLast
    {
        get { return PlayerPrefs.GetFloat("soundVolumeLast", soundVolumeDefult); }
        set { PlayerPrefs.SetFloat("soundVolumeLast", value); save(); }
    }

    public static float musicVolume
    {
        get { return PlayerPrefs.GetFloat("musicVolume", musicVolumeDefult); }
        set
        {
            // Same bookkeeping as soundVolume: the previous level goes into musicVolumeLast first.
            musicVolumeLast = musicVolume;
            PlayerPrefs.SetFloat("musicVolume", value);
            save();
        }
    }

    public static float musicVolumeLast
    {
        get { return PlayerPrefs.GetFloat("musicVolumeLast", musicVolumeDefult); }
        set { PlayerPrefs.SetFloat("musicVolumeLast", value); save(); }
    }

    #endregion

    #region Methods

    public static void save()
    {
        PlayerPrefs.Save();
    }
    #endregion
}
