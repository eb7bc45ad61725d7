// Stand-in for FMOD Studio (FMOD.Studio.EventInstance, PLAYBACK_STATE, STOP_MODE): keeps whether
// an event is playing (from start until stopped) and its volume; plays nothing. Like FMOD's handle,
// a default instance is valid to call and does nothing.
namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public struct EventInstance
    {
        internal class State
        {
            public bool playing;
            public float volume = 1;
        }

        private readonly State state;

        internal EventInstance(State state)
        {
            this.state = state;
        }

        public void start()
        {
            if (state != null)
            {
                state.playing = true;
            }
        }

        public void stop(STOP_MODE mode)
        {
            if (state != null)
            {
                state.playing = false;
            }
        }

        public void setVolume(float volume)
        {
            if (state != null)
            {
                state.volume = volume;
            }
        }

        // Frees the instance once it is stopped; the stand-in holds nothing to free.
        public void release()
        {
        }

        public void getPlaybackState(out PLAYBACK_STATE state)
        {
            state = this.state != null && this.state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
        }
    }
}
