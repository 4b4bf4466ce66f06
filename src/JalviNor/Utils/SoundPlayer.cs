using System;
using JalviNor.Framework;

namespace JalviNor.Utils
{
    /// <summary>
    /// Plays a sound file (the lock alarm) until stopped; the phone here has no speaker, so each play is logged
    /// </summary>
    public class SoundPlayer
    {
        private const string Tag = "SoundPlayer ";
        public string SoundLocation;
        public bool IsPlaying;

        public void PlayLooping()
        {
            IsPlaying = true;
            Logger.Log(Tag, "PlayLooping " + SoundLocation);
        }

        public void Stop()
        {
            IsPlaying = false;
            Logger.Log(Tag, "Stop " + SoundLocation);
        }
    }
}
