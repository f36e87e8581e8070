/*
 * Builds the NumberMatches level by filling the fields of one NumberMatchesLevelController. These
 * cover nine number entries with three drawings each and two grids of six glyph buttons that
 * report presses back to it. They also cover the timers, the bright border with three faces, the
 * score panels, the door video, and the pause, game-over and level-passed panels. A music
 * controller is built beside it with its sources and clips.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneBuilder;

/// <summary>
/// The NumberMatches level's scene.
/// </summary>
public static class NumberMatchesScene
{
    /// <summary>
    /// Index i names the number i + 1, so the array is in counting order.
    /// </summary>
    static readonly string[] numberWords = { "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    public static void Build()
    {
        NumberMatchesLevelController controller = Add<NumberMatchesLevelController>(Object("NumberMatchesLevelController"));
        GameObject canvas = Object("NumberMatchesCanvas");
        controller.backgroundPanel = Image("Background", canvas);
        controller.storyModeBg = Sprite("temple wall in daylight");
        controller.battleModeBg = Sprite("temple wall at night");

        // Numbers, each drawn as dots, a digit and fingers; a round shows two different drawings.
        controller.matchesList = new NumberMatchData[numberWords.Length];
        for (int i = 0; i < numberWords.Length; i++)
        {
            NumberMatchData match = ScriptableObject.CreateInstance<NumberMatchData>();
            match.name = numberWords[i] + " match";
            match.numberRepresented = i + 1;
            // Only "one" takes the singular: i = 0 gives "one dot" and "one finger", while i = 2
            // gives "three dots", "digit 3" and "three fingers".
            string plural = i == 0 ? "" : "s";
            match.spritesList = new[] { Sprite(numberWords[i] + " dot" + plural), Sprite("digit " + (i + 1)), Sprite(numberWords[i] + " finger" + plural) };
            controller.matchesList[i] = match;
        }

        controller.timeTextStoryMode = Text("StoryTimer", canvas, "31");
        controller.timeTextBattleMode = Text("BattleTimer", canvas, "31");

        // The bright border shows in Story mode only, and Matt's faces (his lives) with it.
        controller.brightBorder = Image("BrightBorder", canvas, null, false);
        // There are four phase sprites, named "bright border phase 1 of 4" to "bright border phase
        // 4 of 4".
        controller.brightBorderPhases = new Sprite[4];
        for (int i = 0; i < controller.brightBorderPhases.Length; i++)
        {
            controller.brightBorderPhases[i] = Sprite("bright border phase " + (i + 1) + " of 4");
        }
        controller.mattFaces = new Image[3];
        for (int i = 0; i < controller.mattFaces.Length; i++)
        {
            // The faces are children of the bright border, so hiding the border hides them too.
            controller.mattFaces[i] = Image("MattFace" + (i + 1), controller.brightBorder.gameObject, "Matt face");
        }

        // Each side gets its own six buttons, Left0 to Left5 under LeftGlyphs and Right0 to Right5
        // under RightGlyphs.
        controller.pairsGridLeft = Grid("Left", canvas, controller);
        controller.pairsGridRight = Grid("Right", canvas, controller);
        controller.happyMatt = Image("HappyMatt", canvas, "happy Matt");
        controller.sadMatt = Image("SadMatt", canvas, "sad Matt");

        // Score texts, each inside its panel, which Story mode hides.
        NumberMatchesPointTracker pointsTracker = Add<NumberMatchesPointTracker>(Object("PointsTracker", canvas), p =>
        {
            p.levelProfile = Assets.Profile(3);
            // Each score text is a child of its stone panel, so hiding a panel hides its text.
            p.currentScoreText = Text("CurrentScore", Image("CurrentScorePanel", canvas, "score stone").gameObject, "00");
            p.bestScoreText = Text("BestScore", Image("BestScorePanel", canvas, "best score stone").gameObject, "00");
        });
        controller.pointsTracker = pointsTracker;

        GameObject interfaceButtons = Object("InterfaceCommandsButtons", canvas);
        CommandButton("Pause", interfaceButtons, InterfaceCommand.PauseLevel, "pause button");
        controller.interfaceCommandsButtons = interfaceButtons;

        // The door video plays over everything when the level ends; its panel shows afterwards.
        controller.videoRawImage = Add<RawImage>(Object("DoorVideo", canvas));
        // The raw image and the video player are separate objects, and the controller receives
        // both.
        controller.videoPlayer = Add<VideoPlayer>(Object("DoorVideoPlayer", canvas), v => v.clip = new VideoClip("temple door opening", 3));

        controller.pausedMenuPanel = Panel("PausePanel", canvas, "stone panel", "Paused");
        CommandButton("Resume", controller.pausedMenuPanel.gameObject, InterfaceCommand.PlayBackLevel, "resume button");
        controller.gameOverPanel = Panel("GameOverPanel", canvas, "stone panel", "Game over: Matt is out of faces");
        controller.levelPassedPanel = Panel("LevelPassedPanel", canvas, "stone panel", "Level passed: the temple door is open!");
        controller.starsRatingComponent = StarsRating(controller.levelPassedPanel.gameObject, 3, false).gameObject;
        // Each panel gets its own Restart and Exit buttons; because the names repeat, a click
        // command presses the one on the first active, uncovered panel.
        foreach (Image panel in new[] { controller.pausedMenuPanel, controller.gameOverPanel, controller.levelPassedPanel })
        {
            CommandButton("Restart", panel.gameObject, InterfaceCommand.Restart, "restart button");
            CommandButton("Exit", panel.gameObject, InterfaceCommand.ExitLevel, "exit door button");
        }

        // Music and sound effects.
        Add<NumberMatchesMusicController>(Object("NumberMatchesMusicController"), m =>
        {
            m.backgroundMusicSource = Add<AudioSource>(Object("BackgroundMusic", m.gameObject), s =>
            {
                s.clip = new AudioClip("temple music", 64f);
                s.loop = true;
            });
            m.effectsSource = Add<AudioSource>(Object("Effects", m.gameObject));
            m.silentSnapshot = new AudioMixerSnapshot("silent");
            m.loudSnapshot = new AudioMixerSnapshot("loud");
            // Each sound set has two clips, e.g. "mystical chime 1" and "mystical chime 2".
            m.mysticalSounds = Clips("mystical chime", 2);
            m.gameOverSournds = Clips("game over tune", 2);
            m.stoneFrictionSounds = Clips("stone sliding", 2);
            m.shitBreakingSounds = Clips("stone breaking", 2);
        });
    }

    /// <summary>Six glyph buttons, NAME0 to NAME5, each passing itself to OnClickGlyph.</summary>
    static Button[] Grid(string name, GameObject canvas, NumberMatchesLevelController controller)
    {
        GameObject grid = Object(name + "Glyphs", canvas);
        var buttons = new Button[6];
        for (int i = 0; i < buttons.Length; i++)
        {
            // button starts as null so the handler can refer to it; it is read when pressed, so
            // each glyph passes its own Button. Declaring it inside the loop gives every glyph its
            // own variable.
            Button button = null;
            button = Button(name + i, grid, () => controller.OnClickGlyph(button));
            Add<Hieroglyph>(button.gameObject);
            buttons[i] = button;
        }
        return buttons;
    }

    static AudioClip[] Clips(string name, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            // Every clip has length 1.5; a count of 0 gives an empty array and a negative count
            // throws OverflowException.
            clips[i] = new AudioClip(name + " " + (i + 1), 1.5f);
        }
        return clips;
    }
}
