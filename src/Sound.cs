using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips loaded under a key: SEs on numbered channels (-1 for any free one), BGM looped
/// on its own source. The sources sit on one object kept across scene loads; a key that was never
/// loaded plays nothing.
/// </summary>
public class Sound {
	const int SE_CHANNEL_COUNT = 4;

	static GameObject soundObject;
	static AudioSource bgmSource;
	static AudioSource[] seSources;
	static Dictionary<string, AudioClip> seClips = new Dictionary<string, AudioClip>();
	static Dictionary<string, AudioClip> bgmClips = new Dictionary<string, AudioClip>();

	static void Init() {
		if (soundObject != null) return;
		soundObject = new GameObject("Sound");
		Object.DontDestroyOnLoad(soundObject);
		bgmSource = soundObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSources = new AudioSource[SE_CHANNEL_COUNT];
		for (int i = 0; i < SE_CHANNEL_COUNT; i++) {
			seSources[i] = soundObject.AddComponent<AudioSource>();
		}
		seClips.Clear();
		bgmClips.Clear();
	}

	public static void LoadSe(string key, string name) {
		Init();
		seClips[key] = Resources.Load<AudioClip>("Sounds/" + name);
	}

	public static void LoadBgm(string key, string name) {
		Init();
		bgmClips[key] = Resources.Load<AudioClip>("Sounds/" + name);
	}

	public static void PlaySe(string key, int channel = -1) {
		Init();
		AudioClip clip;
		if (!seClips.TryGetValue(key, out clip)) return;
		if (channel < 0) {
			seSources[0].PlayOneShot(clip);
		} else {
			// A numbered channel plays one clip at a time, cutting off the one before.
			seSources[channel].clip = clip;
			seSources[channel].Play();
		}
	}

	public static void PlayBgm(string key) {
		Init();
		AudioClip clip;
		if (!bgmClips.TryGetValue(key, out clip)) return;
		bgmSource.clip = clip;
		bgmSource.Play();
	}

	public static void StopBgm() {
		Init();
		bgmSource.Stop();
	}
}
