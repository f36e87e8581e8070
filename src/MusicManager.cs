/*
 * Shared audio helper meant to be extended. Start derives transition lengths from the tempo and
 * starts the background music. The other methods play a clip at once, for a fixed time, or after a
 * delay, or move an audio mixer to a snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class MusicManager : MonoBehaviour {

	[Header("General Settings")]
	public AudioSource effectsSource;
	public AudioSource backgroundMusicSource;
	float m_QuarterNote;

	public float bpm = 117f;
	protected float TransitionIn { get; private set; }
	protected float TransitionOut { get; private set; }

	protected virtual void Awake()
	{
		
	}


	// Start is called before the first frame update
	protected virtual void Start () {
		// At 117 bpm a quarter note lasts 60 / 117 ≈ 0.51 s, so TransitionIn is about 0.51 s and
		// TransitionOut, 32 quarter notes, is about 16.4 s.
		m_QuarterNote = 60 / bpm;
		TransitionIn = m_QuarterNote;
		TransitionOut = m_QuarterNote * 32;

		backgroundMusicSource.Play ();
	}

	public void FadeIntoSnapshot (AudioMixerSnapshot snapshot, float transition)
	{
		snapshot.TransitionTo (transition);
	}

	public void PlayEffect(AudioSource audioSource, AudioClip soundEffect) {
		audioSource.PlayOneShot (soundEffect);
	}

	public IEnumerator PlayEffectForSeconds(AudioSource audioSource, AudioClip soundEffect, float seconds) {

		audioSource.clip = soundEffect;
		audioSource.Play ();
		yield return new WaitForSeconds (seconds);
		audioSource.Stop ();
		audioSource.clip = null;
	}

	public IEnumerator PlayEffectDelayed(AudioSource audioSource, AudioClip soundEffect, float delayedSeconds, float volumeScale = 1f) {

		yield return new WaitForSeconds (delayedSeconds);

		audioSource.PlayOneShot (soundEffect, volumeScale);

	}
		

}
