/*
 * Holds shared compile-time settings for the game: timing values, the score-posting address, the
 * delimiter for coordinate strings, per-event report addresses, and the links and text used for
 * sharing.
 */
using UnityEngine;

public class Constant {
	public const int WEBPUSH_MONTH = 0; // 月数
	public const int WEBPUSH_MINUTE = 0; // 分数
	public const int WEBPUSH_SECOND = 15; // 秒数

	public const int FIRE_WALL_SET_TIWE = 60;

	public const string SCOREB_URL_STRING = "http://scores.example/ball_undercover/rankings/scorePosting";
	/// <summary>
	/// GameSceneControlls.CodeTargetMapping splits each target mapping entry on this comma to get
	/// x, y and z. It is a static readonly array because C# does not allow const arrays.
	/// </summary>
	public static readonly char[] DEMILITER_CHARS = { ',' };

	/// <summary>
	/// Each report address ends in an open query value, and ClearWebPush and FailWebPush append the
	/// stage number straight onto it, so stage 12 extends the value with the digits 12.
	/// </summary>
	public const string STAGE_CLEAR_SET_URL          = "http://203.0.113.10/ac/p.php?cond=Stg";
	public const string STAGE_FAIL_SET_URL           = "http://203.0.113.10/ac/p.php?cond=Fal";
	public const string STAGE_RUN_SET_URL            = "http://203.0.113.10/ac/p.php?cond=Run";
	public const string STAGE_ADCLEAR_SET_URL        = "http://203.0.113.10/ac/p.php?cond=RwA";
	public const string STAGE_ADFAIL_SET_URL         = "http://203.0.113.10/ac/p.php?cond=FlA";
	public const string STAGE_ADTHROW_SET_URL        = "http://203.0.113.10/ac/p.php?cond=MvA";
	public const string STAGE_ADRUN_SET_URL          = "http://203.0.113.10/ac/p.php?cond=RnA";
	public const string STAGE_RESTART_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Res";
	public const string STAGE_MV_SET_URL             = "http://203.0.113.10/ac/p.php?cond=Mv_";
	public const string STAGE_FRPOPUP_SET_URL        = "http://203.0.113.10/ac/p.php?cond=FlP";
	public const string STAGE_SUCPOPUP_SET_URL        = "http://203.0.113.10/ac/p.php?cond=RwP";
	public const string STAGE_CLOSEPOPUP_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Cls";
	public const string STAGE_TITLEENTER_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Tit";
	public const string STAGE_STATUS_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Sts";
	public const string STAGE_STATUS1_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Sts_1";
	public const string STAGE_STATUS2_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Sts_2";
	public const string STAGE_STATUS3_SET_URL        = "http://203.0.113.10/ac/p.php?cond=Sts_3";
	public const string STAGE_EXEC_ACT_URL        = "http://203.0.113.10/ac/p.php?cond=ExA";
	public const string STAGE_LANGUAGE_JP_ACT_URL        = "http://203.0.113.10/ac/p.php?cond=LgJ";
	public const string STAGE_LANGUAGE_EN_ACT_URL        = "http://203.0.113.10/ac/p.php?cond=LgE";

	public const string MORE_APP_URL = "http://apps.example/more";
	public const string REVIEW_URL = "http://store.example/review";
	public const string TWEET_URL = "http://share.example/";
	public const string TWEET_MESSAGE = "Balls fall, glass breaks. Can you clear every stage? #puzzle";

}
