/*
 * Runs the levels menu, and level buttons and tabs reach it through the static instance. Awake
 * checks that saved data is loaded, claims the instance and starts on the default panel. Tabs swap
 * ActivePanel, and clicking a level uses it to choose Story or Battle mode. The click then plays
 * that level's intro comic before loading its scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class LevelsMenuController : MonoBehaviour {

    [Header("Data")]
    public Sprite zeroStarsSprite;
    public Sprite oneStarSprite;
    public Sprite twoStarsSprite;
    public Sprite threeStarsSprite;
    public GameObject defaultPanel;
    public GameObject storyModePanel;
    public GameObject battleModePanel;

    public GameObject ActivePanel { get; set; }

    [Header("Comics Resources")]

    public Comic[] levelComics;
    public Image comicsScreen;
    public Image loadingScreen;
    public Text loadingText;

    [Header("Stars Ratings GObjects")]
    public Image patternsLevelStarsRatingImage;
    public Image subitizingLevelStarsRatingImage;
    public Image numberMatchesLevelStarsRatingImage;
    public Image estimationLevelStarsRatingImage;

    [Header("Point Records GObjects")]
    public Text patternsLevelPointsRecord;
    public Text subitizingLevelPointsRecord;
    public Text numberMatchesLevelPointsRecord;
    public Text estimationLevelPointsRecord;



    public static LevelsMenuController instance;

    public GameObject mattWillReturnButton;

    private void Awake()
    {

        // Without loaded ApplicationModel data this loads build index 0, but the rest of Awake
        // still runs this frame.
        if (!ApplicationModel.DataHasBeenLoaded)
        {
            SceneManager.LoadScene(0);
        }

        // Set active panel

        ActivePanel = defaultPanel;

        // A second controller removes only this component and keeps its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }


    }

    // Use this for initialization
    void Start () {

        // The text shows only once the achievement is earned. GetComponentInChildren skips
        // inactive objects, so the text must start active.
        if (!ApplicationModel.achievementsData.achievements[AchievementsData.MATT_WILL_RETURN_UNLOCKED].achieved)
        {
            mattWillReturnButton.GetComponentInChildren<Text>().gameObject.SetActive(false);
        }
        else
        {
            mattWillReturnButton.GetComponentInChildren<Text>().gameObject.SetActive(true);
        }


    }



    public void SetAppropriateStarRating(Image levelStarRatingImageRef, StarsRating levelStarRating)
    {
        // Any other value leaves the image's current sprite unchanged.
        switch (levelStarRating)
        {
            case StarsRating.ZeroStars:
                levelStarRatingImageRef.sprite = zeroStarsSprite;
                break;
            case StarsRating.OneStar:
                levelStarRatingImageRef.sprite = oneStarSprite;
                break;
            case StarsRating.TwoStars:
                levelStarRatingImageRef.sprite = twoStarsSprite;
                break;
            case StarsRating.ThreeStars:
                levelStarRatingImageRef.sprite = threeStarsSprite;
                break;
            default:
                break;
        }
    }

    public void OnClickingButton(int levelID)
    {

        // Assign Playing Mode
        if (ActivePanel == storyModePanel)
        {
            ApplicationModel.PlayingMode = PlayingMode.Story;
        }
        else if (ActivePanel == battleModePanel)
        {
            ApplicationModel.PlayingMode = PlayingMode.Battle;
        }

        // levelID keys the profile dictionary, and the scene to load is the profile's build index.
        int levelIndex = ApplicationModel.levelProfilesDictionary[levelID].levelBuildIndex;
        Comic levelIntroductoryComic = ApplicationModel.levelProfilesDictionary[levelID].levelIntroductoryComic;

        // The coroutine belongs to this component, so it stops if this object is destroyed or
        // disabled before the scene loads.
        StartCoroutine(ComicsManager.PlayComicAndLoadSceneAsync(levelIntroductoryComic, levelIndex, comicsScreen, loadingScreen, loadingText));
        
                 
        AnalyticsUtilities.ReportStandardEvent_LevelStart(ApplicationModel.levelProfilesDictionary[levelID].levelName, levelID, ApplicationModel.PlayingMode);
        AnalyticsUtilities.ReportStandardEvent_ScreenVisit(ApplicationModel.levelProfilesDictionary[levelID].levelName, "LevelsMenu");

    }

    public void StartComic(int comicNumber, int sceneNumber)
    {
        
    }


    public void OnClickingButton2(PlayingMode mode)
    {
    }



}
