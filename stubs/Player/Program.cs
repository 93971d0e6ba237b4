// The start, standing in for the Unity player: loads TitleScene, runs the frames, takes one
// command a line from standard input (click NAME, wait SECONDS, quit) and prints the screen as
// text after each: every active UI object with its widget values, then the TextMesh texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program {
	public static void Main() {
		Start();
		Console.Write(Screen());
		for (string line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine()) {
			try {
				Console.WriteLine(Command(line));
			} catch (Exception e) {
				Console.WriteLine("error: " + e);
			}
			Console.Write(Screen());
		}
		// Unity writes PlayerPrefs to disk when the player quits.
		PlayerPrefs.Save();
	}

	public static void Start() {
		Engine.Reset();
		Engine.sceneBuilder = Scenes.Build;
		Scenes.RegisterPrefabs();
		Engine.LoadScene("TitleScene");
		Engine.Frame();
	}

	public static string Command(string line) {
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		if (words.Length == 2 && words[0] == "click") {
			return Click(words[1].Trim());
		}
		float seconds;
		if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Engine.Run(seconds);
			return "waited " + words[1] + " s";
		}
		return "commands: click NAME, wait SECONDS, quit";
	}

	/// <summary>
	/// Taps the first active UIButton of that name, then runs one frame.
	/// </summary>
	public static string Click(string name) {
		UIButton button = Array.Find(UnityEngine.Object.FindObjectsOfType<UIButton>(), b => b.name == name);
		if (button == null) {
			return "no active button " + name;
		}
		if (!button.isEnabled) {
			return name + " is disabled";
		}
		button.OnClick();
		Engine.Frame();
		return "clicked " + name;
	}

	public static string Screen() {
		StringBuilder screen = new StringBuilder();
		GameObject camera = GameObject.Find("/UI Root/Camera");
		if (camera != null) {
			Describe(camera.transform, "", screen);
		}
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>()) {
			screen.AppendLine(mesh.name + ": " + mesh.text);
		}
		return screen.ToString();
	}

	static void Describe(Transform parent, string path, StringBuilder screen) {
		foreach (Transform child in parent) {
			if (!child.gameObject.activeSelf) continue;
			string name = path + child.name;
			List<string> values = new List<string>();
			UILabel label = child.GetComponent<UILabel>();
			if (label != null) {
				values.Add("\"" + label.text.Replace("\n", "\\n") + "\"" + (label.color.Equals(Color.white) ? "" : " " + label.color));
			}
			UISprite sprite = child.GetComponent<UISprite>();
			if (sprite != null) {
				values.Add("sprite " + sprite.spriteName + " " + sprite.color);
			}
			UISlider slider = child.GetComponent<UISlider>();
			if (slider != null) {
				values.Add("slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
			}
			UIToggle toggle = child.GetComponent<UIToggle>();
			if (toggle != null) {
				values.Add(toggle.value ? "on" : "off");
			}
			UIButton button = child.GetComponent<UIButton>();
			if (button != null) {
				values.Add(button.isEnabled ? "enabled" : "disabled");
			}
			if (values.Count > 0) {
				screen.AppendLine(name + ": " + string.Join(", ", values));
			}
			Describe(child, name + "/", screen);
		}
	}
}
