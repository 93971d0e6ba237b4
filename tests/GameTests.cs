/*
 * Drives the game end to end through xunit facts. Each test starts stage 1 or runs Program.Main on
 * scripted console commands, advances game time with Wait or Engine.Frame, presses buttons by
 * name, then reads labels, widgets, saved PlayerPrefs, static State fields, printed audio lines
 * and the requests sent out. Within a test, settings changed between steps (AdNetwork.videoReady,
 * saved flags) hold for the steps after them, so the order of statements matters.
 */
using System;
using System.IO;
using Ads;
using UnityEngine;
using Xunit;

public class GameTests : Play {
	[Fact]
	public void PlayerRunClearsStageOneAndKeepsProgressForTheNextRun() {
		Console.SetIn(new StringReader("click btn_start\nclick btn_level1\nclick Button_Stage_1\nwait 10\nclick Button_Next\nquit\n"));
		Program.Main();
		Assert.Equal(2, PlayerPrefs.GetInt("StageStatus_1"));
		Assert.Equal("STAGE 2", Label("GamePlay/Header/stageNum"));
		Console.SetIn(new StringReader("click btn_start\nclick btn_level1\n"));
		Program.Main();
		Assert.Contains("2_select/Page_1/Button_Stage_1/Background: sprite btn_stageC", Program.Screen());
		Assert.Contains("2_select/Page_1/Button_Stage_2: enabled", Program.Screen());
	}

	[Fact]
	public void StageStartsWithMusicGravityStageBallsAndTutorial() {
		PlayStage(1);
		Assert.Equal(1, Said("bgm BGM_Flutter"));
		// The stage sets gravity 3 below the Physics stub's default of -9.81.
		Assert.Equal(-12.81f, Physics.gravity.y);
		Assert.Equal(0f, GameObject.Find("/BackGroundObjects/Stage(Clone)").transform.position.z);
		Assert.Equal("Stage1", GameObject.Find("/BackGroundObjects/Common/TextMesh_Stage").GetComponent<TextMesh>().text);
		Assert.Equal("STAGE 1", Label("GamePlay/Header/stageNum"));
		Assert.NotNull(Ui("popupTuto"));
		Wait(0.4f);
		// After 0.4 s all lives have become balls: five Player-tagged objects and a lifePoint of
		// 0.
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Player").Length);
		Assert.Equal(0, State.lifePoint);
	}

	[Fact]
	public void BallsBreakTargetsRaisingScoreAndMeter() {
		PlayStage(1);
		Wait(1.5f);
		Assert.Equal(5, State.targetCount);
		Assert.Equal(5, State.targetCrushCount);
		// Five targets crushed for a score of 50 gives 10 points per target.
		Assert.Equal(50f, State.score);
		Assert.Equal("100%", Label("GamePlay/Header/Label_QuotaRate"));
		Assert.Equal(1f, Ui("GamePlay/Header/Slider_TargetRate").GetComponent<UISlider>().value);
		Assert.Equal(new Color(0.9f, 0.6f, 0f), Ui("GamePlay/Header/goalPoint").GetComponent<UISprite>().color);
		// The full meter plays its sound exactly once, and the result popup has not yet appeared
		// at 1.5 s.
		Assert.Equal(1, Said("se meter_limit"));
		Assert.Null(Ui("GamePlayPopup"));
	}

