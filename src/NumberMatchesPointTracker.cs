/*
 * Stores this level's best score in ApplicationModel.levelsBestScores by levelProfile.levelID;
 * both save methods also zero the current score and its on-screen text before writing the records.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberMatchesPointTracker : PointsTracker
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

    protected override string CurrentScoreDisplayFormat => "00";

    protected override string BestScoreDisplayFormat => "00";

    public override void SaveBestScoreToFile()
    {        
        // Reset CurrentScore
        CurrentScore = 0;
        currentScoreInDisplay = 0;
        currentScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);
        ApplicationModel.SaveRecordsData();
    }

    public override void SaveBestScoreToFile(int bestScore)
    {
        // Reset CurrentScore
        CurrentScore = 0;
        currentScoreInDisplay = 0;
        currentScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);

        BestScore = bestScore;
        ApplicationModel.SaveRecordsData();
    }

    public override void DisplayScoresUI()
    {
        base.DisplayScoresUI();
        // GetComponentInParent returns the first Image on the text's own object or an ancestor, so
        // the whole panel behind each score text is hidden, not just the text.
        currentScoreText.GetComponentInParent<Image>().gameObject.SetActive(false);
        bestScoreText.GetComponentInParent<Image>().gameObject.SetActive(false);
    }
}
