/*
 * Adds each script to a new game object, then advances the engine with Engine.Frame for single
 * frames or Wait for seconds of game time. Each test then reads back transforms, camera sizes,
 * recorded GL vertices, printed lines or callback counts.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Scripts that need no stage, run through the engine's life cycle on game time.
/// </summary>
public class ScriptTests : Play {
	[Fact]
	public void SpotLightTurnsAndReversesEveryFiveSeconds() {
		SpotLight_Roter sideways = new GameObject("Light").AddComponent<SpotLight_Roter>();
		sideways.rotateSpeed = 10f;
		SpotLight_Roter vertical = new GameObject("Light").AddComponent<SpotLight_Roter>();
		vertical.rotateSpeed = 10f;
		vertical.Vertically = true;
		Wait(1f);
		Assert.Equal(10f, sideways.transform.eulerAngles.y, 0);
		Assert.Equal(10f, vertical.transform.eulerAngles.x, 0);
		// At 7 s the turn has run 5 s forward and 2 s back: 10 × 5 − 10 × 2 = 30 degrees, with the
		// speed now −10.
		Wait(6f);
		Assert.Equal(-10f, sideways.rotateSpeed);
		Assert.Equal(30f, sideways.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void UpMoveGrowsForAHundredFramesThenStops() {
		UI_UpMove text = new GameObject("Text").AddComponent<UI_UpMove>();
		// Expected x growth is 0.01 per frame: 1.2 after 21 frames, 1.5 after 51, and held at 2.01
		// once growth stops.
		for (int i = 0; i < 21; i++) Engine.Frame();
		Assert.Equal(1.2f, text.transform.localScale.x, 3);
		Assert.Equal(1f, text.transform.localScale.y);
		for (int i = 0; i < 30; i++) Engine.Frame();
		Assert.Equal(1.5f, text.transform.localScale.x, 3);
		Assert.Equal(2f, text.transform.localScale.y, 3);
		for (int i = 0; i < 100; i++) Engine.Frame();
		Assert.Equal(2.01f, text.transform.localScale.x, 3);
	}

	[Fact]
	public void PixelPerfectSizesTheCameraFromScreenHeight() {
		GameObject view = new GameObject("Camera");
		Camera camera = view.AddComponent<Camera>();
		view.AddComponent<PixelPerfect>();
		Engine.Frame();
		// For example, a 800-pixel-high screen gives 800 / 100 × 0.5 = 4. After halving the rect
		// height and setting floatable to 50 it gives 800 × 0.5 / 50 × 0.5 = 4.
		Assert.Equal(Screen.height / 100f * 0.5f, camera.orthographicSize, 4);
		camera.rect = new Rect(0f, 0f, 1f, 0.5f);
		view.GetComponent<PixelPerfect>().floatable = 50f;
		Engine.Frame();
		Assert.Equal(Screen.height * 0.5f / 50f * 0.5f, camera.orthographicSize, 4);
	}

	[Fact]
	public void CaptureNormalsDrawsAFullViewQuadEachFrameWithOneMaterial() {
		GameObject view = new GameObject("Camera");
		view.AddComponent<Camera>();
		CaptureNormals capture = view.AddComponent<CaptureNormals>();
		GL.vertices.Clear();
		Engine.Frame();
		// The private mat field is read after the first frame and compared after the second, so
		// the material must be created once and reused.
		object material = typeof(CaptureNormals).GetField("mat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(capture);
		Engine.Frame();
		Assert.Same(material, typeof(CaptureNormals).GetField("mat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(capture));
		// Two frames give 8 vertices, four per quad, and the matrix stack and ortho flag must be
		// restored afterwards.
		Assert.Equal(8, GL.vertices.Count);
		Assert.Equal(new Vector3(1f, 1f, 0.1f), GL.vertices[2].Value);
		Assert.Equal(0, GL.matrixDepth);
		Assert.False(GL.ortho);
	}

	[Fact]
	public void SoundPlaysOnlyLoadedClipsLoopsMusicAndFallsSilentWhenMuted() {
		// Plays before a load print nothing and so does the play after volume reaches 0, so only
		// the two plays after LoadSe are counted.
		Sound.PlaySe("beep");
		Sound.LoadSe("beep", "btn_beep1");
		Sound.PlaySe("beep");
		Sound.PlaySe("beep", 0);
		Sound.PlayBgm("music");
		Sound.LoadBgm("music", "BGM_Flutter");
		Sound.PlayBgm("music");
		Sound.StopBgm();
		AudioListener.volume = 0f;
		Sound.PlaySe("beep");
		Assert.Equal(2, Said("se btn_beep1"));
		Assert.Equal(1, Said("bgm BGM_Flutter"));
		Assert.Equal(1, Said("bgm stop"));
		Assert.Contains(GameObject.Find("Sound").GetComponents<AudioSource>(), source => source.loop);
	}

	[Fact]
	public void FadeRunsItsTimeThenItsCallback() {
		int done = 0;
		// The callback must fire between 0.45 s and 0.55 s, and only once.
		ScreenFadeManager.Instance.FadeOut(0.5f, Color.black, () => done++);
		Wait(0.45f);
		Assert.Equal(0, done);
		Wait(0.1f);
		Assert.Equal(1, done);
		Wait(1f);
		Assert.Equal(1, done);
	}
}
