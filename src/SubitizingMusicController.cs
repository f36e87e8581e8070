using System;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Adds a looping machine ambience and two machine effect clips on top of the shared music and
/// effects handling.
/// </summary>
public class SubitizingMusicController : MusicManager
{
    //A single instance is allowed for singleton pattern
    public static SubitizingMusicController instance;

    [Header("Sound Effects")]
    //Sounds of equipment
    public AudioClip machineActionSound1;
    public AudioClip machineActionSound2;

    /// <summary>
    /// Kept apart from the effects source, so the machine ambience runs on its own channel.
    /// </summary>
    [Header("Unique properties")] 
    public AudioSource backgroundMachineSource;

    //Method to initialize controller before any other one starts working
    protected override void Awake()
    {
        //Do as usual
        base.Awake();
        
        //If the object doesn't exist
        if (instance == null)
        {
            //Assign reference to itself
            instance = this;
        }
        else
        {
            //Destroy it, to stick to singleton pattern
            Destroy(this);
        }
    }
    
    //Function to start a new music clip at a start of the level
    protected override void Start()
    {
        //Do what it did before
        base.Start();
        
        //Start playing machine sounds
        backgroundMachineSource.Play();
    }

    //Functions to play sound effects for Dances UI
    //Start of the action
    public void OnControlPanelPressed(object sender, EventArgs e)
    {
        // PlayOneShot lets this clip overlap any effect already playing on the same source.
        effectsSource.PlayOneShot(machineActionSound1);
    }

    //While it's in action
    public void OnStreamingStarted(object sender, EventArgs e)
    {
        // The second machine sound is limited to five seconds by the coroutine rather than by the
        // clip's own length.
        StartCoroutine(PlayEffectForSeconds(effectsSource, machineActionSound2, 5f));
    }
}
