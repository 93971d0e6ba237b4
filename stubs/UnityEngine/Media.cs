// Stand-in for Unity's audio and rendering. Audio prints one line of what the device would
// play ("se NAME", "bgm NAME", "bgm stop"), nothing while AudioListener.volume is 0. Rendering is
// not rebuilt: TextMesh, Renderer, Camera, Material and GL keep the values set on them.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public class AudioListener : Component {
		public static float volume = 1f;
	}

	public class AudioClip : Object {
		internal AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Say((loop ? "bgm " : "se ") + clip.name);
		}

		public void Stop() {
			if (isPlaying) Say("bgm stop");
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) { Say("se " + clip.name); }

		private static void Say(string line) {
			if (AudioListener.volume > 0f) Console.WriteLine(line);
		}
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class Camera : Component {
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
	}

	public class Material : Object {
		public Material(string contents) {
			passCount = Regex.Matches(contents, @"\bPass\s*\{").Count;
		}

		public int passCount { get; private set; }

		public bool SetPass(int pass) {
			GL.pass = pass;
			return pass < passCount;
		}
	}

	/// <summary>
	/// Draws nothing: keeps the matrix depth, the projection and the vertices of each pass.
	/// </summary>
	public static class GL {
		public const int QUADS = 7;
		internal static int matrixDepth;
		internal static bool ortho;
		internal static int pass;
		internal static List<KeyValuePair<int, Vector3>> vertices = new List<KeyValuePair<int, Vector3>>();

		public static void PushMatrix() { matrixDepth++; }

		public static void PopMatrix() {
			matrixDepth--;
			ortho = false;
		}

		public static void LoadOrtho() { ortho = true; }

		public static void Begin(int mode) {
		}

		public static void TexCoord(Vector3 v) {
		}

		public static void Vertex3(float x, float y, float z) {
			vertices.Add(new KeyValuePair<int, Vector3>(pass, new Vector3(x, y, z)));
		}

		public static void End() {
		}
	}
}
