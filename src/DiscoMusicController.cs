/*
 * Routes game audio. It crossfades between mixer snapshots over times derived from the tempo and
 * plays named effects. Start must run before FadeIntoSnapshot, because the transition times stay
 * 0, an instant switch, until then. Crowd and robotic effects share one source and replace each
 * other. Bonus and penalty effects go to the first idle AudioSource on a pool object, so several
 * can overlap.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DiscoMusicController : MonoBehaviour
{
    [Header("Snapshots")]
    public AudioMixerSnapshot startSnapshot;
    public AudioMixerSnapshot justDiscoMusicSnapshot;
    public AudioMixerSnapshot greatOvationSnapshot;
    public AudioMixerSnapshot greatBooSnapshot;
    public AudioMixerSnapshot gamePauseSnapshot;

    [Header("Sound Effects")]
    public AudioClip ovationEffect;
    public AudioClip booEffect;
    public AudioClip bonusSound1;
    public AudioClip bonusSound2;
    public AudioClip bonusSound3;
    public AudioClip penaltySound1;
    public AudioClip penaltySound2;
    public AudioClip penaltySound3;
    public AudioClip roboticSound1;
    public AudioClip roboticSound2;
    public AudioClip roboticSound3;

    [Header("Audio Sources")]
    public AudioSource effectsSource;
    public AudioSource bonusEffectsSources;
    public AudioSource penaltyEffectsSource;

    [Header("Audio Mixer Groups (Channels)")]
    public AudioMixerGroup strongEffectGroup;
    public AudioMixerGroup softEffectGroup;

    private float m_TransitionIn;
    private float m_TransitionOut;
    private float m_QuarterNote;

    [Header("Other settings")]
    public float bpm = 117.0f;

    void Start()
    {
        // At 117 bpm a quarter note is 60/117 ≈ 0.513 s. The in-transition lasts one quarter note,
        // and the out-transition lasts 32 quarter notes, about 16.4 s.
        m_QuarterNote = 60 / bpm;
        m_TransitionIn = m_QuarterNote;
        m_TransitionOut = m_QuarterNote * 32;
    }

    public void FadeIntoSnapshot(Snapshot snapshot, Transition transitionType)
    {
        // Stays 0, an immediate switch, if transitionType matches no case.
        float transitionFactor = 0.0f;
        switch(transitionType)
        {
            case (Transition.TransitionIn):
                transitionFactor = m_TransitionIn;
                break;
            case (Transition.TransitionOut):
                transitionFactor = m_TransitionOut;
                break;
            // Halved twice, so a quarter of TransitionOut: 8 quarter notes, about 4.1 s at 117
            // bpm.
            case (Transition.TransitionOutShort):
                transitionFactor = m_TransitionOut / 2;
                transitionFactor /= 2;
                break;
            // 128 quarter notes, about 65.6 s at 117 bpm.
            case (Transition.TransitionOutLong):
                transitionFactor = m_TransitionOut * 4;
                break;
        }

        // A snapshot value with no case leaves the mixer unchanged.
        switch (snapshot)
        {
            case (Snapshot.Start):
                startSnapshot.TransitionTo(transitionFactor);
                break;
            case (Snapshot.JustDiscoMusic):
                justDiscoMusicSnapshot.TransitionTo(transitionFactor);
                break;

            case (Snapshot.GreatOvation):
                greatOvationSnapshot.TransitionTo(transitionFactor);
                break;

            case (Snapshot.GreatBoo):
                greatBooSnapshot.TransitionTo(transitionFactor);
                break;

            case (Snapshot.GamePause):
                gamePauseSnapshot.TransitionTo(transitionFactor);
                break;
        }
    }

    public void PlayEffect(Effect effect)
    {
        switch (effect)
        {
            // Crowd effects use the strong mixer group on the shared effectsSource. Setting a new
            // clip and calling Play restarts that source, which cuts whatever it was playing,
            // robotic sounds included.
            case (Effect.Ovation):
                effectsSource.clip = ovationEffect;
                effectsSource.outputAudioMixerGroup = strongEffectGroup;
                effectsSource.Play();
                break;

            case (Effect.Boo):
                effectsSource.clip = booEffect;
                effectsSource.outputAudioMixerGroup = strongEffectGroup;
                effectsSource.Play();
                break;

            case (Effect.BonusSound1):
                // GetComponents returns every AudioSource on the pool's GameObject,
                // bonusEffectsSources itself included. The first idle one takes the clip, and the
                // inner break ends the search. If all of them are busy, the sound is skipped.
                foreach(AudioSource source in bonusEffectsSources.GetComponents<AudioSource>())
                {
                    if(!source.isPlaying)
                    {
                        source.clip = bonusSound1;
                        source.Play();
                        break;
                    }
                }
                // This break leaves the switch. The one inside the loop only ends the source
                // search.
                break;

            case (Effect.BonusSound2):
                foreach (AudioSource source in bonusEffectsSources.GetComponents<AudioSource>())
                {
                    if (!source.isPlaying)
                    {
                        source.clip = bonusSound2;
                        source.Play();
                        break;
                    }
                }
                break;

            case (Effect.BonusSound3):
                foreach (AudioSource source in bonusEffectsSources.GetComponents<AudioSource>())
                {
                    if (!source.isPlaying)
                    {
                        source.clip = bonusSound3;
                        source.Play();
                        break;
                    }
                }
                break;

                case (Effect.PenaltySound1):
                int counter = 0;
                // Same pool search on penaltyEffectsSource, logging each source's state as it
                // goes.
                foreach (AudioSource source in penaltyEffectsSource.GetComponents<AudioSource>())
                {
                    Debug.Log("Audio Source " + counter + " is playing? " + source.isPlaying);
                    Debug.Log("AudioSources length " + penaltyEffectsSource.GetComponents<AudioSource>().Length);
                    if (!source.isPlaying)
                    {
                        source.clip = penaltySound1;
                        source.Play();
                        break;
                    }
                    counter++;
                }
                break;

            case (Effect.PenaltySound2):
                foreach (AudioSource source in penaltyEffectsSource.GetComponents<AudioSource>())
                {
                    if (!source.isPlaying)
                    {
                        source.clip = penaltySound2;
                        source.Play();
                        break;
                    }
                }
                break;

            case (Effect.PenaltySound3):
                foreach (AudioSource source in penaltyEffectsSource.GetComponents<AudioSource>())
                {
                    if (!source.isPlaying)
                    {
                        source.clip = penaltySound3;
                        source.Play();
                        break;
                    }
                }
                break;

            // Robotic sounds use the soft mixer group on the same shared source.
            case (Effect.RoboticSound1):
                effectsSource.clip = roboticSound1;
                effectsSource.outputAudioMixerGroup = softEffectGroup;
                effectsSource.Play();
                break;

            case (Effect.RoboticSound2):
                effectsSource.clip = roboticSound2;
                effectsSource.outputAudioMixerGroup = softEffectGroup;
                effectsSource.Play();
                break;

            case (Effect.RoboticSound3):
                effectsSource.clip = roboticSound3;
                effectsSource.outputAudioMixerGroup = softEffectGroup;
                effectsSource.Play();
                break;
        }
    }
}
