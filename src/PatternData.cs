/*
 * Asset holding an ordered sprite sequence; GetPatternRightAnswerSprite returns its last sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Pattern Data File")]
public class PatternData : ScriptableObject
{
    public Sprite[] patternData;

    public Sprite GetPatternRightAnswerSprite()
    {
        return patternData[patternData.Length - 1];
    }
}
