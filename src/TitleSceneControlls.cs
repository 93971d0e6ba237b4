/*
 * Drives the title scene's NGUI menus: the top screen, the six-level chooser, the paged stage grid
 * and a review popup. Awake sets language, frame rate and logging, seeds the first stage of each
 * level as playable, loads sounds, starts banner ads and draws the top menu. Start may jump
 * straight to level select and offer the review popup. NguiMenuSwitch shows one menu panel and
 * fills it from PlayerPrefs stage statuses (2 = cleared, 1 = playable, anything else = locked).
 * OnClick dispatches every button press based on the current menu in selectedMenu, storing level
 * and page choices in GameSceneSingleton before the grid is drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TitleSceneControlls : MonoBehaviour {
    /// <summary>
    /// Name of the menu panel currently shown. Awake draws the first menu from this starting value,
    /// and OnClick uses it to decide which buttons to handle.
    /// </summary>
    private string selectedMenu = "1_top";
    private GameObject ScreenTitle;
    private GameObject ScreenStageSelect;
    /// <summary>
    /// Parent object whose children are the menu panels and the review popup. It must be found
    /// before any call to NguiMenuSwitch or ReviewPopup.
    /// </summary>
    private GameObject popupMenu;
    /// <summary>
    /// Background cube created in Awake and hidden at first; only the closing switch in
    /// NguiMenuSwitch shows or hides it.
    /// </summary>
    private GameObject cubeBG;
    /// <summary>
    /// Counts presses of btn_nazo in the top menu. It lives only for this scene instance and is
    /// never reset.
    /// </summary>
    private int cheatCount = 0;
    
    void Awake() {
        // //FPSをを落とす(廃熱するため)
        Application.targetFrameRate = 30;
        ////デバッグログカット
        Debug.unityLogger.logEnabled = false;
        // This assignment comes after the 30 above, so the frame rate in effect is 60.
        Application.targetFrameRate = 60;
        // Localization.language decides which set of labels this class writes in NguiMenuSwitch
        // and ReviewPopup.
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            Localization.language="Japanese";
        } else {
            Localization.language="English";
            // For non-Japanese systems, Review is stored as 1. That stops Start from offering the
            // review popup, which needs 0. It also unlocks levels 3 and 4, whose lock test reads
            // the same key.
            PlayerPrefs.SetInt("Review",1);
        }
        // Must run before the NguiMenuSwitch call below, which loops over this object's children.
        popupMenu = GameObject.Find("/UI Root/Camera");

        // The prefab is loaded and placed at a fixed pose every time the scene wakes. It stays
        // inactive until a menu switch turns it on.
        GameObject cubeBGPrefab = Resources.Load<GameObject>("Prefabs/Objects/Cube_BG");
        cubeBG = Instantiate(cubeBGPrefab, new Vector3(0f, 22.5f, 8f), Quaternion.Euler(-14.5f, -80.17f, -101.7f));
        cubeBG.SetActive(false);
        // check save data
        if ( PlayerPrefs.GetInt("StageStatus_" + 1, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 1, 1);
        // These lines, together with the one just above for stage 1, mark stages 1, 11, 31, 41, 51
        // and 63 as playable (1) if they have no status yet. Those are the first stages of the
        // ranges LevelClearCheck uses for levels 1 to 6. Stages that are already cleared (2) are
        // left alone.
        if ( PlayerPrefs.GetInt("StageStatus_" + 11, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 11, 1);
        if ( PlayerPrefs.GetInt("StageStatus_" + 31, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 31, 1);
        if ( PlayerPrefs.GetInt("StageStatus_" + 41, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 41, 1);
        if ( PlayerPrefs.GetInt("StageStatus_" + 51, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 51, 1);
        if ( PlayerPrefs.GetInt("StageStatus_" + 63, 0) == 0 ) PlayerPrefs.SetInt("StageStatus_" + 63, 1);

        // Each sound is registered under a key that matches its resource name. PlaySe uses that
        // key later, for example in OnClick.
        Sound.LoadSe("btn_beep1", "btn_beep1");
        Sound.LoadBgm("BGM_Flutter", "BGM_Flutter");
        Sound.LoadSe("btn_beep1", "btn_beep1");
        Sound.LoadSe("meter_limit", "meter_limit");
        Sound.LoadSe("stage_move", "stage_move");

        Sound.StopBgm();

        // Draws the starting menu, "1_top", so the top screen is set up before Start runs.
        NguiMenuSwitch(selectedMenu);

        // The coroutine stops at its first yield. Because of that, BannerShow on the next line
        // runs before the ad SDK init and banner request.
        StartCoroutine(SDKsInit());
        GameSceneSingleton.Instance.BannerShow();
    }
    
    private IEnumerator SDKsInit() {
        // Waits one frame before initialising ads, so the init runs after Awake has finished.
        yield return null;
        GameSceneSingleton.Instance.RequestAdmobInit();
        GameSceneSingleton.Instance.RequestBanner();
    }
    
    void Start () {
        ScreenTitle = GameObject.Find("/UI Root/Camera/TitleMenu/Screen_Title");
        // A titlePageStatus of 1 makes the scene open on level select instead of the top menu. The
        // flag is reset to 0 first, so this happens only once.
        if (GameSceneSingleton.Instance.titlePageStatus == 1) {
            GameSceneSingleton.Instance.setTitlePageStatus(0);
            NguiMenuSwitch("2_levelSelect");

            // The review popup is offered only while Review is 0. Both Btn_ReviewNo and btn_review
            // store 1, and that ends these offers.
            if (PlayerPrefs.GetInt("Review", 0) == 0) {
                //max check
                bool isMax = true;
                // Checks stages 1 to 30, which cover levels 1 and 2. The loop does not stop early,
                // so a single stage not marked 2 leaves isMax false.
                for (int i = 1;i <= 30;i++) {
                    if (PlayerPrefs.GetInt("StageStatus_" + i, 0) != 2) {
                        isMax = false;
                    }
                }
                // If all 30 stages are cleared, the popup (type 2) always appears. Otherwise it
                // appears only when Random.value is above 0.5, so about half the time.
                if (isMax) {
                    ReviewPopup(true,2);
                }
                if (!isMax) {
                    float rand = UnityEngine.Random.value;
                    if (rand > 0.5f) {
                        ReviewPopup(true,2);
                    }
                }
            }
        }
    }
    
    void Update() {

    }
    
    /// <summary>
    /// Makes the child named popupMenuName the only visible panel, apart from 0_common, and fills
    /// it from saved data. pageTweenGroup picks which UITweener group to replay on the stage page;
    /// every call here uses the default 0. If no child matches, every panel except 0_common is
    /// hidden and selectedMenu keeps its old value.
    /// </summary>
    private void NguiMenuSwitch(string popupMenuName, int pageTweenGroup = 0) {
        foreach(Transform child in popupMenu.transform){
            // Only the matching panel sets selectedMenu. This means OnClick's dispatch follows the
            // last panel that was actually found.
            if(child.gameObject.name == popupMenuName){
                child.gameObject.SetActive(true);
                selectedMenu = popupMenuName;
                
                // On the top menu, SwitchFlg4 = 0 shows only btn_shareL; any other value shows
                // btn_app and btn_share and hides btn_shareL.
                if (popupMenuName == "1_top") {
                    //mode_storeflag
                    if(PlayerPrefs.GetInt("SwitchFlg4", 0) == 0){
                        Transform btn_app = child.Find("btn_app").gameObject.transform;
                        btn_app.gameObject.SetActive(false);
                        Transform btn_share = child.Find("btn_share").gameObject.transform;
                        btn_share.gameObject.SetActive(false);
                        Transform btn_shareL = child.Find("btn_shareL").gameObject.transform;
                        btn_shareL.gameObject.SetActive(true);
                    } else{
                        Transform btn_app = child.Find("btn_app").gameObject.transform;
                        btn_app.gameObject.SetActive(true);
                        Transform btn_share = child.Find("btn_share").gameObject.transform;
                        btn_share.gameObject.SetActive(true);
                        Transform btn_shareL = child.Find("btn_shareL").gameObject.transform;
                        btn_shareL.gameObject.SetActive(false);
                    }
                    //サウンドOFF/ONチェックボックス
                    Transform checkbox1 = child.Find("btn_sound_toggle").gameObject.transform;
                    // The sound checkbox is shown as ticked when Mute is 0 (sound on). OnClick
                    // redraws this menu after a toggle so the two stay in step.
                    if (PlayerPrefs.GetInt("Mute", 0) == 0) {
                        checkbox1.GetComponent<UIToggle>().value = true;
                    } else {
                        checkbox1.GetComponent<UIToggle>().value = false;
                    }
                } else if (popupMenuName == "2_levelSelect") {
                    //mode_storeflag
                    Transform clear1 = child.Find("btn_level1/Sprite_clear").transform;
                    // Each level button shows its clear mark only when LevelClearCheck finds every
                    // stage in that level's range at status 2.
                    clear1.gameObject.SetActive(LevelClearCheck(1));
                    Transform clear2 = child.Find("btn_level2/Sprite_clear").transform;
                    clear2.gameObject.SetActive(LevelClearCheck(2));
                    Transform clear3 = child.Find("btn_level3/Sprite_clear").transform;
                    clear3.gameObject.SetActive(LevelClearCheck(3));
                    Transform clear4 = child.Find("btn_level4/Sprite_clear").transform;
                    clear4.gameObject.SetActive(LevelClearCheck(4));                    
                    Transform clear5 = child.Find("btn_level5/Sprite_clear").transform;
                    clear5.gameObject.SetActive(LevelClearCheck(5));                    
                    Transform clear6 = child.Find("btn_level6/Sprite_clear").transform;
                    clear6.gameObject.SetActive(LevelClearCheck(6));                    

                    // Levels 3 and 4 are unlocked when Review is 1 or SwitchFlg2 is 0. OnClick
                    // checks the same condition before letting those buttons open their stages.
                    if ( PlayerPrefs.GetInt("Review", 0) == 1 || PlayerPrefs.GetInt("SwitchFlg2", 0) == 0) {
                         //レベル開放
                        Transform lock1 = child.Find("btn_level3/Sprite_Lock").transform;
                        Transform lock2 = child.Find("btn_level4/Sprite_Lock").transform;
                        lock1.gameObject.SetActive(false);
                        lock2.gameObject.SetActive(false);
                    } else {
                        //レベル開放
                        Transform lock1 = child.Find("btn_level3/Sprite_Lock").transform;
                        Transform lock2 = child.Find("btn_level4/Sprite_Lock").transform;
                        lock1.gameObject.SetActive(true);
                        lock2.gameObject.SetActive(true);
                    }
                    //エゴイズム開放
                    if (LevelClearCheck(1) && LevelClearCheck(2) && LevelClearCheck(3)
                        && LevelClearCheck(4)              
                    ) {
                         //レベル開放
                        Transform lock3 = child.Find("btn_level5/Sprite_Lock").transform;
                        // The level 5 lock is hidden only when levels 1 to 4 are all cleared. This
                        // matches the test on btn_level5 in OnClick.
                        lock3.gameObject.SetActive(false);
                    } else {
                        //レベル開放
                        Transform lock3 = child.Find("btn_level5/Sprite_Lock").transform;
                        lock3.gameObject.SetActive(true);
                    }

                    //おまけ開放
                    if (LevelClearCheck(1) && LevelClearCheck(2) && LevelClearCheck(3)
                        && LevelClearCheck(4) && LevelClearCheck(5)                
                    ) {
                         //レベル開放
                        Transform lock4 = child.Find("btn_level6/Sprite_Lock").transform;
                        // The level 6 lock is hidden only when levels 1 to 5 are all cleared. This
                        // matches the test on btn_level6 in OnClick.
                        lock4.gameObject.SetActive(false);
                    } else {
                        //レベル開放
                        Transform lock4 = child.Find("btn_level6/Sprite_Lock").transform;
                        lock4.gameObject.SetActive(true);
                    }
                } else if(popupMenuName == "2_select"){
                    // The stage grid draws from GameSceneSingleton's selectStagePage and
                    // selectLevel. OnClick sets both before it switches here.
                    GameSceneSingleton.Instance.setGameStatus(0);
                    // Pages are children named Page_1 to Page_9. Level 1 uses page 1, level 2 uses
                    // pages 2–3, level 3 uses 4, level 4 uses 5, level 5 uses 6–7 and level 6 uses
                    // 8–9.
                    Transform activePage = child.Find("Page_" + GameSceneSingleton.Instance.selectStagePage).transform;
                    activePage.gameObject.SetActive(true);
                    foreach(UITweener tween in activePage.GetComponents<UITweener>()) {
                        // Only tweens in the requested group are rewound and replayed. Because of
                        // that, moving between pages restarts the page's entry animation.
                        if (tween.tweenGroup == pageTweenGroup) {
                            tween.ResetToBeginning();
                            tween.PlayForward();
                        }
                    }

                    // Hides every page number from 1 to 9 except the current one. This requires
                    // Page_1 through Page_9 to exist, because Find's result is used without a
                    // check.
                    for (int i = 1; i <= 9;i++) {
                        if (GameSceneSingleton.Instance.selectStagePage != i) {
                            Transform disPage = child.Find("Page_" + i).transform;
                            disPage.gameObject.SetActive(false);
                        }
                    }

                    
                    // These are the Japanese level names, indexed by level minus 1. The block
                    // below replaces them with English names for any other language.
                    string[] cArray = {  "アマチュア", "プロフェッショナル","エキスパート","エクストリーム","エゴイズム","エトセトラ"};
                    if (Localization.language != "Japanese") {
                        cArray[0] = "AMATEUR";
                        cArray[1] = "PROFESSIONAL";
                        cArray[2] = "EXPERT";
                        cArray[3] = "EXTREME";
                        cArray[4] = "EGOISM";
                        cArray[5] = "ETC.";
                    }
                    // Levels 1, 3 and 4 have a single page, so their arrows get the img_pageCount
                    // sprite at half alpha. Levels 2, 5 and 6 have two pages, so their arrows use
                    // the btn_next/btn_prev sprites at full alpha.
                    switch (GameSceneSingleton.Instance.selectLevel) {
                        case 1:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[0];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 0.5f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 0.5f;
                            break;
                        case 2:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[1];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "btn_next";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "btn_prev";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 1f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 1f;
                            break;
                        case 3:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[2];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 0.5f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 0.5f;
                            break;
                        case 4:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[3];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 0.5f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 0.5f;
                            break;
                        case 5:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[4];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "btn_next";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "btn_prev";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 1f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 1f;
                            break;
                        case 6:
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = cArray[5];
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "btn_next";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "btn_prev";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 1f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 1f;
                            break;
                        default:
                            // For a level outside 1 to 6, the footer shows the page number over 5,
                            // for example "3/5".
                            child.Find("Footer/PageCount").GetComponent<UILabel>().text = GameSceneSingleton.Instance.selectStagePage + "/5";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().spriteName = "img_pageCount";
                            child.Find("Footer/btn_next/Background").GetComponent<UISprite>().alpha = 0.5f;
                            child.Find("Footer/btn_prev/Background").GetComponent<UISprite>().alpha = 0.5f;
                            break;
                    }
                    // This is the text that goes between the clear count and the percentage. The
                    // Japanese version adds a suffix after the count; the English one puts "Clear"
                    // on the second line.
                    string aaaa = "人\n 突破率";
                    if (Localization.language != "Japanese") {
                        aaaa = "\n Clear ";
                    }
                    // Only children whose names contain Button_Stage_ are treated as stage
                    // buttons. The page's other children are skipped.
                    foreach(Transform b in activePage) {
                        if (b.gameObject.name.IndexOf("Button_Stage_") != -1) {
                            // The stage number is the third part of a name split on underscores.
                            // For example, Button_Stage_7 gives "7". PadLeft then shows it as
                            // "07".
                            string sNum = b.gameObject.name.Split('_')[2];
                            b.transform.Find("Label").GetComponent<UILabel>().text = sNum.PadLeft(2, '0');

                            //突破率
                            int cCount = PlayerPrefs.GetInt("Clear_lv" + sNum, 0);
                            // Clear_lvN counts clears and Clear_nlvN counts failures. Together
                            // they give the number of attempts.
                            int fCount = PlayerPrefs.GetInt("Clear_nlv" + sNum, 0);
                            int all = cCount + fCount;
                            int breakPer = 0;
                            if (all > 0) {
                                // Integer division rounds down. For example, 3 clears and 27
                                // failures give 300 / 30 = 10 (yellow). 1 clear in 150 attempts
                                // gives 100 / 150 = 0 (red). The all > 0 check prevents dividing
                                // by zero.
                                breakPer = cCount * 100 / all;
                            }
                            // The font size is set each time the grid is drawn. Colour, though, is
                            // set only in the red and yellow branches, so a rate of 30% or more
                            // keeps the label's current colour.
                            b.transform.Find("ClearCount").GetComponent<UILabel>().fontSize = 22;
                            string cc = "";
                            // A stage with no clears shows the fixed Japanese text in red,
                            // whatever the language, and no percentage.
                            if (cCount <= 0) {
                                cc = "前人未到";
                                b.transform.Find("ClearCount").GetComponent<UILabel>().color = Color.red;
                            } else if (breakPer <= 0) {
                                b.transform.Find("ClearCount").GetComponent<UILabel>().color = Color.red;
                                cc = cCount.ToString() + aaaa + breakPer.ToString() + "％";
                            } else if (breakPer < 10) {
                                b.transform.Find("ClearCount").GetComponent<UILabel>().color = Color.red;
                                cc = cCount.ToString() + aaaa + breakPer.ToString() + "％";
                            } else if (breakPer < 30) {
                                b.transform.Find("ClearCount").GetComponent<UILabel>().color = Color.yellow;
                                cc = cCount.ToString() + aaaa + breakPer.ToString() + "％";
                            } else {
                                // Rates of 30 or higher use the same format as the branches above
                                // but leave the colour alone.
                                cc = cCount.ToString() + aaaa + breakPer.ToString() + "％";
                            }

                            // The status decides how the button looks. 2 uses the cleared sprite
                            // and 1 the normal sprite, and both stay clickable. Any other value
                            // gets the locked sprite, a hidden number and a disabled button. The
                            // clear-rate text is written in every case.
                            if (PlayerPrefs.GetInt("StageStatus_" + sNum, 0) == 2) {
                                b.transform.Find("ClearCount").GetComponent<UILabel>().text = cc;
                                b.transform.Find("Background").GetComponent<UISprite>().spriteName = "btn_stageC";
                                b.transform.Find("Label").gameObject.SetActive(true);
                                b.GetComponent<UIButton>().isEnabled = true;
                            } else if (PlayerPrefs.GetInt("StageStatus_" + sNum, 0) == 1) {
                                b.transform.Find("ClearCount").GetComponent<UILabel>().text = cc;
                                b.transform.Find("Background").GetComponent<UISprite>().spriteName = "btn_stage";
                                b.transform.Find("Label").gameObject.SetActive(true);
                                b.GetComponent<UIButton>().isEnabled = true;
                            } else {
                                // Locked stages still get the clear-rate text, even though their
                                // number label is hidden.
                                b.transform.Find("ClearCount").GetComponent<UILabel>().text = cc;
                                b.transform.Find("Background").GetComponent<UISprite>().spriteName = "btn_stageN";
                                b.transform.Find("Label").gameObject.SetActive(false);
                                b.GetComponent<UIButton>().isEnabled = false;
                            }
                        }
                    }
                }
            } else {
                child.gameObject.SetActive(false);
            }
            // 0_common is re-enabled after the branch above, so it stays visible whatever menu is
            // chosen.
            if (child.gameObject.name == "0_common") {
                child.gameObject.SetActive(true);
            }
        }
        // The background cube is switched only for the names TitleMenu and StageSelectMenu. Any
        // other menu name leaves it as it was.
        switch (selectedMenu) {
            case "TitleMenu":
                cubeBG.SetActive(false);
                break;
            case "StageSelectMenu":
                cubeBG.SetActive(true);
                 break;
            default: break;
        }
    }
    //popupReview
    private void ReviewPopup(bool active,int type = 0) {
        // Shows or hides the PopupReview child and picks its message by type. 1 is the level 5
        // lock notice and 3 is the level 6 lock notice, both with Dialog hidden. 2 is the
        // congratulations prompt and 4 is the thank-you, both with Dialog shown. Any other type is
        // the plain review request with no Dialog. The text is written even when active is false.
        string comment1 = "エクストリームまでのレベルを全てクリアすると\nこのステージが解放されます。。";
        string comment2 = "全てのレベルをクリアすると\nこのステージが解放されます。。";
        string comment3 = "レビューにご協力お願いします!";
        string comment4 = "Σ(ﾟдﾟ**;) ﾇｵｫ!?\n早速レベルクリア..!!\nガシャーンは楽しいですか？";
        string comment5 = "ありがとうございます＼(^o^)／\nよかったらレビューしてください♪\n開発の励みになります♫";
        // Any language other than Japanese replaces all five messages, so the type branches below
        // need no language check of their own.
        if (Localization.language != "Japanese") {
            comment1 = "???";
            comment2 = "If you clear all stages, you can play ETC. stage.";
            comment3 = "Request for review :)";
            comment4 = "Congrats!!!\n Can you enjoy GASHAAAN? :)";
            comment5 = "Thank you !!! \nRequest for review :D";
        }
        // Every child is scanned by name. If no child is called PopupReview, nothing happens.
        foreach(Transform child in popupMenu.transform){
            if(child.gameObject.name == "PopupReview"){
                child.gameObject.SetActive(active);
                if (type == 1) {
                    child.Find("popup_review/Label").GetComponent<UILabel>().text = comment1;
                    child.Find("Dialog").gameObject.SetActive(false);
                } else if (type == 2) {
                    child.Find("popup_review/Label").GetComponent<UILabel>().text = comment4;
                    child.Find("Dialog").gameObject.SetActive(true);
                } else if (type == 4) {
                    child.Find("popup_review/Label").GetComponent<UILabel>().text = comment5;
                    child.Find("Dialog").gameObject.SetActive(true);
                } else if (type == 3) {
                    child.Find("popup_review/Label").GetComponent<UILabel>().text = comment2;
                    child.Find("Dialog").gameObject.SetActive(false);
                } else {
                    child.Find("popup_review/Label").GetComponent<UILabel>().text = comment3;
                    child.Find("Dialog").gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// NGUI click handler shared by every button in the scene. UIButton.current is the button that
    /// was pressed. Buttons are first handled by the menu in selectedMenu, then the review popup
    /// buttons are checked no matter which menu is open.
    /// </summary>
    public void OnClick() {
        // The beep plays for every press, including presses that do nothing.
        Sound.PlaySe("btn_beep1");
        switch (selectedMenu) {
            case "1_top":
                // Button names are matched exactly, so renaming a button in the scene breaks its
                // handler without any error.
                if(UIButton.current.name.Equals("btn_start")) {
                    NguiMenuSwitch("2_levelSelect");
                } else if (UIButton.current.name.Equals("btn_sound_toggle")) {
                    // Mute = 0 means sound is on. A toggle flips both the listener volume and the
                    // stored flag, and then redraws 1_top so the checkbox matches.
                    if (PlayerPrefs.GetInt("Mute", 0) == 0) {
                        AudioListener.volume = 0f;
                        PlayerPrefs.SetInt("Mute", 1);
                    } else {
                        AudioListener.volume = 1f;
                        PlayerPrefs.SetInt("Mute", 0);
                    }
                    NguiMenuSwitch("1_top");
                } else if (UIButton.current.name.Equals("btn_share")) {
                    // Share runs as a coroutine because it must wait across frames for the
                    // screenshot file to appear.
                    StartCoroutine(Share());
                } else if (UIButton.current.name.Equals("btn_app")) {
                    Application.OpenURL(Constant.MORE_APP_URL);
                } else if (UIButton.current.name.Equals("btn_nazo")) {
                    // Once the count passes 25, that press and each later one rewrites all stage
                    // statuses.
                    cheatCount++;
                    if (cheatCount > 25) {
                        // Marks stages 1 through 76, every level's range, as status 2.
                        for (int i = 1;i <= 76;i++) {
                            PlayerPrefs.SetInt("StageStatus_" + i, 2);
                        }
                    }
                }
                break;
            case "2_levelSelect":
                if(UIButton.current.name.Equals("btn_home")){
                    NguiMenuSwitch("1_top");
                } else if (UIButton.current.name.Equals("btn_level1")) {
                    // Each level button saves the level and its first page, then draws the grid.
                    // The grid and the next/prev limits read both values.
                    GameSceneSingleton.Instance.setSelectLevel(1);
                    GameSceneSingleton.Instance.setSelectStagePage(1);
                    NguiMenuSwitch("2_select");
                } else if (UIButton.current.name.Equals("btn_level2")) {
                    GameSceneSingleton.Instance.setSelectLevel(2);
                    GameSceneSingleton.Instance.setSelectStagePage(2);
                    NguiMenuSwitch("2_select");
                } else if (UIButton.current.name.Equals("btn_level3")) {
                    //mode_storeflag
                    if (PlayerPrefs.GetInt("Review", 0) == 1  || PlayerPrefs.GetInt("SwitchFlg2", 0) == 0) {
                        // Same unlock condition as the level 3 and 4 locks drawn in
                        // NguiMenuSwitch. If it fails, the default review popup appears instead.
                        GameSceneSingleton.Instance.setSelectLevel(3);
                        GameSceneSingleton.Instance.setSelectStagePage(4);
                        NguiMenuSwitch("2_select");
                    } else {
                        ReviewPopup(true);
                    }
                } else if (UIButton.current.name.Equals("btn_level4")) {
                    //mode_storeflag
                    if (PlayerPrefs.GetInt("Review", 0) == 1  || PlayerPrefs.GetInt("SwitchFlg2", 0) == 0) {
                        GameSceneSingleton.Instance.setSelectLevel(4);
                        GameSceneSingleton.Instance.setSelectStagePage(5);
                        NguiMenuSwitch("2_select");
                    } else {
                        ReviewPopup(true);
                    }
                } else if (UIButton.current.name.Equals("btn_level5")) {
                    // Level 5 needs levels 1 to 4 cleared. If not, popup type 1 explains the lock.
                    if (LevelClearCheck(1) && LevelClearCheck(2) && LevelClearCheck(3)  && LevelClearCheck(4)
                    ) {
                        GameSceneSingleton.Instance.setSelectLevel(5);
                        GameSceneSingleton.Instance.setSelectStagePage(6);
                        NguiMenuSwitch("2_select");
                    } else {
                        ReviewPopup(true,1);
                    }
                } else if (UIButton.current.name.Equals("btn_level6")) {
                    // Level 6 needs levels 1 to 5 cleared. If not, popup type 3 explains the lock.
                    if (LevelClearCheck(1) && LevelClearCheck(2) && LevelClearCheck(3)  && LevelClearCheck(4) && LevelClearCheck(5)
                    ) {
                        GameSceneSingleton.Instance.setSelectLevel(6);
                        GameSceneSingleton.Instance.setSelectStagePage(8);
                        NguiMenuSwitch("2_select");
                    } else {
                        ReviewPopup(true,3);
                    }
                }
                break;
            case "2_select":
                if(UIButton.current.name.Equals("btn_home")){
                    NguiMenuSwitch("1_top");
                } else if (UIButton.current.name.IndexOf("Button_Stage_") != -1) {
                    // The stage number is read from the button name the same way the grid labels
                    // it. int.Parse expects the third underscore part to be a plain integer.
                    string sNum = UIButton.current.name.Split('_')[2];
                    GameSceneSingleton.Instance.setSelectStage(int.Parse(sNum));
                    ScreenFadeManager stMana = ScreenFadeManager.Instance;
                    // The game scene loads only in the fade-out callback, after the 0.2 second
                    // fade to black.
                    stMana.FadeOut(0.2f, Color.black, () => {
                        Application.LoadLevel("MainGameScene");
                    });
                } else if(UIButton.current.name.Equals("btn_next")){
                    // Next only moves within the two-page levels: level 2 up to page 3, level 5 up
                    // to 7, level 6 up to 9. Single-page levels and unlisted values do nothing.
                    switch (GameSceneSingleton.Instance.selectLevel) {
                        case 1:
                        case 3:
                        case 4:
                            break;
                        case 2:
                            // Level 2 starts on page 2, so this limit lets it reach page 3 and no
                            // further.
                            if (GameSceneSingleton.Instance.selectStagePage < 3) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage + 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                        case 5:
                            if (GameSceneSingleton.Instance.selectStagePage < 7) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage + 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                        case 6:
                            if (GameSceneSingleton.Instance.selectStagePage < 9) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage + 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                    }
                } else if(UIButton.current.name.Equals("btn_prev")){
                    // Prev uses each two-page level's first page as its lower limit (2, 6 and 8),
                    // so these are the reverse of the next limits above.
                    switch (GameSceneSingleton.Instance.selectLevel) {
                        case 1:
                        case 3:
                        case 4:
                            break;
                        case 2:
                            if (GameSceneSingleton.Instance.selectStagePage > 2) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage - 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                        case 5:
                            if (GameSceneSingleton.Instance.selectStagePage > 6) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage - 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                        case 6:
                            if (GameSceneSingleton.Instance.selectStagePage > 8) {
                                GameSceneSingleton.Instance.setSelectStagePage(GameSceneSingleton.Instance.selectStagePage - 1);
                                NguiMenuSwitch("2_select");
                            }
                            break;
                    }
                }
                break;
            default: break;
        }
        // These checks run after the menu switch for every press. That way the popup buttons work
        // on whichever menu is open behind the popup.
        if (UIButton.current.name.Equals("popup_review")) {
            ReviewPopup(false);
        } else if (UIButton.current.name.Equals("Btn_ReviewYes")) {
            // Review acts as a three-state flag: 0 means not yet asked, 2 means the first Yes was
            // pressed, and 1 means finished. The first Yes sets 2 and shows the thank-you popup. A
            // second Yes opens the review page and stores 1.
            if (PlayerPrefs.GetInt("Review", 0) == 2) {
                    Application.OpenURL(Constant.REVIEW_URL);
                    PlayerPrefs.SetInt("Review", 1);
                    NguiMenuSwitch("2_levelSelect");
            } else {
                // The thank-you popup (type 4) shows Dialog, so its Yes button can be pressed
                // again to reach the branch above.
                PlayerPrefs.SetInt("Review", 2);
                ReviewPopup(true,4);
            }
        } else if (UIButton.current.name.Equals("Btn_ReviewNo")) {
            // Saying No also stores 1. That ends future prompts in Start and, like any Review
            // value of 1, unlocks levels 3 and 4.
            PlayerPrefs.SetInt("Review", 1);
            ReviewPopup(false);
        }
        // This button opens the review page directly and sets the same final state as the second
        // Yes.
        if (UIButton.current.name.Equals("btn_review")) {
            Application.OpenURL(Constant.REVIEW_URL);
            PlayerPrefs.SetInt("Review", 1);
            NguiMenuSwitch("2_levelSelect");
        }
    }

	private IEnumerator Share() {
		// 画面のキャプチャを撮る
		var imgPath = Application.persistentDataPath + "/image.png";
        // Deleting the old file first stops a screenshot from an earlier share from ending the
        // wait loop straight away.
        System.IO.File.Delete(imgPath);
		// The capture finishes in a later frame, so the file is not there when this call returns.
		ScreenCapture.CaptureScreenshot("image.png");

		// Checks once per frame and breaks out only when the screenshot exists at the path built
		// above.
		while (true) {
            if(System.IO.File.Exists(imgPath)){
                break;
            }

			yield return null;
		}
        
		// Shares the fixed message and link from Constant along with the captured image path.
		SocialConnector.SocialConnector.Share(Constant.TWEET_MESSAGE, Constant.TWEET_URL, imgPath);
    }

    /// <summary>
    /// Returns true only when every stage in level lv's range has status 2. The ranges are 1–10,
    /// 11–30, 31–40, 41–50, 51–62 and 63–76. A level outside 1 to 6 uses the 1–10 defaults.
    /// </summary>
    private bool LevelClearCheck(int lv) {
        int min = 1;
        int max = 10;
        switch (lv) {
            case 1:
                min = 1;
                max = 10;
                break;
            case 2:
                min = 11;
                max = 30;
                break;
            case 3:
                min = 31;
                max = 40;
                break;
            case 4:
                min = 41;
                max = 50;
                break;
            case 5:
                min = 51;
                max = 62;
                break;
            case 6:
                min = 63;
                max = 76;
                break;
        }

        bool isMax = true;
        // For example, lv 2 checks stages 11 to 30, which is 20 keys. A missing key reads as 0 and
        // makes the result false.
        for (int i = min;i <= max;i++) {
            if (PlayerPrefs.GetInt("StageStatus_" + i, 0) != 2) {
                isMax = false;
            }
        }
        return isMax;
    }
}
