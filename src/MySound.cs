/*
 * Sound effect components, the counterpart of MyMusic. Each one registers itself in a static list
 * when it wakes and leaves it when destroyed, so static methods can set the volume of every sound
 * and pause and resume them together. The global volume is multiplied by each component's own
 * localVolume. pauseAll records the sounds it paused, and resumeAll carries on with those from the
 * point where they stopped. playRandom plays one of the component's clips, chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MySound : MonoBehaviour
{
    /// <summary>
    /// A list rather than a table by name: many objects carry sounds with the same name (each
    /// animal has its own), and all of them must follow the volume.
    /// </summary>
    private static List<MySound> sounds;
    private static List<MySound> soundsResume;

    /// <summary>
    /// The clips playRandom chooses from. Empty means playRandom plays the source's own clip.
    /// </summary>
    public AudioClip[] clips;

    #region Components

    private AudioSource _audio;
    #endregion

    public AudioSource audio
    {
        get
        {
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
            // A global 0.8 with a localVolume of 0.5 gives 0.4.
            _volume = value;
            if (sounds != null)
            {
                foreach (MySound s in sounds)
                {
                    s.audio.volume = _volume * s.localVolume;
                }
            }
        }
    }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        if (sounds == null)
        {
            sounds = new List<MySound>();
            soundsResume = new List<MySound>();
            // The first sound to wake takes the saved level; MApplication sets it again at start.
            _volume = MyGameManager.soundVolume;
        }
        audio.volume = _volume * localVolume;
        sounds.Add(this);
    }

    void OnDestroy()
    {
        sounds.Remove(this);
        soundsResume.Remove(this);
    }
    #endregion

    public bool isPlaying
    {
        get
        {
            return audio.isPlaying;
        }
    }

    public void play()
    {
        audio.Play();
    }

    /// <summary>
    /// Starts after delay seconds; 0 starts at once.
    /// </summary>
    public void play(float delay)
    {
        audio.PlayDelayed(delay);
    }

    public void playRandom()
    {
        if (clips != null && clips.Length > 0)
        {
            audio.clip = clips[Random.Range(0, clips.Length)];
        }
        audio.Play();
    }

    public void stop()
    {
        audio.Stop();
    }

    /// <summary>
    /// Pauses every playing sound but except (null pauses them all). Only sounds playing at this
    /// moment are recorded, so a second pauseAll does not add them again.
    /// </summary>
    public static void pauseAll(MySound except)
    {
        if (sounds == null)
        {
            return;
        }

        foreach (MySound s in sounds)
        {
            if (s != except && s.audio.isPlaying)
            {
                s.audio.Pause();
                soundsResume.Add(s);
            }
        }
    }

    public static void resumeAll()
    {
        if (soundsResume == null)
        {
            return;
        }

        foreach (MySound s in soundsResume)
        {
            s.audio.UnPause();
        }
        soundsResume.Clear();
    }
}
