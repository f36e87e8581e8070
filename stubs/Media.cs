// Stands in for the Unity engine's audio (UnityEngine, UnityEngine.Audio) and video
// (UnityEngine.Video): players that run for their clip's length in game time.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float endTime = -1f;

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }

        /// <summary>Playing from Play until the clip's length has passed, or always when looping.</summary>
        public bool isPlaying => endTime >= 0f && (loop || Time.time < endTime);

        public void Play()
        {
            endTime = Time.time + (clip != null ? clip.length : 0f);
        }

        public void Stop()
        {
            endTime = -1f;
        }

        /// <summary>Overlaps whatever the source plays, and leaves its clip and state alone.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(string name)
        {
            this.name = name;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The snapshot does nothing here; in Unity the mixer moves to the snapshot's settings over
        /// timeToReach seconds.
        /// </summary>
        public void TransitionTo(float timeToReach)
        {
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool skipOnDrop { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public double time { get; set; }

        public event EventHandler loopPointReached;

        /// <summary>
        /// The player is prepared at once in this stub, whereas Unity prepares asynchronously.
        /// </summary>
        public void Prepare()
        {
            isPrepared = true;
        }

        public void Play()
        {
            isPrepared = true;
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Engine.frameStep * playbackSpeed;
            if (clip == null || time >= clip.length)
            {
                isPlaying = false;
                time = 0;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
