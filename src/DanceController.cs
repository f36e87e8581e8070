/*
 * Steps a button's image through a sprite sequence on a timer to show a pattern, a celebration or
 * a failed dance, with a sound for each step, and plays a video countdown between rounds.
 * StartDanceForCurrentPattern and StartFailedDance arm a sequence. When it runs out, the state
 * becomes FinishedDancing, and the next frame either opens the answer options on the game
 * controller or starts the video through ForceStartWithVideoPlayer. When the countdown ends it
 * sets CanLaunchRound and goes back to ShowingPattern. SetGameControllerReference must run before
 * Start, which reads the current pattern from that controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class DanceController : MonoBehaviour
{
    private Animator danceAnimatorComponent;
    private DiscoMusicController discoMusicControllerReference;
    private PatternsLevelController gameControllerReference;
    /// <summary>
    /// True while a sequence is being stepped. While false, LateUpdate does nothing unless the
    /// countdown video state is active.
    /// </summary>
    private bool dance;
    private bool celebratingRightAnswer;
    /// <summary>
    /// Index of the next sprite to show. It is post-incremented on each step, so it also counts the
    /// sprites already shown.
    /// </summary>
    private int lastStep;
    private float stepStartTime;
    /// <summary>
    /// Seconds between two steps.
    /// </summary>
    private float stepTimeFrame = NORMAL_TIME_FRAME;
    private DanceState currentState;
    private NextAction nextAction;
    private Sprite[] patternToPlay;

    private const float NORMAL_TIME_FRAME = 1.0f;
    private const float ACCELERATED_CELEBRATION_TIME_FRAME = 0.25f;
    private const float SUPER_ACCELERATED_CELEBRATION_TIME_FRAME = 0.1f;

    public Button danceStep;
    public PatternData failedDancePattern;
    public Sprite questionMarkButtonSprite;
    public VideoPlayer videoPlayerReference;
    public RawImage videoClipRawImage;

    private int dummyCounter = 0;

    /// <summary>
    /// Set on each Play so that a stopped player is not read as the end of the clip until isPlaying
    /// has first reported true.
    /// </summary>
    private bool firstTimePlayingVideo;

    private void Awake()
    {
        videoClipRawImage.gameObject.SetActive(false);
        videoPlayerReference.skipOnDrop = true;  // Isto só é válido para coisas muito específicas. Esta variável pode ser fodida pelo Unity em qualquer altura
        // Starts loading the clip early so a later Play can begin sooner.
        videoPlayerReference.Prepare();
        firstTimePlayingVideo = true;
    }

    /// <summary>
    /// gameControllerReference must already be set here, or reading the current pattern fails.
    /// </summary>
    void Start()
    {
        InitializeDanceGlobalVariables();
        danceAnimatorComponent = GetComponent<Animator>();
        patternToPlay = gameControllerReference.GetCurrentPatternData().patternData;
    }

    void LateUpdate()
    {
        if (PatternsLevelController.gameIsPaused)
            return;

        ////////// SE NAO ESTIVER NUMA DANÇA //
        if (!dance && currentState != DanceState.PlayingCountdown)
            return;

        // Codigo para executar apenas se o ultimo passo da countdown for coberto
        if (!dance && nextAction == NextAction.AllowToLaunchRound)
        {
            // Once this play has been seen, the countdown ends on the first frame the video stops
            // playing.
            if (videoPlayerReference.isPlaying && !firstTimePlayingVideo)  // Esta é a condição de saida (impressao digital)
                return;

            // Until playback is seen to start, the frame only waits, with the speed set to 0.75.
            // Once isPlaying turns true, the flag is cleared, and the next frame where the player
            // is stopped counts as the end of the countdown.
            if (firstTimePlayingVideo && !videoPlayerReference.isPlaying)
            {
                Debug.Log("It's first time playing video but not playin. JUST WAIT");
                videoPlayerReference.playbackSpeed = 0.75f;
                return;
            }
            else if (firstTimePlayingVideo && videoPlayerReference.isPlaying)
            {
                firstTimePlayingVideo = false;
                return;
            }

            // The clip has played and stopped. Normal speed is restored, the video is swapped for
            // the dance button and the controller may launch the round. This branch does not
            // return, so the step code below still runs in this same frame.
            videoPlayerReference.playbackSpeed = 1.0f;
            videoClipRawImage.gameObject.SetActive(false);
            danceStep.gameObject.SetActive(true);
            gameControllerReference.CanLaunchRound = true;
            currentState = DanceState.ShowingPattern;
        }

        // Codigo para executar apenas se a countdown está pausada
        else if (!dance && nextAction == NextAction.ResumeCountdown)
        {
            // Set by PauseVideoPlayer and reached on the first unpaused frame. It restarts
            // playback and re-arms the start-of-playback wait.
            Debug.Log("Resuming countdown");
            videoPlayerReference.Play();
            firstTimePlayingVideo = true;
            nextAction = NextAction.AllowToLaunchRound;
            return;
        }

        //////////// FIM SE NAO ESTIVER NUMA DANÇA //

        if (currentState == DanceState.FinishedDancing)
        {
            // Runs one frame after the sequence ran out. Clearing dance makes later frames stop at
            // the gate unless the countdown state is entered.
            Debug.Log("LasStep: " + lastStep + " - PatternDataLength: " + patternToPlay.Length);

            dance = false;  // Sai da parte em que toca a dança (so para os Spawnables)
            if (nextAction == NextAction.StartCountdownForNextRound)
            {
                ForceStartWithVideoPlayer();
            }
            else if (nextAction == NextAction.DisplayQuestionMarkAndOptions)
            {
                danceStep.image.sprite = questionMarkButtonSprite;
                gameControllerReference.DisplayOptions();
            }
        }

        else if (Time.time - stepStartTime > stepTimeFrame || (lastStep == 0))
        {
            // A plain pattern display stops before the last sprite, while a celebration or failed
            // dance shows all of them. With four sprites, ShowingPattern shows indices 0 to 2, and
            // Celebrating shows 0 to 3 before the sequence ends.
            if ((lastStep < (patternToPlay.Length - 1) && !PatternsLevelController.levelIsPassed && !celebratingRightAnswer) ||
                (lastStep < (patternToPlay.Length) && !PatternsLevelController.levelIsPassed
                            && (celebratingRightAnswer || currentState == DanceState.PlayingFailedDance)))
            {
                Debug.Log("Ready to swith sprites in dance step button. (Old: " + patternToPlay[lastStep].name + ")");
                Debug.Log("CURRENT STATE: " + currentState);
                danceStep.image.sprite = patternToPlay[lastStep++];
                Debug.Log("New danceStep Button Sprite: " + danceStep.image.sprite.name);

                // lastStep is already incremented here, so lastStep == Length means the sprite
                // just shown was the last one. That step gets a distinct closing sound in a
                // celebration or failed dance.
                if (celebratingRightAnswer && lastStep != patternToPlay.Length)
                {
                    discoMusicControllerReference.PlayEffect(Effect.BonusSound2);
                }
                else if (celebratingRightAnswer && lastStep == patternToPlay.Length)
                {
                    discoMusicControllerReference.PlayEffect(Effect.BonusSound3);
                }
                else if (currentState == DanceState.ShowingPattern)
                {
                    discoMusicControllerReference.PlayEffect(Effect.RoboticSound3);
                }
                else if (currentState == DanceState.PlayingFailedDance && lastStep != patternToPlay.Length)
                {
                    discoMusicControllerReference.PlayEffect(Effect.PenaltySound1);
                }
                else if (currentState == DanceState.PlayingFailedDance && lastStep == patternToPlay.Length)
                {
                    discoMusicControllerReference.PlayEffect(Effect.PenaltySound3);
                }
            }

            // Se o nivel foi passado, carregar na ultima expressão M-U-I-T-O R-E-P-E-T-I-D-A-M-E-N-T-E
            // E a lógica assim chega ao fim
            else if (PatternsLevelController.levelIsPassed)
            {
                // After the level is passed, the sequence repeats endlessly, wrapping back to
                // index 0.
                if (lastStep >= patternToPlay.Length)
                {
                    lastStep = 0;
                }

                danceStep.image.sprite = patternToPlay[lastStep++];
            }

            else if (PatternsLevelController.levelIsLost)
            {
                // When the level is lost, the sequence plays once and then holds its last sprite.
                // This return also leaves stepStartTime unchanged.
                if (lastStep >= patternToPlay.Length) // Nao continua a estar animado
                {
                    return;
                }

                danceStep.image.sprite = patternToPlay[lastStep++];
            }

            else
            {
                // The sequence ran out, so this chooses what FinishedDancing does next frame.
                // After a pattern display it shows the options; after a celebration or failed
                // dance it starts the countdown for the next round.
                if (currentState == DanceState.ShowingPattern)
                {
                    nextAction = NextAction.DisplayQuestionMarkAndOptions;
                }
                else if (currentState == DanceState.PlayingFailedDance || currentState == DanceState.Celebrating)
                {
                    nextAction = NextAction.StartCountdownForNextRound;
                }

                // Em cenario de dança COM video:
                // Caso em que o reply que o jogador viu do Matt acabou mas o video não foi carregado ainda
                if (nextAction == NextAction.StartCountdownForNextRound && !videoPlayerReference.isPrepared)
                {
                    // Prepares the clip if it is not ready, ahead of ForceStartWithVideoPlayer
                    // playing it on the next frame.
                    videoPlayerReference.Prepare();
                }

                currentState = DanceState.FinishedDancing;
            }
            stepStartTime = Time.time;
        }
    }

    /// <summary>
    /// The music controller is taken from the game controller's own GameObject.
    /// </summary>
    public void SetGameControllerReference(PatternsLevelController gcInstance)
    {
        gameControllerReference = gcInstance;
        discoMusicControllerReference = gameControllerReference.GetComponent<DiscoMusicController>();
    }

    /// <summary>
    /// true celebrates over the whole pattern at 0.25 s per step; false shows it at 1 s per step
    /// without its last sprite. The pattern is re-read from the controller on each call.
    /// </summary>
    public void StartDanceForCurrentPattern(bool fullDanceAnimation)
    {
        dance = true;
        lastStep = 0;
        stepStartTime = 0.0f;
        celebratingRightAnswer = fullDanceAnimation;

        if (celebratingRightAnswer)
        {
            stepTimeFrame = ACCELERATED_CELEBRATION_TIME_FRAME;
            currentState = DanceState.Celebrating;
        }
        else
        {
            stepTimeFrame = NORMAL_TIME_FRAME;
            currentState = DanceState.ShowingPattern;
        }

        patternToPlay = gameControllerReference.GetCurrentPatternData().patternData;
    }

    /// <summary>
    /// Steps through all of failedDancePattern at 1 s per step, which picks the penalty sounds in
    /// LateUpdate.
    /// </summary>
    public void StartFailedDance()
    {
        dance = true;
        lastStep = 0;
        stepStartTime = 0.0f;
        celebratingRightAnswer = false;

        stepTimeFrame = NORMAL_TIME_FRAME;
        currentState = DanceState.PlayingFailedDance;
        patternToPlay = failedDancePattern.patternData;
    }

    private void InitializeDanceGlobalVariables()
    {
        dance = false;
        lastStep = 0;
        stepStartTime = 0.0f;
        celebratingRightAnswer = false;

        dummyCounter = 0;
    }

    /// <summary>
    /// LateUpdate resumes the video on the next frame where the game is not paused.
    /// </summary>
    public void PauseVideoPlayer()
    {
        videoPlayerReference.Pause();
        nextAction = NextAction.ResumeCountdown;
    }

    /// <summary>
    /// Entering PlayingCountdown lets the LateUpdate gate reach the countdown branch while dance is
    /// false.
    /// </summary>
    public void ForceStartWithVideoPlayer()
    {
        videoPlayerReference.Play();
        firstTimePlayingVideo = true;
        danceStep.gameObject.SetActive(false);
        videoClipRawImage.gameObject.SetActive(true);
        currentState = DanceState.PlayingCountdown;
        nextAction = NextAction.AllowToLaunchRound;
    }

    /// <summary>
    /// Ends the wait the same way the countdown does, by setting CanLaunchRound and returning to
    /// ShowingPattern. It also switches the Animator to CullUpdateTransforms.
    /// </summary>
    private void MyDanceAnimationEvent()
    {
        Debug.Log("Animation event has been hit");
        danceAnimatorComponent.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        gameControllerReference.CanLaunchRound = true;
        currentState = DanceState.ShowingPattern;
    }


    private void DummyAnimationEvent()
    {
        dummyCounter++;
        Debug.Log("Round " + dummyCounter);
    }
}