	[Fact]
	public void ClearCheckSavesUnlocksAndReports() {
		var reports = Reports();
		PlayStage(1);
		Wait(2.5f);
		Assert.NotNull(Ui("GamePlayPopup/Button_Next"));
		Assert.Equal(2, PlayerPrefs.GetInt("StageStatus_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("StageStatus_2"));
		// A clear unlocks the next stage and sends one report naming the cleared stage.
		Assert.Equal(new[] { "/ac/p.php?cond=Stg1" }, Received(reports));
	}

	[Fact]
	public void FailAfterFourEmptyChecksOffersTheVideoAndReports() {
		var reports = Reports();
		PlayStage(1);
		Miss();
		// The fail popup is absent at 7.5 s and present by 8.5 s, so the failure is decided
		// between those two times.
		Wait(7.5f);
		Assert.Null(Ui("popupVideoFailed"));
		Wait(1f);
		Assert.NotNull(Ui("popupVideoFailed"));
		Assert.Equal(0, State.failedCount);
		Assert.Equal(1, State.gameStatus);
		Assert.Equal(new[] { "/ac/p.php?cond=Fal1" }, Received(reports));
	}

	[Fact]
	public void FailWithoutVideoShowsTheFailPopupNamedByTheFlag() {
		PlayStage(1);
		AdNetwork.videoReady = false;
		Miss();
		Wait(8.5f);
		Assert.NotNull(Ui("GamePlayPopupAdFailed"));
		Assert.NotNull(Ui("GamePlay"));
		// With the flag saved by Prefs, the same fail leads to popupAdFailed and hides GamePlay,
		// where before it showed GamePlayPopupAdFailed over GamePlay.
		Prefs(1, 0, 0, "SwitchFlg");
		PlayStage(1);
		AdNetwork.videoReady = false;
		Miss();
		Wait(8.5f);
		Assert.NotNull(Ui("popupAdFailed"));
		Assert.Null(Ui("GamePlay"));
	}

	[Fact]
	public void RetryShowsTheFailFlowThenReloadsTheStage() {
		var reports = Reports();
		PlayStage(1);
		GameSceneControlls first = GameObject.Find("/GameSceneManager").GetComponent<GameSceneControlls>();
		Click("Button_Retry");
		Assert.Equal(3, State.gameStatus);
		Assert.NotNull(Ui("GamePlayPopupAdFailed"));
		Assert.Equal(new[] { "/ac/p.php?cond=Fal1" }, Received(reports));
		Click("Button_Retry");
		Wait(0.3f);
		// The first Retry press only runs the fail flow (status 3, report Fal1); the second
		// reloads the scene. The old manager then compares equal to null because the Object stub
		// treats a destroyed object as null, and a new manager is found in its place.
		Assert.True(first == null);
		Assert.NotNull(GameObject.Find("/GameSceneManager"));
		Assert.Equal("STAGE 1", Label("GamePlay/Header/stageNum"));
	}

	[Fact]
	public void NextSlidesTheNextStageInAndTheOldOneOut() {
		PlayStage(1);
		Wait(2.5f);
		Click("Button_Next");
		Assert.Equal(2, State.selectStage);
		Assert.Equal("STAGE 2", Label("GamePlay/Header/stageNum"));
		Assert.Null(Ui("popupTuto"));
		Func<Transform[]> stages = () => Array.FindAll(GameObject.FindObjectsOfType<Transform>(), t => t.name == "Stage(Clone)");
		// While the next stage slides in, two Stage(Clone) objects exist; 2 s later only one
		// remains, at z 0.
		Assert.Equal(2, stages().Length);
		Wait(2f);
		Assert.Single(stages());
		Assert.Equal(0f, stages()[0].position.z);
	}

	[Fact]
	public void LastStageReturnsToTitleAndSetsAllClear() {
		// Prefs opens stage 76 so that its Next button leads to 2_levelSelect and sets
		// AllClearFlg.
		Prefs(2, 1, 76);
		PlayStage(76);
		Wait(2.5f);
		Click("Button_Next");
		Wait(0.05f);
		Assert.NotNull(Ui("2_levelSelect"));
		Assert.Equal(1, PlayerPrefs.GetInt("AllClearFlg"));
	}

	[Fact]
	public void StageTopGoesBackToTheTitle() {
		PlayStage(1);
		Click("Button_StageTop");
		Assert.NotNull(GameObject.Find("/TitleSceneManager"));
		Assert.NotNull(Ui("1_top"));
	}

	[Fact]
	public void VideoSkipStartsTheNextStageWithoutClearingThisOne() {
		PlayStage(1);
		Miss();
		Wait(8.5f);
		Click("Button_IncenSkip");
		// A skip with a video ready plays it, moves to stage 2 and unlocks it, yet StageStatus_1
		// stays 1, not 2, and the stage music starts a second time.
		Assert.Equal(1, Said("rewarded video shown"));
		Wait(0.6f);
		Assert.Equal(2, State.selectStage);
		Assert.Equal(1, PlayerPrefs.GetInt("StageStatus_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("StageStatus_2"));
		Assert.Equal(0, PlayerPrefs.GetInt("StageStatus_3"));
		Assert.Null(Ui("popupVideoFailed"));
		Assert.Equal("STAGE 2", Label("GamePlay/Header/stageNum"));
		Assert.Equal(2, Said("bgm BGM_Flutter"));
	}

	[Fact]
	public void VideoSkipWithoutVideoTakesTheRetryPath() {
		PlayStage(1);
		Miss();
		Wait(8.5f);
		AdNetwork.videoReady = false;
		Click("Button_IncenSkip");
		Assert.Equal(0, Said("rewarded video shown"));
		// Without a video the skip takes the Retry path: status 3, the fail popup, and the stage
		// number unchanged.
		Assert.Equal(3, State.gameStatus);
		Assert.NotNull(Ui("GamePlayPopupAdFailed"));
		Assert.Equal(1, State.selectStage);
	}

	[Fact]
	public void StatusMenuBuysLevelsAndShowsTheNewValues() {
		PlayStage(1);
		Wait(2.5f);
		Click("Button_ReturnClear");
		Assert.NotNull(Ui("GameClearMenu"));
		Click("Button_Status");
		Assert.Equal("Point 50", Label("StatusMenu/Label_ScoreName"));
		Assert.Equal("Lv 1", Label("StatusMenu/Button_UpCase1/Label_Lv"));
		Click("Button_UpCase1");
		// Buying level 2 of the first upgrade takes the points from 50 to -50, so it costs 100;
		// the next two purchases take 200 together. Points may go below zero.
		Assert.Equal("Point -50", Label("StatusMenu/Label_ScoreName"));
		Assert.Equal("Lv 2", Label("StatusMenu/Button_UpCase1/Label_Lv"));
		Click("Button_UpCase2");
		Assert.Equal("Lv 2", Label("StatusMenu/Button_UpCase2/Label_Lv"));
		Click("Button_UpCase3");
		Assert.Equal("Lv 2", Label("StatusMenu/Button_UpCase3/Label_Lv"));
		Assert.Equal("Point -250", Label("StatusMenu/Label_ScoreName"));
		Assert.Equal(7, State.maxLife);
		Click("Button_Close");
		Assert.NotNull(Ui("GamePlay"));
		Assert.Null(Ui("StatusMenu"));
		// popupAdDelay is inactive, so GameObject.Find would miss it; Transform.Find ignores the
		// active state and reaches it.
		GameObject.Find("/UI Root/Camera").transform.Find("popupAdDelay").gameObject.SetActive(true);
		Click("Button_IS_Close");
		Assert.Null(Ui("popupAdDelay"));
	}

	[Fact]
	public void BallsSpawnNormalBurstAndBigWithTheirLevels() {
		PlayStage(1);
		Wait(0.5f);
		GameSceneControlls game = GameObject.Find("/GameSceneManager").GetComponent<GameSceneControlls>();
		// Each spawn gives one life and resets the ball type after one frame, then takes the last
		// Player-tagged object, which is the newest one because FindGameObjectsWithTag keeps
		// Engine.objects in creation order.
		Func<int, GameObject> spawn = ballType => {
			State.setBallType(ballType);
			State.setLifePoint(1);
			game.OnPlayerGen();
			Engine.Frame();
			Assert.Equal(0, State.lifePoint);
			Assert.Equal(0, State.ballType);
			GameObject[] balls = GameObject.FindGameObjectsWithTag("Player");
			return balls[balls.Length - 1];
		};
		State.setBallStatusBig(3);
		State.setBallStatusHeavy(2);
		GameObject ball = spawn(0);
		Assert.Equal(7, ball.GetComponent<PlayerController>().ball_id);
		// With the big level set to 3, the normal ball starts at x 3.4 + 3 × 1.2 = 7.0 with scale
		// 1.2, and heavy level 2 gives it mass 3.
		Assert.Equal(3.4f + 3 * 1.2f, ball.transform.position.x, 3);
		Assert.Equal(-4.5f, ball.GetComponent<Rigidbody>().velocity.x);
		Assert.Equal(1.2f, ball.transform.localScale.x, 3);
		Assert.Equal(3f, ball.GetComponent<Rigidbody>().mass);
		GameObject burst = spawn(1);
		Assert.Equal("Player_Shard(Clone)", burst.name);
		Assert.Equal(1, burst.GetComponent<PlayerController>().ballType);
		// The burst ball starts on the opposite side at x -5.4 and moves the other way, at +4.5.
		Assert.Equal(-5.4f, burst.transform.position.x, 3);
		Assert.Equal(4.5f, burst.GetComponent<Rigidbody>().velocity.x);
		Assert.NotNull(burst.transform.Find("BallGreenFlash_My4(Clone)"));
		GameObject big = spawn(2);
		Assert.Equal(1.9f, big.transform.localScale.x, 3);
		// The big ball has scale 1.9, and the big level set to 3 at the start reads 1 after it.
		Assert.Equal(1f, State.ballStatusBig);
	}
}
