/*
 * Creates one AudioSource per clip on this GameObject in Awake; the atmosphere and game-sound
 * sources loop. Each Play method starts its source only while the sound flag is on, while the Stop
 * methods act regardless of the flag. RefreshSoundManager keeps the game-sound track in step with
 * the flag. The sources exist only after Awake, so Play and Stop calls before it would hit unset
 * fields.
 */
using Entities;
using UnityEngine;

namespace Managers
{

    public class SoundManager : MonoBehaviour
    {
        public AudioClip buttonClickAudioClip;
        public AudioClip ballBounceAudioClip;
        public AudioClip ballKickAudioClip;
        public AudioClip gameSoundAudioClip;
        public AudioClip goalCelebrateAudioClip;
        public AudioClip stadiumAtmosphereAudioClip;

        /// <summary>
        /// This is the inspector slider range. The value is copied into each source as Awake
        /// creates it.
        /// </summary>
        [Range(0, 1)]
        public float soundVolume;

        AudioSource ballBounceAS;
        AudioSource ballKickAS;
        AudioSource buttonClickAS;
        AudioSource gameSoundAS;
        AudioSource goalCelebrateAS;
        AudioSource stadiumAtmosphereAS;

        public bool music;
        public bool sound;

        private static SoundManager instance;
        public static SoundManager Instance { get => instance; }
        public void Awake()
        {
            // Each Awake overwrites the static reference, so with several instances Instance
            // returns the last one to wake.
            instance = this;
            // Attribute audio clips to their corresponding audio source
            this.ballKickAS = AddAudio(ballKickAudioClip, false, false, soundVolume);
            this.buttonClickAS = AddAudio(buttonClickAudioClip, false, false, soundVolume);
            this.goalCelebrateAS = AddAudio(goalCelebrateAudioClip, false, false, soundVolume);
            this.stadiumAtmosphereAS = AddAudio(stadiumAtmosphereAudioClip, true, false, soundVolume);
            this.gameSoundAS = AddAudio(gameSoundAudioClip, true, false, soundVolume);
        }

        // -------------------------------------- SETTINGS INIT -------------------- 
        /// <summary>
        /// Init the sound settings, determine whether the sound should be on or off
        /// </summary>
        /// <param name="sound"></param>
        public void Init(bool sound, float volume)
        {
            this.sound = sound;
            // AddAudio reads soundVolume only when it creates a source, so a new value here
            // applies only to sources added after this call.
            this.soundVolume = volume;
        }

        // ----------------------- ADD AUDIO COMPONENT -------------------------
        public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
        {
            // Every call adds another component, so repeated calls stack extra AudioSources on the
            // same GameObject.
            AudioSource newAudio = gameObject.AddComponent<AudioSource>();
            newAudio.clip = clip;
            newAudio.loop = loop;
            newAudio.playOnAwake = playAwake;
            newAudio.volume = vol;
            return newAudio;
        }

        public void PlayBallKickAC()
        {
            // When sound is off the call does nothing; it does not queue the clip for later.
            if(sound)
            ballKickAS.Play();
        }

        public void PlayButtonClickAC()
        {
            if(sound)
            buttonClickAS.Play();
        }

        public void PlayGameSoundAC()
        {
            if (sound)
                gameSoundAS.Play();
        }

        public void PlayStadiumGoalCelebrateAC()
        {
            if (sound)
                goalCelebrateAS.Play();

        }

        public void PlayStadiumAtmosphereAC()
        {
            if (sound)
                stadiumAtmosphereAS.Play();
        }

        /// <summary>
        /// When sound is on and the track is idle, the track starts. When sound is off and the
        /// track is playing, it stops. In any other case nothing changes, so calling this
        /// repeatedly never restarts a track that is already playing.
        /// </summary>
        public void RefreshSoundManager()
        {
            if (sound)
            {
                if (!gameSoundAS.isPlaying)
                {
                    this.PlayGameSoundAC();
                }
                
            } else
            {
                if (gameSoundAS.isPlaying)
                {
                    this.StopGameSoundAC();
                }
            }
        }
        /// <summary>
        /// No sound check here, so the atmosphere stops whatever the flag says.
        /// </summary>
        public void StopStadiumAtmosphereSound()
        {

                stadiumAtmosphereAS.Stop();
        }

        public void StopGameSoundAC()
        {
            gameSoundAS.Stop();
        }
    }
}
