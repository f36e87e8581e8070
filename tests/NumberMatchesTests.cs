/*
 * Plays level 3 through GameSession by matching each left glyph to the right glyph that shows the
 * same number. Glyphs reads every glyph's number from its sprite name in the listing. PlayRound
 * presses the six pairs in order, WinRounds plays whole rounds and adds up the battle score they
 * should earn, and WrongPair presses a mismatched pair. The tests check the story timer and the
 * faces lost to mistakes and time-outs, battle scoring, pausing, and that stars and best scores
 * are saved for the next run.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using Xunit;

public class NumberMatchesTests
{
    /// <summary>
    /// A word glyph's number is its index here plus one, so "three" at index 2 stands for 3.
    /// </summary>
    static readonly string[] Words = { "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    [Fact]
    public void StoryWinsMoveTheBorderAndPassTheLevelWithStarsByFacesLeft()
    {
        var game = GameSession.EnterLevel(3, false);
        Assert.Equal("    StoryTimer \"31\"", game.Line("StoryTimer"));
        Assert.Null(game.Line("CurrentScorePanel"));
        Assert.Null(game.Line("BattleTimer"));
        // A second press on the same glyph undoes the first.
        game.Click("Left0");
        Assert.Contains("gray", game.Line("Left0"));
        game.Click("Left0");
        Assert.DoesNotContain("gray", game.Line("Left0"));

        // Four won rounds, each 5 s shorter, pass the level with all three faces.
        WinRounds(game, 4, "StoryTimer");
        // The last won round plays the door video first; the passed panel and its stars come 3 s
        // later.
        Assert.Contains("playing", game.Line("DoorVideoPlayer"));
        Assert.Null(game.Line("LevelPassedPanel"));
        game.Do("wait 3.1");
        Assert.Equal("      Stars [3 stars]", game.Line("Stars"));
        Assert.Equal(StarsRating.ThreeStars, ApplicationModel.levelsStarsRatings[3]);

        // A replay with a wrong pair and a time-out passes with one star, which is not saved.
        game.Click("Restart");
        // A wrong pair takes the third face and shows a sad Matt for about a second.
        WrongPair(game);
        Assert.NotNull(game.Line("SadMatt"));
        Assert.Null(game.Line("MattFace3"));
        game.Do("wait 1.1");
        Assert.Null(game.Line("SadMatt"));
        Assert.InRange(Timer(game, "StoryTimer"), 29, 30);
        // 33 s outlasts what is left of the 31 s timer, so the time-out takes the second face.
        game.Do("wait 33");
        Assert.Null(game.Line("MattFace2"));
        Assert.NotNull(game.Line("MattFace1"));
        WinRounds(game, 4, "StoryTimer");
        game.Do("wait 3.1");
        Assert.Equal("      Stars [1 star]", game.Line("Stars"));
        // The one-star replay leaves the saved three stars in place.
        Assert.Equal(StarsRating.ThreeStars, ApplicationModel.levelsStarsRatings[3]);

        // No faces left: the door video, then the game-over panel.
        game.Click("Restart");
        for (int i = 0; i < 3; i++)
        {
            WrongPair(game);
        }
        // Losing the last face hides the pause button and plays the door video, and then the
        // game-over panel appears instead of the passed one.
        Assert.Null(game.Line("Pause"));
        Assert.Contains("playing", game.Line("DoorVideoPlayer"));
        game.Do("wait 3.1");
        Assert.NotNull(game.Line("GameOverPanel"));
        Assert.Null(game.Line("LevelPassedPanel"));

        new GameSession(game.dataPath);
        Assert.Equal(StarsRating.ThreeStars, ApplicationModel.levelsStarsRatings[3]);
        // Passing the level saved the level 4 unlock, and it survives into a new session.
        Assert.True(ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL4_UNLOCKED].achieved);
    }

    [Fact]
    public void BattlePairsAndWonRoundsScoreAndLossesSaveTheBest()
    {
        var game = GameSession.EnterLevel(3, true);
        Assert.Null(game.Line("BrightBorder"));
        Assert.Null(game.Line("StoryTimer"));
        Assert.Equal("      CurrentScore \"00\"", game.Line("CurrentScore"));

        // One pair adds 5.
        string screen = game.Show();
        // IndexOf on right finds the right glyph that shows the first left glyph's number.
        int[] left = Glyphs(screen, "Left"), right = Glyphs(screen, "Right");
        game.Click("Left0");
        game.Click("Right" + Array.IndexOf(right, left[0]));
        game.Do("wait 0.2");
        Assert.Equal("      CurrentScore \"05\"", game.Line("CurrentScore"));

        // The rest of the round: 25 more for the pairs, then 5 plus the seconds left.
        int first = 30 + 5 + PlayRound(game, "BattleTimer", 1);
        game.Do("wait 1.5");
        // The round's points show after 1.5 s, and the best takes the same value.
        Assert.Equal("      CurrentScore \"" + first + "\"", game.Line("CurrentScore"));
        Assert.Equal("      BestScore \"" + first + "\"", game.Line("BestScore"));

        // A wrong pair in battle drops the current score to 00, while the saved best keeps the
        // first round's points.
        WrongPair(game);
        Assert.Equal("      CurrentScore \"00\"", game.Line("CurrentScore"));
        Assert.Equal(first, ApplicationModel.levelsBestScores[3]);

        // Five won rounds from 31 s, never under 16 s, then a time-out clears the score.
        int total = WinRounds(game, 5, "BattleTimer");
        // The five rounds' total beats the earlier best and is stored before the run ends.
        Assert.Equal(total, ApplicationModel.levelsBestScores[3]);
        // 34 s outlasts the fresh 31 s timer; the time-out clears the current score but not the
        // best.
        game.Do("wait 34");
        Assert.Equal("      CurrentScore \"00\"", game.Line("CurrentScore"));
        Assert.Equal("      BestScore \"" + total + "\"", game.Line("BestScore"));

        new GameSession(game.dataPath);
        Assert.Equal(total, ApplicationModel.levelsBestScores[3]);
    }

    [Fact]
    public void PauseStopsTheTimerResumeGoesOnAndExitReturnsToTheLevelsMenu()
    {
        var game = GameSession.EnterLevel(3, false);
        game.Do("wait 2.1");
        game.Click("Pause");
        Assert.NotNull(game.Line("PausePanel"));
        // While paused, the timer reading stays the same for 3 s.
        int paused = Timer(game, "StoryTimer");
        game.Do("wait 3");
        Assert.Equal(paused, Timer(game, "StoryTimer"));

        // The panel takes the presses meant for the glyphs beneath it.
        string glyph = game.Line("Left0");
        // Covered glyphs are still listed, but they refuse clicks with this exact message.
        Assert.EndsWith("(button, covered)", glyph);
        Assert.Equal("no active button Left0 can be pressed\n", game.Do("click Left0"));

        game.Click("Resume");
        Assert.Null(game.Line("PausePanel"));
        Assert.Equal(glyph.Replace(", covered", ""), game.Line("Left0"));
        game.Do("wait 2.1");
        // After 2.1 s of play the timer has dropped by 2 or 3 from its paused value.
        Assert.InRange(Timer(game, "StoryTimer"), paused - 3, paused - 2);

        game.Click("Pause");
        game.Click("Exit");
        // Exit leaves a single scene, the levels menu, where level 3 is open.
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Contains("(button)", game.Line("Level3"));
    }


    /// <summary>The numbers that one side's glyphs show, read from their sprite names.</summary>
    static int[] Glyphs(string screen, string side)
    {
        // Six slots, filled by the digit in each glyph's name; a glyph that is not found leaves 0.
        var numbers = new int[6];
        foreach (Match glyph in Regex.Matches(screen, " " + side + @"(\d) \[(\w+) (\w+)\]"))
        {
            string first = glyph.Groups[2].Value;
            // A "digit 4" sprite gives 4; for a word sprite the first word is looked up in Words,
            // so "three …" gives 3 and an unknown word gives 0.
            numbers[int.Parse(glyph.Groups[1].Value)] = first == "digit" ? int.Parse(glyph.Groups[3].Value) : Array.IndexOf(Words, first) + 1;
        }
        return numbers;
    }

    static int Timer(GameSession game, string timer)
    {
        return int.Parse(Regex.Match(game.Line(timer), "\"(\\d+)\"").Groups[1].Value);
    }

    /// <summary>Matches the still pressable pairs; returns the seconds left before the last one.</summary>
    static int PlayRound(GameSession game, string timer, int from = 0)
    {
        string screen = game.Show();
        int[] left = Glyphs(screen, "Left"), right = Glyphs(screen, "Right");
        int timeLeft = 0;
        // The timer is read between the left and right presses, so the value returned comes from
        // just before the last pair.
        for (int i = from; i < 6; i++)
        {
            game.Click("Left" + i);
            timeLeft = Timer(game, timer);
            game.Click("Right" + Array.IndexOf(right, left[i]));
        }
        return timeLeft;
    }

    /// <summary>Wins rounds from a fresh 31 s; returns the Battle score they earn.</summary>
    static int WinRounds(GameSession game, int rounds, string timer)
    {
        int score = 0;
        for (int round = 0; round < rounds; round++)
        {
            // The timer text shows a new round's time from its first tick on.
            game.Do("wait 1.1");
            // The time allowed drops by 5 s a round but not below 16, so rounds 0 to 4 allow 31,
            // 26, 21, 16 and 16; the reading lags this by 1 to 3 s.
            int allowed = Math.Max(16, 31 - 5 * round);
            int timeLeft = PlayRound(game, timer);
            Assert.InRange(timeLeft, allowed - 3, allowed - 1);
            // Each round scores six pairs at 5 each, a bonus of 5 and the seconds read.
            score += 30 + 5 + timeLeft;
            // In story mode every round but the last brings a happy Matt and moves the border on
            // to the next of four phases.
            if (round < rounds - 1 && timer == "StoryTimer")
            {
                Assert.NotNull(game.Line("HappyMatt"));
                Assert.Contains("phase " + (round + 2) + " of 4", game.Line("BrightBorder"));
            }
        }
        return score;
    }

    static void WrongPair(GameSession game)
    {
        string screen = game.Show();
        int[] left = Glyphs(screen, "Left"), right = Glyphs(screen, "Right");
        game.Click("Left0");
        // Takes the first right glyph whose number differs from left 0's.
        game.Click("Right" + Array.FindIndex(right, n => n != left[0]));
    }
}
