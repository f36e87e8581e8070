/*
 * Shows the level's score on a TextMeshPro label, raising the shown number by one point per frame
 * until it reaches CurrentScore. Best scores live in ApplicationModel.levelsBestScores, indexed by
 * levelProfile.levelID. Update puts the font back to normal size once the count has caught up,
 * unless PatternsLevelController reports the level as passed.
 */
using UnityEngine;
using TMPro;

public class PointsCounterController : PointsTracker
{
    public TextMeshProUGUI txproText_bestScoreText;
    float standardFontSize;
    float lastTimeTracked;
    Vector3 standardPosition;
    int bigFontSize;

    /// <summary>
    /// Reads and writes the shared array directly, so a value set here is what SaveRecordsData
    /// writes.
    /// </summary>
    protected override int BestScore {
        get {
            return ApplicationModel.levelsBestScores[levelProfile.levelID];
        }
        set {
            ApplicationModel.levelsBestScores[levelProfile.levelID] = value;
        }
    }

    protected override string CurrentScoreDisplayFormat {
        get {
            // A custom numeric format that pads to two digits: 7 is shown as "07 pts".
            return "00 pts";
        }
    }

    protected override string BestScoreDisplayFormat {
        get {
            return "Best: 00 pts";
        }
    }

    void Awake()
    {
        lastTimeTracked = Time.time;
        standardFontSize = txproText_bestScoreText.fontSize;
        // Twice the starting size, cut to an int. For example, 36.5 gives 73.
        bigFontSize = (int)(standardFontSize * 2);
        standardPosition = new Vector3(txproText_bestScoreText.rectTransform.position.x, txproText_bestScoreText.rectTransform.position.y);
    }
    protected override void Update()
    {
        base.Update();
        //If we are not in the middle of an already passed level, reset the font size
        if (currentScoreInDisplay == CurrentScore && !PatternsLevelController.levelIsPassed)
            ResetPointsFontSize();
	} //Update ()
    protected override void UpdateCurrentScoreUI()
    {
        // Raises the shown number by one per frame. If CurrentScore is 5 and the label shows 2, it
        // catches up in three frames.
        if (CurrentScore > currentScoreInDisplay)
        {
            currentScoreInDisplay++;
            txproText_bestScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);
        }
    } //UpdateCurrentScoreUI ()

    public override void AddUpScore()
    {
        base.AddUpScore();
    } //AddUpScore ()

    /// <summary>
    /// Saves the records as they are, without changing BestScore.
    /// </summary>
    public override void SaveBestScoreToFile()
    {
        ApplicationModel.SaveRecordsData();
    } //SaveBestScoreToFile()
    /// <summary>
    /// Sets the best score for this level first, then saves every record.
    /// </summary>
    public override void SaveBestScoreToFile(int bestScore)
    {
        BestScore = bestScore;
        ApplicationModel.SaveRecordsData();
    } //SaveBestScoreToFile()
    public override void DisplayScoresUI()
    {
        bestScoreText.gameObject.SetActive(true);
        txproText_bestScoreText.gameObject.SetActive(true);
    } //DisplayScoresUI ()
    public override void HideScoresUI()
    {
        bestScoreText.gameObject.SetActive(false);
        txproText_bestScoreText.gameObject.SetActive(false);
    } //HideScoresUI ()

    public void ResetPointsFontSize()
    {
        txproText_bestScoreText.fontSize = standardFontSize;
    } //ResetPointsFontSize()
    public void IncreaseFontSize()
    {
        // Twice the standard size, taken in Awake.
        txproText_bestScoreText.fontSize = bigFontSize;
    }//IncreaseFontSize()
}
