// Stand-in for the Unity engine (UnityEngine): Animator, animation clips and events, ParticleSystem. Nothing is animated or simulated; the components keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, int> mIntegers = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // No animation is played.
        public void Play(string stateName)
        {
        }

        public void SetInteger(string name, int value)
        {
            mIntegers[name] = value;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController()
        {
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // The controllers hold no clips, so no name finds one.
        public AnimationClip this[string name]
        {
            get { return null; }
        }
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public float length { get { return 0f; } }

        // A copy; setting null clears the events.
        public AnimationEvent[] events
        {
            get { return mEvents.ToArray(); }
            set { mEvents = value == null ? new List<AnimationEvent>() : new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            mEvents.Add(evt);
        }
    }

    public class AnimationEvent
    {
        public AnimationEvent()
        {
        }

        public string stringParameter { get; set; }
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool mPlaying;

        public bool isPlaying { get { return mPlaying; } }
        public bool isStopped { get { return !mPlaying; } }

        public void Play()
        {
            mPlaying = true;
        }

        public void Stop()
        {
            mPlaying = false;
        }

        // No particles are simulated: alive while playing.
        public bool IsAlive(bool withChildren)
        {
            return mPlaying;
        }
    }
}
