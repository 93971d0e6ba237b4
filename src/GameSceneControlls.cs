/*
 * Runs one play session: it slides stage prefabs into view, spawns player balls against a shared
 * life count, turns the share of crushed targets into a clear meter, and decides clear or failure.
 * Awake and each stage advance go through GameInit, which rebinds the NGUI widgets, loads the
 * stage, resets counters in GameSceneSingleton, refills lives, spawns balls and starts the single
 * TurnCheck loop. Update reads the target counts from the singleton every frame to drive the
 * meter, while TurnCheck polls every two seconds and hands results to GameResult. GameResult saves
 * progress to PlayerPrefs, reports the outcome over HTTP and picks the popup, video offer or
 * interstitial to show. OnClick routes NGUI button presses back into retry, next stage, menus and
 * upgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneControlls : MonoBehaviour {
	
	/// <summary>
	/// Compared with targetRate as a whole percent: Update turns the goal marker orange, and
	/// TurnCheck reports a clear, once the crushed share reaches it.
	/// </summary>
	static float clearRate = 90.0f; // Clear circumstances
	
	/// <summary>
	/// When nonzero, every GameInit replaces the selected stage with this one, so Next and the
	/// video skip also land back on it.
	/// </summary>
	public int DebugSelectStage;
	
	private Vector3 targetPos = new Vector3(0,0,0);
	
	private GameObject backGroundObject;
	private GameObject beforeStageObject;
	private GameObject popupMenu;
	private UILabel scoreLabel;
	private UILabel quotaLabel;
	private UILabel quotaRateLabel;
	private UILabel quotaGameOverLabel;
	private UILabel quotaRateGameOverLabel;
	private UILabel lifeLabel;
	private UILabel stageLabel;
	private UISlider targetRateSlider;
	private UISprite targetRateGoalPoint;
	private UISlider targetRateGameOverSlider;
	private UISlider targetBackRateGameOverSlider;
	private float scoreFloat;
	/// <summary>
	/// Incremented before each spawn, so the first ball gets id 2. The id modulo 4 picks one of
	/// four spawn columns in PlayerGen.
	/// </summary>
	private int ballGenId = 1;
	private int targetCount;
	private int targetCrushCount;
	private float targetRate;
	private int lifeCount;
	/// <summary>
	/// Set to 0 once a stage has slid into place, 2 by StageClearSetting, 1 on a failure and 3 on
	/// the first Retry press. TurnCheck reports results only at 0, and GameRetry reloads the scene
	/// at 3. Each change is also pushed into the singleton.
	/// </summary>
	private int gameStatus;
	private int ballStatus;
	/// <summary>
	/// Counts consecutive two-second TurnCheck polls with no lives and no live balls. It resets as
	/// soon as any ball or life remains.
	/// </summary>
	private int gameOverCountDown;
	/// <summary>
	/// Keeps the meter-full sound and colour change to one time per stage; GameInit clears it.
	/// </summary>
	private bool clearRateSwitch;

	private int ballCount;
	
	private int ballAliveCount;
	private bool ballDeathFlg = false;
	/// <summary>
	/// Set once the finished-video handler has advanced the stage. Button_IncenSkip clears it
	/// before showing a video.
	/// </summary>
	private bool videoCallBackFlg = false;

	private bool runPlayerGen = false;
	/// <summary>
	/// Guards TurnCheck so the polling loop starts only once, even though GameInit starts it on
	/// every stage. No method in this class clears it.
	/// </summary>
	private bool runTurnCheck = false;

	/// <summary>
	/// Public hook for the finished-video notice. The work runs in a coroutine that waits half a
	/// second first.
	/// </summary>
	public void mediationVideoFinishedCallBack() {
		StartCoroutine(VideoFinishedCallBack());
	}

	IEnumerator VideoFinishedCallBack()
	{
		yield return new WaitForSeconds(0.5f);
		// Only the first callback after the reset in Button_IncenSkip gets through, so one video
		// advances the stage once.
		if (!videoCallBackFlg) {
			LvCompCheck ();
			// Passing true skips the saved-cleared mark and the clear report for the skipped stage,
			// but still unlocks the next one, which starts below.
			StageClearSetting (true);
			GameSceneSingleton.Instance.setSelectStage (GameSceneSingleton.Instance.selectStage + 1);
			// GameInit runs while gameStatus is still 2 from StageClearSetting, which keeps
			// TurnCheck idle until the new stage lands.
			this.GameInit (true);
			NguiMenuInit ("GamePlay");
			videoCallBackFlg = true;
			StartCoroutine (DelayBgmStart ());
		}
	}

	IEnumerator DelayBgmStart()
	{
		// Waits one frame before restarting the background music, which Button_IncenSkip stops
		// before the video.
		yield return null;
		Sound.PlayBgm ("BGM_Flutter");
	}

	void Awake()
	{
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			Localization.language = "Japanese";
		} else {
			Localization.language = "English";
		}

		// Registers this component with the singleton as the listener for video results;
		// mediationVideoFinishedCallBack is the public entry point it exposes.
		GameSceneSingleton.Instance.setVideoSdkCallbackListener (this);

		if (GameSceneSingleton.Instance.gameStatus == 0)
			Sound.PlayBgm ("BGM_Flutter");

		Time.timeScale = 1.0f;
		// Normal play gravity. StageLoad zeroes it during GameInit, and StageMove sets this same
		// value again once the stage has landed.
		Physics.gravity = new Vector3(0.0f, -12.81f, 0.0f);

		ScreenFadeManager sfm = ScreenFadeManager.Instance;
		GameInit ();
		sfm.FadeIn (0.2f, Color.black, () => {
			return;
		});
	}
	
	/// <summary>
	/// Resets the scene for the current stage; Awake, Button_Next and the finished video all come
	/// here. nguiReload must be true at least the first time, because NguiMenuInit sets popupMenu
	/// and the labels and slider that Update and GameResult use.
	/// </summary>
	void GameInit (bool nguiReload = true) {
		if (nguiReload) {
			NguiMenuInit ("GamePlay");
		}
	
		if (DebugSelectStage != 0) {
			GameSceneSingleton.Instance.setSelectStage (DebugSelectStage);  //debug
		}
		StageLoad (GameSceneSingleton.Instance.selectStage);
		// The shared target counters are zeroed so the meter restarts from 0%.
		GameSceneSingleton.Instance.setTargetCount (0);
		GameSceneSingleton.Instance.setTargetCrushCount (0);
	
		gameOverCountDown = 0;
		// When advancing, this pushes the value still left at 2 from the clear, so TurnCheck stays
		// idle until StageMove sets it to 0.
		GameSceneSingleton.Instance.setGameStatus (gameStatus);
	
		// Type 1 destroys every ball that has a PlayerController and refills lives, so the new
		// stage starts with an empty field.
		PlayerBallCheck (1);
		GameSceneSingleton.Instance.setLifePoint(GameSceneSingleton.Instance.maxLife);
		NextTurn ();
		runPlayerGen = false;
	
		clearRateSwitch = false;
		GameSceneSingleton.Instance.setBallType(0);
	
		// Calling it again on later stages returns at once, because runTurnCheck is already set.
		StartCoroutine (TurnCheck ());
		lifeLabel.text = lifeCount.ToString ();
		stageLabel.text = "STAGE " + GameSceneSingleton.Instance.selectStage.ToString ();

	    if(GameSceneSingleton.Instance.selectStage == 1 && GameSceneSingleton.Instance.gameStatus == 0) {
			TutorialPopup();
		}
	}
	
	/// <summary>
	/// Shows only the child of /UI Root/Camera whose name matches menuName and hides the rest, then
	/// caches widget references for that menu. Later calls rebind the shared fields, so after
	/// MainMenu the slider and labels that Update writes point at MainMenu widgets. Names with no
	/// branch here, such as GameClearMenu, only switch visibility.
	/// </summary>
	private void NguiMenuInit (string menuName) {
		popupMenu = GameObject.Find ("/UI Root/Camera");
		foreach (Transform child in popupMenu.transform) {
			if (child.gameObject.name == menuName) {
				child.gameObject.SetActive (true);
			} else {
				child.gameObject.SetActive (false);
			}
		}
		if (menuName == "GamePlay") {
			GameObject objQuotaRateLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Header/Label_QuotaRate");
			quotaRateLabel = objQuotaRateLabel.GetComponent ("UILabel") as UILabel;
		
			GameObject objTargetRateSlider = GameObject.Find ("/UI Root/Camera/" + menuName + "/Header/Slider_TargetRate");
			targetRateSlider = objTargetRateSlider.GetComponent ("UISlider") as UISlider;
		
			GameObject objTargetRateGoalPoint = GameObject.Find ("/UI Root/Camera/" + menuName + "/Header/goalPoint");
			targetRateGoalPoint = objTargetRateGoalPoint.GetComponent ("UISprite") as UISprite;
			targetRateGoalPoint.color = Color.white;
		
			GameObject objLifeLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/bg_ballCount/Label_Life");
			lifeLabel = objLifeLabel.GetComponent ("UILabel") as UILabel;
		
			GameObject objStageLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Header/stageNum");
			stageLabel = objStageLabel.GetComponent ("UILabel") as UILabel;

			GameSceneSingleton.Instance.BannerShow();

		} else if (menuName == "MainMenu") {
			GameObject objScoreLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Label_Score");
			scoreLabel = objScoreLabel.GetComponent ("UILabel") as UILabel;

			GameObject objQuotaLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Label_Quota");
			quotaLabel = objQuotaLabel.GetComponent ("UILabel") as UILabel;
		
			GameObject objQuotaRateLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Label_QuotaRate");
			quotaRateLabel = objQuotaRateLabel.GetComponent ("UILabel") as UILabel;
		
			GameObject objTargetRateSlider = GameObject.Find ("/UI Root/Camera/" + menuName + "/Slider_TargetRate");
			targetRateSlider = objTargetRateSlider.GetComponent ("UISlider") as UISlider;
		
			GameObject objLifeLabel = GameObject.Find ("/UI Root/Camera/" + menuName + "/Label_Life");
			lifeLabel = objLifeLabel.GetComponent ("UILabel") as UILabel;
		
		} else if (menuName == "StatusMenu") {
			GameObject objScoreLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Label_ScoreName");
			objScoreLabel.GetComponent<UILabel> ().text = "Point " + GameSceneSingleton.Instance.score;
			
			GameObject objBigLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase1/Label_Lv");
			objBigLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusBig.ToString ();
			
			GameObject objHeavyLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase2/Label_Lv");
			objHeavyLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusHeavy.ToString ();
			
			GameObject objCountPlusLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase3/Label_Lv");
			objCountPlusLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusCountPlus.ToString ();
		}
	}
	
	/// <summary>
	/// Gravity is off while a stage slides, so balls do not fall during the move. On the first load
	/// the stage is placed at its resting z of 0. Later loads start the new stage at z -120 and
	/// push the old one away, hiding the old stage's Target child first.
	/// </summary>
	private void StageLoad (int selectStage) {
		Physics.gravity = new Vector3(0.0f, 0.0f, 0.0f);

		GameObject stageNumObj = GameObject.Find ("/BackGroundObjects/Common/TextMesh_Stage");
		stageNumObj.GetComponent<TextMesh>().text = "Stage" + GameSceneSingleton.Instance.selectStage.ToString ();

		backGroundObject = GameObject.Find ("/BackGroundObjects");

		GameObject stagePrefab = (GameObject)Resources.Load ("Prefabs/Stages/Stage_" + selectStage.ToString ());
		
		if (beforeStageObject != null) {
			Sound.PlaySe("stage_move");
			GameObject currentStageObject = Instantiate (stagePrefab, new Vector3(5.6f, -1.9f, -120.0f), Quaternion.identity);
			currentStageObject.transform.parent = backGroundObject.transform;

			GameObject beforeTargetObj = beforeStageObject.gameObject.transform.Find("Target").gameObject;
			beforeTargetObj.SetActive(false);

			StartCoroutine (BeforeStageMove(beforeStageObject));
			StartCoroutine (StageMove(currentStageObject, selectStage));
		} else {
			beforeStageObject = Instantiate (stagePrefab, new Vector3(5.6f, -1.9f, 0.0f), Quaternion.identity);
			beforeStageObject.transform.parent = backGroundObject.transform;
			StartCoroutine (StageMove(beforeStageObject, selectStage));
		}
	}
	
	/// <summary>
	/// Steps the stage 1.5 units toward z 0 on each pass, so a stage starting at z -120 arrives
	/// after 80 steps. On arrival with a stage number, the shared target count is cleared and the
	/// moved copy is replaced by a fresh instance of the same prefab at the resting point. Then
	/// gravity returns and gameStatus goes to 0, which lets TurnCheck judge the stage.
	/// </summary>
	IEnumerator StageMove(GameObject stageObject, int selectStage = 0)
	{
		while(true){
			// A zero-second wait resumes on a later frame, giving one step per frame.
			yield return new WaitForSeconds(0f);
			stageObject.transform.position = Vector3.MoveTowards(stageObject.transform.position, new Vector3(5.6f, -1.9f, 0.0f), 1.5f);
			if(stageObject.transform.position.z >= 0) {
				if(selectStage >0) {
					Destroy (stageObject);
					
					GameSceneSingleton.Instance.setTargetCount (0);
					GameObject stagePrefab = (GameObject)Resources.Load ("Prefabs/Stages/Stage_" + selectStage.ToString ());
					GameObject currentStageObject = Instantiate (stagePrefab, new Vector3(5.6f, -1.9f, 0.0f), Quaternion.identity);
					stageObject = currentStageObject;
					stageObject.transform.parent = backGroundObject.transform;
				}
				stageObject.transform.position = new Vector3(5.6f, -1.9f, 0.0f);
				
				if(beforeStageObject != null) {
					beforeStageObject = stageObject;
				}
				
				Physics.gravity = new Vector3(0.0f, -12.81f, 0.0f);
				
				gameStatus = 0;
				GameSceneSingleton.Instance.setGameStatus (gameStatus);
				
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Moves the outgoing stage toward z 121 at 1.5 per step and destroys it once z reaches 120,
	/// which takes 80 steps from z 0. Aiming past 120 lets the check pass without relying on exact
	/// float sums.
	/// </summary>
	IEnumerator BeforeStageMove(GameObject stageObject)
	{
		while(true){
			yield return new WaitForSeconds(0f);
			stageObject.transform.position = Vector3.MoveTowards(stageObject.transform.position, new Vector3(5.6f, -1.9f, 121.0f), 1.5f);
			if(stageObject.transform.position.z >= 120) {
				Destroy (stageObject);
				yield break;
			}
		}
	}
	
	void Start () {
		
	}
	
	/// <summary>
	/// Counts every object tagged Player into ballCount, and those whose PlayerController reports
	/// alive into ballAliveCount. ballDeathFlg stays true once any dead ball is seen. With type 1
	/// it also destroys each ball that has a PlayerController and sets lives back to maxLife.
	/// </summary>
	private void PlayerBallCheck (int type = 0) {
		ballCount = 0;
		ballAliveCount = 0;
		ballDeathFlg = false;
		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag ("Player");
		if (gameObjects.Length > 0) {
			foreach (GameObject ballObject in gameObjects) {
				if (ballObject != null) {
					ballCount++;
					PlayerController playerControllerObj = ballObject.GetComponent<PlayerController> ();
				
					if (playerControllerObj != null) {
						if (playerControllerObj.ballAlive) {
							ballAliveCount++;
						} else {
							ballDeathFlg = true;
						}
					
						if (type == 1) {
							if (ballDeathFlg) {
								Destroy (ballObject);
							}
							Destroy (ballObject);
							GameSceneSingleton.Instance.setLifePoint (GameSceneSingleton.Instance.maxLife);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// lifePoint is tested when each spawn is scheduled, not when it runs, and each PlayerGen takes
	/// a life only after its delay. With maxLife 3 and full lives, three spawns start at 0, 0.1 and
	/// 0.2 seconds and leave lifePoint at 0.
	/// </summary>
	private void NextTurn () {
		PlayerBallCheck ();
	
		for (int i = 0; i < GameSceneSingleton.Instance.maxLife; i++) {
			if(GameSceneSingleton.Instance.lifePoint > 0){
				StartCoroutine (PlayerGen (0.1f * i));
			}
		}
	}
	
	/// <summary>
	/// Tops the field up only while lives remain and at most two balls are alive, spawning maxLife
	/// minus the live count. With maxLife 5 and 2 alive, three balls follow at 0.1-second steps.
	/// </summary>
	private void NextTurnInterval () {
		if (GameSceneSingleton.Instance.lifePoint > 0) {
			PlayerBallCheck ();
			int nextGenCount = GameSceneSingleton.Instance.maxLife - ballAliveCount;
			if (ballAliveCount <= 2) {
				for (int i = 0; i < nextGenCount; i++) {
					if(GameSceneSingleton.Instance.lifePoint > 0){
						StartCoroutine (PlayerGen (0.1f * i));
					}
				}
			}
		}
	}
	
	public void OnPlayerGen(){
		StartCoroutine (PlayerGen(0.0f));
	}

	/// <summary>
	/// Spawns one ball after delayTime and spends one life. ballType chooses the prefab and the
	/// side: above 0 the ball enters from the left moving right, otherwise from the right moving
	/// left. Types 1 and 2 apply only to this ball, since the type is reset to 0 after the spawn.
	/// </summary>
	IEnumerator PlayerGen (float delayTime) {
		if (runPlayerGen) yield break;

		yield return new WaitForSeconds(delayTime);
		runPlayerGen = true;
	
		GameObject prefab;
		if (GameSceneSingleton.Instance.ballType == 1) {
			prefab = (GameObject)Resources.Load ("Prefabs/Systems/Player_Shard");
		} else {
			prefab = (GameObject)Resources.Load ("Prefabs/Systems/Player");
		}
	
		// The random x here is replaced below by the column position.
		GameObject instant_object = Instantiate (prefab, new Vector3 (2.4f + Random.value, 2.3f, 5.2f), Quaternion.identity);
	
		PlayerController playerControllerObj = instant_object.GetComponent<PlayerController> ();
	
		ballGenId++;
		playerControllerObj.ball_id = ballGenId;

		if (GameSceneSingleton.Instance.ballType > 0) {
			// The % and * operators share precedence and bind left to right, so ballGenId 6 gives
			// column 2 and x = -5.4 + 2.4 = -3.0.
			instant_object.transform.position = new Vector3 (-5.4f + ballGenId % 4 * 1.2f, 2.3f, 5.2f);
			instant_object.GetComponent<Rigidbody> ().velocity = new Vector3 (4.5f, 0.0f, 0.0f);
		} else {
			instant_object.transform.position = new Vector3 (3.4f + ballGenId % 4 * 1.2f, 2.3f, 5.2f);
			instant_object.GetComponent<Rigidbody> ().velocity = new Vector3 (-4.5f, 0.0f, 0.0f);
		}
	
		if (GameSceneSingleton.Instance.ballType == 2) {
			// Type 2 raises ballStatusBig to 10 just for this spawn. It is set to 1 afterwards,
			// not back to the previous level.
			GameSceneSingleton.Instance.setBallStatusBig (10);
			playerControllerObj.ballType = GameSceneSingleton.Instance.ballType;
		} else if (GameSceneSingleton.Instance.ballType == 1) {
			playerControllerObj.ballType = GameSceneSingleton.Instance.ballType;
			GameObject flashPrefab = (GameObject)Resources.Load ("Prefabs/Effects/BallGreenFlash_My4");
			GameObject flash = Instantiate (flashPrefab, instant_object.transform.position, Quaternion.identity);
			flash.transform.parent = instant_object.transform;
		}

		// ballStatusBig is a float, so each level adds 0.1 to the scale, e.g. 10 gives 0.9 + 1 = 1.9.
		float playerScale = GameSceneSingleton.Instance.ballStatusBig / 10;
	
		instant_object.transform.localScale = new Vector3 (0.9f + playerScale, 0.9f + playerScale, 0.9f + playerScale);
		// Heavy levels add straight onto the prefab's mass, one unit per level.
		instant_object.GetComponent<Rigidbody> ().mass = instant_object.GetComponent<Rigidbody> ().mass + GameSceneSingleton.Instance.ballStatusHeavy;
	
		if (GameSceneSingleton.Instance.ballType == 2) {
			GameSceneSingleton.Instance.setBallStatusBig (1);
			GameSceneSingleton.Instance.setBallType (0);
		} else if (GameSceneSingleton.Instance.ballType == 1) {
			GameSceneSingleton.Instance.setBallType (0);
		}

		// A life is spent only when the ball actually appears, which is why NextTurn can schedule
		// every life at once.
		GameSceneSingleton.Instance.setLifePoint (GameSceneSingleton.Instance.lifePoint - 1);
		runPlayerGen = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Counts come from the singleton each frame; GameInit and StageMove zero targetCount
		// there.
		targetCount = GameSceneSingleton.Instance.targetCount;
		targetCrushCount = GameSceneSingleton.Instance.targetCrushCount;
	
		if (targetCount > 0) {
			// The division is done on ints before the value becomes a float, so the rate is
			// truncated. For example, 9 of 11 gives 900 / 11 = 81, and 19 of 21 gives 90, which
			// already meets clearRate.
			targetRate = targetCrushCount * 100 / targetCount;
			targetRateSlider.value = (targetRate / 100);
			quotaRateLabel.text = targetRate.ToString ("f0") + "%";
		
			if (targetRate >= clearRate && !clearRateSwitch) {
				Sound.PlaySe ("meter_limit");
				targetRateGoalPoint.color = new Color (0.9f, 0.6f, 0.0f);
				clearRateSwitch = true;
			}
		} else {
			quotaRateLabel.text = "0%";
			targetRateSlider.value = 0.0f;
		}
	
		lifeCount = GameSceneSingleton.Instance.lifePoint;
		// Shows the lives left plus the balls still alive on the field.
		lifeLabel.text = (lifeCount + ballAliveCount).ToString ();
	
	}
	
	/// <summary>
	/// Polls every two seconds. While any life or live ball remains, a rate at or above clearRate
	/// reports a clear. With none left, a clear is still reported if the rate is high enough;
	/// otherwise a failure comes on the fourth empty poll in a row, six to eight seconds after the
	/// last ball is lost. Each result moves gameStatus off 0, so it is reported once.
	/// </summary>
	IEnumerator TurnCheck () {
		if (runTurnCheck) yield break;

		runTurnCheck = true;
		while (true) {
			yield return new WaitForSeconds(2.0f);
		
			PlayerBallCheck ();
					
			if (GameSceneSingleton.Instance.lifePoint + ballAliveCount > 0) {
				gameOverCountDown = 0;
				if (targetRate >= clearRate) {
					if (gameStatus == 0) {
						GameResult ("popupAdClear");
					}
				}
			} else {
				gameOverCountDown = gameOverCountDown + 1;
				if(gameStatus == 0){
					if (targetRate >= clearRate) {
						GameResult("popupAdClear");
					} else {
						if(gameOverCountDown >= 4){
							gameOverCountDown = 0;
							if(gameStatus == 0){
								GameResult("popupAdFailed");
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sends a GET request to the clear report address with the stage number appended, for example
	/// the digits 7 for stage 7. The response is not read.
	/// </summary>
	IEnumerator ClearWebPush(int stage){
		string url = Constant.STAGE_CLEAR_SET_URL + stage;
		WWW www = new WWW (url);
		yield return (www);
		if (!string.IsNullOrEmpty (www.error)) {
			yield break;
		}
	}
	
	/// <summary>
	/// Works like ClearWebPush but for the failure address, and logs the request error if one comes
	/// back.
	/// </summary>
	IEnumerator FailWebPush(int stage){
		string url = Constant.STAGE_FAIL_SET_URL + stage;
		WWW www = new WWW (url);
		yield return (www);
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.LogError (string.Format ("Fail Whale!\n{0}", www.error));
			yield break;
		}
	}
	
	/// <summary>
	/// Marks the stage cleared (2) in PlayerPrefs and unlocks the next stage by writing 1. The
	/// unlock happens only while the next key is still 0, so a stage already at 2 is not set back.
	/// Save then writes both keys.
	/// </summary>
	void StageClearSetting(bool videoReward = false) {
	
		gameStatus = 2;
		GameSceneSingleton.Instance.setGameStatus (gameStatus);
		GameSceneSingleton.Instance.setFailedCount (0);
		if (!videoReward) {
			PlayerPrefs.SetInt ("StageStatus_" + GameSceneSingleton.Instance.selectStage.ToString (), 2);
		}
	
		if (PlayerPrefs.GetInt ("StageStatus_" + (GameSceneSingleton.Instance.selectStage + 1).ToString (), 0) == 0) {
			PlayerPrefs.SetInt ("StageStatus_" + (GameSceneSingleton.Instance.selectStage + 1).ToString (), 1);
		}
		PlayerPrefs.Save ();
	
		if (!videoReward) {
			StartCoroutine (ClearWebPush (GameSceneSingleton.Instance.selectStage));
		}
	}
	
	/// <summary>
	/// Acts only when SwitchFlg5 is above 0 and SwitchFlg7 is 1. A Random.value above SwitchFlg5
	/// shows the interstitial, otherwise it is destroyed; with SwitchFlg5 at 0.3 the ad shows about
	/// 70% of the time.
	/// </summary>
	void DelayInterstitialShow() {
		if ((PlayerPrefs.GetFloat ("SwitchFlg5", 0)) > 0 && (PlayerPrefs.GetInt ("SwitchFlg7", 0) == 1)) {
			if (Random.value > (PlayerPrefs.GetFloat ("SwitchFlg5", 0.3f))) {
				InterstitialPopup (true);
			} else {
				InterstitialPopup (false);
			}
		}
	}
	
	void InterstitialPopup(bool active) {
		if (active) {
			GameSceneSingleton.Instance.InterstitialShow();
		} else {
			GameSceneSingleton.Instance.InterstitialDestroy();
		}
	}
	
	/// <summary>
	/// popupAdClear shows GamePlayPopup on top of whatever is visible and returns. popupAdFailed
	/// and popupRetry both count a failure, report it and may offer the video popup. Failing that,
	/// they either show GamePlayPopupAdFailed and return, or, when SwitchFlg is 1 and SwitchFlg7 is
	/// not, fall through to the final loop, which shows only popupAdFailed and hides the rest.
	/// </summary>
	void GameResult (string popupMenuName) {
		if (popupMenuName == "popupAdClear") {
			StageClearSetting ();
			if (GameSceneSingleton.Instance.selectStage > 3 && (PlayerPrefs.GetInt ("SwitchFlg7", 0) == 1)) {
				DelayInterstitialShow();
			}
			foreach (Transform child in popupMenu.transform) {
				if (child.gameObject.name == "GamePlayPopup") {
					child.gameObject.SetActive (true);
				}
			}
			return;
		} else if (popupMenuName == "popupAdFailed") {
			gameStatus = 1;
			GameSceneSingleton.Instance.setGameStatus (gameStatus);
			GameSceneSingleton.Instance.setFailedCount (GameSceneSingleton.Instance.failedCount + 1);
			StartCoroutine (FailWebPush (GameSceneSingleton.Instance.selectStage));
			
			// Integer Random.Range excludes its upper bound, so Random.Range(1, 2) is always 1.
			// The video popup therefore shows whenever failedCount is at least 1 and a mediation
			// video is loaded.
			if (GameSceneSingleton.Instance.failedCount >= Random.Range (1, 2) && GameSceneSingleton.Instance.madiationIsLoaded ()) {
				GameSceneSingleton.Instance.setFailedCount (0);
				foreach (Transform child in popupMenu.transform) {
					if (child.gameObject.name == "popupVideoFailed") {
						child.gameObject.SetActive (true);
					}
				}
				return;
			} else {
				if((PlayerPrefs.GetInt ("SwitchFlg", 0) == 1) && (PlayerPrefs.GetInt ("SwitchFlg7", 0) != 1)) {
					if (PlayerPrefs.GetInt ("SwitchFlg", 0) == 1 && GameSceneSingleton.Instance.selectStage > 3) {
						DelayInterstitialShow();
					}
				} else {
					if (GameSceneSingleton.Instance.selectStage > 3 && (PlayerPrefs.GetInt ("SwitchFlg7", 0) == 1)) {
						DelayInterstitialShow();
					}
					foreach (Transform child in popupMenu.transform) {
						if (child.gameObject.name == "GamePlayPopupAdFailed") {
							child.gameObject.SetActive (true);
						}
					}
					return;
				}
			}
		} else if (popupMenuName == "popupRetry") {
			// The name is rewritten so the fall-through at the end shows the same popupAdFailed
			// panel as a failure does.
			popupMenuName = "popupAdFailed";
			// Status 3 makes the next Retry press reload the scene through GameRetry.
			gameStatus = 3;
			GameSceneSingleton.Instance.setGameStatus (gameStatus);
			GameSceneSingleton.Instance.setFailedCount (GameSceneSingleton.Instance.failedCount + 1);
			StartCoroutine (FailWebPush (GameSceneSingleton.Instance.selectStage));
			
			// Random.Range(3, 7) draws a number from 3 to 6 on every call, so the video popup
			// needs at least three counted failures. For example, failedCount 4 passes only when
			// the draw is 3 or 4.
			if (GameSceneSingleton.Instance.failedCount >= Random.Range (3, 7) && GameSceneSingleton.Instance.madiationIsLoaded ()) {
				GameSceneSingleton.Instance.setFailedCount (0);
				foreach (Transform child in popupMenu.transform) {
					if (child.gameObject.name == "popupVideoFailed") {
						child.gameObject.SetActive (true);
					}
				}
				return;
			} else {
				if((PlayerPrefs.GetInt ("SwitchFlg", 0) == 1) && (PlayerPrefs.GetInt ("SwitchFlg7", 0) != 1)) {
					if (PlayerPrefs.GetInt ("SwitchFlg", 0) == 1 && GameSceneSingleton.Instance.selectStage > 3) {
						DelayInterstitialShow();
					}
				} else {
					if (GameSceneSingleton.Instance.selectStage > 3 && (PlayerPrefs.GetInt ("SwitchFlg7", 0) == 1)) {
						DelayInterstitialShow();
					}
					foreach (Transform child in popupMenu.transform) {
						if (child.gameObject.name == "GamePlayPopupAdFailed") {
							child.gameObject.SetActive (true);
						}
					}
					return;
				}
			}
		}
		// Reached only by the failure paths that did not return; it shows the named popup alone.
		foreach (Transform child in popupMenu.transform) {
			if (child.gameObject.name == popupMenuName) {
				child.gameObject.SetActive (true);
			} else {
				child.gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Adds the tutorial popup without hiding the other children.
	/// </summary>
	void TutorialPopup() {
		foreach (Transform child in popupMenu.transform) {
			if (child.gameObject.name == "popupTuto") { 
				child.gameObject.SetActive (true);
			}
		}
	}
	
	void PhalconDelayPopup(bool active = true) {
		foreach (Transform child in popupMenu.transform) {
			if (child.gameObject.name == "popupAdDelay") {
				child.gameObject.SetActive (active);
			}
		}
	}

	/// <summary>
	/// The first Retry press counts a failure through GameResult and sets status 3. A press while
	/// the status is 3 fades out and reloads MainGameScene.
	/// </summary>
	void GameRetry() {
		if (gameStatus == 3) {
			ScreenFadeManager sfm = ScreenFadeManager.Instance;
			sfm.FadeOut (0.2f, Color.black, () => {
				Application.LoadLevel ("MainGameScene");
			});
		} else {
			GameResult ("popupRetry");
		}
	}

	/// <summary>
	/// Dispatches on the name of the NGUI button that fired, read from UIButton.current.
	/// </summary>
	public void OnClick () {
		Sound.PlaySe ("btn_beep1");
		if (UIButton.current.name.Equals ("Button_Retry")) {
			GameRetry ();
		} else if (UIButton.current.name.Equals ("Button_StageTop")) {
			Application.LoadLevel ("TitleScene");
		} else if (UIButton.current.name.Equals ("Button_ReturnClear")) {
			NguiMenuInit ("GameClearMenu");
		} else if (UIButton.current.name.Equals ("Button_Status")) {
			NguiMenuInit ("StatusMenu");
		} else if (UIButton.current.name.Equals ("Button_Next")) {
			// LvCompCheck runs before the stage number moves on, so it tests the stage just
			// finished.
			LvCompCheck ();
			GameSceneSingleton.Instance.setSelectStage (GameSceneSingleton.Instance.selectStage + 1);
			this.GameInit ();
			NguiMenuInit ("GamePlay");
		} else if (UIButton.current.name.Equals ("Button_Close")) {
			NguiMenuInit ("GamePlay");
		} else if (UIButton.current.name.Equals ("Button_IS_Close")) {
			PhalconDelayPopup(false);
		} else if (UIButton.current.name.Equals ("Button_IncenSkip")) {
			Sound.StopBgm ();
			if (GameSceneSingleton.Instance.madiationIsLoaded ()) {
				videoCallBackFlg = false;
				GameSceneSingleton.Instance.pushAds ();
				this.NguiMenuInit ("GamePlay");
			} else {
				this.NguiMenuInit ("GamePlay");
				// Without a loaded video, the skip falls back to the retry flow.
				GameRetry ();
			}
		} else if (UIButton.current.name.Equals ("Button_UpCase1")) {
			// Each upgrade costs 100 points.
			GameSceneSingleton.Instance.setBallStatusBig (GameSceneSingleton.Instance.ballStatusBig + 1);
			GameSceneSingleton.Instance.setScore(GameSceneSingleton.Instance.score - 100.0f);
			// The labels are written after the level and score change, so they show the new values.
			GameObject objScoreLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Label_ScoreName");
			objScoreLabel.GetComponent<UILabel> ().text = "Point " + GameSceneSingleton.Instance.score;
			
			GameObject objBigLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase1/Label_Lv");
			objBigLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusBig.ToString ();
		} else if (UIButton.current.name.Equals ("Button_UpCase2")) {
			GameSceneSingleton.Instance.setBallStatusHeavy (GameSceneSingleton.Instance.ballStatusHeavy + 1);
			GameSceneSingleton.Instance.setScore(GameSceneSingleton.Instance.score - 100.0f);
			GameObject objScoreLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Label_ScoreName");
			objScoreLabel.GetComponent<UILabel> ().text = "Point " + GameSceneSingleton.Instance.score;
			
			GameObject objHeavyLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase2/Label_Lv");
			objHeavyLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusHeavy.ToString ();
		} else if (UIButton.current.name.Equals ("Button_UpCase3")) {
			GameSceneSingleton.Instance.setBallStatusCountPlus (GameSceneSingleton.Instance.ballStatusCountPlus + 1);
			// The new level is added to maxLife, so bonuses grow with each press. From level 0
			// with maxLife 5, the first press gives maxLife 6 and the second gives 8.
			GameSceneSingleton.Instance.setMaxLife (GameSceneSingleton.Instance.maxLife + GameSceneSingleton.Instance.ballStatusCountPlus);
			GameSceneSingleton.Instance.setScore(GameSceneSingleton.Instance.score - 100.0f);
			GameObject objScoreLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Label_ScoreName");
			objScoreLabel.GetComponent<UILabel> ().text = "Point " + GameSceneSingleton.Instance.score;
			
			GameObject objCountPlusLabel = GameObject.Find ("/UI Root/Camera/StatusMenu/Button_UpCase3/Label_Lv");
			objCountPlusLabel.GetComponent<UILabel> ().text = "Lv " + GameSceneSingleton.Instance.ballStatusCountPlus.ToString ();
		}
	}

	/// <summary>
	/// At stages 10, 30, 40, 50, 62 and 76, this sets the title page status to 1 and sends the
	/// player to TitleScene. On the way it sets AllClearFlg once all 76 StageStatus keys are 2.
	/// Stages passed through the video reward are not marked 2, so they keep the flag unset.
	/// </summary>
	private void LvCompCheck () {
		if (GameSceneSingleton.Instance.selectStage == 10 ||
		    GameSceneSingleton.Instance.selectStage == 30 ||
		    GameSceneSingleton.Instance.selectStage == 40 ||
		    GameSceneSingleton.Instance.selectStage == 50 ||
		    GameSceneSingleton.Instance.selectStage == 62 ||
		    GameSceneSingleton.Instance.selectStage == 76) {
			GameSceneSingleton.Instance.setTitlePageStatus (1);
			
			if (PlayerPrefs.GetInt ("AllClearFlg", 0) == 0) {
				bool returnFlg = true;
				for (int i = 1; i <= 76; i++) {
					if (PlayerPrefs.GetInt ("StageStatus_" + i.ToString (), 0) != 2) {
						returnFlg = false;
					}
				}
				
				if (returnFlg) {
					PlayerPrefs.SetInt ("AllClearFlg", 1);
				}
				
			}

			Application.LoadLevel ("TitleScene");
		}
	}


	/// <summary>
	/// Each row's first column must hold at least three comma-separated numbers, parsed as x, y and
	/// z for a pickup instance; "1.5,2,0" places one at (1.5, 2, 0). A shorter entry throws on the
	/// missing index.
	/// </summary>
	void CodeTargetMapping() {
		for ( int x=0; x < GameSceneSingleton.Instance.targetMapping.GetLength(0); x++ ) {
			string[] targetList = GameSceneSingleton.Instance.targetMapping[x, 0].Split (Constant.DEMILITER_CHARS, System.StringSplitOptions.None );
			GameObject prefab = (GameObject) Resources.Load ("Prefabs/TargetObjects/pickup");
			targetPos = new Vector3 (float.Parse(targetList[0]), float.Parse(targetList[1]), float.Parse(targetList[2]));
			Instantiate (prefab, targetPos, Quaternion.identity);
		}
	}
}
