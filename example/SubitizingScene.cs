/*
 * Builds the Subitizing scene in code: a canvas carrying the level controller, whose fields are
 * filled with every object it drives, plus a separate music controller. Each helper call creates
 * its object and runs its setup at once, so a value must be assigned before a later setup reads
 * it. The ten circle buttons each get their own GridSpace, and the controller keeps the same mark
 * Texts. Panels and images the level reveals later start inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneBuilder;

/// <summary>
/// Scene 3, Subitizing: circles light up for a moment on the robot's control panel and Matt
/// presses the ones that were lit.
/// </summary>
public static class SubitizingScene
{
    public static void Build()
    {
        GameObject canvas = Object("SubitizingCanvas");
        SubitizingLevelController controller = Add<SubitizingLevelController>(canvas);
        Image(canvas.name + "Background", canvas, "cliff with the robot's control panel");

        // The control panel's video plays once it is prepared, on an image that shows from then on.
        controller.controlPanelVideoPlayer = Add<VideoPlayer>(Object("ControlPanelVideo", canvas),
            v => v.clip = new VideoClip("control panel lights", 120));
        controller.controlPanelVidRawImg = RawImage("ControlPanelVideoImage", canvas, false).gameObject;

        // Ten circles: a press marks the circle "O" with the lit sprite and checks the answer.
        Sprite lit = Sprite("lit circle");
        GameObject grid = Object("Grid", canvas);
        controller.buttonTxtDisplayList = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            GridSpace space = null;
            // The lambda reads `space` only when the button is pressed, and by then `space` has
            // been assigned below. Because `space` is declared inside the loop, each circle's
            // press goes to its own GridSpace and not to the last one built.
            Button button = Button("Circle" + i, grid, () => space.SetSpace(lit), "unlit circle");
            Text mark = Text("Mark", button.gameObject);
            space = Add<GridSpace>(button.gameObject, s =>
            {
                s.button = button;
                s.buttonText = mark;
            });
            // This is the same Text object the GridSpace holds as buttonText, so a mark set
            // through either one shows on the same circle.
            controller.buttonTxtDisplayList[i] = mark;
        }
        controller.buttonOnSprite = lit;
        controller.buttonOffSprite = Sprite("unlit circle");
        // This must come before the opacity panel is built below. Its setup runs inside Add and
        // copies this colour then, so setting it later would leave the panel with its default
        // colour.
        controller.opacityColor = new Color(0f, 0f, 0f, 0.6f);

        // There is one life image per entry, three here. Growing the array alone would leave null
        // slots, so the loop bound must change with it.
        controller.mattLivesImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            controller.mattLivesImages[i] = Image("MattLife" + (i + 1), canvas, "matt life");
        }

        // The streamed hologram shows between rounds, with the countdown to the next one on it.
        controller.streamingVideoPlayer = Add<VideoPlayer>(Object("StreamingVideo", canvas),
            v => v.clip = new VideoClip("matt streaming from the other cliff", 5));
        controller.hologramRawImage = RawImage("Hologram", canvas);
        // The countdown is a child of the hologram, so it is shown and hidden along with it.
        controller.countdownText = Text("CountdownText", controller.hologramRawImage.gameObject, "5");
        controller.levelPassedVideoRawImage = RawImage("LevelPassedVideo", canvas, false);

        // Shown over the circles when a round ends; clear in story mode until the game is over.
        controller.opacityPanel = Add<Image>(Object("OpacityPanel", canvas), i => i.color = controller.opacityColor).gameObject;
        controller.happyRobotImage = Image("HappyRobot", canvas, "happy robot").gameObject;
        controller.sadMattStoryMode = Image("SadMatt", canvas, "sad matt", false);
        controller.sadMattBattleMode = Image("SadMattGameOver", canvas, "sad matt on the ground").gameObject;
        controller.gameOverText = Text("GameOverText", canvas, "Game over", false);
        // This button calls RestartGame directly, while the game-over restart and home buttons go
        // through the interface command handler.
        controller.playButton = Button("PlayButton", canvas, controller.RestartGame, "play button").gameObject;
        controller.gameOverRestartButton = CommandButton("GameOverRestart", canvas, InterfaceCommand.Restart, "restart button").gameObject;
        controller.gameOverHomeButton = CommandButton("GameOverHome", canvas, InterfaceCommand.ExitLevel, "home button").gameObject;

        // Battle mode's scores.
        GameObject pointsUI = Image("PointsBoard", canvas, "points board").gameObject;
        controller.pointsTracker = Add<SubitizingLevelPointsTracker>(Object("PointsTracker", canvas), p =>
        {
            p.addUpAmount = 10;
            // Level 2 here matches the levelID given to the stars rating below, so scores and
            // stars belong to the same level.
            p.levelProfile = Assets.Profile(2);
            p.pointsUI = pointsUI;
            p.currentScoreText = Text("CurrentScore", pointsUI, "0 0 0 0 0");
            p.bestScoreText = Text("BestScore", pointsUI, "00000");
        });

        controller.starsRatingComponent = StarsRating(canvas, 2, false).gameObject;

        controller.putAPieceComic = Assets.Comic("put a piece of the bridge comic", 2, 1f);
        controller.reachOtherCliffComic = Assets.Comic("reach the other cliff comic", 3, 1.5f);
        controller.comicScreen = Image("ComicScreen", canvas, null, false);

        // Pausing: the pause button, and the panel it opens.
        CommandButton("Pause", canvas, InterfaceCommand.PauseLevel, "pause button");
        // The pause panel starts hidden. The resume, restart and exit buttons are its children, so
        // they appear only when the panel does.
        controller.pausedMenuPanel = Panel("PausePanel", canvas, "pause menu", null).gameObject;
        CommandButton("Resume", controller.pausedMenuPanel, InterfaceCommand.PlayBackLevel, "resume button");
        CommandButton("Restart", controller.pausedMenuPanel, InterfaceCommand.Restart, "restart button");
        CommandButton("Exit", controller.pausedMenuPanel, InterfaceCommand.ExitLevel, "exit button");

        // This object has no parent, so it sits outside the canvas and is not hidden with it.
        SubitizingMusicController music = Add<SubitizingMusicController>(Object("MusicController"));
        music.backgroundMusicSource = Source("BackgroundMusic", music.gameObject, new AudioClip("cliff adventure music", 95), true);
        music.backgroundMachineSource = Source("MachineAmbience", music.gameObject, new AudioClip("robot machine hum", 8), true);
        // This source has no clip and does not loop. The two clips below are only stored on the
        // controller.
        music.effectsSource = Source("Effects", music.gameObject, null, false);
        music.machineActionSound1 = new AudioClip("control panel beep", 0.5f);
        music.machineActionSound2 = new AudioClip("hologram streaming whirr", 6);
    }

    /// <summary>
    /// Creates a RawImage with no texture assigned.
    /// </summary>
    static RawImage RawImage(string name, GameObject parent, bool active = true)
    {
        return Add<RawImage>(Object(name, parent, active));
    }


    static AudioSource Source(string name, GameObject parent, AudioClip clip, bool loop)
    {
        return Add<AudioSource>(Object(name, parent), s =>
        {
            s.clip = clip;
            s.loop = loop;
        });
    }
}
