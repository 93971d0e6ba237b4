using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts afresh with its own saved data, in English unless it says otherwise, with no
/// report host, and catches the lines the device prints.
/// </summary>
public abstract class Play : IDisposable {
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	HttpListener listener;

	protected Play() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		Engine.Reset();
		Console.SetOut(output);
	}

	public void Dispose() {
		Console.SetOut(console);
		if (listener != null) listener.Close();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	protected static void Japanese() { Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8"); }

	protected static void Prefs(int value, int firstStage, int lastStage, params string[] keys) {
		for (int stage = firstStage; stage <= lastStage; stage++) PlayerPrefs.SetInt("StageStatus_" + stage, value);
		foreach (string key in keys) PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	protected static void Click(params string[] names) {
		foreach (string name in names) Assert.Equal("clicked " + name, Program.Click(name));
	}

	protected static void Wait(float seconds) { Engine.Run(seconds); }

	protected static GameObject Ui(string path) { return GameObject.Find("/UI Root/Camera/" + path); }

	protected static string Label(string path) { return Ui(path).GetComponent<UILabel>().text; }

	protected static GameSceneSingleton State { get { return GameSceneSingleton.Instance; } }

	/// <summary>
	/// How many times the device printed this line.
	/// </summary>
	protected int Said(string line) { return Regex.Matches(output.ToString(), "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count; }

	/// <summary>
	/// From the title into the game scene at this stage, as the stage list's fade does, until the
	/// stage is in place and the first ball is out.
	/// </summary>
	protected static void PlayStage(int stage) {
		Program.Start();
		State.setSelectStage(stage);
		Application.LoadLevel("MainGameScene");
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// Hides the stage's targets before any ball reaches them, so that every ball misses.
	/// </summary>
	protected static void Miss() { GameObject.Find("/BackGroundObjects/Stage(Clone)/Target").SetActive(false); }

	/// <summary>
	/// Listens on this machine for the game's reports, with WWW_HOST pointing at it.
	/// </summary>
	protected List<string> Reports() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		List<string> urls = new List<string>();
		Task.Run(() => {
			while (true) {
				HttpListenerContext context = listener.GetContext();
				lock (urls) urls.Add(context.Request.RawUrl);
				context.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
		return urls;
	}

	protected static List<string> Received(List<string> urls) {
		for (int i = 0; i < 300 && urls.Count == 0; i++) Thread.Sleep(10);
		lock (urls) return new List<string>(urls);
	}
}
