// Stand-in for the game's two Unity scenes and the prefabs that the scripts load: just the
// objects that the scripts look up by name, with the components they take from them. Every
// UIButton is wired to its scene script's OnClick, as NGUI's inspector does. No art.
using System;
using UnityEngine;

public static class Scenes {
	// The first and last stage on each page of the stage list.
	static readonly int[] pageFirstStage = { 1, 11, 21, 31, 41, 51, 61, 63, 73 };
	static readonly int[] pageLastStage = { 10, 20, 30, 40, 50, 60, 62, 72, 76 };

	// Floating targets on the paths that the first five balls take, relative to the stage.
	static readonly Vector3[] targetPositions = {
		new Vector3(-1.15f, 3.62f, 5.2f), new Vector3(0.05f, 3.62f, 5.2f), new Vector3(-3.55f, 3.62f, 5.2f),
		new Vector3(-2.35f, 3.62f, 5.2f), new Vector3(-2.5f, 1.9f, 5.2f)
	};

	public static void Build(string sceneName) {
		if (sceneName == "TitleScene") {
			BuildTitle();
		} else if (sceneName == "MainGameScene") {
			BuildGame();
		}
	}

	static void BuildTitle() {
		// The manager wakes last, once the objects it looks up are there.
		GameObject manager = new GameObject("TitleSceneManager");
		manager.SetActive(false);
		Action click = manager.AddComponent<TitleSceneControlls>().OnClick;
		GameObject camera = Node(null, "UI Root/Camera");
		Node(camera, "0_common");
		foreach (string name in new[] { "btn_start", "btn_sound_toggle", "btn_share", "btn_app", "btn_nazo" }) {
			Button(camera, "1_top/" + name, click);
		}
		// btn_shareL only holds the share button that the menu shows while SwitchFlg4 is 0.
		Button(camera, "1_top/btn_shareL/btn_share", click);
		Node(camera, "1_top/btn_sound_toggle").AddComponent<UIToggle>();
		Button(camera, "2_levelSelect/btn_home", click);
		Button(camera, "2_levelSelect/btn_review", click);
		for (int level = 1; level <= 6; level++) {
			Button(camera, "2_levelSelect/btn_level" + level, click);
			Sprite(camera, "2_levelSelect/btn_level" + level + "/Sprite_clear");
			if (level >= 3) Sprite(camera, "2_levelSelect/btn_level" + level + "/Sprite_Lock");
		}
		Button(camera, "2_select/btn_home", click);
		Node(camera, "2_select/Footer/PageCount").AddComponent<UILabel>();
		foreach (string name in new[] { "btn_next", "btn_prev" }) {
			Button(camera, "2_select/Footer/" + name, click);
			Sprite(camera, "2_select/Footer/" + name + "/Background");
		}
		for (int page = 1; page <= 9; page++) {
			Node(camera, "2_select/Page_" + page).AddComponent<UITweener>();
			for (int stage = pageFirstStage[page - 1]; stage <= pageLastStage[page - 1]; stage++) {
				string path = "2_select/Page_" + page + "/Button_Stage_" + stage;
				Button(camera, path, click);
				Node(camera, path + "/Label").AddComponent<UILabel>();
				Node(camera, path + "/ClearCount").AddComponent<UILabel>();
				Sprite(camera, path + "/Background");
			}
		}
		Button(camera, "PopupReview/popup_review", click);
		Node(camera, "PopupReview/popup_review/Label").AddComponent<UILabel>();
		Button(camera, "PopupReview/Dialog/Btn_ReviewYes", click);
		Button(camera, "PopupReview/Dialog/Btn_ReviewNo", click);
		manager.SetActive(true);
	}

