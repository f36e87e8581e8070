/*
 * Keeps this level's best score in ApplicationModel.levelsBestScores, indexed by
 * levelProfile.levelID, and saves it through ApplicationModel.SaveRecordsData, with the overload
 * first storing the given value as the new best.
 */
using UnityEngine;
using UnityEngine.UI;

public class EstimationLevelPointsTracker : PointsTracker
{
    protected override int BestScore
    {
        get
        {
            return ApplicationModel.levelsBestScores[levelProfile.levelID];
        }

        set
        {
            ApplicationModel.levelsBestScores[levelProfile.levelID] = value;
        }
    }

    /// <summary>
    /// Each 0 is a digit placeholder, so a score of 7 shows as 07 under its caption.
    /// </summary>
    protected override string CurrentScoreDisplayFormat => "Now \n 00 pts";
    protected override string BestScoreDisplayFormat => "Best \n 00 pts";

    public override void SaveBestScoreToFile()
    {         
        // Save BestScore to file
        ApplicationModel.SaveRecordsData();
    }

    public override void SaveBestScoreToFile(int bestScore)
    {         
        // Save score to file
        BestScore = bestScore;
        ApplicationModel.SaveRecordsData();
    }
}
