/*
 * Sets up one level button in the levels menu from stored progress. In Story mode it shows the
 * level's last star rating through LevelsMenuController, and in Battle mode its best score. The
 * level's unlock achievement then decides the button's state. When unlocked, the button is tinted
 * white and made clickable, and its rating image and child texts are shown. When locked, it is
 * tinted with levelLockedColor and disabled, and those are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

    public LevelProfile levelProfile;
    public Button levelButton;
    public Image levelStarsRatingImg;
    public Text levelBestScoreTxt;
    public PlayingMode playingMode;
    public Color levelLockedColor;

    /// <summary>
    /// Maps levels 1 to 4 onto their unlock achievement keys; any other levelID gives null.
    /// </summary>
    string LevelUnlockedAchievementTag
    {
        get
        {
            if (levelProfile.levelID == 1) { return AchievementsData.LEVEL1_UNLOCKED; }
            if (levelProfile.levelID == 2) { return AchievementsData.LEVEL2_UNLOCKED; }
            if (levelProfile.levelID == 3) { return AchievementsData.LEVEL3_UNLOCKED; }
            if (levelProfile.levelID == 4) { return AchievementsData.LEVEL4_UNLOCKED; }

            return null;

        }
    }



    void Start () {

        if (playingMode == PlayingMode.Story)
        {
            // levelID is the key into the stored star ratings, and LevelsMenuController.instance
            // must already be set, which its Awake does.
            StarsRating lastStarRating = ApplicationModel.levelsStarsRatings[levelProfile.levelID];
            LevelsMenuController.instance.SetAppropriateStarRating(levelStarsRatingImg, lastStarRating);
        }
        else if (playingMode == PlayingMode.Battle)
        {
            int bestScore = ApplicationModel.levelsBestScores[levelProfile.levelID];
            // The custom format pads to at least two digits and keeps the rest as literal text, so
            // a best score of 7 shows as "07 pts" and 120 as "120 pts".
            levelBestScoreTxt.text = bestScore.ToString("00 pts");

        }



        if (ApplicationModel.achievementsData.achievements[LevelUnlockedAchievementTag].achieved)
        {

            levelButton.GetComponent<Image>().color = Color.white;
            levelButton.interactable = true;

            // Tmp solution best score
            if (levelStarsRatingImg != null) {
                levelStarsRatingImg.gameObject.SetActive(true);
            }


            Text[] levelTextsChildren = gameObject.GetComponentsInChildren<Text>();
            foreach (Text levelTextChild in levelTextsChildren)
            {
                levelTextChild.gameObject.SetActive(true);
            }



        }
        else
        {
            levelButton.GetComponent<Image>().color = levelLockedColor;
            levelButton.interactable = false;

            // Tmp solution best score
            if (levelStarsRatingImg != null) {
                levelStarsRatingImg.gameObject.SetActive(false);
            }

            Text[] levelTextsChildren = gameObject.GetComponentsInChildren<Text>();
            foreach (Text levelTextChild in levelTextsChildren)
            {
                levelTextChild.gameObject.SetActive(false);
            }

        }



	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
