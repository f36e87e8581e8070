/*
 * Sends Unity Analytics standard events for screen changes and for level start, completion,
 * failure and quitting. Each event carries a small dictionary of custom parameters keyed by the
 * constants below. Every method is static, so callers use the class without an instance, and each
 * call builds its parameters fresh before handing them to AnalyticsEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class AnalyticsUtilities : MonoBehaviour
{
    // Custom Variables names
    private const string PLAYING_MODE = "playing_mode";
    /// <summary>
    /// Keys for the custom parameter dictionaries. Each event method picks the subset that fits its
    /// data, so one key names the same measure in every event.
    /// </summary>
    private const string POINTS = "points";
    private const string POINTS_RECORD = "points_record";
    private const string SECONDS_PLAYED = "seconds_played";
    private const string ROUND_SECONDS_PLAYED = "round_seconds_played";
    private const string REMAINING_LIFE = "remaining_life";
    private const string STARS = "stars";

    /// <summary>
    /// Shared by all the report methods and replaced on each call, so it holds only the parameters
    /// of the most recent level event.
    /// </summary>
    private static Dictionary<string, object> customParams;

    // OTHERS

    public static void ReportStandardEvent_ScreenVisit(string newScreenName, string oldScreenName)
    {
        // The four ScreenVisit overloads differ only in whether each screen is the ScreenName enum
        // or a free string, so callers can mix built-in screen names with custom ones. The screen
        // being left is always sent as "from_screen".
        AnalyticsEvent.ScreenVisit(newScreenName, new Dictionary<string, object> {
                { "from_screen", oldScreenName}
    });
    }

    public static void ReportStandardEvent_ScreenVisit(ScreenName newScreenName, string currentScreenName)
    {
        AnalyticsEvent.ScreenVisit(newScreenName, new Dictionary<string, object> {
                { "from_screen", currentScreenName}
    });
    }

    public static void ReportStandardEvent_ScreenVisit(string newScreenName, ScreenName currentScreenName)
    {
        AnalyticsEvent.ScreenVisit(newScreenName, new Dictionary<string, object> {
                { "from_screen", currentScreenName}
    });
    }

    public static void ReportStandardEvent_ScreenVisit(ScreenName newScreenName, ScreenName currentScreenName)
    {
        AnalyticsEvent.ScreenVisit(newScreenName, new Dictionary<string, object> {
                { "from_screen", currentScreenName}
    });
    }

    /// <summary>
    /// The level ID comes from the caller here, while the fail and quit reports send the scene's
    /// build index as the ID.
    /// </summary>
    public static void ReportStandardEvent_LevelComplete(Scene scene, int levelID, PlayingMode mode, int stars, float remainingLife, float timePlayed)
    {

        customParams = new Dictionary<string, object>
        {
            { PLAYING_MODE, mode },
            { STARS, stars },
            { REMAINING_LIFE, remainingLife },
            { SECONDS_PLAYED, timePlayed},
        };

        AnalyticsEvent.LevelComplete(scene.name, levelID, customParams);
    }

    public static void ReportStandardEvent_LevelStart(string levelName, int levelID, PlayingMode mode)
    {
        customParams = new Dictionary<string, object>
        {
            { PLAYING_MODE, mode }
        };

        AnalyticsEvent.LevelStart(levelName, levelID, customParams);
    }

    // METHODS

    public static void ReportLevelFailed(Scene scene, PlayingMode mode, int stars, float remainingLife, float timePlayed)
    {

        customParams = new Dictionary<string, object> {
            { PLAYING_MODE, mode },
            { STARS, stars },
            { REMAINING_LIFE, remainingLife },
            { SECONDS_PLAYED, timePlayed },
        };

        // Sending buildIndex as the level index groups a level's fail events by its position in
        // the build settings.
        AnalyticsEvent.LevelFail(scene.name, scene.buildIndex, customParams);
    }

    /// <summary>
    /// Point-based variant of the failure report: it replaces stars and remaining life with the
    /// score and the best score, and adds a per-round time alongside the whole level time.
    /// </summary>
    public static void ReportLevelFailed(Scene scene, PlayingMode mode, int points, int pointsRecord, float levelTimePlayed, float roundTimePlayed)
    {
        customParams = new Dictionary<string, object>
        {
            { PLAYING_MODE, mode },
            { POINTS, points },
            { POINTS_RECORD, pointsRecord },
            { SECONDS_PLAYED, levelTimePlayed },
            { ROUND_SECONDS_PLAYED, roundTimePlayed },
        };

        AnalyticsEvent.LevelFail(scene.name, scene.buildIndex, customParams);
    }

    public static void ReportLevelQuited(Scene scene, PlayingMode mode, float remainingLife, float timePlayed)
    {
        customParams = new Dictionary<string, object>
        {
            { PLAYING_MODE, mode },
            { SECONDS_PLAYED, timePlayed },
            { REMAINING_LIFE, remainingLife }
        };

        AnalyticsEvent.LevelQuit(scene.name, scene.buildIndex, customParams);
    }

    public static void ReportLevelQuited(Scene scene, PlayingMode mode, int points, int pointsRecord, float levelTimePlayed, float roundTimePlayed)
    {
        customParams = new Dictionary<string, object>
        {
            { PLAYING_MODE, mode },
            { POINTS, points },
            { POINTS_RECORD, pointsRecord },
            { SECONDS_PLAYED, levelTimePlayed },
            { ROUND_SECONDS_PLAYED, roundTimePlayed },
        };

        AnalyticsEvent.LevelQuit(scene.name, scene.buildIndex, customParams);
    }
}
