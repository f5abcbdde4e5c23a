using Firebase.Analytics;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers that send analytics events to Firebase and keep a per-level start time so
/// complete and fail events can report play time.
/// </summary>
public class FirebaseLogger
{
    public static string EVENT_USER_BUY_IAP = "buy_iap_event";
    public static string EVENT_BUTTON_CLICK = "button_click_event";
    public static string EVENT_COIN_CHANGE = "coin_change_event";
    public static string EVENT_UPGRADE_ACTION = "upgrade_event";
    public static string EVENT_SHOW_VIDEO = "video_show_event";
    public static string EVENT_COMPLETE_VIDEO = "video_complete_event";
    public static string EVENT_CANCEL_VIDEO = "video_cancel_event";

    public static string EVENT_LEVEL_START = "level_start_event";
    public static string EVENT_LEVEL_COMPLETE = "level_complete_event";
    public static string EVENT_LEVEL_FAIL = "level_fail_event";
    public static string LEVEL_PREFIX = "level_";

    /// <summary>
    /// Maps a formatted level name to the realtimeSinceStartup value recorded at level start; one
    /// entry per level name.
    /// </summary>
    private static Dictionary<string, float> timeLog = new Dictionary<string, float>();

    /// <summary>
    /// Name of added parameter on In-app Purchase event
    /// </summary>
    public static string PARAM_IAP_PACK_NAME = "iap_pack_name_param";
    /// <summary>
    /// Name of added parameter on In-app Purchase event
    /// </summary>
    public static string PARAM_IAP_PACK_VALUE = "iap_pack_value_param";
    /// <summary>
    /// Name of added parameter on ads Show event
    /// </summary>
    public static string PARAM_SCREEN_NAME = "screen_name_param";

    /// <summary>
    /// Name of added parameter on level complete and fail event
    /// </summary>
    public static string PARAM_LEVEL_PLAY_TIME = "level_play_time_param";

    /// <summary>
    /// Name of added parameter on level fail event
    /// </summary>
    public static string PARAM_LEVEL_FAIL_POSITION = "level_fail_position_param";

    /// <summary>
    /// Name of added parameter ads type
    /// </summary>
    public static string PARAM_ADS_TYPE = "ads_type_param";

    /// <summary>
    /// Name of added parameter video type
    /// </summary>
    public static string PARAM_VIDEO_TYPE = "video_type_param";
    /// <summary>
    /// Name of added parameter Reason view Video
    /// </summary>
    public static string PARAM_VIEW_VIDEO_REASON = "view_video_for_reason_param";

    /// <summary>
    /// Name of added parameter on button_click event
    /// </summary>
    public static string PARAM_BUTTON_NAME = "button_name_param";


    /// <summary>
    /// Name of added parameter on coin change event
    /// </summary>
    public static string PARAM_COIN_NAME = "coin_name_param";
    /// <summary>
    /// Name of added parameter on coin change event
    /// </summary>
    public static string PARAM_COIN_CHANGE_AMOUNT = "coin_change_amount_param";
    /// <summary>
    /// Name of added parameter on coin change event
    /// </summary>
    public static string PARAM_COIN_TOTAL_AFTER_CHANGE = "coin_total_after_change_param";
    /// <summary>
    /// Name of added parameter on coin change event
    /// </summary>
    public static string PARAM_COIN_CHANGE_TYPE = "coin_change_type_param";

    /// <summary>
    /// Name of added parameter on upgrade event
    /// </summary>
    public static string PARAM_PLAYER_ID = "player_id_param";
    /// <summary>
    /// Name of added parameter on upgrade event
    /// </summary>
    public static string PARAM_UPGRADE_NAME = "upgrade_name_param";
    /// <summary>
    /// Name of added parameter on upgrade event
    /// </summary>
    public static string PARAM_UPGRADE_VALUE = "upgrade_value_param";

