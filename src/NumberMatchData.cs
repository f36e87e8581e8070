/*
 * A data asset that holds the sprites for one number and picks either one random sprite or a pair
 * of two different sprites from them.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Number Match Data File")]
public class NumberMatchData : ScriptableObject 
{
    public Sprite[] spritesList;
    public float numberRepresented;

    public Sprite ReturnRandomSprite()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be drawn.
        return spritesList[Random.Range(0, spritesList.Length)];
    }

    public Sprite[] ReturnRandomMatch()
    {
        Sprite[] match = new Sprite[2];

        match[0] = ReturnRandomSprite();

        do
        {
            match[1] = ReturnRandomSprite();
        }
        while(match[0] == match[1]);

        return match;
    }
}
