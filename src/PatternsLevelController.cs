/*
 * Runs one dance-pattern level round by round. Awake resets static and instance state, gives the
 * answer buttons and the DanceController a reference back to this controller, and shows or hides
 * panels by playing mode. Each frame, Update first runs any pending interface command. Unless
 * paused, it then either scores an answer stored by ReceiveAnswerInGC or starts a round once
 * CanLaunchRound is set. Right answers raise mattSliderValue. Wrong answers raise enemySliderValue
 * in Story mode or end the game in Battle mode. A Story win stores a star rating in slot 1 of
 * levelsStarsRatings and unlocks the level 2 achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Video;
using UnityEngine.UI;

public class PatternsLevelController : MonoBehaviour
{
    //VARIABLES
    [HeaderAttribute("Dance Pattern Stuff")]
    public PatternData[] dancePatternsList;
    /// <summary>
    /// Must carry a DanceController, which this class fetches with GetComponent each time it is
    /// needed.
    /// </summary>
    public GameObject pattern_GObject;
    /// <summary>
    /// Each button needs a DanceStepButtonController. DisplayOptions puts the right answer on one
    /// button and pops the others from a stack of three wrong sprites, so it expects at most four
    /// buttons.
    /// </summary>
    public Button[] ANSWER_OPTIONS_BUTTONS;

    [HeaderAttribute("Other necessary references")]
    public Image pauseMenuPanel;
    public Image levelPassedPanel;
    public Image gameOverPanel;
    public Slider mattSlider;
    /// <summary>
    /// In Story mode it rises by 10 per right answer, so reaching 100 takes ten right answers.
    /// </summary>
    public static float mattSliderValue;
    public Slider enemySlider;
    /// <summary>
    /// In Story mode it rises by 20 per wrong answer, so a fifth wrong answer reaches 100 and loses
    /// the level.
    /// </summary>
    public static float enemySliderValue;
    public GameObject confettiWarBar;
    public GameObject starsRatingComponent;
    public PointsCounterController pointsCounterController;
    DiscoMusicController discoMusicController;
    public Text winText;

    //Local variables
    int currentPattern;
    /// <summary>
    /// Drives the star rating when the level is won.
    /// </summary>
    int failCount;
    /// <summary>
    /// Set together with checkAnswer by ReceiveAnswerInGC. checkAnswer is cleared after scoring so
    /// one answer is scored only once, while roundIsOver stays true until the next round resets it.
    /// </summary>
    bool roundIsOver;
    bool checkAnswer;
    /// <summary>
    /// These statics outlive a scene reload, which is why Awake resets them.
    /// PointsCounterController reads levelIsPassed.
    /// </summary>
    public static bool gameIsPaused;
    public static bool levelIsPassed;
    public static bool levelIsLost;
    /// <summary>
    /// Written from outside this class, and reset to NoCommand by ExecuteInterfaceCommand after it
    /// runs.
    /// </summary>
    public static InterfaceCommand interfaceCommandToExecute;
    /// <summary>
    /// Instance ID of the sprite the player chose, which VerifyAnswer compares with the right
    /// answer's ID.
    /// </summary>
    int userAnswerSpriteID;
    float roundStartTime;
    /// <summary>
    /// Counts right answers in a row and drops to 0 on any wrong answer.
    /// </summary>
    int strike;
    int rightAnswersCounter;
    Scene thisScene;

    //Analytics strings holders
    const string PATTERNS_3_STARS_RATING_ACHIEVEMENT = "patterns_3_starsRatingAchievement";
    const string PATTERNS_LEVEL_COMPLETION_ACHIEVEMENT = "patternsLvelCompletionAchievement";

    /// <summary>
    /// Nothing in this class sets it to true. When true, Update starts a round, and
    /// ResetLastRoundValues sets it back to false so only one round starts.
    /// </summary>
    public bool CanLaunchRound {
        get;set;
    }

    void Awake ()
    {
        // The scene switch does not happen at once, so the rest of Awake still runs in this frame.
        if (!ApplicationModel.DataHasBeenLoaded)
            SceneManager.LoadScene (0);

        thisScene = SceneManager.GetActiveScene();
        
        //Analytics Start level
        AnalyticsEvent.LevelStart(thisScene.name, thisScene.buildIndex);

        rightAnswersCounter = 0;
        failCount = 0;
        strike = 0;
        mattSliderValue = 0;
        enemySliderValue = 0;
        levelIsPassed = false;
        levelIsLost = false;
        CanLaunchRound = false;
        roundIsOver = false;
        checkAnswer = false;
        gameIsPaused = false;
        interfaceCommandToExecute = InterfaceCommand.NoCommand;

        discoMusicController = GetComponent<DiscoMusicController> ();

        // Runs before any round, so the buttons and the dance controller can report back to this
        // controller.
        SetGameControllerReferences ();

        HideAnswerOptionButtons ();

        pauseMenuPanel.gameObject.SetActive (false);
        levelPassedPanel.gameObject.SetActive(false);

        // Story mode shows the war bar and hides the scores, and Battle mode does the reverse. Any
        // other mode keeps the scene's own settings.
        if (ApplicationModel.PlayingMode == PlayingMode.Story) {
            confettiWarBar.gameObject.SetActive (true);
            pointsCounterController.HideScoresUI ();
        } else if (ApplicationModel.PlayingMode == PlayingMode.Battle) {
            confettiWarBar.gameObject.SetActive (false);
            pointsCounterController.DisplayScoresUI ();
        }
    }
    void Start()
    {
        pattern_GObject.GetComponent<DanceController>().ForceStartWithVideoPlayer();
    }
    void Update()
    {
        // This check comes before the pause check, so a PlayBackLevel command can still run while
        // the game is paused and unpause it.
        if (interfaceCommandToExecute != InterfaceCommand.NoCommand)
            ExecuteInterfaceCommand(interfaceCommandToExecute);

        if (gameIsPaused)
            return;

        // True only in the frames after ReceiveAnswerInGC and before the answer has been scored.
        if (roundIsOver && checkAnswer)
        {
            HideAnswerOptionButtons();

            // The answer is judged by comparing sprite instance IDs, not sprite references.
            bool playerHasGotItRight = VerifyAnswer(userAnswerSpriteID);

            ///Analytics Post achievement step
            if (playerHasGotItRight)
            {
                TriggerDance(true);
                discoMusicController.FadeIntoSnapshot(Snapshot.GreatOvation, Transition.TransitionIn);
                discoMusicController.PlayEffect(Effect.Ovation);
                rightAnswersCounter++;
                strike++;
                pointsCounterController.AddUpScore();
                	
                if (ApplicationModel.PlayingMode == PlayingMode.Story)
                    mattSliderValue += 10f;

                Debug.Log("YOU GOT IT RIGHT!!!");

                // Each step reports a running count: total right answers for level completion, and
                // the current streak for the three-star achievement.
                AnalyticsEvent.AchievementStep(rightAnswersCounter, PATTERNS_LEVEL_COMPLETION_ACHIEVEMENT);
                AnalyticsEvent.AchievementStep(strike, PATTERNS_3_STARS_RATING_ACHIEVEMENT);
            }
            else
            {
                TriggerFailedDance();
                discoMusicController.FadeIntoSnapshot(Snapshot.GreatBoo, Transition.TransitionIn);
                discoMusicController.PlayEffect(Effect.Boo);
                failCount++;
                strike = 0;

                // In Battle mode, one wrong answer ends the game, and the best score is saved
                // before the game-over panel opens.
                if (ApplicationModel.PlayingMode == PlayingMode.Story)
                    enemySliderValue += 20f;
                else if (ApplicationModel.PlayingMode == PlayingMode.Battle)
                {
                    levelIsLost = true;
                    checkAnswer = false;
                    pointsCounterController.SaveBestScoreToFile();
                    LaunchGameOverScreen();
                }

                Debug.Log("YOU GOT IT WRONG...");
            }

            // The win check comes first and the loss check is an else-if, so one answer can never
            // both win and lose the level. The levelIsPassed guard keeps the win from running
            // twice.
            if (mattSliderValue >= 100 && !levelIsPassed && (ApplicationModel.PlayingMode == PlayingMode.Story))
            {
                levelIsPassed = true;
                checkAnswer = false;

                StarsRating previousStarsRating = ApplicationModel.levelsStarsRatings[1];

                // Maps fails to stars: 0 gives three stars, 1 gives two, 2 or 3 give one, and 4 or
                // more give zero. Five fails lose the level first, so in Story mode zero stars
                // means exactly four fails.
                if (failCount == 0)
                    ApplicationModel.levelsStarsRatings[1] = StarsRating.ThreeStars;
                else if (failCount < 2)
                    ApplicationModel.levelsStarsRatings[1] = StarsRating.TwoStars;
                else if (failCount < 4)
                    ApplicationModel.levelsStarsRatings[1] = StarsRating.OneStar;
                else
                    ApplicationModel.levelsStarsRatings[1] = StarsRating.ZeroStars;

                starsRatingComponent.GetComponent<StarsRatingComponent>().SetAppropriateStarRating();

                // The progress value is (100 - enemySliderValue) / 100. For example, two fails
                // leave 40, which gives 0.6.
                AnalyticsUtilities.ReportStandardEvent_LevelComplete(thisScene, 1, ApplicationModel.PlayingMode, (int)ApplicationModel.levelsStarsRatings[1], ((100f - enemySliderValue ) / 100f), Time.time);

                // Ratings are compared by their enum values. Only a better rating is saved;
                // otherwise the earlier rating is put back in memory.
                if (ApplicationModel.levelsStarsRatings[1] > previousStarsRating) //Level has been won and improved on
                    ApplicationModel.SaveStarsRatingData();
                else //The level has been won, but without improving on the stars
                    ApplicationModel.levelsStarsRatings[1] = previousStarsRating;

                // The achievement is set and saved on every win, whether or not the rating
                // improved.
                ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL2_UNLOCKED].achieved = true;
                ApplicationModel.SaveData<AchievementsData>(ApplicationModel.achievementsData);

                // PointsCounterController.Update does not reset the font while levelIsPassed is
                // true, so the large size stays.
                pointsCounterController.IncreaseFontSize();
                DonVergasConfetti();
                LaunchLevelPassedScreen();
                Debug.Log("LEVEL IS PASSED!!!!!!");
            }
            else if (enemySliderValue >= 100 && !levelIsLost && ApplicationModel.PlayingMode == PlayingMode.Story)
            {
                // Reached only in Story mode, when the enemy slider hits 100 before the player's
                // slider does.
                levelIsLost = true;
                checkAnswer = false;
                LaunchGameOverScreen();
                Debug.Log("Level is lost in story mode!!!");
            }
            else
            {
                checkAnswer = false;
            }
        }
        else if (CanLaunchRound)
        {
            // A round starts only when no answer is waiting to be scored.
            Debug.Log("Launching New Round");
            LaunchNewRound();
        }
    }
    void TriggerDance(bool celebrateRightAnswer)
    {
        Debug.Log("Display dance. Complete: " + celebrateRightAnswer);
        pattern_GObject.GetComponent<DanceController>().StartDanceForCurrentPattern(celebrateRightAnswer);
    }
    void TriggerFailedDance()
    {
        Debug.Log("Triggering failed dance");
        pattern_GObject.GetComponent<DanceController>().StartFailedDance();
    }
    /// <summary>
    /// Places the current pattern's right sprite on one random button and fills every other button
    /// from the wrong-answer stack, then shows every button.
    /// </summary>
    public void DisplayOptions()
    {
        Sprite patternAnswerSprite = RetrieveRightAnswerSprite();
        Stack<Sprite> patternWrongAnswersStack = ChooseWrongAnswersSpritesRandomly();
        // The int overload of Random.Range excludes the upper bound, so any button index from 0 to
        // Length - 1 can be chosen.
        int randomSelectedButtonID = Random.Range(0, ANSWER_OPTIONS_BUTTONS.Length);
        for (int i = 0; i < ANSWER_OPTIONS_BUTTONS.Length; i++)
        {
            if (i == randomSelectedButtonID)
                ANSWER_OPTIONS_BUTTONS[i].image.sprite = patternAnswerSprite;
            else
                ANSWER_OPTIONS_BUTTONS[i].image.sprite = patternWrongAnswersStack.Pop();
            Debug.Log("Active answer options");
            ANSWER_OPTIONS_BUTTONS[i].gameObject.SetActive(true);
        }
    }
    public void HideAnswerOptionButtons()
    {
        for (int i = 0; i < ANSWER_OPTIONS_BUTTONS.Length; i++)
            ANSWER_OPTIONS_BUTTONS[i].gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears the round flags, fades the music back to plain disco, and resets the score font.
    /// </summary>
    void ResetLastRoundValues()
    {
        roundIsOver = false;
        CanLaunchRound = false;
        discoMusicController.FadeIntoSnapshot(Snapshot.JustDiscoMusic, Transition.TransitionOutShort);
        pointsCounterController.ResetPointsFontSize();
    }
    void LaunchLevelPassedScreen()
    {
        levelPassedPanel.gameObject.SetActive(true);
    }
    void LaunchGameOverScreen()
    {
        gameOverPanel.gameObject.SetActive(true);
        discoMusicController.FadeIntoSnapshot(Snapshot.GamePause, Transition.TransitionIn);
    }
    /// <summary>
    /// Picks a pattern and starts its dance with no celebration. It does not show the answer
    /// options itself.
    /// </summary>
    void LaunchNewRound()
    {
        ResetLastRoundValues();
        currentPattern = ChooseRandomPattern();
        TriggerDance(false);
        roundStartTime = Time.time;
    }
    void DonVergasConfetti()
    {
        Debug.Log("Throw DonVergas Conffetti!!!");
    }
    void StartFailureDynamics()
    {
        Debug.Log("Execute failure punishements");
    }
    /// <summary>
    /// Only stores the answer. Update scores it on a later frame, and not while the game is paused.
    /// </summary>
    public void ReceiveAnswerInGC(int instanceID)
    {
        roundIsOver = true;
        checkAnswer = true;
        userAnswerSpriteID = instanceID;
    }
    void SetGameControllerReferences()
    {
        for (int i = 0; i < ANSWER_OPTIONS_BUTTONS.Length; i++)
            ANSWER_OPTIONS_BUTTONS[i].GetComponent<DanceStepButtonController>().SetGameControllerReference(this);
        pattern_GObject.GetComponent<DanceController>().SetGameControllerReference(this);
    }
    /// <summary>
    /// Afterwards it clears both this class's command and the global InterfaceCommandsController
    /// command, so each command runs once. Restart loads build index 2, and ExitLevel loads build
    /// index 1.
    /// </summary>
    void ExecuteInterfaceCommand(InterfaceCommand command)
    {
        switch (command)
        {
            case InterfaceCommand.PauseLevel:
                Debug.Log("Pausing game");
                discoMusicController.FadeIntoSnapshot(Snapshot.GamePause, Transition.TransitionIn);
                pauseMenuPanel.gameObject.SetActive(true);
                pattern_GObject.GetComponent<DanceController>().PauseVideoPlayer();
                gameIsPaused = true;
                break;
            case InterfaceCommand.PlayBackLevel:
                Debug.Log("Playing level back");
                discoMusicController.FadeIntoSnapshot(Snapshot.JustDiscoMusic, Transition.TransitionIn);
                pauseMenuPanel.gameObject.SetActive(false);
                gameIsPaused = false;
                break;
            case InterfaceCommand.Restart:
                SceneManager.LoadScene(2);
                break;
            case InterfaceCommand.ExitLevel:
                AnalyticsUtilities.ReportLevelQuited(thisScene, ApplicationModel.PlayingMode, 0.5f, Time.time);
                SceneManager.LoadScene(1);
                break;
        }
        interfaceCommandToExecute = InterfaceCommand.NoCommand;
        InterfaceCommandsController.currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;
    }


    /// <summary>
    /// The same pattern can be picked in back-to-back rounds.
    /// </summary>
    int ChooseRandomPattern()
    {
        return Random.Range(0, dancePatternsList.Length);
    }
    /// <summary>
    /// Draws random sprites from any pattern until three have been collected. A draw that is the
    /// same object as the current right answer is skipped, but the same wrong sprite can be pushed
    /// more than once.
    /// </summary>
    Stack<Sprite> ChooseWrongAnswersSpritesRandomly()
    {
        Stack<Sprite> answersToBePicked = new Stack<Sprite>();
        while (answersToBePicked.Count < 3)
        {
            int randomListIndex = Random.Range(0, dancePatternsList.Length);
            int randomSequenceItemIndex = Random.Range(0, dancePatternsList[randomListIndex].patternData.Length);
            //Ensure that you are not pushing the right answer sprite into the stack
            if (dancePatternsList[randomListIndex].patternData[randomSequenceItemIndex] != dancePatternsList[currentPattern].GetPatternRightAnswerSprite())
                answersToBePicked.Push(dancePatternsList[randomListIndex].patternData[randomSequenceItemIndex]);
        }
        return answersToBePicked;
    }
    Sprite RetrieveRightAnswerSprite()
    {
        return dancePatternsList[currentPattern].GetPatternRightAnswerSprite();
    }
    /// <summary>
    /// The ID the button passed in must come from the same sprite object that
    /// GetPatternRightAnswerSprite returns.
    /// </summary>
    bool VerifyAnswer(int usersAnswerID)
    {
        int rightAnswerID = dancePatternsList[currentPattern].GetPatternRightAnswerSprite().GetInstanceID();
        return usersAnswerID == rightAnswerID;
    }
    SOPattern GetSOPattern()
    {
        return pattern_GObject.GetComponent<SOPattern>();
    }
    /// <summary>
    /// Returns the pattern chosen by the latest LaunchNewRound, or index 0 before any round has
    /// started.
    /// </summary>
    public PatternData GetCurrentPatternData()
    {
        return dancePatternsList[currentPattern];
    }
}
