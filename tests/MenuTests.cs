/*
 * Checks the start and levels menus through GameSession: fresh data on a first run, the tabs and
 * their panels, opening a level through its comic and loading text, and saves that come back in a
 * new run or are thrown away when unreadable. Each test builds its own session. Where a later run
 * must see earlier data, it passes the first session's dataPath to a new one, which resets the
 * engine and statics before starting. Screens are compared line by line against the host's
 * listing, so the indentation in expected strings is part of what is checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartLoadsFreshDataAndOpensTheLevelsMenuOverTheStartMenu()
    {
        var game = new GameSession();
        Assert.Contains("[StartMenu]", game.Show());
        // The log is the failure message, so anything the load wrote to standard error shows up
        // there.
        Assert.True(ApplicationModel.DataHasBeenLoaded, GameSession.log.ToString());
        // Fresh data holds a best score for each of levels 1 to 4 and no stars.
        Assert.Equal(new[] { 1, 2, 3, 4 }, ApplicationModel.levelsBestScores.Keys);
        Assert.Equal(StarsRating.ZeroStars, ApplicationModel.levelsStarsRatings[4]);

        game.Click("Start");

        string screen = game.Show();
        Assert.Contains("[StartMenu]", screen);
        // Start opens the levels menu on top of the start menu, so both are in the listing.
        Assert.Contains("[LevelsMenu]", screen);
        Assert.Equal("      Level1 [level 1 door] (button)", game.Line("Level1"));
        // Line takes the first Stars line, which is level 1's.
        Assert.Equal("        Stars [0 stars]", game.Line("Stars"));
        Assert.Null(game.Line("MattWillReturnLabel"));
    }

    [Fact]
    public void TabsShowTheirPanelsAndLockedLevelsShowNoTexts()
    {
        var game = new GameSession();
        game.Click("Start");
        Assert.Contains("(button, locked)", game.Line("Level2"));

        game.Click("BattleTab");
        Assert.Null(game.Line("StoryModePanel"));
        Assert.NotNull(game.Line("BattleModePanel"));
        Assert.Equal("    Background [levels menu background] #E54C4C", game.Line("Background"));
        // Best score texts appear only after a short wait and read 00 on fresh data.
        game.Do("wait 0.1");
        Assert.Equal("        BestScore \"00 pts\"", game.Line("BestScore"));
        Assert.DoesNotContain("Subitizing", game.Show());

        game.Click("CreditsTab");
        // Console output is process-wide, so it is redirected only around the credits click, to
        // catch what opening the page writes, and then pointed back at standard output.
        var output = new StringWriter();
        System.Console.SetOut(output);
        game.Click("CreditsPage");
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("open https://example.org/credits", output.ToString());
        // GameSession points standard error at its log, which also records the credits visit.
        Assert.Contains("screen_visit Credits {from_screen: CreditsPanel}", GameSession.log.ToString());

        game.Click("Rotate");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void PressingALevelSetsTheModeFromItsPanelPlaysTheComicAndLoadsTheLevel()
    {
        var game = new GameSession();
        game.Click("Start");
        game.Click("BattleTab");
        game.Click("Level1");

        // The mode comes from the tab that was open when the level was pressed.
        Assert.Equal(PlayingMode.Battle, ApplicationModel.PlayingMode);
        Assert.Equal("    ComicsScreen [Patterns intro comic page 1]", game.Line("ComicsScreen"));
        // Each comic page shows for 1.5 s; after the second page the loading text appears.
        game.Do("wait 1.5");
        Assert.Equal("    ComicsScreen [Patterns intro comic page 2]", game.Line("ComicsScreen"));
        game.Do("wait 1.5");
        Assert.Null(game.Line("ComicsScreen"));
        Assert.StartsWith("      LoadingText \"Loading", game.Line("LoadingText"));

        game.Do("wait 0.5");
        // Half a second later the level has replaced the menus: one scene, with build index 2 and
        // named Patterns for level 1, matching EnterLevel's levelID + 1.
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Patterns", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ParentsTabsShowOnlyTheirOwnPanelAndColour()
    {
        var game = new GameSession();
        game.Click("Start");
        game.Click("ParentsTab");
        game.Do("wait 0.1");
        Assert.NotNull(game.Line("ParentsWelcomePanel"));
        // The chosen tab takes one colour and the others another; switching tabs moves that
        // colour.
        Assert.Contains("#FF9900", game.Line("ParentsWelcomeTab"));

        game.Click("ParentsProgressTab");
        Assert.Null(game.Line("ParentsWelcomePanel"));
        Assert.NotNull(game.Line("ParentsProgressPanel"));
        Assert.Contains("#FF9900", game.Line("ParentsProgressTab"));
        Assert.Contains("#B2B2B2", game.Line("ParentsWelcomeTab"));
        Assert.Contains("#B2B2B2", game.Line("ParentsTipsTab"));
    }

    [Fact]
    public void SavedDataComesBackInTheNextRun()
    {
        var first = new GameSession();
        // Each kind of data is set and saved through ApplicationModel's own calls in a first
        // session, which is used afterwards only for its folder.
        ApplicationModel.levelsStarsRatings[1] = StarsRating.TwoStars;
        ApplicationModel.SaveStarsRatingData();
        ApplicationModel.levelsBestScores[2] = 7;
        ApplicationModel.SaveRecordsData();
        ApplicationModel.achievementsData.achievements[AchievementsData.LEVEL2_UNLOCKED].achieved = true;
        ApplicationModel.achievementsData.achievements[AchievementsData.MATT_WILL_RETURN_UNLOCKED].achieved = true;
        ApplicationModel.SaveData(ApplicationModel.achievementsData);

        // The second session resets all statics and reads the folder back.
        var game = new GameSession(first.dataPath);
        game.Click("Start");
        Assert.Equal("        Stars [2 stars]", game.Line("Stars"));
        Assert.Equal("      Level2 [level 2 door] (button)", game.Line("Level2"));
        // Only the unlocked level 2 opens; level 3 stays locked.
        Assert.Contains("(button, locked)", game.Line("Level3"));
        Assert.NotNull(game.Line("MattWillReturnLabel"));
        game.Click("BattleTab");
        game.Do("wait 0.1");
        // A best of 7 is shown padded to 07.
        Assert.Contains("        BestScore \"07 pts\"", game.Show());
    }

    [Fact]
    public void AnUnreadableSaveFileIsReplacedByFreshData()
    {
        string dataPath = new GameSession().dataPath;
        // Plain text replaces two save files, so loading them must fail and fall back to fresh
        // data.
        File.WriteAllText(Path.Combine(dataPath, "MT_gameAchievements.dat"), "not a save file");
        File.WriteAllText(Path.Combine(dataPath, "MT_gameRecords.dat"), "not a save file");

        var game = new GameSession(dataPath);
        game.Click("Start");
        Assert.Equal("      Level1 [level 1 door] (button)", game.Line("Level1"));
        Assert.Contains("(button, locked)", game.Line("Level2"));
        // The unreadable records file is deleted rather than left to fail again.
        Assert.False(File.Exists(Path.Combine(dataPath, "MT_gameRecords.dat")));
        Assert.Equal(0, ApplicationModel.levelsBestScores[1]);
    }

    [Fact]
    public void ASaveFileHoldingATypeTheGameDoesNotSaveIsReplacedByFreshData()
    {
        string dataPath = new GameSession().dataPath;
        string[] files = { "MT_gameAchievements.dat", "MT_gameRecords.dat", "MT_gameStarsRatings.dat" };
        foreach (string file in files)
        {
            using (FileStream stream = File.Create(Path.Combine(dataPath, file)))
            {
                // Each file holds a well-formed BinaryFormatter stream of a List<int>, a type the
                // loader must reject; all three files are then deleted and fresh data is shown.
                new BinaryFormatter().Serialize(stream, new List<int> { 1, 2 });
            }
        }

        var game = new GameSession(dataPath);
        game.Click("Start");
        Assert.Contains("(button, locked)", game.Line("Level2"));
        Assert.Equal("        Stars [0 stars]", game.Line("Stars"));
        Assert.DoesNotContain(files, file => File.Exists(Path.Combine(dataPath, file)));
    }
}
