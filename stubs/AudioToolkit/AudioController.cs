// Stand-in for AudioController and AudioObject (Audio Toolkit, ClockStone): no sound is made; Play makes an AudioObject (on a new GameObject) that counts down clipLength seconds and then reports completelyPlayedDelegate; one current music track with play/stop/pause/unpause. Every call is printed and kept in AudioController.log.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioController
{
	// Stand-in only: the length of every clip, and the lines of what was played.
	public static float clipLength = 1;
	public static readonly List<string> log = new List<string>();

	static AudioObject music;

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, Vector3.zero);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition)
	{
		Log("Play " + audioID);
		return string.IsNullOrEmpty(audioID) ? null : Create(audioID, worldPosition, false);
	}

	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		if (music != null)
		{
			music.Stop();
		}
		music = null;
		Log("PlayMusic " + audioID);
		if (string.IsNullOrEmpty(audioID))
		{
			return null;
		}
		music = Create(audioID, Vector3.zero, true);
		return music;
	}

	public static void StopMusic(float fadeOut)
	{
		Log("StopMusic");
		if (music != null)
		{
			music.Stop();
		}
		music = null;
	}

	public static AudioObject GetCurrentMusic()
	{
		return music != null ? music : null;
	}

	public static void PauseMusic(float fadeOut)
	{
		Log("PauseMusic");
		if (music != null)
		{
			music.paused = true;
		}
	}

	public static void UnpauseMusic(float fadeIn)
	{
		Log("UnpauseMusic");
		if (music != null)
		{
			music.paused = false;
		}
	}

	static AudioObject Create(string audioID, Vector3 position, bool isMusic)
	{
		GameObject go = new GameObject("AudioObject " + audioID);
		go.transform.position = position;
		AudioObject audio = go.AddComponent<AudioObject>();
		audio.audioID = audioID;
		audio.isMusic = isMusic;
		return audio;
	}

	static void Log(string line)
	{
		log.Add(line);
		Console.WriteLine("[Audio] " + line);
	}
}

public class AudioObject : MonoBehaviour
{
	public delegate void AudioEventDelegate(AudioObject audioObject);

	public AudioEventDelegate completelyPlayedDelegate;
	public string audioID { get; internal set; }
	internal bool paused;
	internal bool isMusic;
	float playTime;
	bool stopped;

	// Music loops until stopped; other clips end after AudioController.clipLength seconds.
	void Update()
	{
		if (paused || isMusic || stopped)
		{
			return;
		}
		playTime += Time.deltaTime;
		if (playTime >= AudioController.clipLength)
		{
			Stop();
		}
	}

	public void Stop()
	{
		if (stopped)
		{
			return;
		}
		stopped = true;
		if (completelyPlayedDelegate != null)
		{
			completelyPlayedDelegate(this);
		}
		Destroy(gameObject);
	}
}
