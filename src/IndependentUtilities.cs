/*
 * Public instance methods for UI events that open a link and report visits to the credits and
 * feedback screens. The level menu's active panel is reported as the screen left.
 */
using UnityEngine;

public class IndependentUtilities : MonoBehaviour
{
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ReportCreditsScreenVisit()
    {
        AnalyticsUtilities.ReportStandardEvent_ScreenVisit(UnityEngine.Analytics.ScreenName.Credits, LevelsMenuController.instance.ActivePanel.name);
    }

    public void ReportFeedbackFormScreenVisit()
    {
        AnalyticsUtilities.ReportStandardEvent_ScreenVisit("FeedbackForm", LevelsMenuController.instance.ActivePanel.name);
    }
}
