/*
 * Cycles the floor Image through a sprite sequence, and switches to the color-explosion sequence
 * once the level is passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanceFloorController : MonoBehaviour
{
    public PatternData danceFloorPatternData;
    public PatternData danceFloorColorExplosionPattern;
    private PatternData danceFloorPatternToPlay;
    private float colorStartTime;
    /// <summary>
    /// Equal to the normal step time set in Start, so the explosion changes only the sprites and
    /// not the pace.
    /// </summary>
    private const float colorExplosionTimeFrame = 0.5f;
    private float colorTimeFrame;
    private int lastPattern;

    Image imageComponent;

    private bool starting;

    void Start()
    {
        danceFloorPatternToPlay = danceFloorPatternData;
        colorStartTime = 100.0f;
        colorTimeFrame = 0.5f;
        imageComponent = GetComponent<Image>();
        starting = true;
    }

    void Update()
    {
        if (PatternsLevelController.levelIsPassed)
        {
            // Called on every frame while levelIsPassed. It only swaps the pattern and step time
            // and keeps the current index.
            TriggerDanceFloorColorExplosion();
        }

        // The first frame shows sprite 0 at once and starts the timer. Each later step advances
        // the index and wraps to 0 after the last sprite.
        if (starting)
        {
            lastPattern = 0;
            imageComponent.sprite = danceFloorPatternToPlay.patternData[lastPattern++];
            colorStartTime = Time.time;
            starting = false;
        }

        if (Time.time - colorStartTime > colorTimeFrame)
        {
            imageComponent.sprite = danceFloorPatternToPlay.patternData[lastPattern++];
            colorStartTime = Time.time;

            if (lastPattern >= danceFloorPatternToPlay.patternData.Length)
            {
                lastPattern = 0;
            }
        }
    }

    public void TriggerDanceFloorColorExplosion()
    {
        danceFloorPatternToPlay = danceFloorColorExplosionPattern;
        colorTimeFrame = colorExplosionTimeFrame;
    }
}
