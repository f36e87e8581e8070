/*
 * Builds the Patterns level. The scene has a dance floor and disco ball that step through sprite
 * patterns, battle-mode score texts, the story-mode confetti war bar and the dance-step button
 * with its countdown video. It also has four answer buttons, pause and end panels, and the level
 * controller. Dance patterns come from the string arrays in dances through Pattern, which turns
 * each step name into a sprite. The music controller is added to the controller's object before
 * PatternsLevelController. The answer buttons are built before SOPattern and the level controller,
 * and both receive the same array.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using static SceneBuilder;

/// <summary>
/// The Patterns level's scene.
/// </summary>
public static class PatternsScene
{
    /// <summary>
    /// Matt's dances. Each repeats its steps, so the last one, held back while the pattern shows,
    /// is the step that comes next.
    /// </summary>
    static readonly string[][] dances =
    {
        new[] { "clap", "stomp", "clap", "stomp" },
        new[] { "arms up", "spin", "arms down", "arms up", "spin" },
        new[] { "jump", "wave", "jump", "wave", "jump" },
        new[] { "kick left", "kick right", "clap", "kick left", "kick right" },
    };

    public static void Build()
    {
        GameObject canvas = Object("PatternsCanvas");
        Image("Background", canvas, "disco hall background");

        // The dance floor and the disco ball step through their sprites; the floor switches to its
        // colour explosion once the level is passed.
        Add<DanceFloorController>(Image("DanceFloor", canvas).gameObject, f =>
        {
            f.danceFloorPatternData = Pattern("dance floor lights", "dance floor pink", "dance floor blue", "dance floor yellow");
            f.danceFloorColorExplosionPattern = Pattern("dance floor colour explosion",
                "dance floor colour explosion 1", "dance floor colour explosion 2", "dance floor colour explosion 3");
        });
        Add<DiscoBallController>(Image("DiscoBall", canvas).gameObject, b => b.discoBallPatternData =
            Pattern("disco ball sparkles", "disco ball sparkle 1", "disco ball sparkle 2", "disco ball sparkle 3"));

        // Scores, shown in battle mode only: the TMP text counts the points of this run.
        GameObject scores = Object("Scores", canvas);
        PointsCounterController points = Add<PointsCounterController>(scores, p =>
        {
            p.addUpAmount = 10;
            p.levelProfile = Assets.Profile(1);
            // The current-score text starts hidden, while the TMP Points text beside it shows "00
            // pts" from the start.
            p.currentScoreText = Text("CurrentScoreText", scores, "00 pts", false);
            p.bestScoreText = Text("BestScoreText", scores, "Best: 00 pts");
            p.txproText_bestScoreText = Add<TextMeshProUGUI>(Object("Points", scores), t => t.text = "00 pts");
        });

        // The confetti war bar, shown in story mode: Matt's slider and the enemy's.
        GameObject confettiWarBar = Object("ConfettiWarBar", canvas);
        ConfettiSlider confetti = Add<ConfettiSlider>(confettiWarBar, c =>
        {
            // Each slider sits on an Image object of its own, so the slider and its picture are
            // one object.
            c.mattSlider = Add<Slider>(Image("MattSlider", confettiWarBar, "Matt's confetti").gameObject);
            c.enemySlider = Add<Slider>(Image("EnemySlider", confettiWarBar, "enemy's confetti").gameObject);
        });

        // The pattern: Matt dances the steps on his step button; the countdown video plays between
        // rounds.
        GameObject pattern = Object("Pattern", canvas);
        // The model button starts with the ready picture; its type, DanceStepModel, sets it apart
        // from the PossibleAnswer buttons below.
        Button danceStep = DanceStepButton("DanceStep", pattern, ButtonType.DanceStepModel, "Matt ready to dance");
        RawImage countdownImage = Add<RawImage>(Object("Countdown", pattern));
        // The countdown's RawImage and VideoPlayer share one object, and DanceController gets
        // both.
        VideoPlayer countdown = Add<VideoPlayer>(countdownImage.gameObject, v => v.clip = new VideoClip("countdown 3 2 1", 3));
        Add<Animator>(pattern);
        Add<DanceController>(pattern, d =>
        {
            d.danceStep = danceStep;
            // The failed dance has four steps, each a sprite named after the step.
            d.failedDancePattern = Pattern("failed dance", "Matt stumbles", "Matt falls", "Matt gets up", "Matt shrugs");
            d.questionMarkButtonSprite = Sprite("question mark");
            d.videoPlayerReference = countdown;
            d.videoClipRawImage = countdownImage;
        });

        // The four answer options, each a possible next step.
        GameObject options = Object("AnswerOptions", canvas);
        Button[] answers = new Button[4];
        for (int i = 0; i < answers.Length; i++)
        {
            // The answer buttons, named Answer1 to Answer4, start without a sprite.
            answers[i] = DanceStepButton("Answer" + (i + 1), options, ButtonType.PossibleAnswer, null);
        }
        // SOPattern is added to the pattern object only once the answers exist, and it gets the
        // same array the level controller receives below.
        Add<SOPattern>(pattern, s => s.patternButtonsArray = answers);

        CommandButton("Pause", canvas, InterfaceCommand.PauseLevel, "pause button");

        Image pausePanel = Panel("PausePanel", canvas, "pause menu", "Paused");
        CommandButton("Resume", pausePanel.gameObject, InterfaceCommand.PlayBackLevel, "resume button");
        Image levelPassedPanel = Panel("LevelPassedPanel", canvas, "level passed confetti", null);
        Text winText = Text("WinText", levelPassedPanel.gameObject, "Matt wins the dance battle!");
        StarsRatingComponent stars = StarsRating(levelPassedPanel.gameObject, 1);
        Image gameOverPanel = Panel("GameOverPanel", canvas, "game over", "Game over");
        // Each of the three panels gets its own Restart and Exit buttons; because the names
        // repeat, a click command reaches the one on the first active, uncovered panel.
        foreach (Image panel in new[] { pausePanel, levelPassedPanel, gameOverPanel })
        {
            CommandButton("Restart", panel.gameObject, InterfaceCommand.Restart, "restart button");
            CommandButton("Exit", panel.gameObject, InterfaceCommand.ExitLevel, "exit button");
        }

        // The level's controller, with the music and sound effects on the same object.
        GameObject controllerObject = Object("PatternsLevelController");
        // AddMusic is called first, so DiscoMusicController is already on this object when
        // PatternsLevelController is added to it.
        AddMusic(controllerObject);
        Add<PatternsLevelController>(controllerObject, c =>
        {
            // Each dance becomes one pattern named by its steps joined with spaces, e.g. "clap
            // stomp clap stomp", with one sprite per step.
            c.dancePatternsList = System.Array.ConvertAll(dances, steps => Pattern(string.Join(" ", steps), steps));
            c.pattern_GObject = pattern;
            // This is the same array as SOPattern's, so both see the same four answer buttons.
            c.ANSWER_OPTIONS_BUTTONS = answers;
            c.pauseMenuPanel = pausePanel;
            c.levelPassedPanel = levelPassedPanel;
            c.gameOverPanel = gameOverPanel;
            c.mattSlider = confetti.mattSlider;
            c.enemySlider = confetti.enemySlider;
            c.confettiWarBar = confettiWarBar;
            c.starsRatingComponent = stars.gameObject;
            c.pointsCounterController = points;
            c.winText = winText;
        });
    }

    static void AddMusic(GameObject gameObject)
    {
        // Three sources on one object serve bonus effects and three serve penalties; the fields
        // receive only the first of each, and the object holds the rest.
        AudioSource bonusSources = Sources("BonusEffectsSources", gameObject, 3);
        AudioSource penaltySources = Sources("PenaltyEffectsSources", gameObject, 3);
        Add<DiscoMusicController>(gameObject, m =>
        {
            m.startSnapshot = new AudioMixerSnapshot("start");
            m.justDiscoMusicSnapshot = new AudioMixerSnapshot("just disco music");
            m.greatOvationSnapshot = new AudioMixerSnapshot("great ovation");
            m.greatBooSnapshot = new AudioMixerSnapshot("great boo");
            m.gamePauseSnapshot = new AudioMixerSnapshot("game pause");
            m.ovationEffect = new AudioClip("crowd ovation", 2f);
            m.booEffect = new AudioClip("crowd boo", 2f);
            m.bonusSound1 = new AudioClip("bonus chime 1", 0.3f);
            m.bonusSound2 = new AudioClip("bonus chime 2", 0.3f);
            m.bonusSound3 = new AudioClip("bonus chime 3", 0.6f);
            m.penaltySound1 = new AudioClip("penalty buzz 1", 0.5f);
            m.penaltySound2 = new AudioClip("penalty buzz 2", 0.5f);
            m.penaltySound3 = new AudioClip("penalty buzz 3", 0.8f);
            m.roboticSound1 = new AudioClip("robotic beep 1", 0.4f);
            m.roboticSound2 = new AudioClip("robotic beep 2", 0.4f);
            m.roboticSound3 = new AudioClip("robotic beep 3", 0.4f);
            // The effects source comes from an object with a single source.
            m.effectsSource = Sources("EffectsSource", gameObject, 1);
            m.bonusEffectsSources = bonusSources;
            m.penaltyEffectsSource = penaltySources;
            m.strongEffectGroup = new AudioMixerGroup("strong effects");
            m.softEffectGroup = new AudioMixerGroup("soft effects");
        });
    }

    /// <summary>An object with that many AudioSources; returns the first.</summary>
    static AudioSource Sources(string name, GameObject parent, int count)
    {
        GameObject gameObject = Object(name, parent);
        for (int i = 0; i < count; i++)
        {
            Add<AudioSource>(gameObject);
        }
        // GetComponent returns the first AudioSource on the object; with a count of 0 it returns
        // null.
        return gameObject.GetComponent<AudioSource>();
    }

    /// <summary>One pattern asset; steps of the same name share one sprite.</summary>
    static PatternData Pattern(string name, params string[] steps)
    {
        PatternData pattern = ScriptableObject.CreateInstance<PatternData>();
        pattern.name = name;
        // Steps map to sprites one for one and in order, so patternData has the same length as
        // steps.
        pattern.patternData = System.Array.ConvertAll(steps, step => Sprite(step));
        return pattern;
    }

    static Button DanceStepButton(string name, GameObject parent, ButtonType type, string sprite)
    {
        // step starts as null so the click handler can name the controller added after the button;
        // the handler reads it only when pressed.
        DanceStepButtonController step = null;
        Button button = Button(name, parent, () => step.OnClickingDanceStep(), sprite);
        // The type is set as the component is added, before the button can be pressed.
        step = Add<DanceStepButtonController>(button.gameObject, s => s.buttonType = type);
        return button;
    }
}
