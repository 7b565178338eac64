// Stand-in for the Unity engine: the legacy Animation component, AnimationState and AnimationClip. Clips have a
// name and a length but no curves: playing one moves nothing, it only runs for the clip's length of game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds (the host gives it when it makes the clip).</summary>
        public float length { get; set; }

        /// <summary>Would pose the object as at the given time; the clip has no curves, so nothing changes.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    /// <summary>One clip's play state in an Animation: its time runs on with Time.time while it plays.</summary>
    public class AnimationState
    {
        private float m_Time;
        private float m_Since;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        internal bool playing;

        public AnimationClip clip { get; }
        public string name { get; }
        public float speed { get; set; } = 1f;
        public float length => clip.length;

        public float time
        {
            get { return playing ? m_Time + (Time.time - m_Since) * speed : m_Time; }
            set { m_Time = value; m_Since = Time.time; }
        }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private List<AnimationClip> m_Animations = new List<AnimationClip>();

        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        private AnimationState m_Playing;

        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        /// <summary>The state of the clip with that name (among the added clips and the default clip), or null.</summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!m_States.TryGetValue(name, out AnimationState state))
                {
                    AnimationClip found = m_Animations.Find(c => c != null && c.name == name);
                    if (found == null && m_Animation != null && m_Animation.name == name)
                    {
                        found = m_Animation;
                    }
                    if (found == null)
                    {
                        return null;
                    }
                    state = new AnimationState(found, name);
                    m_States.Add(name, state);
                }
                return state;
            }
        }

        /// <summary>True while the last clip played has not yet run its length.</summary>
        public bool isPlaying => m_Playing != null && m_Playing.time < m_Playing.length;

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Animations.Add(clip);
            m_States[newName] = new AnimationState(clip, newName);
        }

        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        /// <summary>Plays the named clip from its state's time (from the start if it had run out), stopping any other.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (state == m_Playing && isPlaying)
            {
                return true;
            }
            if (m_Playing != state)
            {
                Stop();
            }
            float from = state.time;
            state.playing = true;
            state.time = from >= state.length ? 0f : from;
            m_Playing = state;
            return true;
        }

        /// <summary>Stops the playing clip and sets its time back to 0.</summary>
        public void Stop()
        {
            if (m_Playing != null)
            {
                m_Playing.playing = false;
                m_Playing.time = 0f;
                m_Playing = null;
            }
        }

        /// <summary>Sets every clip's time back to 0.</summary>
        public void Rewind()
        {
            foreach (AnimationState state in m_States.Values)
            {
                state.time = 0f;
            }
        }
    }
}
