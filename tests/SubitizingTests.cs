/*
 * Plays level 2, where circles flash and the lit ones must be pressed afterwards, in story and
 * battle mode through a GameSession. NextRound watches the screen frame by frame until a round's
 * lit circles show, and Answer then waits out the flash and presses them or one wrong circle; the
 * tests call them in that order. Stored stars and best scores are checked on ApplicationModel
 * after a new session is made on the same data path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using Xunit;

public class SubitizingTests
{
    /// <summary>Opens level 2 from the levels menu, in battle mode or the default story mode.</summary>

    /// <summary>Plays frame by frame until a new round flashes its circles, and names the lit ones.</summary>
    static List<string> NextRound(GameSession game)
    {
        // 300 frames of 0.02 s allow about 6 s for a round to start.
        for (int frame = 0; frame < 300; frame++)
        {
            string screen = game.Show();
            // Only Circle0 to Circle9 match, as the pattern takes a single digit.
            List<string> lit = Regex.Matches(screen, @"(Circle\d) \[lit circle\]").Select(m => m.Groups[1].Value).ToList();
            // A round counts as started only in the Subitizing scene, with no OpacityPanel and at
            // least one circle lit.
            if (screen.Contains("[Subitizing]") && !screen.Contains("OpacityPanel") && lit.Count > 0)
            {
                return lit;
            }
            game.Do("wait 0.02");
        }
        // Assert.Fail throws, so the return below is not reached.
        Assert.Fail("no round started");
        return null;
    }

    /// <summary>Once the flash is over, presses the lit circles, or an unlit one to lose.</summary>
    static void Answer(GameSession game, List<string> lit, bool right)
    {
        // The 0.6 s wait is expected to outlast the flash, which the next line checks before any
        // press.
        game.Do("wait 0.6");
        Assert.DoesNotContain("[lit circle]", game.Show());
        // A wrong answer presses the lowest-numbered unlit circle among Circle0 to Circle9.
        foreach (string circle in right ? lit : Enumerable.Range(0, 10).Select(i => "Circle" + i).Except(lit).Take(1))
        {
            game.Click(circle);
        }
    }

    [Fact]
    public void StoryElevenWinsWithALossPassTheLevelWithTwoStarsAndUnlockLevel3()
    {
        var game = GameSession.EnterLevel(2, false);
        // Stores one star for level 2 first, so the final check shows the rating raised to two
        // stars.
        ApplicationModel.levelsStarsRatings[2] = StarsRating.OneStar;
        ApplicationModel.SaveStarsRatingData();
        // Twelve rounds with only round 3 lost: the loss takes Matt's third life, while each
        // earlier win shows the happy robot, a countdown from 5 and a comic piece.
        for (int round = 1; round <= 12; round++)
        {
            Answer(game, NextRound(game), round != 3);
            if (round == 3)
            {
                Assert.NotNull(game.Line("SadMatt"));
                Assert.NotNull(game.Line("MattLife2"));
                Assert.Null(game.Line("MattLife3"));
            }
            else if (round < 12)
            {
                Assert.NotNull(game.Line("HappyRobot"));
                Assert.Equal("      CountdownText \"5\"", game.Line("CountdownText"));
                Assert.StartsWith("    ComicScreen [put a piece", game.Line("ComicScreen"));
            }
            game.Do("wait 3.5");
        }

        // After the last round the third comic page and the two-star rating come up.
        game.Do("wait 3");
        Assert.Equal("    ComicScreen [reach the other cliff comic page 3]", game.Line("ComicScreen"));
        Assert.Equal("    Stars [2 stars]", game.Line("Stars"));
        Assert.NotNull(game.Line("HappyRobot"));

        new GameSession(game.dataPath);
        Assert.Equal(StarsRating.TwoStars, ApplicationModel.levelsStarsRatings[2]);
        Assert.True(ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL3_UNLOCKED].achieved);
    }

    [Fact]
    public void BattleWinAddsPointsAndALossResetsTheScoreSavesTheBestAndGoesHome()
    {
        var game = GameSession.EnterLevel(2, true);
        // Battle mode shows no lives.
        Assert.Null(game.Line("MattLife1"));
        Answer(game, NextRound(game), true);
        game.Do("wait 0.5");
        // The score is shown digit by digit; one win makes it 10.
        Assert.Equal("      CurrentScore \"0 0 0 1 0\"", game.Line("CurrentScore"));

        // PlayButton starts the next round after a win.
        game.Click("PlayButton");
        Answer(game, NextRound(game), false);
        // A loss resets the score to zero, while the best of 10 is kept and read back after a new
        // session.
        Assert.Equal("      CurrentScore \"0 0 0 0 0\"", game.Line("CurrentScore"));
        Assert.NotNull(game.Line("GameOverRestart"));
        game.Click("GameOverHome");
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);

        new GameSession(game.dataPath);
        Assert.Equal(10, ApplicationModel.levelsBestScores[2]);
    }

    [Fact]
    public void PauseFreezesTheCirclesResumeGoesOnAndExitReturnsToTheLevelsMenu()
    {
        var game = GameSession.EnterLevel(2, false);
        List<string> lit = NextRound(game);
        game.Click("Pause");
        Assert.NotNull(game.Line("PausePanel"));
        // Paused for 1 s, longer than the 0.6 s Answer waits, the first lit circle must still be
        // lit, so the flash is frozen.
        game.Do("wait 1");
        Assert.Contains("[lit circle]", game.Line(lit[0]));

        game.Click("Resume");
        Assert.Null(game.Line("PausePanel"));
        Answer(game, lit, true);
        Assert.NotNull(game.Line("HappyRobot"));

        game.Click("Pause");
        game.Click("Exit");
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);
    }
}
