using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects an Image component on the same game object and a rating stored for levelID; the sprite
/// is read again on every call.
/// </summary>
public class StarsRatingComponent : MonoBehaviour
{

    //References to different sprites
        public Sprite zeroStarsSprite, oneStarSprite, twoStarsSprite, threeStarsSprite;
    //ID of the level, for filling in the appropriate rating
        public int levelID;

    //Function that changes a stars rating sprite, depending on a level ID
    public void SetAppropriateStarRating()
    {
        //Retrieve Rating, that correspondes to the ID
        StarsRating rating = ApplicationModel.levelsStarsRatings[levelID];
        //Get Image component of the game object
        Image img = GetComponent<Image>();
        //Change sprite
        switch (rating)
        {
            case StarsRating.ZeroStars:
                img.sprite = zeroStarsSprite;
                break;
            case StarsRating.OneStar:
                img.sprite = oneStarSprite;
                break;
            case StarsRating.TwoStars:
                img.sprite = twoStarsSprite;
                break;
            case StarsRating.ThreeStars:
                img.sprite = threeStarsSprite;
                break;
            // A rating outside the four values leaves the current sprite unchanged.
            default:
                break;
        }
    }
}
