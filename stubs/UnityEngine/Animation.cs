// Stand-in for Unity's legacy Animation component (Unity engine): holds its clips, each with its
// state, and which clip plays; it moves nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void AddClip(AnimationClip clip, string newName) => m_states.Add(new AnimationState { clip = clip, name = newName });

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play() => isPlaying = clip != null;

        public IEnumerator GetEnumerator() => m_states.ToList().GetEnumerator();
    }
}
