/*
 * Runs a memory game on a grid of buttons: a random set of one to five buttons lights up, goes
 * dark after timeConstrain seconds, and the buttons pressed afterwards are compared with that set.
 * Awake draws the first round, Update clears the lit circles when the time is up and obeys global
 * interface commands, EndTurn judges the presses and GameOver shows the result. In Story mode a
 * right answer or a lost life starts a five-second countdown that calls RestartGame for the next
 * round, and eleven right answers pass the level and save a star rating. In Battle mode a points
 * tracker keeps score, and a loss resets it and offers a restart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class SubitizingLevelController : MonoBehaviour 
{
    #region Constants

    /// <summary>
    /// Right answers needed to pass the level in Story mode; a win while the counter is still below
    /// this plays putAPieceComic, and the eleventh win instead runs the level-passed branch at the
    /// end of GameOver.
    /// </summary>
    const int levelPassedThreshold = 11;

    #endregion

    #region Inspector Fields

    [Header("Main GamePlay Objects")]
    public Text[] buttonTxtDisplayList;

    [Header("Data")]
    public Sprite buttonOnSprite, buttonOffSprite;
    public Color opacityColor;

    [Header("UI - Buttons")]
    public GameObject playButton;
    public GameObject gameOverRestartButton, gameOverHomeButton;

    [Header("UI - Texts")]
    public Text      gameOverText;
    public Text    countdownText;

    [Header("UI - Images")]
    public Image sadMattStoryMode;
    public GameObject happyRobotImage;
    public GameObject    sadMattBattleMode;
    public Image[]       mattLivesImages;

    [Header("Video")]
    public VideoPlayer controlPanelVideoPlayer;
    public VideoPlayer streamingVideoPlayer;
    public RawImage hologramRawImage;
    public RawImage levelPassedVideoRawImage;

    [Header("Screen Panels")]
    public GameObject   opacityPanel;
    public GameObject pausedMenuPanel;

    [Header("Other controllers")]
    public SubitizingLevelPointsTracker pointsTracker;

    [Header("Other references to Game Objects")]
    public GameObject starsRatingComponent;

    [Header("Comics")]
    public Comic putAPieceComic;
    public Comic reachOtherCliffComic;
    public Image comicScreen;

    public GameObject controlPanelVidRawImg;

    #endregion

    #region Events

    /// <summary>
    /// Both are raised with null event args and get their subscribers in Start; streamingStarted
    /// fires when a Story round ends with a right answer or with lives left.
    /// </summary>
    public EventHandler controlPanelPressed;
    public EventHandler streamingStarted;

    #endregion


    #region Fields

    /// <summary>
    /// True from the start of a round until Update has cleared its lit circles once.
    /// </summary>
    bool cleanCircles;
    /// <summary>
    /// EndTurn ignores presses until this is true, that is, until the circles have gone dark.
    /// </summary>
    bool evaluatingUser;
    /// <summary>
    /// Time.time when the current round's circles were shown.
    /// </summary>
    float timer;
    /// <summary>
    /// Seconds the circles stay lit: 0.5 at first, shortened on wins and set back to 0.5 on a
    /// Battle loss.
    /// </summary>
    float timeConstrain;

    /// <summary>
    /// Distinct button indices as digit characters, for example "0479".
    /// </summary>
    string circlesRandomSelection;
    /// <summary>
    /// Time.time of the last countdown tick; -1 means the countdown is stopped.
    /// </summary>
    float countdownTimer;
    float rightAnswersCounter;

    /// <summary>
    /// Remaining Story lives, starting at 3; it also picks which life image to hide and which star
    /// rating is earned.
    /// </summary>
    int mattLives;
    bool levelWasLost;
    /// <summary>
    /// Set once the level is passed; it stops the Story countdown so no further round starts.
    /// </summary>
    bool levelPassed;

    #endregion

    #region Messages

    private void Awake()
    {   
        // Without loaded data this scene can't run, so control goes back to scene 0; the rest of
        // Awake still runs this frame.
        if(!ApplicationModel.DataHasBeenLoaded)
        { SceneManager.LoadScene(0); }

        timer = Time.time;
        timeConstrain = 0.5f;
        cleanCircles = true;
        evaluatingUser = false;
        countdownTimer = -1f;
        // The countdown is kept in the label text itself and parsed back in Update, so the label
        // must hold a whole number.
        countdownText.text = "5";
        rightAnswersCounter = 0;
        mattLives = 3;
        levelWasLost = false;

        SetGameControllerReferenceOnButtons();
        GenerateRandomCircleSelection();
        DisplayCircleRandomSelection();

        happyRobotImage.SetActive(false);
        sadMattBattleMode.SetActive(false);
        playButton.SetActive(false);
        gameOverRestartButton.SetActive(false);
        gameOverHomeButton.SetActive(false);

        if(ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            playButton.gameObject.SetActive(false);
			// Story mode keeps the overlay transparent; it only takes opacityColor once the last
			// life is lost.
			opacityPanel.GetComponent<Image>().color = Color.clear;
			pointsTracker.HideScoresUI();
            ShowMattLives();
        }
        else if(ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            streamingVideoPlayer.gameObject.SetActive(false);
            countdownText.gameObject.SetActive(false);
            pointsTracker.DisplayScoresUI();
            HideMattLives();
        }

        opacityPanel.gameObject.SetActive(false);
        hologramRawImage.gameObject.SetActive(false);
    }

	private void Start()
    {
        AssignSubscribersToEvents();
        StartCoroutine(PlayControlPanelVideoPlayer());
    }

    private IEnumerator PlayControlPanelVideoPlayer()
    {
        // Polls once per frame until preparation finishes, and only then shows the raw image and
        // plays, so the image isn't shown before a frame is ready.
        controlPanelVideoPlayer.Prepare();
        while(!controlPanelVideoPlayer.isPrepared)
        { yield return new WaitForEndOfFrame(); }

        controlPanelVidRawImg.SetActive(true);
        controlPanelVideoPlayer.Play();
    }

    private void Update()
    {   
        // COMMANDS RECEIVED FROM InterfaceCommandsController
		if(InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.ExitLevel)
        {
            // Commands are static and outlive the scene, so ExitLevel and Restart are reset to
            // NoCommand before loading, or they would fire again in the next scene.
            InterfaceCommandsController.currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;
            SceneManager.LoadScene(1);
        }
        else if(InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.PauseLevel)
        {
            // PauseLevel is not reset, so this branch and the early return below repeat every
            // frame until another command replaces it.
            pausedMenuPanel.SetActive(true);
            controlPanelVideoPlayer.Pause();
        }
        else if(InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.PlayBackLevel)
        {
            controlPanelVideoPlayer.Play();
            pausedMenuPanel.SetActive(false);
        }
        else if(InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.Restart)
        {
            InterfaceCommandsController.currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;
			pointsTracker.SaveBestScoreToFile();
            SceneManager.LoadScene("Subitizing");
        }

        // FORBID UPDATING ANY CIRCLE IF LEVEL IS PAUSED
        if(InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.PauseLevel)
        { return; }

        // Runs once per round: after timeConstrain seconds the lit circles are cleared and presses
        // start being judged.
        if(Time.time > timer + timeConstrain && cleanCircles)
        {
            ClearCircleRandomSelectionDisplay();
            cleanCircles = !cleanCircles;
            evaluatingUser = true;
        }

        // The Story countdown ticks once per second while it is running and the level isn't
        // passed. Starting from "5" at time t, the label shows 4 at t+1 and 1 at t+4; at t+5 the
        // next round starts and the countdown stops at -1 with the label back at "5".
        if(Time.time > countdownTimer + 1f && countdownTimer != -1 && ApplicationModel.PlayingMode == PlayingMode.Story && !levelPassed)   
        {
            int number = int.Parse(countdownText.text);

            if(number - 1 < 1)
            {
				RestartGame();
                countdownTimer = -1f;
                countdownText.text = "5";
            }
            else
            {
                number--;
                countdownText.text = number.ToString();
                countdownTimer = Time.time;
            }
        }
    }

    #endregion

    #region Utilities

    void GenerateRandomCircleSelection()
    {
        // A new System.Random is made on each call. Next(2, 6) gives 2 to 5 draws of a digit from
        // 0 to 9, and repeated digits are dropped, so the selection holds 1 to 5 distinct digits:
        // draws of 3, 7, 3 give "37".
        circlesRandomSelection = String.Empty;
        System.Random rand = new System.Random();
        int numberOfRandomCircles = rand.Next(2, 6);

        for(int i = 0; i < numberOfRandomCircles; i++)
        {
            int currentRandom = rand.Next(10);
            if(!circlesRandomSelection.Contains(currentRandom.ToString()))
            { circlesRandomSelection += currentRandom.ToString(); }
        }
    }

    void DisplayCircleRandomSelection()
    {
        // Lights each button whose index, written as text, appears in the selection string.
        for (int i = 0; i < buttonTxtDisplayList.Length; i++)
        {
            if(circlesRandomSelection.Contains(i.ToString()))
            { buttonTxtDisplayList[i].GetComponentInParent<GridSpace>().SetSpace(buttonOnSprite); }
        }
    }

    void ClearCircleRandomSelectionDisplay()
    {
        // Resets every button to an empty label and the off sprite, and makes it clickable again
        // after GameOver disabled it.
        for (int i = 0; i < buttonTxtDisplayList.Length; i++)
        {
            buttonTxtDisplayList[i].GetComponentInParent<GridSpace>().buttonText.text = string.Empty;
            buttonTxtDisplayList[i].GetComponentInParent<GridSpace>().button.interactable = true;
            buttonTxtDisplayList[i].GetComponentInParent<Image>().sprite = buttonOffSprite;
        }
    }

    public void SetGameControllerReferenceOnButtons()
    {
        for (int i = 0; i < buttonTxtDisplayList.Length; i++)
        {
            buttonTxtDisplayList[i].GetComponentInParent<GridSpace>().SetGameControllerReference(this);
        }
    }

    /// <summary>
    /// Judges the current presses. Both digit strings are sorted, so the order of presses doesn't
    /// matter. A match wins and any pressed digit outside the selection loses. Otherwise nothing
    /// happens and the round keeps waiting: with a target of "259" and "25" pressed, neither branch
    /// fires.
    /// </summary>
    public void EndTurn()
	{
        // Presses made while the circles are still lit are not judged.
        if(!evaluatingUser)
        { return; }

        string playerSelection = String.Empty;
        for (int i = 0; i < buttonTxtDisplayList.Length; i++)
        {
            if(buttonTxtDisplayList[i].text == "O")
            { playerSelection += i.ToString(); }
        }

        playerSelection = SortString(playerSelection);
        circlesRandomSelection = SortString(circlesRandomSelection);

        Debug.Log("USER SELECTION: " + playerSelection);
        Debug.Log("CIRCLE RANDOM SELECTION: " + circlesRandomSelection);

        if(playerSelection == circlesRandomSelection)
        {
            Debug.Log("YOU DID IT !!! - User got ir right.");
            if(ApplicationModel.PlayingMode == PlayingMode.Story)
            { 
                // In Story mode a right answer starts the countdown to the next round and raises
                // streamingStarted.
                countdownTimer = Time.time; 
                if(streamingStarted != null)
                { streamingStarted(this, null); }
            }   
                  

            GameOver(true);     
        }
        else
        {
            foreach (var playerChar in playerSelection)
            {
                if(!circlesRandomSelection.Contains(playerChar.ToString()))
                {
                    Debug.Log("YA LA CAGASTE (YOU MESSED IT UP ALREADY) !!! - User got it wrong");
                    GameOver(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows one round's result. The grid buttons stay disabled until RestartGame clears the grid.
    /// </summary>
    void GameOver(bool playerWins)
    {
        opacityPanel.SetActive(true);

        for (int i = 0; i < buttonTxtDisplayList.Length; i++)
        { buttonTxtDisplayList[i].GetComponentInParent<Button>().interactable = false; }

        if(playerWins)
        {
            happyRobotImage.SetActive(true);

            if(ApplicationModel.PlayingMode == PlayingMode.Story)
            {
                countdownText.gameObject.SetActive(true);
                hologramRawImage.gameObject.SetActive(true);
                rightAnswersCounter++;

                if(rightAnswersCounter < levelPassedThreshold)
                { StartCoroutine(ComicsManager.PlayComic(putAPieceComic, comicScreen)); }
            }
            else if(ApplicationModel.PlayingMode == PlayingMode.Battle)
            {
                UpdateScore(true);
                playButton.SetActive(true); 
            }
            

            // Every win shortens the lit time by 0.05, with a floor of 0.02: from 0.5 it drops to
            // about 0.05 after nine wins, and the tenth win sets 0.02, where it stays.
            if(timeConstrain - 0.05f > 0.01f)
            { timeConstrain -= 0.05f; }
            else { timeConstrain = 0.02f; }
        }
        else
        {
            if(ApplicationModel.PlayingMode == PlayingMode.Story)
            {
                sadMattStoryMode.gameObject.SetActive(true);
                // The life image at index mattLives - 1 is hidden before the decrement, so with 3
                // lives image 2 goes first.
                mattLivesImages[mattLives - 1].gameObject.SetActive(false);
                mattLives--;

                // With lives left, the next round comes from the countdown. At zero the game-over
                // screen stays up until a restart, and levelWasLost makes RestartGame reload the
                // scene.
                if(mattLives > 0)
                {  countdownTimer = Time.time;
                   hologramRawImage.gameObject.SetActive(true);
                   if(streamingStarted != null)
                   { streamingStarted(this, null); }
                }
                else
                {
                    opacityPanel.GetComponent<Image>().color = opacityColor;
                    gameOverRestartButton.gameObject.SetActive(true);
                    gameOverHomeButton.gameObject.SetActive(true);
                    sadMattBattleMode.gameObject.SetActive(true);
                    sadMattStoryMode.gameObject.SetActive(false);
                    gameOverText.gameObject.SetActive(true);

                    levelWasLost = true;
                }
            }
            else if(ApplicationModel.PlayingMode == PlayingMode.Battle)
            {
                sadMattBattleMode.gameObject.SetActive(true);
                UpdateScore(false);
                // A Battle loss resets the display time and saves the best score.
                timeConstrain = 0.5f;
                countdownText.gameObject.SetActive(false);
                gameOverRestartButton.SetActive(true);
                gameOverHomeButton.SetActive(true);

                pointsTracker.SaveBestScoreToFile();
            }
        }

        // Checked after every result, so the level is passed on the right answer that brings the
        // counter to 11.
        if(rightAnswersCounter >= levelPassedThreshold && ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            Debug.Log("LEVEL PASSED");
            levelPassed = true;
            levelPassedVideoRawImage.gameObject.SetActive(true);
            StartCoroutine(ComicsManager.PlayComicAndFreeze(reachOtherCliffComic, comicScreen));

            // Index 2 holds this level's rating. The new rating comes from the lives left and is
            // saved only if it is better. Otherwise the earlier rating is put back, after the star
            // component and analytics have already read the new one.
            StarsRating previousStarRating = ApplicationModel.levelsStarsRatings[2];
            if(mattLives == 3)
            { ApplicationModel.levelsStarsRatings[2] = StarsRating.ThreeStars; }
            else if(mattLives == 2)
            { ApplicationModel.levelsStarsRatings[2] = StarsRating.TwoStars; }
            else if(mattLives == 1)
            { ApplicationModel.levelsStarsRatings[2] = StarsRating.OneStar; }
            else
            { ApplicationModel.levelsStarsRatings[2] = StarsRating.ZeroStars; }

            starsRatingComponent.GetComponent<StarsRatingComponent>().SetAppropriateStarRating();

            // mattLives / 3 is integer division: it gives 1 with all three lives and 0 otherwise.
            AnalyticsUtilities.ReportStandardEvent_LevelComplete(SceneManager.GetActiveScene(), 2, ApplicationModel.PlayingMode, (int)ApplicationModel.levelsStarsRatings[2], mattLives / 3, Time.time);

            if(ApplicationModel.levelsStarsRatings[2] > previousStarRating)
            { ApplicationModel.SaveStarsRatingData(); }
            else
            {
                ApplicationModel.levelsStarsRatings[2] = previousStarRating;
            }

            starsRatingComponent.gameObject.SetActive(true);
            // Passing this level marks the achievement and saves it each time.
            ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL3_UNLOCKED].achieved = true;
            ApplicationModel.SaveData<AchievementsData>(ApplicationModel.achievementsData);
        }
    }

    private void UpdateScore(bool wins)
    {
        if(wins)
        { pointsTracker.AddUpScore(); }
        else
        { pointsTracker.ResetCurrentScore(); }
    }

	public void RestartGame()
	{
        // After a final loss the scene reloads; the rest of this method still runs in the current
        // frame.
        if(levelWasLost)
        { SceneManager.LoadScene("Subitizing"); }

        opacityPanel.SetActive(false);

        // The old lit state is cleared before a new selection is drawn. The timer restarts so that
        // Update clears the new circles after timeConstrain.
        ClearCircleRandomSelectionDisplay();

        happyRobotImage.SetActive(false);
        sadMattBattleMode.SetActive(false);
        sadMattStoryMode.gameObject.SetActive(false);
        playButton.SetActive(false);
        gameOverRestartButton.SetActive(false);
        gameOverHomeButton.SetActive(false);
        hologramRawImage.gameObject.SetActive(false);

        GenerateRandomCircleSelection();

        cleanCircles= true;
        evaluatingUser = false;
        timer = Time.time;
        DisplayCircleRandomSelection();
	}

    void HideMattLives()
    {
        Debug.Log("HideMattLives()");
        for (int i = 0; i < mattLivesImages.Length; i++)
        {
            mattLivesImages[i].gameObject.SetActive(false);
        }
    }

    void ShowMattLives()
    {
        Debug.Log("Show Matt Lives");
        for (int i = 0; i < mattLivesImages.Length; i++)
        {
            mattLivesImages[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sorts the characters, so "930" becomes "039".
    /// </summary>
    string SortString(string stringToSort)
    {
        char[] chars = stringToSort.ToCharArray();
        Array.Sort(chars);
        return new string(chars);
    }

    public void QuitApplication() 
    {
        Application.Quit();
    }

    /// <summary>
    /// Hooks up the music controller's handlers; SubitizingMusicController.instance must exist by
    /// the time Start runs.
    /// </summary>
    private void AssignSubscribersToEvents()
    {
        controlPanelPressed += SubitizingMusicController.instance.OnControlPanelPressed;
        streamingStarted += SubitizingMusicController.instance.OnStreamingStarted;
    }

    #endregion
}