	static void BuildGame() {
		GameObject manager = new GameObject("GameSceneManager");
		manager.SetActive(false);
		Action click = manager.AddComponent<GameSceneControlls>().OnClick;
		Node(null, "BackGroundObjects/Common/TextMesh_Stage").AddComponent<TextMesh>();
		GameObject camera = Node(null, "UI Root/Camera");
		Node(camera, "GamePlay/Header/Label_QuotaRate").AddComponent<UILabel>();
		Node(camera, "GamePlay/Header/Slider_TargetRate").AddComponent<UISlider>();
		Sprite(camera, "GamePlay/Header/goalPoint");
		Node(camera, "GamePlay/Header/stageNum").AddComponent<UILabel>();
		Node(camera, "GamePlay/bg_ballCount/Label_Life").AddComponent<UILabel>();
		Buttons(camera, "GamePlay", click, "Button_Retry", "Button_Status", "Button_StageTop");
		Node(camera, "StatusMenu/Label_ScoreName").AddComponent<UILabel>();
		for (int i = 1; i <= 3; i++) {
			Button(camera, "StatusMenu/Button_UpCase" + i, click);
			Node(camera, "StatusMenu/Button_UpCase" + i + "/Label_Lv").AddComponent<UILabel>();
		}
		Buttons(camera, "StatusMenu", click, "Button_Close");
		Buttons(camera, "GameClearMenu", click, "Button_Next", "Button_Status", "Button_StageTop");
		Buttons(camera, "GamePlayPopup", click, "Button_Next", "Button_ReturnClear", "Button_StageTop");
		Buttons(camera, "GamePlayPopupAdFailed", click, "Button_Retry", "Button_StageTop");
		Buttons(camera, "popupAdFailed", click, "Button_Retry", "Button_StageTop");
		Buttons(camera, "popupVideoFailed", click, "Button_IncenSkip", "Button_Retry");
		Buttons(camera, "popupTuto", click, "Button_Close");
		Buttons(camera, "popupAdDelay", click, "Button_IS_Close");
		manager.SetActive(true);
	}

	/// <summary>
	/// Registers the prefabs for Resources.Load: the stage, the two balls, a target and the hit
	/// text. Effects, the background cube and sounds are left to the engine's blank placeholders.
	/// </summary>
	public static void RegisterPrefabs() {
		GameObject stage = new GameObject("Stage");
		GameObject target = Node(stage, "Target");
		foreach (Vector3 position in targetPositions) {
			GameObject pickup = Pickup();
			pickup.transform.parent = target.transform;
			pickup.transform.localPosition = position;
		}
		for (int i = 1; i <= 76; i++) {
			Resources.Register("Prefabs/Stages/Stage_" + i, stage);
		}
		Resources.Register("Prefabs/Systems/Player", Ball("Player"));
		Resources.Register("Prefabs/Systems/Player_Shard", Ball("Player_Shard"));
		Resources.Register("Prefabs/TargetObjects/pickup", Pickup());
		GameObject hitPoint = new GameObject("TextMesh_HitPoint");
		hitPoint.AddComponent<TextMesh>();
		Resources.Register("Prefabs/UI/TextMesh_HitPoint", hitPoint);
	}

	static GameObject Ball(string name) {
		GameObject ball = new GameObject(name);
		ball.tag = "Player";
		ball.AddComponent<PlayerController>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		ball.AddComponent<Renderer>();
		return ball;
	}

	// A floating target of blockType 3.
	static GameObject Pickup() {
		GameObject pickup = new GameObject("pickup");
		pickup.AddComponent<Rigidbody>();
		pickup.AddComponent<Collider>();
		pickup.AddComponent<PickupController>().blockType = 3;
		return pickup;
	}

	static void Buttons(GameObject camera, string menu, Action click, params string[] names) {
		foreach (string name in names) {
			Button(camera, menu + "/" + name, click);
		}
	}

	static void Button(GameObject camera, string path, Action click) {
		Node(camera, path).AddComponent<UIButton>().onClick = click;
	}

	static void Sprite(GameObject camera, string path) {
		Node(camera, path).AddComponent<UISprite>().spriteName = path.Substring(path.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// The object at the path under parent, made where missing; a null parent makes a new root.
	/// </summary>
	static GameObject Node(GameObject parent, string path) {
		foreach (string name in path.Split('/')) {
			Transform found = parent == null ? null : parent.transform.Find(name);
			if (found == null) {
				GameObject child = new GameObject(name);
				child.transform.parent = parent == null ? null : parent.transform;
				found = child.transform;
			}
			parent = found.gameObject;
		}
		return parent;
	}
}
