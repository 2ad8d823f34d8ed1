/*
 * Background music components register themselves by GameObject name in a static table when they
 * wake, and static methods then set volume, stop, pause and resume every registered track. The
 * global volume is multiplied by each component's own localVolume. pauseAll records which tracks
 * were playing in musicsResume, and resumeAll plays only those and then empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MyMusic : MonoBehaviour
{
    private static MyMusic _instance;

    /// <summary>
    /// Keyed by GameObject name, so only the first of several objects with the same name is
    /// registered; nothing in this class removes entries.
    /// </summary>
    public static Hashtable musics;
    public static List<MyMusic> musicsResume;

    #region Components

    private AudioSource _audio;
    #endregion

    public static MyMusic instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MyMusic>();
            }
            return _instance;
        }
    }

    public AudioSource audio
    {
        get
        {
            // Caches the AudioSource on first access; RequireComponent makes sure the object has
            // one.
            if (_audio == null && GetComponent<AudioSource>())
            {
                _audio = GetComponent<AudioSource>();
            }
            return _audio;
        }
    }

    #region Sound Volume

    private static float _volume;

    [Range(0, 1)]
    public float localVolume = 1f;

    public static float volume
    {
        get
        {
            return _volume;
        }
        set
        {
            // Applies the level to every registered track: a global 0.8 with a localVolume of 0.5
            // gives 0.4.
            _volume = value;
            if (musics != null)
            {
                foreach (MyMusic s in musics.Values)
                {
                    s.audio.volume = _volume * s.localVolume;
                }
            }
        }
    }

    #endregion

    #region audio Property

    public AudioClip clip
    {
        get
        {
            return audio.clip;
        }
        set
        {
            audio.clip = value;
        }
    }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        // A spatial blend of 0 plays the clip in 2D, unaffected by the listener's position.
        audio.spatialBlend = 0;

        if (musics == null)
        {
            musics = new Hashtable();
        }
        if (musicsResume == null)
        {
            musicsResume = new List<MyMusic>();
        }
        // Reloading the saved music level also re-applies it to tracks already registered. This
        // component is not in the table yet, so its own level is set on the next line.
        volume = MyGameManager.musicVolume;
        audio.volume = _volume * localVolume;

        if (!musics.ContainsKey(name))
        {
            musics.Add(name, this);
        }
    }

    void Start()
    {
    }
    #endregion

    public void play()
    {
        audio.Play();
    }

    public void stop()
    {
        audio.Stop();
    }

    public static void stop(string name)
    {
        if (musics == null)
        {
            return;
        }

        foreach (MyMusic s in musics.Values)
        {
            // Matches by GameObject name and stops only the first match.
            if (s.gameObject.name == name)
            {
                s.audio.Stop();
                return;
            }
        }
    }

    public static void stopAll()
    {
        if (musics == null)
        {
            return;
        }

        foreach (MyMusic s in musics.Values)
        {
            s.audio.Stop();
        }
    }

    public static void pauseAll()
    {
        if (musics == null)
        {
            return;
        }

        foreach (MyMusic s in musics.Values)
        {
            // Only tracks playing at this moment are recorded, so a second pauseAll does not add
            // them again.
            if (s.audio.isPlaying)
            {
                s.audio.Pause();
                musicsResume.Add(s);
            }
        }
    }

    public static void resumeAll()
    {
        if (musicsResume == null)
        {
            return;
        }

        // Calls play(), the same call used to start a track, on each recorded track.
        foreach (MyMusic s in musicsResume)
        {
            s.play();
        }
        musicsResume.Clear();
    }

    public static void clearResumeList()
    {
        musicsResume.Clear();
    }
}
