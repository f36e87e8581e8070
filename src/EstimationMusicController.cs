/*
 * Plays one-shot sound effects for the estimation level in response to player damage, boss damage
 * and bullet-fire events. All of them go through the effectsSource inherited from MusicManager.
 */
using UnityEngine;

public class EstimationMusicController : MusicManager
{
    public static EstimationMusicController instance;

    // Monster Sounds
    public AudioClip[] monsterGroarSounds;

    // Bullets Fired Sounds
    public AudioClip[] bulletFireSounds;

    // Damage Sounds
    public AudioClip[] damageSounds;

    private bool playerIsBeingDamaged = false;
    private float playerDamagedTimer = -1;

    protected override void Awake()
    {
        base.Awake();

        // The first instance becomes the shared singleton, and a later duplicate destroys only
        // this component, not its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        { 
            Destroy(this);
        }
    }

    public void EstimationMusicController_OnPlayerDamaged_PlayerHealth(object sender, System.EventArgs e)
    {
        Debug.Log("Playing damage sound");
        // After the damage sound plays once, further events stay silent until one arrives after
        // 90% of the clip's length. That event only clears the flag, so it is the next event that
        // plays the sound again. For example, with a 2 s clip the cutoff is 1.8 s after the sound
        // started.
        if (!playerIsBeingDamaged)
        {
            Debug.Log("Playing coroutine");
            playerIsBeingDamaged = true;
            playerDamagedTimer = Time.time;
            effectsSource.PlayOneShot(damageSounds[0]);
        }
        else if (Time.time - playerDamagedTimer > damageSounds[0].length - (damageSounds[0].length * 0.1f))
        {
            playerIsBeingDamaged = false;
            playerDamagedTimer = -1;
        }
    }


    public void EstimationMusicController_OnBossDamaged_Boss(object sender, System.EventArgs e)
    {
        Debug.Log("Playing monster rawr");
        effectsSource.PlayOneShot(monsterGroarSounds[0]);
    }

    public void EstimationMusicController_OnBulletFired_BulletFireScript(object sender, System.EventArgs e)
    {
        Debug.Log("Playing bullet fire");
        effectsSource.PlayOneShot(bulletFireSounds[0]);
    }
}
