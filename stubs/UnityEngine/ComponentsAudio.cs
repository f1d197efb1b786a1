// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. No sound is played; the source keeps its state.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        float mVolume = 1f;
        bool mPlaying;

        public AudioClip clip { get; set; }
        public float volume { get { return mVolume; } set { mVolume = value; } }
        public bool loop { get; set; }
        public bool isPlaying { get { return mPlaying; } }

        public void PlayDelayed(float delay)
        {
            mPlaying = true;
        }

        public void Stop()
        {
            mPlaying = false;
        }
    }
}
