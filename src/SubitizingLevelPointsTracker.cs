/*
 * Connects the base points tracker to ApplicationModel. The best score is read from and written to
 * the shared levelsBestScores entry for this level's ID. Saving writes all records through
 * ApplicationModel, and showing or hiding scores also toggles the pointsUI object.
 */
using UnityEngine;

public class SubitizingLevelPointsTracker : PointsTracker 
{
    #region Inspector Fields

    public GameObject pointsUI;

    #endregion

    #region Utilities

    protected override int BestScore { 
        get{ return ApplicationModel.levelsBestScores[levelProfile.levelID]; }
        set{ ApplicationModel.levelsBestScores[levelProfile.levelID] = value; } }
    protected override string CurrentScoreDisplayFormat { get { return "0 0 0 0 0"; } }
    protected override string BestScoreDisplayFormat  { get { return "00000"; } }

    public override void SaveBestScoreToFile ()
    {
        ApplicationModel.SaveRecordsData();
    }

    /// <summary>
    /// Stores the given score as the best score before saving, while the other overload saves
    /// whatever the table already holds.
    /// </summary>
    public override void SaveBestScoreToFile (int bestScore)
    {
        BestScore = bestScore;
        ApplicationModel.SaveRecordsData();
    }

    public override void HideScoresUI ()
    {
        base.HideScoresUI();
        pointsUI.gameObject.SetActive(false);
    }

    public override void DisplayScoresUI ()
    {
        base.DisplayScoresUI(); 
        pointsUI.gameObject.SetActive(true);
    }

    #endregion
}
