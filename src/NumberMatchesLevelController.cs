/*
 * Runs a pairing game: two six-button grids get glyph sprites for six distinct numbers, the player
 * selects one glyph per grid, and a matching number disables both buttons until all are disabled
 * and the round is won. Update polls the global interface command for pause, resume, exit and
 * restart, and counts the timer down about once a second, treating expiry as a lost round.
 * GameOver branches on outcome and mode: Story advances a border and spends one of three lives,
 * Battle adds time bonus points or resets the score, and both refill the grids via RestartRound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using TMPro;
using Random = UnityEngine.Random;
using UnityEngine.Video;

public class NumberMatchesLevelController : MonoBehaviour
{
    [Header("Data")]
    public NumberMatchData[] matchesList;

    [Header("Grid References")]
    public Button[] pairsGridLeft;
    public Button[] pairsGridRight;

    [Header("Animations / Clips")]
    public VideoPlayer videoPlayer;
    public RawImage videoRawImage;

    [Header("References to game objects")]

    [Header("UI Texts")]
    public Text timeTextBattleMode;
    public Text timeTextStoryMode;

    [Header("Sprites")]
    public Sprite storyModeBg;
    public Sprite battleModeBg;
    public Sprite[] brightBorderPhases;

    [Header("Images (panels)")]
    public Image backgroundPanel;
    public Image gameOverPanel;
    public Image levelPassedPanel;
    public Image pausedMenuPanel;

    [Header("Images (other)")]
    public Image brightBorder;
    public Image happyMatt;
    public Image sadMatt;
    public Image[] mattFaces;

    [Header("Game objects")]
    public GameObject interfaceCommandsButtons;
    public NumberMatchesPointTracker pointsTracker;
    public GameObject starsRatingComponent;

    /// <summary>
    /// Countdown length of a round; the first tick already shows one less, so 31 gives a visible
    /// countdown from 30 to 0. RestartRound shrinks it after wins and restores it after losses.
    /// </summary>
    private int timeAllowed = 31;
    private bool leftSideSelected;
    private bool rightSideSelected;
    
    private bool levelIsPaused;
    private bool levelIsLost;
    private bool levelIsPassed;
    
    private int time;
    private float startTime;
    /// <summary>
    /// Time the happy or sad face appeared; -1 means no face is showing, and Update hides the face
    /// about one second after this time.
    /// </summary>
    private float mattImageStartTime;
    

    private int currentScore;
    private int bestScore;
    private int bonusScore;
    private int brightBorderPhase;
    /// <summary>
    /// Story lives shown as mattFaces; a lost life hides the face at index mattLives - 1, and the
    /// count left when the level is passed sets the star rating.
    /// </summary>
    private int mattLives;
    private Text currentTimerText;

    #region EventHandlers
    public EventHandler playerGotItRight;
    public EventHandler playerGotItWrong;
    public EventHandler doorOpened;
    public EventHandler glyphClicked;
    public EventHandler levelPassedEventHandler;
    public EventHandler levelLost;
    #endregion

    /**
     Functions
    */

    private void Awake()
    {
        // If this scene is loaded and the application data has not yet been loaded, we'll automatically load back the first scene.
        if (!ApplicationModel.DataHasBeenLoaded)
        {
            // The scene load takes effect after this frame, so the setup below still runs first.
            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }

        videoRawImage.gameObject.SetActive(false);
        // Prepare loads the door clip ahead of PlayDoorOpeningAnimation; its raw image stays
        // hidden until then.
        videoPlayer.Prepare();

        if (ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            backgroundPanel.sprite = storyModeBg;
            // The tracker's DisplayScoresUI override also hides the panels behind both score
            // texts.
            pointsTracker.DisplayScoresUI();
            
            // Configure timer to match playing mode
            timeTextBattleMode.gameObject.SetActive(false);
            timeTextStoryMode.gameObject.SetActive(true);
            currentTimerText = timeTextStoryMode;

            // Show bright border
            brightBorder.gameObject.SetActive(true);
            // Phase 0 is the first border sprite; each Story round win advances it in GameOver.
            brightBorderPhase = 0;
            brightBorder.sprite = brightBorderPhases[brightBorderPhase];

            // Show Matt faces
            mattLives = 3;
        }
        else
        {
            backgroundPanel.sprite = battleModeBg;
            timeTextBattleMode.gameObject.SetActive(true);
            timeTextStoryMode.gameObject.SetActive(false);
            currentTimerText = timeTextBattleMode;
        }

        happyMatt.gameObject.SetActive(false);
        sadMatt.gameObject.SetActive(false);
        mattImageStartTime = -1;
    }

    void Start()
    {
        SetMatchesInGrids();
        
        leftSideSelected = false;
        rightSideSelected = false;

        levelIsLost = false;
        levelIsPassed = false;

        // Each tick in Update resets startTime to the current time, so ticks are measured from the
        // previous one.
        startTime = Time.time;
        // The first round lasts as long as a reset round.
        time = timeAllowed;

        currentScore = 0;
        bonusScore = 0;

        // Subscribes to NumberMatchesMusicController.instance, which must already exist when Start
        // runs, and to the end of the door video.
        AssignEventsToListeners();
    }

    void Update()
    {
        // The command is polled every frame; exit and restart clear it after loading, while pause
        // and resume leave it set, so their branch repeats each frame until another command
        // replaces it.
        if (InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.ExitLevel)
        {
            SceneManager.LoadScene(1);
            InterfaceCommandsController.currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;
        }
        else if (InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.PauseLevel)
        {
            levelIsPaused = true;
            pausedMenuPanel.gameObject.SetActive(true);

            if (videoPlayer.isPlaying)
            {
                videoPlayer.Pause();
            }
        }
        else if (InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.PlayBackLevel)
        {
            levelIsPaused = false;
            pausedMenuPanel.gameObject.SetActive(false);

            // A non-zero playback time means the door video had started before the pause, so only
            // then is it resumed.
            if (videoPlayer.time != 0)
            {
                videoPlayer.Play();
            }
        }
        else if (InterfaceCommandsController.currentGlobalInterfaceCommand == InterfaceCommand.Restart)
        {
            SceneManager.LoadScene("NumberMatches");
            InterfaceCommandsController.currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;
        }

        // Checked after the command handling, so a pause issued this frame already stops the
        // countdown.
        if (Time.time > startTime + 1 && !levelIsPaused)
        {
            startTime = Time.time;
            time--;
            // Example: at 0 the next tick makes time -1, the text keeps showing 0 and the round is
            // lost. Once a Story level has ended, time keeps falling with no effect.
            if (time >= 0)
            {
                currentTimerText.text = time.ToString();
            }
            else if (ApplicationModel.PlayingMode == PlayingMode.Story)
            {
                if (!levelIsLost && !levelIsPassed)
                {
                    GameOver(false, time);
                }
            }
            else if (ApplicationModel.PlayingMode == PlayingMode.Battle)
            {
                // Battle never sets levelIsLost or levelIsPassed, so every expiry loses the round
                // and RestartRound resets time.
                GameOver(false, time);
            }
        }

        // Hides the face about one second after it appeared; once the level has ended the faces
        // stay up until the door video finishes. While paused the start time is refreshed each
        // frame, so the second counts from when play resumes.
        if (Time.time > mattImageStartTime + 1.0f && mattImageStartTime != -1 && !levelIsPaused)
        {
            if (levelIsLost || levelIsPassed)
            {
                return;
            }
            happyMatt.gameObject.SetActive(false);
            sadMatt.gameObject.SetActive(false);
            mattImageStartTime = -1;
        }
        else if (levelIsPaused)
        {
            mattImageStartTime = Time.time;
        }
    }

    /// <summary>
    /// Assigns six pairs of matches to the grids
    /// </summary>
    private void SetMatchesInGrids()
    {
        // matchesList must hold at least six different numberRepresented values, or the selection
        // loop below never exits.
        var numbersUsed = new List<float>();
        string leftPositionsUsed = string.Empty;
        string rightPositionsUsed = string.Empty;

        // A pareja is placed in each cell
        for (int i = 0; i < 6; i++)
        {
            NumberMatchData randMatch;
            
            // Get a match randomly, while making sure that the same number is not repeated
            while (true)
            {
                // Draws repeat until a number not yet used this round comes up.
                randMatch = matchesList[Random.Range(0, matchesList.Length)];

                if (!numbersUsed.Contains(randMatch.numberRepresented))
                {
                    // Consider the random match used
                    numbersUsed.Add(randMatch.numberRepresented);
                    break;
                }
            }

            // Index 0 of the returned pair goes to the left grid and index 1 to the right.
            Sprite[] matchSprites = randMatch.ReturnRandomMatch();
            Sprite spriteLeft = matchSprites[0];
            Sprite spriteRight = matchSprites[1];

            // Display left sprite in a random position
            while (true)
            {
                int randPos = Random.Range(0, 6);
                // Used positions are kept as a string of digits; positions 0 to 5 are single
                // characters, so Contains is an exact test, and six passes place each grid as a
                // permutation.
                if (!leftPositionsUsed.Contains(randPos.ToString()))
                {
                    pairsGridLeft[randPos].image.sprite = spriteLeft;
                    // Attach number represented to game object that was just assigned its sprite
                    pairsGridLeft[randPos].GetComponent<Hieroglyph>().CurrentNumberRepresented = randMatch.numberRepresented;
                    leftPositionsUsed += randPos;
                    Debug.Log("Left sprite (" + spriteLeft.name + "): Position " + randPos);
					break;
                }
            }

            // Display right sprite in a random position
            while (true)
            {
                int randPos = Random.Range(0, 6);
                if (!rightPositionsUsed.Contains(randPos.ToString()))
                {
                    pairsGridRight[randPos].image.sprite = spriteRight;
                    // Attach number represented to game object that was just assigned its sprite
                    pairsGridRight[randPos].GetComponent<Hieroglyph>().CurrentNumberRepresented = randMatch.numberRepresented;
                    rightPositionsUsed += randPos;
                    Debug.Log("Right sprite (" + spriteRight.name + "): Position " + randPos);
					break;
                }
            }
        }
    }

    /// <summary>
    /// Method called when clicking one of the hierloglyphs
    /// </summary>
    public void OnClickGlyph(Button glyphButton)
    {
        // Handle event
        Debug.Log(glyphClicked);
        // Raised before any state change, so the music controller hears every click, including
        // ones that only deselect.
        if (glyphClicked != null)
        {
            glyphClicked(this, null);
        }

        // isHighlighted is true when the button is still white, that is unselected; this click
        // then turns it gray and marks its side selected. Clicking a gray button turns it white
        // and clears its side.
        bool isHighlighted = glyphButton.image.color == Color.white;

        if (new ArrayList(pairsGridLeft).Contains(glyphButton))
        {
            // Press glyph in Grid on left side
            leftSideSelected = isHighlighted;
            // Whitening the whole grid first leaves at most one selected button per side; the
            // clicked button is recoloured below.
            DeselectButtons(pairsGridLeft);
        }
        else if (new ArrayList(pairsGridRight).Contains(glyphButton))
        {
            // Press glyph in Grid on right side
            rightSideSelected = isHighlighted;
            DeselectButtons(pairsGridRight);
        }

        if (isHighlighted)
        {
            glyphButton.image.color = Color.gray;
        }
        else
        {
            glyphButton.image.color = Color.white;
        }

        // With one button selected on each side the pair is judged: a match disables both and adds
        // 5 points, a mismatch whitens both grids and loses the round.
        if (leftSideSelected && rightSideSelected)
        {
            bool playerChoiceIsRight = CheckMatch();
            if (playerChoiceIsRight) 
            {
                // RIGHT. Player chose a left and a right glyph that represent the same number
                Debug.Log("RIGHT MATCH");

                // Make buttons inactive
                RetrieveSelectedButton(pairsGridLeft).interactable = false;
                leftSideSelected = false;

                RetrieveSelectedButton(pairsGridRight).interactable = false;
                rightSideSelected = false;

                pointsTracker.AddUpScore(5);

                // Only when all twelve buttons are disabled. In Battle, GameOver then adds 5 plus
                // the seconds left, e.g. 17 with 12 seconds left, on top of this pair's 5.
                if (RoundCompleted())
                {
                    GameOver(true, time);
                }
            }
            else
            {
                // WRONG: Player selected items that don't match
                Debug.Log("Wrong match?");
                DeselectButtons(pairsGridLeft);
                leftSideSelected = false;

                DeselectButtons(pairsGridRight);
                rightSideSelected = false;
                // A wrong pair costs a Story life or, in Battle, resets the score, the same as
                // running out of time.
                GameOver(false, time);

                // Handle event
                if (playerGotItWrong != null)
                {
                    playerGotItWrong(this, null);
                }
            }
        }
    }

    /// <summary>
    /// Returns the button selected in a grid
    /// </summary>
    private Button RetrieveSelectedButton(Button[] buttonGrid)
    {
        // A selected button is one still interactable and gray; matched buttons are disabled, so
        // they are skipped even while still gray.
        for(int i = 0; i < 6; i++)
        {
            if (buttonGrid[i].IsInteractable())
            {
                if (buttonGrid[i].image.color == Color.gray)
                {
                    return buttonGrid[i];
                }
            }
        }
        return null;
    }

    private Sprite RetrieveSelectedSprite(Button[] buttonGrid)
    {
        for (int i = 0; i < 6; i++)
        {
            if (buttonGrid[i].IsInteractable())
            {
                if (buttonGrid[i].image.color == Color.gray)
                {
                    return buttonGrid[i].image.sprite;
                }
            }
        }
        return null;
    }

    private bool CheckMatch()
    {
        Button selBtnLeft = RetrieveSelectedButton(pairsGridLeft);
        Button selBtnRight = RetrieveSelectedButton(pairsGridRight);

        if (selBtnLeft == null || selBtnRight == null)
        {
            return false;
        }

        // If either side has no selected button the pair counts as wrong.
        return selBtnLeft.GetComponent<Hieroglyph>().CurrentNumberRepresented == selBtnRight.GetComponent<Hieroglyph>().CurrentNumberRepresented;
    }

    private void DeselectButtons(Button[] buttonGrid)
    {
        for (int i = 0; i < 6; i++)
        {
            // Only the colour is reset; interactable is untouched, so matched buttons stay
            // disabled.
            buttonGrid[i].image.color = Color.white;
        }
    }

    /// <summary>
    /// Enables buttons within grid after round is over
    /// </summary>
    private void SetButtonsInteractable()
    {
        for (int i = 0; i < 6; i++)
        {
            pairsGridLeft[i].interactable = true;
            pairsGridRight[i].interactable = true;
        }
    }

    private bool RoundCompleted()
    {
        for (int i = 0; i < 6; i++)
        {
            // Any interactable button on either side means pairs remain.
            if (pairsGridLeft[i].IsInteractable() || pairsGridRight[i].IsInteractable())
            {
                Debug.Log("Round is not completed");
                return false;
            }
        }

        Debug.Log("Round is completed");
        return true;
    }

    /// <summary>
    /// Used both when the Story level is lost and when it is passed; OnLoopPointReached shows the
    /// matching panel once the clip ends.
    /// </summary>
    private void PlayDoorOpeningAnimation()
    {
        Debug.Log("Playing video");
        videoRawImage.gameObject.SetActive(true);
        videoPlayer.Play();
    }

    private void GameOver(bool playerWinsRound, int timeLeft)
    {
        // Story win example: the first border sprite shows at start, so with four border sprites
        // the fourth round win moves the phase past the last one and passes the level.
        if (playerWinsRound && ApplicationModel.PlayingMode == PlayingMode.Story)
        {   
            // Player wins a round in Story mode
            if (++brightBorderPhase < brightBorderPhases.Length)
            {   
                // Change bright border
                brightBorder.sprite = brightBorderPhases[brightBorderPhase];
            }
            else
            {
                // The level is passed since the border is complete and the player is prepared to take on the challenge
                levelIsPassed = true;
                // The grid is still refilled and the happy face shown after the level is passed.
                HideMattFaces();
                interfaceCommandsButtons.SetActive(false);
                PlayDoorOpeningAnimation();
                OnLevelPassed();
            }

            // Start a new round
            RestartRound(true);

            // Display happy Matt image briefly
            happyMatt.gameObject.SetActive(true);
            mattImageStartTime = Time.time;

            // Handle event
            if (playerGotItRight != null)
            {
                playerGotItRight(this, null);
            }
        }
        else if (!playerWinsRound && ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            // Player loses a Story mode round
            if (mattLives > 0)
            {
                // Remove one Matt head
                mattFaces[mattLives - 1].gameObject.SetActive(false);
                mattLives--;
            }

            // Losing the last life ends the level without refilling the grid; otherwise a new
            // round starts at full time.
            if (mattLives <= 0)
            {
                // GAME OVER. No Matt heads are left
                levelIsLost = true;
                interfaceCommandsButtons.SetActive(false);
                PlayDoorOpeningAnimation();

                // Handle event
                if (levelLost != null)
                {
                    levelLost(this, null);
                }
            }
            else
            {
                RestartRound(false);
            }

            // Display unamused Matt briefly
            sadMatt.gameObject.SetActive(true);
            mattImageStartTime = Time.time;
        }
        else if (playerWinsRound && ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            // Player wins a Battle mode round
            pointsTracker.AddUpScore(5 + timeLeft);
            RestartRound(true);
        }
        else if (!playerWinsRound && ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            // Player loses a Battle mode round
            Debug.Log("Reset current score ti ziri");
            // The tracker's SaveBestScoreToFile zeroes the current score and its text before
            // saving the records, so a Battle loss restarts scoring.
            pointsTracker.SaveBestScoreToFile();
            RestartRound(false);
        }
    }

    private void RestartRound(bool playerWins)
    {
        SetMatchesInGrids();
        SetButtonsInteractable();

        DeselectButtons(pairsGridLeft);
        DeselectButtons(pairsGridRight);

        // Each win cuts 5 seconds while the result stays at least 15, giving 31, 26, 21, 16; at 16
        // it holds because 11 is below 15. Any loss restores 31.
        if (!playerWins)
        {
            // Reset difficulty
            timeAllowed = 31;
        }
        else if (timeAllowed - 5 >= 15)
        {
            // Increase difficulty by reducing time
            timeAllowed -= 5;
        }
        // startTime is not reset, so the first tick of the new round can come in under a second.
        time = timeAllowed;
    }

    private void HideMattFaces()
    {
        // Used when level is passed/lost to hide Matt's hearts
        for (int i = 0; i < mattFaces.Length; i++)
        {
            mattFaces[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Assign methods to the EventHandlers of this class
    /// </summary>
    private void AssignEventsToListeners()
    {
        // Video player
        videoPlayer.loopPointReached += OnLoopPointReached;
        
        // Music controller
        Debug.Log("glyphClicked?");
        // Each of these events is raised as handler(this, null) and only when it has subscribers.
        glyphClicked += NumberMatchesMusicController.instance.OnGlyphClicked;
        playerGotItRight += NumberMatchesMusicController.instance.OnPlayerGotItRight;
        playerGotItWrong += NumberMatchesMusicController.instance.OnPlayerGotItWrong;
        levelPassedEventHandler += NumberMatchesMusicController.instance.OnLevelPassed;
        levelLost += NumberMatchesMusicController.instance.OnLevelLost;
    }

    private void OnLoopPointReached(UnityEngine.Video.VideoPlayer source)
    {
        sadMatt.gameObject.SetActive(false);
        happyMatt.gameObject.SetActive(false);

        // Which panel appears depends on the flag GameOver set before starting the video.
        if (levelIsLost)
        {
            gameOverPanel.gameObject.SetActive(true);
        }
        else if (levelIsPassed)
        {
            levelPassedPanel.gameObject.SetActive(true);
        }
    }

    #region Event Handlers Method
    protected virtual void OnLevelPassed()
    {
        if (levelPassedEventHandler != null)
        {
            levelPassedEventHandler(this, null);
        }

        // Index 3 is this level's slot in the ratings data; the old rating is kept so that only an
        // improvement is saved.
        var previousStarsRating = ApplicationModel.levelsStarsRatings[3];

        // Lives map straight to stars: 3 lives gives three stars, 2 gives two, 1 gives one.
        if (mattLives == 3)
        {
            ApplicationModel.levelsStarsRatings[3] = StarsRating.ThreeStars;
        }
        else if (mattLives == 2)
        {
            ApplicationModel.levelsStarsRatings[3] = StarsRating.TwoStars;
        }
        else if (mattLives == 1)
        {
            ApplicationModel.levelsStarsRatings[3] = StarsRating.OneStar;
        }
        else
        {
            ApplicationModel.levelsStarsRatings[3] = StarsRating.ZeroStars;
        }

        // The stars shown reflect this run's rating, set before any revert below.
        starsRatingComponent.GetComponent<StarsRatingComponent>().SetAppropriateStarRating(); // Sets images of stars accordingly

        // Report Unity Analytics
        AnalyticsUtilities.ReportStandardEvent_LevelComplete(
                SceneManager.GetActiveScene(),
                 3, // ID of the level (NumberMatches)
                ApplicationModel.PlayingMode,
                (int)ApplicationModel.levelsStarsRatings[3],
                mattLives / 3,
                Time.time);

        // mattLives / 3 in the analytics call is integer division, so it reports 1 only with all
        // three lives. A rating that is not higher is put back to the previous value, so a worse
        // run never lowers the stored rating.
        if (ApplicationModel.levelsStarsRatings[3] > previousStarsRating)
        {
            ApplicationModel.SaveStarsRatingData();
        }
        else
        {
            // Revert back to previous stars rating
            ApplicationModel.levelsStarsRatings[3] = previousStarsRating;
        }

        starsRatingComponent.gameObject.SetActive(true);
        // Unlock achievement
        ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL4_UNLOCKED].achieved = true;
        // The achievement is marked and saved on every pass, not only the first.
        ApplicationModel.SaveData(ApplicationModel.achievementsData);
    }
    #endregion
}
