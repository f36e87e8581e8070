/*
 * Holds the current and best score and animates their labels. Adding points raises CurrentScore
 * and lifts BestScore along with it. Each Update moves each shown number one step toward its
 * target, while DisplayScoresUI and ResetCurrentScore set the labels straight to the real values.
 * Subclasses may override the formats and best-score handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsTracker : MonoBehaviour {


    public int addUpAmount;
	public Text currentScoreText;
    public Text bestScoreText;
    public LevelProfile levelProfile;
    

    protected int currentScoreInDisplay;
    int bestScoreInDisplay;

    protected virtual string CurrentScoreDisplayFormat { get; set; }
    protected virtual string BestScoreDisplayFormat { get; set; }

    public int CurrentScore { get; protected set; }
    protected virtual int BestScore { get; set; }


    void Awake()
	{
    }
	
	// Update is called once per frame
	protected virtual void Update()
		{
        UpdateCurrentScoreUI();
        UpdateBestScoreUI();
    }

    protected virtual void UpdateCurrentScoreUI()
    {
        // Counts up one per frame, so with CurrentScore at 10 and 7 shown, the label reads 8, 9,
        // 10 over three frames. A lower score is not followed down.
        if (CurrentScore > currentScoreInDisplay)
        {
            currentScoreInDisplay++;
            // A null format, the default here, prints the plain number.
            currentScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);
        }
    }

    protected virtual void UpdateBestScoreUI()
    {
        if (BestScore > bestScoreInDisplay)
        {
            bestScoreInDisplay++;
            bestScoreText.text = bestScoreInDisplay.ToString(BestScoreDisplayFormat);
        }
    }

    public virtual void AddUpScore(int points)
    {
        CurrentScore += points;

        

        if (CurrentScore > BestScore)
        {
            BestScore = CurrentScore;
        }
            
    }

    public virtual void AddUpScore()
    {
        CurrentScore += addUpAmount;

                

        if (CurrentScore > BestScore)
        {
            BestScore = CurrentScore;
        }
    }

    public void SetBestScore(int bestScore)
    {
        // bestScoreInDisplay is not changed, so if it is lower, Update then counts it up and
        // overwrites this plain text with the formatted value.
        this.BestScore = bestScore;

        bestScoreText.text = bestScore.ToString();
    }

    public virtual void SaveBestScoreToFile(int bestScore)
    {
        
    }

    public virtual void SaveBestScoreToFile()
    {
        
    }

    public virtual void HideScoresUI()
    {
        currentScoreText.gameObject.SetActive(false);
        bestScoreText.gameObject.SetActive(false);
    }

    public virtual void DisplayScoresUI()
    {
        currentScoreText.gameObject.SetActive(true);
        bestScoreText.gameObject.SetActive(true);

        currentScoreInDisplay = CurrentScore;
        currentScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);


        bestScoreInDisplay = BestScore;
        bestScoreText.text = bestScoreInDisplay.ToString(BestScoreDisplayFormat);

    }

    public virtual void ResetCurrentScore()
    {
        CurrentScore = 0;
        // Lowering currentScoreInDisplay as well lets Update count up again from 0 as new points
        // arrive.
        currentScoreInDisplay = CurrentScore;
        currentScoreText.text = currentScoreInDisplay.ToString(CurrentScoreDisplayFormat);
    }


}