    //coin change type =====================
    public static string COIN_CHANGE_TYPE_VIEW_VIDEO = "view_video_type";
    public static string COIN_CHANGE_TYPE_BUY_IAP = "buy_iap_type";
    public static string COIN_CHANGE_TYPE_FIRST_TIME = "first_time_type";
    public static string COIN_CHANGE_TYPE_ACHIEVEMENT = "achievement_type";
    public static string COIN_CHANGE_TYPE_DAILY_LOGIN = "daily_login_type";

    public static string EVENT_LEVEL_GAME_MODE = "level_game_mode_event";
    public static string EVENT_SHOW_FULLSCREEN_ADS = "fullscreen_show_event";

    /// <summary>
    /// Logs a Level Start Event, also starts counting the time since event start
    /// </summary>
    /// <param name="level"></param>
    public static void LogLevelStart(int level, int game_mode = 0)
    {
        // The key must match the one LogLevelStatus builds, so both go through FormatLevelName.
        string levelName = FormatLevelName(level);

         float time = Time.realtimeSinceStartup;

        //just remove key if it already existed
        timeLog.Remove(levelName);
        // Remove before Add because Dictionary.Add throws on a duplicate key; restarting a level
        // overwrites its start time.
        timeLog.Add(levelName, time);

        FirebaseAnalytics.LogEvent(EVENT_LEVEL_START,
                       new Parameter(FirebaseAnalytics.ParameterLevel, levelName),
                       new Parameter(EVENT_LEVEL_GAME_MODE, game_mode));

        // The user property holds the last started level name, replacing any earlier value.
        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_START, levelName);

    }

    /// <summary>
    /// Logs a Level Complete event
    /// </summary>
    /// <param name="level"></param>
    public static void LogLevelComplete(int level, int game_mode = 0)
    {
        string levelName = FormatLevelName(level);
         
        // The custom event carries play time; the standard level-up event below carries the raw
        // int level, not the padded name.
        LogLevelStatus(level, EVENT_LEVEL_COMPLETE, null, game_mode );

        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventLevelUp,
            new Parameter(FirebaseAnalytics.ParameterLevel, level)
            );

        // Records the last completed level as a user property.
        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_COMPLETE, levelName);
    }

    /// <summary>
    /// Logs a Level Fail Event
    /// </summary>
    /// <param name="level"></param>
    public static void LogLevelFail(int level, string currentPosition, int game_mode = 0)
    {
        string levelName = FormatLevelName(level);
           
        // The fail position is passed so LogLevelStatus sends the extra fail-position parameter.
        LogLevelStatus(level, EVENT_LEVEL_FAIL, currentPosition, game_mode);

        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_FAIL, levelName);
    }
    
    public static void LogVideoShowStart(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_SHOW_VIDEO, level, video_type, screen_name, view_for_reason);
    }
    
    public static void LogVideoComplete(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_COMPLETE_VIDEO, level, video_type, screen_name, view_for_reason);
    }
    
    public static void LogVideoCancel(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_CANCEL_VIDEO, level, video_type, screen_name, view_for_reason);
    }
    
    public static void LogButtonClick(string screen_name, string button_name)
    {
        FirebaseAnalytics.LogEvent(EVENT_BUTTON_CLICK,
                        new Parameter(PARAM_SCREEN_NAME, screen_name),
                        new Parameter(PARAM_BUTTON_NAME, button_name));
    }
    
    public static void LogCoinChange(string coin_name, int coin_change_amount, int coin_total_after_change, string coin_change_type)
    {
        FirebaseAnalytics.LogEvent(EVENT_COIN_CHANGE,
                        new Parameter(PARAM_COIN_NAME, coin_name),
                        new Parameter(PARAM_COIN_CHANGE_AMOUNT, coin_change_amount),
                        new Parameter(PARAM_COIN_TOTAL_AFTER_CHANGE, coin_total_after_change),
                        new Parameter(PARAM_COIN_CHANGE_TYPE, coin_change_type)
                        );
    }
    
    public static void LogUpgrade(string player_id, string upgrade_name, float upgrade_value, int level)
    {
        FirebaseAnalytics.LogEvent(EVENT_UPGRADE_ACTION,
                        new Parameter(PARAM_PLAYER_ID, player_id),
                        new Parameter(PARAM_UPGRADE_NAME, upgrade_name),
                        new Parameter(PARAM_UPGRADE_VALUE, upgrade_value),
                        new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level))
                        );
    }

    public static void LogIAP(string iap_pack_name, float iap_pack_value, int level)
    {
        FirebaseAnalytics.LogEvent(EVENT_USER_BUY_IAP,
                        new Parameter(PARAM_IAP_PACK_NAME, iap_pack_name),
                        new Parameter(PARAM_IAP_PACK_VALUE, iap_pack_value),
                        new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level))
                        );
    }

    public static void LogShowFullScreenAds(string ads_type, string screen_name)
    {
        FirebaseAnalytics.LogEvent(EVENT_SHOW_FULLSCREEN_ADS,
                new Parameter(FirebaseLogger.PARAM_SCREEN_NAME, screen_name),
                new Parameter(FirebaseLogger.PARAM_ADS_TYPE, ads_type));
    }


    /// <summary>
    /// Builds the level key, e.g. 7 gives "level_0007" and 12345 gives "level_12345"; PadLeft never
    /// truncates longer numbers.
    /// </summary>
    public static string FormatLevelName(int level)
    {
        string levelName = level.ToString();

        //always pad the number with 0 to at least 4 digits
        levelName = LEVEL_PREFIX + levelName.PadLeft(4, '0');
         
        return levelName;
    }

    private static void LogVideoStatus(string eventName, int level, string video_type, string screen_name, string view_for_reason)
    {
        FirebaseAnalytics.LogEvent(eventName,
                                        new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level)),
                                        new Parameter(PARAM_VIDEO_TYPE, video_type),
                                        new Parameter(PARAM_SCREEN_NAME, screen_name),
                                        new Parameter(PARAM_VIEW_VIDEO_REASON, view_for_reason));
    }
    /// <summary>
    /// Generic Method to Log Events related to levels
    /// </summary>
    /// <param name="level"></param>
    /// <param name="eventName"></param>
    private static void LogLevelStatus(int level, string eventName, string currentPosition = null, int game_mode = 0)
    {
        float time = Time.realtimeSinceStartup;

        string levelName = FormatLevelName(level);

        // Stays -1 when no start was logged, so the event reports a play time of -1.
        float previousTime = -1.0f;
        bool exist = timeLog.TryGetValue(levelName, out previousTime);

        float timeDifference = -1.0f;

        // A start time of exactly zero is treated as missing, so the event reports -1 instead of
        // the full time since launch.
        if (exist && previousTime > 0.0f)
        {
            // Example: started at 12.4 s and ended at 95.9 s gives 83.5, which the int cast below
            // truncates to 83.
            timeDifference = time - previousTime ;

            //remove it because level event is end
            timeLog.Remove(levelName);
        }

		// A null position means a complete event, which omits the fail-position parameter.
		if (currentPosition == null)
		{
			FirebaseAnalytics.LogEvent(eventName,
				new Parameter(FirebaseAnalytics.ParameterLevel, levelName),
				new Parameter(PARAM_LEVEL_PLAY_TIME, (int)timeDifference),
                new Parameter(EVENT_LEVEL_GAME_MODE, game_mode));
		}
		else
		{
			FirebaseAnalytics.LogEvent(eventName,
				new Parameter(FirebaseAnalytics.ParameterLevel, levelName),
				new Parameter(PARAM_LEVEL_PLAY_TIME, (int)timeDifference),
                new Parameter(PARAM_LEVEL_FAIL_POSITION, currentPosition),
                new Parameter(EVENT_LEVEL_GAME_MODE, game_mode));
		}
		
    }
}
