/*
 * Drives level 1 of the dance-pattern game through a GameSession in story and battle mode, and
 * checks sliders, stars, points, pausing and what is saved. Pick is the shared step: it samples
 * the shown dance step every 0.2 s, infers the repeating pattern and clicks a right or wrong
 * option. The first two tests then create a new GameSession on the same data path and check
 * ApplicationModel for the stored stars, achievement or best score.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using Xunit;

public class PatternsTests
{
    static string SpriteOf(string line)
    {
        // Takes the text inside the first pair of square brackets, the sprite name in a screen
        // line; a null line, as for an absent element, gives null.
        return line == null ? null : Regex.Match(line, @"\[(.*?)\]").Groups[1].Value;
    }

    /// <summary>
    /// Watches Matt show the round's steps until the options come, then picks the held-back step,
    /// the one the repeat brings next, or another option.
    /// </summary>
    static void Pick(GameSession game, bool right)
    {
        var steps = new List<string>();
        string previous = null;
        // Stops once at least one step is recorded and the latest sample is the question mark,
        // which is when the options are expected.
        for (int t = 0; steps.Count == 0 || previous != "question mark"; t++)
        {
            // At 0.2 s a sample, 100 samples give the options up to 20 s to appear.
            Assert.True(t < 100, "no options came");
            game.Do("wait 0.2");
            string step = SpriteOf(game.Line("DanceStep"));
            if (step == null)
            {
                // The countdown hides the step button: a new round is coming.
                steps.Clear();
            }
            else if (step == previous && step != "question mark" && (steps.Count == 0 || steps[^1] != step))
            {
                // A step counts once seen twice, as each shows for a second.
                steps.Add(step);
            }
            previous = step;
        }
        // Finds the shortest period p for which every recorded step equals the one p places before
        // it; p equal to the count always holds, so First cannot fail. For A,B,C,A,B the period is
        // 3.
        int period = Enumerable.Range(1, steps.Count).First(p => Enumerable.Range(p, steps.Count - p).All(i => steps[i] == steps[i - p]));
        // The next step repeats the one a period back from the end: with A,B,C,A,B and period 3 it
        // is steps[2], C.
        string answer = steps[steps.Count - period];
        // Clicks the first of the four answers whose sprite matches the answer when right is true,
        // or the first that does not match when it is false.
        game.Click("Answer" + Enumerable.Range(1, 4).First(i => (SpriteOf(game.Line("Answer" + i)) == answer) == right));
    }


    [Fact]
    public void StoryTenRightPicksPassTheLevelWithStarsByMissesAndUnlockLevel2()
    {
        var game = GameSession.EnterLevel(1, false);
        Assert.Null(game.Line("Points"));

        // One miss first; after the 3.5 s wait the enemy slider is expected at 20.
        Pick(game, false);
        game.Do("wait 3.5");
        Assert.EndsWith("slider 20", game.Line("EnemySlider"));
        // Ten right picks fill Matt's slider to 100, and the passed panel must not show before the
        // last of them.
        for (int i = 0; i < 10; i++)
        {
            Assert.Null(game.Line("LevelPassedPanel"));
            Pick(game, true);
        }
        game.Do("wait 2");
        Assert.EndsWith("slider 100", game.Line("MattSlider"));
        Assert.NotNull(game.Line("LevelPassedPanel"));
        Assert.Equal("2 stars", SpriteOf(game.Line("Stars")));
        Assert.StartsWith("dance floor colour explosion", SpriteOf(game.Line("DanceFloor")));
        // Searches each root object of the active scene, inactive children included, for the
        // points counter whose best-score text size is checked.
        PointsCounterController points = SceneManager.GetActiveScene().GetRootGameObjects()
            .Select(o => o.GetComponentInChildren<PointsCounterController>(true)).First(p => p != null);
        Assert.Equal(72f, points.txproText_bestScoreText.fontSize);

        game.Click("Exit");
        Assert.Equal("2 stars", SpriteOf(game.Line("Stars")));
        Assert.EndsWith("(button)", game.Line("Level2"));

        // A new session on the same data path is followed by checks on the stored stars and the
        // level 2 achievement.
        new GameSession(game.dataPath);
        Assert.Equal(StarsRating.TwoStars, ApplicationModel.levelsStarsRatings[1]);
        Assert.True(ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL2_UNLOCKED].achieved);
    }

    [Fact]
    public void BattleRightPicksRaiseTheBestScoreAndTheFirstMissSavesIt()
    {
        var game = GameSession.EnterLevel(1, true);
        Assert.Contains("\"00 pts\"", game.Line("Points"));
        Assert.Null(game.Line("ConfettiWarBar"));

        // Two right picks give 20 points, so each is worth 10, and the best score follows the
        // running score during play.
        Pick(game, true);
        Pick(game, true);
        game.Do("wait 1");
        Assert.Contains("\"20 pts\"", game.Line("Points"));
        Assert.Contains("\"Best: 20 pts\"", game.Line("BestScoreText"));
        Assert.Null(game.Line("GameOverPanel"));

        // A miss ends the battle and the records file is expected under the data path.
        Pick(game, false);
        Assert.NotNull(game.Line("GameOverPanel"));
        Assert.True(File.Exists(Path.Combine(game.dataPath, "MT_gameRecords.dat")));

        game.Click("Exit");
        game.Click("BattleTab");
        // A short wait lets the battle tab show the best score.
        game.Do("wait 0.1");
        Assert.Contains("\"20 pts\"", game.Line("BestScore"));
        new GameSession(game.dataPath);
        Assert.Equal(20, ApplicationModel.levelsBestScores[1]);
    }

    [Fact]
    public void PauseStopsTheCountdownResumeGoesOnAndExitLetsTheNextLevelStayOpen()
    {
        var game = new GameSession();
        // Marks level 2 unlocked in memory so that it can be opened from the levels menu after
        // exiting.
        ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL2_UNLOCKED].achieved = true;
        game.Click("Start");
        game.Click("Level1");
        game.Do("wait 3.5");
        Assert.Contains("playing", game.Line("Countdown"));

        game.Click("Pause");
        // Five seconds paused would outlast the countdown, yet it stays stopped and no step
        // appears.
        game.Do("wait 5");
        Assert.NotNull(game.Line("PausePanel"));
        Assert.EndsWith("stopped", game.Line("Countdown"));
        Assert.Null(game.Line("DanceStep"));

        game.Click("Resume");
        Assert.Null(game.Line("PausePanel"));
        Assert.Contains("playing", game.Line("Countdown"));
        game.Do("wait 3");
        Assert.NotNull(SpriteOf(game.Line("DanceStep")));

        game.Click("Pause");
        game.Click("Exit");
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);
        // Quitting is expected to log a level_quit event for Patterns with the value 2.
        Assert.Contains("analytics: level_quit Patterns 2", GameSession.log.ToString());

        game.Click("Level2");
        // Waits for level 2 to load, then checks that no interface command is left pending from
        // the paused level.
        game.Do("wait 3.5", "wait 3");
        Assert.Equal("Subitizing", SceneManager.GetActiveScene().name);
        Assert.Equal(InterfaceCommand.NoCommand, InterfaceCommandsController.currentGlobalInterfaceCommand);
    }
}
