/*
 * Plays level 4 through GameSession's text commands and checks it only by reading the host's
 * listing: the boss's number shape, Matt's charges, the boss's bursts and chases, health, score,
 * stars and saved data. Each test starts from EnterLevel, and the helpers below turn listing lines
 * into numbers: positions, shapes and counts of cells. Movement and firing run in small waits.
 * FloatTo steers Matt with the Vertical axis until he settles, and FireWhen waits for the boss to
 * cross into a band of heights before pressing Fire once per counted cell. Some tests also reach
 * into the level's objects to raise its events directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class EstimationTests
{
    /// <summary>
    /// Trimmed listing lines for one cell of Matt's charges bar and one cell of the boss; Count
    /// tallies lines exactly equal to these, so each cell must sit on a line of its own.
    /// </summary>
    const string Charge = "Charge #FFCC33";
    const string BossCell = "BossCell #E53333";

    [Fact]
    public void StoryShapesFallOneToNineThenTenAndTheWinSavesStarsAndMattWillReturn()
    {
        var game = GameSession.EnterLevel(4, false);
        Assert.Null(game.Line("CurrentScore"));
        Assert.Null(game.Line("LevelPassedPanel"));
        // Matt is floated to height 21 and left there; Volley then fires only once the boss climbs
        // past y = 9 from below.
        FloatTo(game, 21);

        var shapes = new List<int>();
        // A shape is recorded only the first time it is seen, so repeats do not count; the
        // 40-volley cap turns a level that never passes into a failed assert instead of a hang.
        for (int i = 0; i < 40 && game.Line("LevelPassedPanel") == null; i++)
        {
            if (!shapes.Contains(Shape(game)))
            {
                shapes.Add(Shape(game));
            }
            Volley(game);
        }

        Assert.NotNull(game.Line("LevelPassedPanel"));
        Assert.Equal(10, shapes.Last());
        // Only the last shape is pinned to 10; the earlier ones may come in any order, as long as
        // each lies between 1 and 9.
        Assert.All(shapes.Take(shapes.Count - 1), shape => Assert.InRange(shape, 1, 9));
        Assert.Null(game.Line("Boss"));
        Assert.NotNull(game.Line("Shape10Cross"));
        game.Do("wait 3");
        Assert.NotNull(game.Line("ProgressWheel"));
        Assert.Equal("      Stars [3 stars]", game.Line("Stars"));
        Assert.Null(game.Line("GameOverPanel"));
        Assert.Contains("level_complete", GameSession.log.ToString());

        // Exit leads back to the levels menu, where level 4's door now lists its three stars.
        game.Click("Exit");
        string menu = game.Show();
        Assert.Contains("Level4 [level 4 door] (button)\n        Name \"Estimation\"\n        Stars [3 stars]", menu);
        Assert.NotNull(game.Line("MattWillReturnLabel"));

        // A new session on the same folder resets every static and reloads from disk, so these
        // asserts read what the win saved, not what it left in memory.
        new GameSession(game.dataPath);
        Assert.Equal(StarsRating.ThreeStars, ApplicationModel.levelsStarsRatings[4]);
        Assert.True(ApplicationModel.achievementsData.achievements[AchievementsData.MATT_WILL_RETURN_UNLOCKED].achieved);
    }

    [Fact]
    public void BattleShapesGoOnForPointsAndTheBestScoreIsSavedWhenMattDies()
    {
        var game = GameSession.EnterLevel(4, true);
        Assert.Equal("    CurrentScore \"Now   00 pts\"", game.Line("CurrentScore"));
        FloatTo(game, 21);
        Volley(game);
        // The score text catches up after a short wait; one volley is worth 10 points here.
        game.Do("wait 0.5");
        Assert.Equal("    CurrentScore \"Now   10 pts\"", game.Line("CurrentScore"));
        Volley(game);
        Assert.NotNull(game.Line("Boss"));
        // The BestScore text and the stored best for level 4 already agree in the middle of a run.
        Assert.Equal(ApplicationModel.levelsBestScores[4], int.Parse(Regex.Match(game.Line("BestScore"), @"(\d+) pts").Groups[1].Value));

        // Matt floats into the line of each boss bullet; each one takes 10 health.
        var healths = new HashSet<string>();
        for (int i = 0; i < 800 && game.Line("GameOverPanel") == null; i++)
        {
            // The bullet aimed for is the one with the smallest x still right of -76, the next to
            // reach Matt; with none in flight he follows the boss's height.
            var incoming = Bullets(game).Where(b => b[0] > -76f).OrderBy(b => b[0]).FirstOrDefault();
            float target = incoming == null ? At(game, "Boss")[1] : incoming[1];
            game.Do("axis Vertical " + Axis(target - At(game, "Player")[1]), "wait 0.05");
            // The health text is recorded after every 0.05 s step, so the set gathers each value
            // health passed through; 800 steps bound the run at 40 s of play.
            healths.Add(game.Line("PlayerHealthBar").Split(' ').Last());
        }

        Assert.NotNull(game.Line("GameOverPanel"));
        // Sorted from highest, the set must be exactly 100, 90, …, 0: eleven values, so each hit
        // took exactly 10 and none was skipped.
        Assert.Equal(Enumerable.Range(0, 11).Select(h => (100 - 10 * h).ToString()), healths.OrderBy(h => -int.Parse(h)));
        Assert.Contains("level_fail", GameSession.log.ToString());
        int score = ApplicationModel.levelsBestScores[4];
        // At least the 10 points from the first volley were kept as the best.
        Assert.True(score >= 10);

        var next = new GameSession(game.dataPath);
        // The new session cleared every static, so level 4 is unlocked again by hand; after the
        // short wait the door shows the saved best formatted with "00", so 20 reads "20" and 7
        // would read "07".
        ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL4_UNLOCKED].achieved = true;
        next.Click("Start");
        next.Click("BattleTab");
        next.Do("wait 0.1");
        Assert.Contains("Level4 [level 4 door] (button)\n        Name \"Estimation\"\n        BestScore \"" + score.ToString("00") + " pts\"", next.Show());
    }

    [Fact]
    public void RunningOutOfChargesBringsABurstWithARechargeThenAChase()
    {
        var game = GameSession.EnterLevel(4, false);
        int shape = Shape(game);
        Assert.Equal(shape, Count(game, Charge));
        FloatTo(game, 21);
        // MissAll fires every charge while the boss is low, so none hit: the bar is empty and
        // every boss cell is still there.
        MissAll(game);
        Assert.Equal(0, Count(game, Charge));
        Assert.Equal(shape, Count(game, BossCell));

        // After 2 s the charges come back one a second while the boss fires its bursts.
        game.Do("wait 2.1");
        Assert.Equal(1, Count(game, Charge));
        game.Do("wait 0.9");
        Assert.True(Bullets(game).Count(b => b[0] > 0f) >= 5);
        // Min allows for a shape of 1, whose bar is already full after the first recharge.
        Assert.Equal(Math.Min(2, shape), Count(game, Charge));
        // Waiting shape more seconds fills the bar at one a second; full health shows that the
        // bursts fired meanwhile missed Matt at height 21.
        game.Do("wait " + shape);
        Assert.Equal(shape, Count(game, Charge));
        Assert.Equal("    PlayerHealthBar slider 100", game.Line("PlayerHealthBar"));

        // Once the bursts are over, running out again in the same shape brings a chase, which
        // hurts a little each step.
        game.Do("wait " + Math.Max(0, 9 - shape));
        MissAll(game);
        game.Do("wait 3.5");
        // The Boss line is the failure message; mid-chase the boss is left of x = 0, and 4 s later
        // it is back at x = 70.
        Assert.True(At(game, "Boss")[0] < 0f, game.Line("Boss"));
        game.Do("wait 4");
        Assert.Equal(70f, At(game, "Boss")[0]);
        float health = F(game.Line("PlayerHealthBar").Split(' ').Last());
        // The chase cost some health, but less than the 10 a boss bullet takes.
        Assert.InRange(health, 90f, 99.9f);
        Assert.True(Count(game, Charge) >= 1);
    }

    [Fact]
    public void EmptyingTheRechargedBarDuringABurstBringsAChaseThatTheBurstsEndLeavesAlone()
    {
        // Emptied late in the burst, the chase still runs when the burst ends; emptied early, it
        // is over before then. Either way the boss goes home and fires at its one rate.
        foreach (float emptiedAgainAfter in new[] { 7.5f, 2.5f })
        {
            var game = GameSession.EnterLevel(4, false);
            FloatTo(game, 21);
            MissAll(game);
            // The bar is emptied a second time by calling its ran-out handler directly, with the
            // bar as sender, rather than by firing charges.
            Boss boss = EstimationLevelController.instance.bossReference;
            EnemyAttack attack = boss.GetComponent<EnemyAttack>();
            game.Do("wait " + emptiedAgainAfter.ToString(CultureInfo.InvariantCulture));
            attack.PlayerChargesBar.ranOutOfChargesEventHandler(attack.PlayerChargesBar, null);

            // Each run looks 11.5 s after the first emptying: a chase begun at 7.5 s is still
            // running then and one begun at 2.5 s is over, which is what the comparison with 6
            // expects.
            game.Do("wait " + (11.5f - emptiedAgainAfter).ToString(CultureInfo.InvariantCulture));
            Assert.Equal(emptiedAgainAfter > 6f, attack.chaseAttacking);
            // Another 4 s ends any chase, with the boss back home at x = 70.
            game.Do("wait 4");
            Assert.False(attack.chaseAttacking);
            Assert.Equal(70f, At(game, "Boss")[0]);

            int shots = 0;
            // Shots are counted through the gun's fired event; 3 to 5 in 6 s rules out a burst
            // still running, since a burst alone put 5 or more bullets in flight within 0.9 s in
            // the previous test.
            boss.GetComponent<BulletFireScript>().bulletFiredEventHandler += (sender, e) => shots++;
            game.Do("wait 6");
            Assert.InRange(shots, 3, 5);
        }
    }

    [Fact]
    public void ARechargeOnABarRefilledForTheSameNumberLetsMattFireOn()
    {
        var game = GameSession.EnterLevel(4, true);
        int shape = Shape(game);
        FloatTo(game, 21);
        MissAll(game);

        // While the burst waits, the boss falls and draws the same number: the bar is refilled.
        Boss boss = EstimationLevelController.instance.bossReference;
        // The boss's defeat handler is called directly with the current shape passed twice, and
        // the bar is set back to shape charges at once.
        boss.shapeDefeatedEventHandler(boss, new ShapeDefeatedEventArgs(shape, shape, 10, false));
        Assert.Equal(shape, Count(game, Charge));

        // 2.5 s is past the point where the recharge began in the previous test, yet the bar still
        // holds shape charges, and Fire spends one of them.
        game.Do("wait 2.5");
        Assert.Equal(shape, Count(game, Charge));
        game.Click("Fire");
        Assert.Equal(shape - 1, Count(game, Charge));
        // The run goes on for longer than a full recharge; the log gathers standard error and must
        // hold no exception text.
        game.Do("wait " + (shape + 1));
        Assert.DoesNotContain("EXCEPTION", GameSession.log.ToString());
    }

    [Fact]
    public void AShapeFallingShowsTheWheelCrossedAndGivesItsNumberOfCharges()
    {
        var game = GameSession.EnterLevel(4, false);
        int first = Shape(game);
        Assert.Null(game.Line("ProgressWheel"));
        FloatTo(game, 21);
        // One volley fells the first shape, and a different number takes its place.
        Volley(game);

        int next = Shape(game);
        Assert.NotEqual(first, next);
        Assert.NotNull(game.Line("ProgressWheel"));
        // The wheel marks the fallen shape with a cross; the new one is neither crossed nor
        // grayed.
        Assert.NotNull(game.Line("Shape" + first + "Cross"));
        Assert.DoesNotContain("gray", game.Line("Shape" + next));
        Assert.Null(game.Line("Shape" + next + "Cross"));
        // The new shape sets both Matt's charges and the boss's cells to its number.
        Assert.Equal(next, Count(game, Charge));
        Assert.Equal(next, Count(game, BossCell));
        game.Do("wait 2");
        Assert.Null(game.Line("ProgressWheel"));
    }


    /// <summary>
    /// Invariant culture reads "21.5" the same way whatever the machine's locale.
    /// </summary>
    static float F(string number) => float.Parse(number, CultureInfo.InvariantCulture);

    static float[] At(GameSession game, string name)
    {
        // Reads x and y from the "at (x, y)" part of an object's line; if the object is not
        // listed, Line gives null and Regex.Match throws.
        Match m = Regex.Match(game.Line(name), @"at \((\S+), (\S+)\)");
        return new[] { F(m.Groups[1].Value), F(m.Groups[2].Value) };
    }

    /// <summary>
    /// Takes the number after "number shape" in the boss's line, so it throws once the boss is no
    /// longer listed.
    /// </summary>
    static int Shape(GameSession game) => int.Parse(Regex.Match(game.Line("Boss"), @"number shape (\d+)").Groups[1].Value);

    /// <summary>
    /// Compares each whole trimmed line, so with a shape of 4 on Matt's bar, Count(game, Charge)
    /// gives 4.
    /// </summary>
    static int Count(GameSession game, string line) => game.Show().Split('\n').Count(l => l.Trim() == line);

    /// <summary>The boss's bullets in flight towards Matt, as x and y.</summary>
    static List<float[]> Bullets(GameSession game)
    {
        // Each BossBullet line gives an x and y pair as in At; pairs with x of 60 or more are
        // dropped.
        return Regex.Matches(game.Show(), @"BossBullet .* at \((\S+), (\S+)\)")
            .Select(m => new[] { F(m.Groups[1].Value), F(m.Groups[2].Value) }).Where(b => b[0] < 60f).ToList();
    }

    /// <summary>
    /// A tenth of the height gap, clamped to -1..1: a gap of 3 gives 0.3 and one of -25 gives -1,
    /// so Matt slows as he nears the target.
    /// </summary>
    static string Axis(float dy) => Math.Clamp(dy / 10f, -1f, 1f).ToString(CultureInfo.InvariantCulture);

    /// <summary>Floats Matt to a height with the Vertical axis and lets go once he is still there.</summary>
    static void FloatTo(GameSession game, float y)
    {
        // Starting from NaN makes the first stillness test false, since every comparison with NaN
        // is, so at least one step is always taken.
        float previous = float.NaN;
        for (int i = 0; i < 80; i++)
        {
            float now = At(game, "Player")[1];
            // Stops within 0.5 of the target once the last 0.1 s moved him less than 0.2; after 80
            // steps it gives up wherever he is.
            if (Math.Abs(now - y) < 0.5f && Math.Abs(now - previous) < 0.2f)
            {
                break;
            }
            previous = now;
            game.Do("axis Vertical " + Axis(y - now), "wait 0.1");
        }
        // Releases the axis so that Matt is no longer driven.
        game.Do("axis Vertical 0");
    }

    /// <summary>From above the boss's reach, shoots one charge for each of its cells as it rises
    /// into the line of fire.</summary>
    static void Volley(GameSession game)
    {
        // Fires as the boss passes y = 9 from below; the 0.6 s wait lets the shots play out before
        // the caller reads the screen.
        FireWhen(game, y => y > 9f, BossCell);
        game.Do("wait 0.6");
    }

    /// <summary>Shoots every charge while the boss is far below the line of fire.</summary>
    static void MissAll(GameSession game) => FireWhen(game, y => y < -6f, Charge);

    /// <summary>Waits until the boss has just come into a range of heights, then presses Fire once
    /// for each listed cell.</summary>
    static void FireWhen(GameSession game, Func<float, bool> where, string cell)
    {
        // previous starts at the current height, so a boss already in the range must leave and
        // come back in: only the step that crosses in sets off the shots, and 100 steps cap the
        // wait at 10 s.
        float previous = At(game, "Boss")[1];
        for (int i = 0; i < 100 && !(where(At(game, "Boss")[1]) && !where(previous)); i++)
        {
            previous = At(game, "Boss")[1];
            game.Do("wait 0.1");
        }
        // The cells are counted once before firing, so each press spends one of that many.
        for (int i = Count(game, cell); i > 0; i--)
        {
            game.Click("Fire");
        }
    }
}
