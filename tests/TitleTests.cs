/*
 * Drives the title scene through Program.Start and Program.Click, where each click returns a line
 * naming its result. Tests then check which UI Root paths exist, label text, saved PlayerPrefs
 * keys and printed lines. Values saved with Prefs before Start decide what is cleared or unlocked,
 * SwitchFlg keys swap the store buttons and lock levels, and LANG picks English or Japanese.
 * BackToLevelSelect enters the title as if returning from a chapter's last stage, where the review
 * offer appears.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests : Play {
	// Back at the title from a chapter's last stage, in Japanese with levels 1 and 2 cleared.
	static void BackToLevelSelect() {
		Japanese();
		Prefs(2, 1, 30);
		Program.Start();
		State.setTitlePageStatus(1);
		Application.LoadLevel("TitleScene");
		Wait(0.05f);
	}

	[Fact]
	public void TitleOpensOnTopMenuWithFirstStagesSoundsAndAds() {
		Program.Start();
		// On fresh data, Start marks the first stage of each chapter as playable (status 1) and
		// leaves the other stages at 0.
		foreach (int stage in new[] { 1, 11, 31, 41, 51, 63 }) Assert.Equal(1, PlayerPrefs.GetInt("StageStatus_" + stage));
		Assert.Equal(0, PlayerPrefs.GetInt("StageStatus_2"));
		Assert.NotNull(Ui("1_top"));
		Assert.NotNull(Ui("0_common"));
		Assert.Null(Ui("2_levelSelect"));
		// Only the top menu is active, so a level button cannot be clicked yet.
		Assert.Equal("no active button btn_level1", Program.Click("btn_level1"));
		Assert.Null(Ui("PopupReview"));
		Assert.NotNull(Ui("1_top/btn_shareL"));
		Assert.Null(Ui("1_top/btn_app"));
		Assert.Null(Ui("1_top/btn_share"));
		Assert.True(Ui("1_top/btn_sound_toggle").GetComponent<UIToggle>().value);
		// The product of the three counts is 1 only if each line was printed exactly once.
		Assert.Equal(1, Said("ads initialized") * Said("banner requested") * Said("banner shown"));
		Click("btn_nazo");
		Assert.Equal(1, Said("se btn_beep1"));
	}

	[Fact]
	public void StoreFlagShowsAppAndShareButtonsAndMuteUnticksSound() {
		// A stage range of 0 to 0 also sets StageStatus_0 to 1, next to the named keys.
		Prefs(1, 0, 0, "SwitchFlg4", "Mute");
		Program.Start();
		Assert.NotNull(Ui("1_top/btn_app"));
		Assert.NotNull(Ui("1_top/btn_share"));
		Assert.Null(Ui("1_top/btn_shareL"));
		Assert.False(Ui("1_top/btn_sound_toggle").GetComponent<UIToggle>().value);
	}

	[Fact]
	public void SoundToggleMutesSavesAndRedraws() {
		Program.Start();
		Click("btn_sound_toggle");
		// Each tap flips the volume between 0 and 1, saves Mute to match and redraws the toggle.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
		Assert.False(Ui("1_top/btn_sound_toggle").GetComponent<UIToggle>().value);
		Click("btn_sound_toggle");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("Mute"));
		Assert.True(Ui("1_top/btn_sound_toggle").GetComponent<UIToggle>().value);
	}

	[Fact]
	public void ShareSendsMessageUrlAndScreenshot() {
		Program.Start();
		Click("btn_share");
		string image = Application.persistentDataPath + "/image.png";
		Assert.True(File.Exists(image));
		// The share line joins the quoted message, the URL and the screenshot path with single
		// spaces.
		Assert.Equal(1, Said("share \"" + Constant.TWEET_MESSAGE + "\" " + Constant.TWEET_URL + " " + image));
	}

	[Fact]
	public void MoreAppsOpensItsPage() {
		Prefs(1, 0, 0, "SwitchFlg4");
		Program.Start();
		Click("btn_app");
		Assert.Equal(1, Said("open URL " + Constant.MORE_APP_URL));
	}

	[Fact]
	public void HiddenButtonClearsEveryStageOnTheTwentySixthTap() {
		Program.Start();
		// The first 25 taps leave stage 1 at status 1. The 26th marks stages 1 to 76 as cleared
		// (2), which also opens level 6.
		for (int i = 0; i < 25; i++) Click("btn_nazo");
		Assert.Equal(1, PlayerPrefs.GetInt("StageStatus_1"));
		Click("btn_nazo");
		for (int stage = 1; stage <= 76; stage++) Assert.Equal(2, PlayerPrefs.GetInt("StageStatus_" + stage));
		Click("btn_start");
		Assert.NotNull(Ui("2_levelSelect/btn_level6/Sprite_clear"));
		Assert.Null(Ui("2_levelSelect/btn_level6/Sprite_Lock"));
	}

	[Fact]
	public void LevelSelectMarksClearsAndKeepsFiveAndSixLocked() {
		// With stages 1 to 10 cleared, level 1 shows its clear mark and levels 3 and 4 are open.
		// Levels 5 and 6 stay locked, each with its own popup text, and level 3 opens on stage
		// page 4.
		Prefs(2, 1, 10);
		Program.Start();
		Click("btn_start");
		Assert.NotNull(Ui("2_levelSelect/btn_level1/Sprite_clear"));
		Assert.Null(Ui("2_levelSelect/btn_level2/Sprite_clear"));
		Assert.Null(Ui("2_levelSelect/btn_level3/Sprite_Lock"));
		Assert.Null(Ui("2_levelSelect/btn_level4/Sprite_Lock"));
		Assert.NotNull(Ui("2_levelSelect/btn_level5/Sprite_Lock"));
		Assert.NotNull(Ui("2_levelSelect/btn_level6/Sprite_Lock"));
		Click("btn_level5");
		Assert.Equal("???", Label("PopupReview/popup_review/Label"));
		Assert.Null(Ui("PopupReview/Dialog"));
		Click("btn_level6");
		Assert.Equal("If you clear all stages, you can play ETC. stage.", Label("PopupReview/popup_review/Label"));
		Click("btn_level3");
		Assert.Equal(4, State.selectStagePage);
		Assert.NotNull(Ui("2_select/Page_4"));
	}

	[Fact]
	public void StoreFlagLocksLevelsThreeAndFourUntilReviewed() {
		Japanese();
		// SwitchFlg2 locks levels 3 and 4 behind a review prompt instead of the stage list.
		// Tapping the prompt closes it and leaves Review at 0.
		Prefs(1, 0, 0, "SwitchFlg2");
		Program.Start();
		Click("btn_start");
		Assert.NotNull(Ui("2_levelSelect/btn_level3/Sprite_Lock"));
		Click("btn_level4");
		Assert.Null(Ui("2_select"));
		Assert.Equal("レビューにご協力お願いします!", Label("PopupReview/popup_review/Label"));
		Click("popup_review");
		Assert.Null(Ui("PopupReview"));
		Assert.Equal(0, PlayerPrefs.GetInt("Review"));
	}

	[Fact]
	public void LevelFiveOpensOnceLevelsOneToFourAreCleared() {
		// With stages 1 to 50 cleared, level 5 opens on page 6 under its own footer name, while
		// level 6 stays locked.
		Prefs(2, 1, 50);
		Program.Start();
		Click("btn_start");
		Assert.Null(Ui("2_levelSelect/btn_level5/Sprite_Lock"));
		Assert.NotNull(Ui("2_levelSelect/btn_level6/Sprite_Lock"));
		Click("btn_level5");
		Assert.Equal(5, State.selectLevel);
		Assert.NotNull(Ui("2_select/Page_6"));
		Assert.Equal("EGOISM", Label("2_select/Footer/PageCount"));
	}

	[Fact]
	public void StageListTurnsPagesOnlyWithinTheLevel() {
		Japanese();
		Program.Start();
		// Level 1 has only page 1, so btn_next stays there and shows the img_pageCount sprite.
		// Level 2 starts on page 2, and two next taps stop at page 3, which holds stage 21.
		Click("btn_start", "btn_level1", "btn_next");
		Assert.NotNull(Ui("2_select/Page_1"));
		Assert.Equal("アマチュア", Label("2_select/Footer/PageCount"));
		Assert.Equal("img_pageCount", Ui("2_select/Footer/btn_next/Background").GetComponent<UISprite>().spriteName);
		Click("btn_home", "btn_start", "btn_level2");
		Assert.Equal("プロフェッショナル", Label("2_select/Footer/PageCount"));
		Assert.Equal(1f, Ui("2_select/Footer/btn_next/Background").GetComponent<UISprite>().alpha);
		Assert.NotNull(Ui("2_select/Page_2"));
		Assert.Null(Ui("2_select/Page_1"));
		Click("btn_next", "btn_next");
		Assert.Equal(3, State.selectStagePage);
		Assert.Null(Ui("2_select/Page_2"));
		Assert.NotNull(Ui("2_select/Page_3/Button_Stage_21"));
		Click("btn_prev", "btn_prev");
		Assert.Equal(2, State.selectStagePage);
	}

	[Fact]
	public void StageButtonsShowNumberClearRateAndState() {
		// Each rate is Clear_lv over Clear_lv plus Clear_nlv, truncated: 3/(3+27) = 10%, 1/(1+20)
		// = 4.76 → 4%, and 10/(10+10) = 50%. Stage 4 has no counts and shows its no-clear text in
		// red.
		PlayerPrefs.SetInt("Clear_lv1", 3);
		PlayerPrefs.SetInt("Clear_nlv1", 27);
		PlayerPrefs.SetInt("Clear_lv2", 1);
		PlayerPrefs.SetInt("Clear_nlv2", 20);
		PlayerPrefs.SetInt("Clear_lv3", 10);
		PlayerPrefs.SetInt("Clear_nlv3", 10);
		// Only stage 2 is cleared, stage 1 keeps status 1 from Start and stage 3 stays 0. That
		// gives the btn_stage, btn_stageC and btn_stageN backgrounds, and the locked button loses
		// its number and cannot be clicked.
		Prefs(2, 2, 2);
		Program.Start();
		Click("btn_start", "btn_level1");
		string stage = "2_select/Page_1/Button_Stage_";
		Assert.Equal("01", Label(stage + "1/Label"));
		Assert.Equal("3\n Clear 10％", Label(stage + "1/ClearCount"));
		Assert.Equal(Color.yellow, Ui(stage + "1/ClearCount").GetComponent<UILabel>().color);
		Assert.Equal("btn_stage", Ui(stage + "1/Background").GetComponent<UISprite>().spriteName);
		Assert.Equal("1\n Clear 4％", Label(stage + "2/ClearCount"));
		Assert.Equal(Color.red, Ui(stage + "2/ClearCount").GetComponent<UILabel>().color);
		Assert.Equal("btn_stageC", Ui(stage + "2/Background").GetComponent<UISprite>().spriteName);
		Assert.Equal("10\n Clear 50％", Label(stage + "3/ClearCount"));
		Assert.Equal(Color.white, Ui(stage + "3/ClearCount").GetComponent<UILabel>().color);
		Assert.Equal("btn_stageN", Ui(stage + "3/Background").GetComponent<UISprite>().spriteName);
		Assert.Null(Ui(stage + "3/Label"));
		Assert.Equal("前人未到", Label(stage + "4/ClearCount"));
		Assert.Equal(Color.red, Ui(stage + "4/ClearCount").GetComponent<UILabel>().color);
		Assert.Equal("Button_Stage_3 is disabled", Program.Click("Button_Stage_3"));
	}

	[Fact]
	public void StageButtonFadesOutIntoThatStage() {
		Prefs(1, 2, 2);
		Program.Start();
		Click("btn_start", "btn_level1", "Button_Stage_2");
		Assert.Equal(2, State.selectStage);
		Assert.NotNull(GameObject.Find("/TitleSceneManager"));
		// The fade into the game scene finishes within 0.3 s, after which the title manager is
		// gone and the header shows the stage.
		Wait(0.3f);
		Assert.Null(GameObject.Find("/TitleSceneManager"));
		Assert.Equal("STAGE 2", Label("GamePlay/Header/stageNum"));
	}

	[Fact]
	public void ReviewYesTwiceThanksThenOpensTheStore() {
		// The review question appears at once. The first Yes saves Review 2 and shows thanks; the
		// second opens the store page, saves 1 and closes the popup.
		BackToLevelSelect();
		Assert.Equal("Σ(ﾟдﾟ**;) ﾇｵｫ!?\n早速レベルクリア..!!\nガシャーンは楽しいですか？", Label("PopupReview/popup_review/Label"));
		Click("Btn_ReviewYes");
		Assert.Equal(2, PlayerPrefs.GetInt("Review"));
		Assert.StartsWith("ありがとうございます", Label("PopupReview/popup_review/Label"));
		Click("Btn_ReviewYes");
		Assert.Equal(1, Said("open URL " + Constant.REVIEW_URL));
		Assert.Equal(1, PlayerPrefs.GetInt("Review"));
		Assert.Null(Ui("PopupReview"));
		Assert.NotNull(Ui("2_levelSelect"));
	}

	[Fact]
	public void ReviewNoStopsTheOfferAndReviewButtonOpensTheStore() {
		BackToLevelSelect();
		// No saves Review 1 and closes the popup for good, while btn_review still opens the store.
		Click("Btn_ReviewNo");
		Assert.Equal(1, PlayerPrefs.GetInt("Review"));
		Assert.Null(Ui("PopupReview"));
		Click("btn_review");
		Assert.Equal(1, Said("open URL " + Constant.REVIEW_URL));
	}

	[Fact]
	public void ChapterEndReturnsToLevelSelectWithTheReviewOffer() {
		Japanese();
		Prefs(2, 1, 30);
		// After 2.5 s on stage 10 with stages 1 to 30 cleared, Button_Next should return to level
		// select with the review dialog. titlePageStatus should be reset to 0 and AllClearFlg left
		// at 0.
		PlayStage(10);
		Wait(2.5f);
		Click("Button_Next");
		Wait(0.05f);
		Assert.NotNull(Ui("2_levelSelect"));
		Assert.NotNull(Ui("PopupReview/Dialog"));
		Assert.Equal(0, State.titlePageStatus);
		Assert.Equal(0, PlayerPrefs.GetInt("AllClearFlg"));
	}
}
