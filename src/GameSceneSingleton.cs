using UnityEngine;
using Ads;

/// <summary>
/// Game state shared by the title and game scenes, kept across scene loads, and the calls to the
/// ad networks. A finished reward video is handed to the registered GameSceneControlls.
/// </summary>
public class GameSceneSingleton : MonoBehaviour {
	private static GameSceneSingleton instance;

	public int selectStage = 1;
	public int selectLevel = 1;
	public int selectStagePage = 1;
	public int gameStatus = 0;
	public int targetCount = 0;
	public int targetCrushCount = 0;
	public int lifePoint = 0;
	public int maxLife = 5;
	public int ballType = 0;
	// Float, so each Big level adds 0.1 to the ball's scale.
	public float ballStatusBig = 1;
	public int ballStatusHeavy = 1;
	public int ballStatusCountPlus = 1;
	public float score = 0;
	public int failedCount = 0;
	public int titlePageStatus = 0;
	// Rows of "x,y,z" target positions.
	public string[,] targetMapping = new string[0, 1];

	private GameSceneControlls videoSdkCallbackListener;

	public static GameSceneSingleton Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("GameSceneSingleton");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<GameSceneSingleton>();
			}
			return instance;
		}
	}

	public void setSelectStage(int value) { selectStage = value; }
	public void setSelectLevel(int value) { selectLevel = value; }
	public void setSelectStagePage(int value) { selectStagePage = value; }
	public void setGameStatus(int value) { gameStatus = value; }
	public void setTargetCount(int value) { targetCount = value; }
	public void setTargetCrushCount(int value) { targetCrushCount = value; }
	public void setLifePoint(int value) { lifePoint = value; }
	public void setMaxLife(int value) { maxLife = value; }
	public void setBallType(int value) { ballType = value; }
	public void setBallStatusBig(float value) { ballStatusBig = value; }
	public void setBallStatusHeavy(int value) { ballStatusHeavy = value; }
	public void setBallStatusCountPlus(int value) { ballStatusCountPlus = value; }
	public void setScore(float value) { score = value; }
	public void setFailedCount(int value) { failedCount = value; }
	public void setTitlePageStatus(int value) { titlePageStatus = value; }

	public void setVideoSdkCallbackListener(GameSceneControlls listener) {
		videoSdkCallbackListener = listener;
	}

	public void RequestAdmobInit() {
		AdNetwork.Initialize();
	}

	public void RequestBanner() {
		AdNetwork.RequestBanner();
	}

	public void BannerShow() {
		AdNetwork.ShowBanner();
	}

	public void InterstitialShow() {
		AdNetwork.ShowInterstitial();
	}

	public void InterstitialDestroy() {
		AdNetwork.DestroyInterstitial();
	}

	public bool madiationIsLoaded() {
		return AdNetwork.IsVideoLoaded();
	}

	/// <summary>
	/// Plays the reward video; when it finishes the listener advances the stage.
	/// </summary>
	public void pushAds() {
		AdNetwork.ShowVideo(() => {
			videoSdkCallbackListener.mediationVideoFinishedCallBack();
		});
	}
}
