using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects, music with an id and the background music through AudioSources on one
/// persistent object.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public AudioSource BgMusicSource;
	// Sources now playing sound effects or music (not the background music).
	public readonly List<AudioSource> Playing = new List<AudioSource>();

	readonly List<AudioSource> m_free = new List<AudioSource>();
	readonly Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();

	private static AudioManager m_instance;

	public static AudioManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("[AudioManager]");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<AudioManager>();
			}
			return m_instance;
		}
	}

	void Awake()
	{
		BgMusicSource = gameObject.AddComponent<AudioSource>();
		BgMusicSource.playOnAwake = false;
		BgMusicSource.loop = true;
	}

	void Update()
	{
		for (int i = Playing.Count - 1; i >= 0; i--)
		{
			if (!Playing[i].isPlaying)
				Release(Playing[i]);
		}
	}

	/// <summary>
	/// unique: the clip is not started again while it is still playing.
	/// </summary>
	public void PlaySoundEffect(string path, float volume = 1, float delay = 0, bool unique = false)
	{
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (clip == null || (unique && Playing.Exists(s => s.clip == clip)))
			return;
		PlaySoundEffect(clip, volume, delay);
	}

	public void PlaySoundEffect(AudioClip clip, float volume, float delay)
	{
		if (clip == null)
			return;
		if (delay > 0)
			StartCoroutine(DelayPlay(clip, volume, delay));
		else
			Play(clip, volume, false);
	}

	IEnumerator DelayPlay(AudioClip clip, float volume, float delay)
	{
		yield return new WaitForSeconds(delay);
		Play(clip, volume, false);
	}

	/// <summary>
	/// Returns the id for StopMusicByGUID. stopOthers stops the other music first; unique gives the
	/// id of the same clip when it is already playing.
	/// </summary>
	public string PlayMusic(string path, float volume = 1, bool loop = true, bool stopOthers = false, bool unique = true)
	{
		if (stopOthers)
		{
			foreach (string id in new List<string>(m_music.Keys))
				StopMusicByGUID(id);
		}
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (clip != null && unique)
		{
			foreach (KeyValuePair<string, AudioSource> pair in m_music)
			{
				if (pair.Value.clip == clip)
					return pair.Key;
			}
		}
		string guid = Guid.NewGuid().ToString();
		if (clip != null)
			m_music[guid] = Play(clip, volume, loop);
		return guid;
	}

	public void StopMusicByGUID(string guid)
	{
		AudioSource source;
		if (guid != null && m_music.TryGetValue(guid, out source))
			Release(source);
	}

	/// <summary>
	/// restart: starts the clip over even when it is already the background music.
	/// </summary>
	public void PlayBgMusic(AudioClip clip, bool loop = true, bool restart = false)
	{
		if (!restart && clip != null && BgMusicSource.clip == clip && BgMusicSource.isPlaying)
			return;
		BgMusicSource.Stop();
		BgMusicSource.clip = clip;
		BgMusicSource.loop = loop;
		if (clip != null)
			BgMusicSource.Play();
	}

	public void PlayBgMusic(string path, bool loop = true, bool restart = false)
	{
		PlayBgMusic(Resources.Load<AudioClip>(path), loop, restart);
	}

	/// <summary>
	/// Stops the sound effects (also those still waiting for their delay) and the music; the
	/// background music only when stopBgMusic.
	/// </summary>
	public void StopAll(bool stopBgMusic)
	{
		StopAllCoroutines();
		for (int i = Playing.Count - 1; i >= 0; i--)
			Release(Playing[i]);
		if (stopBgMusic)
			BgMusicSource.Stop();
	}

	AudioSource Play(AudioClip clip, float volume, bool loop)
	{
		AudioSource source;
		if (m_free.Count > 0)
		{
			source = m_free[m_free.Count - 1];
			m_free.RemoveAt(m_free.Count - 1);
		}
		else
		{
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
		Playing.Add(source);
		return source;
	}

	void Release(AudioSource source)
	{
		source.Stop();
		source.clip = null;
		Playing.Remove(source);
		m_free.Add(source);
		foreach (KeyValuePair<string, AudioSource> pair in m_music)
		{
			if (pair.Value == source)
			{
				m_music.Remove(pair.Key);
				break;
			}
		}
	}
}
