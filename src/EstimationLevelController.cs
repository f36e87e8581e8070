using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controller of the estimation level. It holds the references that the boss, its attacks and
/// its damage collider read.
/// </summary>
public class EstimationLevelController : MonoBehaviour
{
    public static EstimationLevelController instance;

    [Header("GO references")]
    public Boss bossReference;
    public GameObject playerReference;
    public ProgressWheel progressWheel;

    [Header("Screen Panels")]
    public GameObject gameOverPanel;
    public GameObject levelPassedPanel;

    [Header("Other controllers")]
    public EstimationLevelPointsTracker pointsTracker;

    [Header("Other references to Game Objects")]
    public GameObject starsRatingComponent;
    public PlayerHealth playerHealth;

    private void Awake()
    {
        // Without loaded data the saved ratings and records read below would be missing, so the
        // level goes back to the first scene.
        if (!ApplicationModel.DataHasBeenLoaded)
        {
            SceneManager.LoadScene(0);
        }

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        gameOverPanel.SetActive(false);
        levelPassedPanel.SetActive(false);

        if (ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            pointsTracker.HideScoresUI();
        }
        else if (ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            pointsTracker.DisplayScoresUI();
        }
    }

    private void Start()
    {
        // The wheel must listen before the last shape falls, since the boss raises its defeat
        // without a null check.
        progressWheel.ListenToBoss(bossReference);

        AssignSubscribersToEvents();
    }

    private void AssignSubscribersToEvents()
    {
        bossReference.shapeDefeatedEventHandler += Boss_OnShapeDefeated;
        bossReference.bossDefeatedEventHandler += Boss_OnBossDefeated;
        playerHealth.PlayerDies += PlayerHealth_OnPlayerDies;
    }

    /// <summary>
    /// A new shape gives the player as many charges as its number, as Boss.Start does for the
    /// first one, and shows the wheel for its interval.
    /// </summary>
    private void Boss_OnShapeDefeated(object sender, ShapeDefeatedEventArgs e)
    {
        playerReference.GetComponent<BulletFireScript>().ResetPlayerCharges(e.newShapeIndex);
        progressWheel.StartProgressWheelCycle();

        if (ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            pointsTracker.AddUpScore();
        }
    }

    /// <summary>
    /// Raised only in Story, when the last shape falls: the level is passed.
    /// </summary>
    private void Boss_OnBossDefeated(object sender, BossDefeatedEventArgs e)
    {
        progressWheel.StartProgressWheelDestruction();

        // Deactivated so that later hits can't defeat it again.
        bossReference.gameObject.SetActive(false);

        // Kept so a replay with less health never lowers the saved rating.
        StarsRating previousStarsRating = ApplicationModel.levelsStarsRatings[4];
        float remainingLife = playerHealth.currentHealth / playerHealth.startingHealth;

        // Stars by the health left: above two thirds three, above one third two, else one.
        if (remainingLife > 2f / 3f)
        {
            ApplicationModel.levelsStarsRatings[4] = StarsRating.ThreeStars;
        }
        else if (remainingLife > 1f / 3f)
        {
            ApplicationModel.levelsStarsRatings[4] = StarsRating.TwoStars;
        }
        else
        {
            ApplicationModel.levelsStarsRatings[4] = StarsRating.OneStar;
        }

        starsRatingComponent.GetComponent<StarsRatingComponent>().SetAppropriateStarRating();

        AnalyticsUtilities.ReportStandardEvent_LevelComplete(SceneManager.GetActiveScene(), 4, ApplicationModel.PlayingMode, (int)ApplicationModel.levelsStarsRatings[4], remainingLife, Time.time);

        // Only a better rating is saved; otherwise the earlier rating is put back.
        if (ApplicationModel.levelsStarsRatings[4] > previousStarsRating)
        {
            ApplicationModel.SaveStarsRatingData();
        }
        else
        {
            ApplicationModel.levelsStarsRatings[4] = previousStarsRating;
        }

        starsRatingComponent.SetActive(true);

        // Unlock achievement
        ApplicationModel.achievementsData.achievements[AchievementsData.MATT_WILL_RETURN_UNLOCKED].achieved = true;
        ApplicationModel.SaveData(ApplicationModel.achievementsData);

        levelPassedPanel.SetActive(true);
    }

    private void PlayerHealth_OnPlayerDies(object sender, EventArgs e)
    {
        gameOverPanel.SetActive(true);

        if (ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            AnalyticsUtilities.ReportLevelFailed(SceneManager.GetActiveScene(), ApplicationModel.PlayingMode, (int)StarsRating.ZeroStars, playerHealth.currentHealth / playerHealth.startingHealth, Time.time);
        }
        else if (ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            AnalyticsUtilities.ReportLevelFailed(SceneManager.GetActiveScene(), ApplicationModel.PlayingMode, pointsTracker.CurrentScore, ApplicationModel.levelsBestScores[4], Time.time, Time.time);
            pointsTracker.SaveBestScoreToFile();
        }
    }
}
