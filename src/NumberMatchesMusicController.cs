/*
 * Plays the number-matches level's sound effects through the inherited effectsSource, with one
 * handler per game event. It also holds two AudioMixerSnapshot references.
 */
using UnityEngine;
using UnityEngine.Audio;

public class NumberMatchesMusicController : MusicManager
{
    public static NumberMatchesMusicController instance;

    // [File:TM-AMS-04] Audio Mixer Snapshots
    [Header("Audio Mixer Snapshots")]
    public AudioMixerSnapshot silentSnapshot;
    public AudioMixerSnapshot loudSnapshot;

    // [File:TM-SE-01 - TM-SE-02] SE: Mystical sound (resplandor)
    [Header("Sound Effects")]
    public AudioClip[] mysticalSounds;
    public AudioClip[] gameOverSournds;
    // [File:TM-SE-03 - TM-SE-04] SE: Breaking stone
    public AudioClip[] stoneFrictionSounds;
    public AudioClip[] shitBreakingSounds;

    protected override void Awake()
    {
        base.Awake();

        // Same singleton rule: the first instance wins, and a duplicate removes only this
        // component.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void OnPlayerGotItRight(object sender, System.EventArgs e)
    {
        effectsSource.PlayOneShot(mysticalSounds[0]);
        // The second argument of PlayOneShot scales the volume, so the second clip plays at twice
        // the source volume while overlapping the first.
        effectsSource.PlayOneShot(mysticalSounds[1], 2);

    }

    public void OnPlayerGotItWrong(object sender, System.EventArgs e)
    {
        effectsSource.PlayOneShot(shitBreakingSounds[1], 2);
        effectsSource.PlayOneShot(shitBreakingSounds[0], 3);
    }

    public void OnDoorOpened(object sender, System.EventArgs e)
    {
    }

    public void OnGlyphClicked(object sender, System.EventArgs e)
    {
        Debug.Log("Playing OnGlyphClicked");
        effectsSource.PlayOneShot(stoneFrictionSounds[0]);
    }

    public void OnLevelPassed(object sender, System.EventArgs e)
    {
        // Passing a level plays only the second mystical clip, at a volume scale of 10.
        effectsSource.PlayOneShot(mysticalSounds[1], 10);
    }

    public void OnLevelLost(object sender, System.EventArgs e)
    {
        effectsSource.PlayOneShot(gameOverSournds[0], 5);
        // The second game-over clip is left to the inherited PlayEffectDelayed coroutine, so it
        // does not start during this call.
        StartCoroutine(PlayEffectDelayed(effectsSource, gameOverSournds[1], 2, 5));
    }
}
