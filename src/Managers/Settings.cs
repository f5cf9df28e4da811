/*
 * A serializable record of music, sound, volume, half length and difficulty preferences.
 */
using Others;
using Enums = Others.Enums;
using System;

namespace Managers
{
    [Serializable]
    public class Settings
    {
        public bool music;
        public bool sound;
        public int halfLength;
        /// <summary>
        /// The constructor does not assign volume, so it keeps the float default 0 until it is set
        /// elsewhere.
        /// </summary>
        public float volume;
        public Enums.Difficulty difficulty;

        public Settings(bool music, bool sound,
            int halfLength,
            Enums.Difficulty difficulty)
        {
            this.music = music;
            this.sound = sound;
            this.halfLength = 1;
            this.difficulty = difficulty;
        }
    }

}
