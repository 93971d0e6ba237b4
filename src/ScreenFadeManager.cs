using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a full-screen overlay of one colour in or out over game time, then runs the callback.
/// Kept across scene loads.
/// </summary>
public class ScreenFadeManager : MonoBehaviour {
	private static ScreenFadeManager instance;
	private Color fadeColor = new Color(0f, 0f, 0f, 0f);

	public static ScreenFadeManager Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("ScreenFadeManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<ScreenFadeManager>();
			}
			return instance;
		}
	}

	// From covered to clear.
	public void FadeIn(float interval, Color color, Action callback) {
		StartCoroutine(Fade(interval, color, 1f, 0f, callback));
	}

	// From clear to covered.
	public void FadeOut(float interval, Color color, Action callback) {
		StartCoroutine(Fade(interval, color, 0f, 1f, callback));
	}

	private IEnumerator Fade(float interval, Color color, float from, float to, Action callback) {
		fadeColor = color;
		float time = 0f;
		while (time < interval) {
			fadeColor.a = from + (to - from) * time / interval;
			yield return null;
			time += Time.deltaTime;
		}
		fadeColor.a = to;
		callback();
	}
}
