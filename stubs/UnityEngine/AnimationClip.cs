// Engine stand-in: UnityEngine.AnimationClip (a clip's length, its events, and its Is Active curves; nothing else is
// animated). The host sets the length, as the editor's clip would have it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // What the clip does at a time: an event, or an object under the animator's (by path) made active or inactive.
        internal sealed class Cue
        {
            public float time;
            public AnimationEvent evt;
            public string path;
            public bool active;
        }

        private readonly List<Cue> m_Cues = new List<Cue>();

        public float length { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            Add(new Cue { time = evt.time, evt = evt });
        }

        // Only a GameObject's "m_IsActive" is kept: each key sets the object at relativePath active (value not 0) at its time.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (type != typeof(GameObject) || propertyName != "m_IsActive")
            {
                return;
            }
            foreach (Keyframe k in curve.keys)
            {
                Add(new Cue { time = k.time, path = relativePath, active = k.value != 0f });
            }
        }

        internal Cue[] cues
        {
            get { return m_Cues.ToArray(); }
        }

        private void Add(Cue cue)
        {
            int i = m_Cues.FindLastIndex(c => c.time <= cue.time);
            m_Cues.Insert(i + 1, cue);
        }
    }
}
