// Stands in for the Unity Analytics service: each event is one line on the log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum ScreenName
    {
        MainMenu,
        Credits
    }

    public static class AnalyticsEvent
    {
        /// <summary>
        /// Here each event is only written to the log. Unity's AnalyticsEvent methods send the
        /// event to the service and return an AnalyticsResult, but these return nothing.
        /// </summary>
        static void Report(string eventName, string subject, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(pair => pair.Key + ": " + pair.Value)) + "}";
            Debug.Log("analytics: " + eventName + " " + subject + data);
        }

        public static void GameStart(IDictionary<string, object> eventData) => Report("game_start", "", eventData);
        public static void FirstInteraction(string actionId, IDictionary<string, object> eventData) => Report("first_interaction", actionId, eventData);
        public static void ScreenVisit(string screenName, IDictionary<string, object> eventData) => Report("screen_visit", screenName, eventData);
        public static void ScreenVisit(ScreenName screenName, IDictionary<string, object> eventData) => Report("screen_visit", screenName.ToString(), eventData);
        public static void LevelStart(string levelName, int levelIndex, IDictionary<string, object> eventData = null) => Report("level_start", levelName + " " + levelIndex, eventData);
        public static void LevelComplete(string levelName, int levelIndex, IDictionary<string, object> eventData) => Report("level_complete", levelName + " " + levelIndex, eventData);
        public static void LevelFail(string levelName, int levelIndex, IDictionary<string, object> eventData) => Report("level_fail", levelName + " " + levelIndex, eventData);
        public static void LevelQuit(string levelName, int levelIndex, IDictionary<string, object> eventData) => Report("level_quit", levelName + " " + levelIndex, eventData);
        public static void AchievementStep(int stepIndex, string achievementId) => Report("achievement_step", achievementId + " " + stepIndex, null);
    }
}
