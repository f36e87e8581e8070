/*
 * Builds the two menu scenes. The start menu holds a controller given the shared level profiles
 * and a Start button wired to it. The levels menu creates its tab panels and two buttons per
 * level, one in the story panel and one in the battle panel. It also creates the credits and
 * parents' areas and the hidden comics and loading screens. It then hands all of these to the
 * LevelsMenuController on the canvas, level by level from 1 to 4.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Scene 0, StartMenu, and scene 1, LevelsMenu.
/// </summary>
public static class MenuScenes
{
    public static void BuildStartMenu()
    {
        // The controller is created first because the Start button below binds its
        // OnClickingStartButton method.
        StartMenuController controller = Add<StartMenuController>(Object("StartMenuController"),
            c => c.levelsProfilesReferencesList = Assets.LevelProfiles);

        GameObject canvas = Object("StartCanvas");
        Image(canvas.name + "Background", canvas, "start menu background with Matt");
        Text("Title", canvas, "Press Start to play");
        Button("Start", canvas, controller.OnClickingStartButton, "start button");
    }

    public static void BuildLevelsMenu()
    {
        GameObject canvas = Object("LevelsCanvas");
        LevelsMenuController menu = Add<LevelsMenuController>(canvas);
        Image background = Image("Background", canvas, "levels menu background");

        // Only the story panel starts active, and it is the one set as defaultPanel below; the
        // others pass false, as the hidden comics and loading screens do.
        GameObject storyPanel = Object("StoryModePanel", canvas);
        GameObject battlePanel = Object("BattleModePanel", canvas, false);
        GameObject creditsPanel = Object("CreditsPanel", canvas, false);
        GameObject parentsPanel = Object("ParentsPanel", canvas, false);

        // Tabs: each tints the background with its own colour and shows its panel.
        Tab("StoryTab", canvas, Rgb(1f, 0.8f, 0.2f), background, storyPanel);
        Tab("BattleTab", canvas, Rgb(0.9f, 0.3f, 0.3f), background, battlePanel);
        Tab("CreditsTab", canvas, Rgb(0.4f, 0.7f, 1f), background, creditsPanel);
        Tab("ParentsTab", canvas, Rgb(0.5f, 0.9f, 0.5f), background, parentsPanel);
        // The rotate button uses TabButtonController only for RotateScreen, set to portrait;
        // unlike the tabs, it gets no background or panel.
        TabButtonController rotate = Add<TabButtonController>(Object("Rotate", canvas), t => t.screenOrientation = ScreenOrientation.Portrait);
        Add<Image>(rotate.gameObject, i => i.sprite = Sprite("rotate screen arrow"));
        Add<Button>(rotate.gameObject).onClick.AddListener(rotate.RotateScreen);

        Image[] stars = new Image[4];
        Text[] records = new Text[4];
        for (int id = 1; id <= 4; id++)
        {
            int levelID = id;
            // Each level gets a story button and a battle button with the same name, "Level1" to
            // "Level4". While the battle panel is hidden, a click by name reaches the story one.
            // Index id - 1 keeps stars[0] and records[0] for level 1, Patterns.
            stars[id - 1] = LevelButton(menu, storyPanel, levelID, PlayingMode.Story).levelStarsRatingImg;
            records[id - 1] = LevelButton(menu, battlePanel, levelID, PlayingMode.Battle).levelBestScoreTxt;
        }

        // Credits: links that open their address and report the screen visit.
        IndependentUtilities utilities = Add<IndependentUtilities>(creditsPanel);
        Text("CreditsText", creditsPanel, "Made by the Matt team. Art, music and maths for young explorers.");
        Button creditsLink = Button("CreditsPage", creditsPanel, () =>
        {
            utilities.OpenURL("https://example.org/credits");
            utilities.ReportCreditsScreenVisit();
        }, "credits page link");
        Add<CreditsButton>(creditsLink.gameObject);
        Button feedbackLink = Button("FeedbackForm", creditsPanel, () =>
        {
            utilities.OpenURL("https://example.org/feedback");
            utilities.ReportFeedbackFormScreenVisit();
        }, "feedback form link");
        Add<CreditsButton>(feedbackLink.gameObject);

        // Parents' area: one tab a panel, the first one the main one.
        string[] parentsTabs = { "ParentsWelcome", "ParentsProgress", "ParentsTips" };
        for (int i = 0; i < parentsTabs.Length; i++)
        {
            Image panel = Image(parentsTabs[i] + "Panel", parentsPanel);
            Text(parentsTabs[i] + "Text", panel.gameObject, parentsTabs[i] + " page for parents");
            // Only ParentsWelcome, the first tab, is marked as the main panel.
            bool main = i == 0;
            // tab starts as null so the button's handler can name it; the handler reads it only
            // when pressed, after Add has assigned it. Because it is declared inside the loop,
            // each button keeps its own tab and panel.
            ParentsPortalTab tab = null;
            Button tabButton = Button(parentsTabs[i] + "Tab", parentsPanel, () => tab.ActiveLinkedPanel());
            tab = Add<ParentsPortalTab>(tabButton.gameObject, t =>
            {
                t.linkedPanel = panel;
                t.mainPanel = main;
                t.normalColor = Rgb(0.7f, 0.7f, 0.7f);
                t.selectedColor = Rgb(1f, 0.6f, 0f);
            });
        }

        GameObject mattWillReturn = Button("MattWillReturn", canvas, () => { }, "matt waving").gameObject;
        Text("MattWillReturnLabel", mattWillReturn, "Matt will return!");

        Image comicsScreen = Image("ComicsScreen", canvas, null, false);
        Image loadingScreen = Image("LoadingScreen", canvas, "loading screen", false);
        Text loadingText = Text("LoadingText", loadingScreen.gameObject, "Loading");

        menu.zeroStarsSprite = Sprite("0 stars");
        menu.oneStarSprite = Sprite("1 star");
        menu.twoStarsSprite = Sprite("2 stars");
        menu.threeStarsSprite = Sprite("3 stars");
        menu.defaultPanel = storyPanel;
        menu.storyModePanel = storyPanel;
        menu.battleModePanel = battlePanel;
        // There is one comic per level, in profile order, so levelComics[0] is the Patterns comic.
        menu.levelComics = Assets.LevelProfiles.ConvertAll(p => p.levelIntroductoryComic).ToArray();
        menu.comicsScreen = comicsScreen;
        menu.loadingScreen = loadingScreen;
        menu.loadingText = loadingText;
        // stars and records were filled by level ID minus one, so index 0 is Patterns and index 3
        // is Estimation.
        menu.patternsLevelStarsRatingImage = stars[0];
        menu.subitizingLevelStarsRatingImage = stars[1];
        menu.numberMatchesLevelStarsRatingImage = stars[2];
        menu.estimationLevelStarsRatingImage = stars[3];
        menu.patternsLevelPointsRecord = records[0];
        menu.subitizingLevelPointsRecord = records[1];
        menu.numberMatchesLevelPointsRecord = records[2];
        menu.estimationLevelPointsRecord = records[3];
        menu.mattWillReturnButton = mattWillReturn;
    }

    static void Tab(string name, GameObject canvas, Color color, Image background, GameObject panel)
    {
        TabButtonController tab = Add<TabButtonController>(Object(name, canvas), t =>
        {
            t.backgroundPanel = background;
            t.tabPanel = panel;
        });
        // The tab's colour goes on its own Image, and the listener is added after the controller
        // it calls exists.
        Add<Image>(tab.gameObject, i => i.color = color);
        Add<Button>(tab.gameObject).onClick.AddListener(tab.OnClickTab);
    }

    static LevelButton LevelButton(LevelsMenuController menu, GameObject panel, int levelID, PlayingMode mode)
    {
        // The handler passes only the level ID; the mode is stored on the LevelButton component,
        // so a level's story and battle buttons call OnClickingButton the same way.
        Button button = Button("Level" + levelID, panel, () => menu.OnClickingButton(levelID), "level " + levelID + " door");
        LevelProfile profile = Assets.Profile(levelID);
        Text("Name", button.gameObject, profile.levelName);
        return Add<LevelButton>(button.gameObject, b =>
        {
            b.levelProfile = profile;
            b.levelButton = button;
            b.playingMode = mode;
            b.levelLockedColor = Rgb(0.3f, 0.3f, 0.3f);
            // A story button gets a stars image and a battle button gets a best-score text; the
            // other field stays unset.
            if (mode == PlayingMode.Story)
            {
                b.levelStarsRatingImg = Image("Stars", button.gameObject);
            }
            else
            {
                b.levelBestScoreTxt = Text("BestScore", button.gameObject);
            }
        });
    }
}
