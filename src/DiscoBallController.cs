/*
 * Loops the disco ball Image through its sprites, one every 0.85 seconds, wrapping to the first
 * after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiscoBallController : MonoBehaviour
{
    public PatternData discoBallPatternData;
    private float spriteStartTime;
    private float spriteTimeFrame;
    private int lastPattern;

    Image imageComponent;

    private bool starting;

    void Start()
    {
        spriteStartTime = 100.0f;
        spriteTimeFrame = 0.85f;
        imageComponent = GetComponent<Image>();
        starting = true;
    }

    void Update()
    {
        // The first frame shows sprite 0 at once. The spriteStartTime value from Start is
        // overwritten here before any timing check reads it.
        if(starting)
        {
            lastPattern = 0;
            imageComponent.sprite = discoBallPatternData.patternData[lastPattern++];
            spriteStartTime = Time.time;
            starting = false;
        }

        if(Time.time - spriteStartTime > spriteTimeFrame)
        {
            imageComponent.sprite = discoBallPatternData.patternData[lastPattern++];
            spriteStartTime = Time.time;

            if (lastPattern >= discoBallPatternData.patternData.Length)
            {
                lastPattern = 0;
            }
        }
    }
}
