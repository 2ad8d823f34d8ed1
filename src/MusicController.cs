/*
 * Each physics step checks the music and ambient-sound entries. Music runs only while
 * tutorialQuest is true. When an entry's start time is reached, the current clip stops, a random
 * one plays, and the next start is set to now plus clip length plus interval, so a 120 s clip with
 * a 30 s interval at time 10 next fires at 160.
 */
using UnityEngine;
using Survival.Interface;
using System.Collections.Generic;

public class MusicController : MonoBehaviour
{
	public List<MusicEnterval> musics;

	public List<SoundEnterval> sounds;

	void FixedUpdate()
	{
		float time = Time.time;

		float soundTime = 0;

		// This if governs only the music loop; ambient sounds below run regardless.
		if (MyPlayer.instance.tutorial.tutorialQuest)
		foreach (var m in musics)
		{
			if (m.startTime <= time)
			{
				// The clip picked on the last round, or the one set in the inspector, is stopped
				// before a new one is drawn.
				m.clips[m.selectClip].stop();
				m.selectClip = Random.Range(0, m.clips.Count);
				m.clips[m.selectClip].play();

				soundTime = m.clips[m.selectClip].audio.clip.length;

				m.startTime = time + soundTime + m.interval;
			}
		}

		foreach (var s in sounds)
		{
			if (s.startTime <= time)
			{
				s.clip.playRandom();
				// playRandom puts the clip it picked on the source, so this is that clip's length.
				soundTime = s.clip.audio.clip.length;

				s.startTime = time + soundTime + s.interval;
			}
		}
	}
}

[System.Serializable]
public class MusicEnterval
{
	public List<MyMusic> clips;
	public int selectClip;
	public float startTime;
	public float interval;
	
}

[System.Serializable]
public class SoundEnterval
{
	public MySound clip;
	public float startTime;
	public float interval;	
}
