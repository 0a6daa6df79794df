// Engine stand-in: UnityEngine.Animator (parameters, the states and transitions of its controller, and each state's clip
// played for its length, sending the clip's events by name to the components of its object and setting what its Is Active
// curves set; nothing else is animated).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField] private bool m_ApplyRootMotion;

        // Runtime state, fresh on a clone as in Unity, and reset when the animator is disabled or its object made
        // inactive. Triggers are bools that stay set until a transition uses them up, or ResetTrigger.
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private string m_State = "Base Layer.Idle";
        private float m_StateTime;
        private float m_Speed = 1f;
        private bool m_Entered;
        private RuntimeAnimatorController.State m_Current;
        private AnimationClip.Cue[] m_Cues = new AnimationClip.Cue[0];
        private int m_NextCue;
        private int m_Entries;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public AnimatorUpdateMode updateMode
        {
            get { return m_UpdateMode; }
            set { m_UpdateMode = value; }
        }

        /// <summary>
        /// The value is only stored. Nothing in this stub moves the object from its clips, as root
        /// motion does in Unity.
        /// </summary>
        public bool applyRootMotion
        {
            get { return m_ApplyRootMotion; }
            set { m_ApplyRootMotion = value; }
        }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>
        /// Parameters are never checked against the controller here. An unknown name is stored, or
        /// read as false or 0, without the warning Unity logs for a parameter that does not exist.
        /// </summary>
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { if (Playing()) { m_Triggers.Add(id); m_Bools[id] = true; } }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Bools[id] = false; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { if (Playing()) { m_Bools[id] = value; } }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { if (Playing()) { m_Ints[id] = value; } }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; m_Ints.TryGetValue(id, out v); return v; }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { if (Playing()) { m_Floats[id] = value; } }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; m_Floats.TryGetValue(id, out v); return v; }

        // A name without a layer prefix means "Base Layer.<name>". Only the base layer is tracked. With no time given, a
        // state that plays already goes on.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
            if (float.IsNegativeInfinity(normalizedTime) && m_Entered && full == m_State)
            {
                return;
            }
            Enter(full.Substring(full.IndexOf('.') + 1), float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
            m_State = full;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The state is entered at once and transitionDuration is ignored, whereas in Unity the
            // change blends over that time.
            Play(stateName, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored, and the base layer's state is the one reported.
            int dot = m_State.LastIndexOf('.');
            float length = m_Current != null && m_Current.clip != null ? m_Current.clip.length : 1f;
            return new AnimatorStateInfo(StringToHash(m_State), StringToHash(m_State.Substring(dot + 1)),
                length > 0f ? m_StateTime / length : 1f, length);
        }

        public bool IsInTransition(int layerIndex)
        {
            // This returns false here even right after CrossFade, whereas Unity reports true while
            // a transition is blending.
            return false;
        }

        /// <summary>
        /// This body is empty, unlike Unity, where StartPlayback puts the animator into playback of
        /// recorded frames and StopPlayback leaves that mode.
        /// </summary>
        public void StartPlayback()
        {
        }

        public void StopPlayback()
        {
        }

        private bool Playing()
        {
            if (gameObject != null && !gameObject.isAsset && !isActiveAndEnabled)
            {
                Debug.LogWarning("Animator is not playing an AnimatorController: " + name + " is inactive");
                return false;
            }
            return true;
        }

        // Disabled or made inactive: back to the default state with every parameter cleared, as the engine does.
        internal void ResetState()
        {
            m_Bools.Clear();
            m_Triggers.Clear();
            m_Ints.Clear();
            m_Floats.Clear();
            m_Entered = false;
            m_Current = null;
            m_Cues = new AnimationClip.Cue[0];
            m_State = "Base Layer.Idle";
            m_StateTime = 0f;
            m_Entries++;
        }

        private void Enter(string state, float normalizedTime)
        {
            m_Entered = true;
            m_Entries++;
            m_State = "Base Layer." + state;
            m_Current = m_Controller != null ? m_Controller.Find(state) : null;
            AnimationClip clip = m_Current != null ? m_Current.clip : null;
            m_Cues = clip != null ? clip.cues : new AnimationClip.Cue[0];
            m_StateTime = clip != null ? normalizedTime * clip.length : normalizedTime;
            m_NextCue = 0;
            while (m_NextCue < m_Cues.Length && m_Cues[m_NextCue].time < m_StateTime)
            {
                m_NextCue++;
            }
        }

        // The frame's animation step, after Update: the default state on the first one, a transition whose condition
        // holds, then the clip's time (scaled, or unscaled in that mode) with the events it passes, and at its end the
        // next state.
        internal void Tick()
        {
            if (m_Controller == null || !isActiveAndEnabled)
            {
                return;
            }
            if (!m_Entered)
            {
                Enter(m_Controller.states.Count > 0 ? m_Controller.states[0].name : "Idle", 0f);
            }
            Transit();
            if (m_Current == null || m_Current.clip == null)
            {
                return;
            }
            // AnimatePhysics is stepped like Normal here, with the frame's deltaTime, whereas
            // Unity steps it with the physics update.
            float dt = m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            m_StateTime += dt * m_Speed;
            int entry = m_Entries;
            while (m_NextCue < m_Cues.Length && m_Cues[m_NextCue].time <= m_StateTime)
            {
                AnimationClip.Cue cue = m_Cues[m_NextCue++];
                if (cue.evt != null)
                {
                    Fire(cue.evt);
                }
                else
                {
                    Transform target = cue.path == "" ? transform
                        : cue.path.StartsWith("../") ? transform.parent.Find(cue.path.Substring(3)) : transform.Find(cue.path);
                    if (target != null)
                    {
                        target.gameObject.SetActive(cue.active);
                    }
                }
                if (entry != m_Entries || !isActiveAndEnabled)
                {
                    return;
                }
            }
            if (m_StateTime >= m_Current.clip.length && m_Current.next != null)
            {
                Enter(m_Current.next, 0f);
            }
        }

        private void Transit()
        {
            string current = m_State.Substring(m_State.IndexOf('.') + 1);
            foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
            {
                int id = StringToHash(t.parameter);
                bool trigger = m_Triggers.Contains(id);
                if ((t.from != null && t.from != current) || GetBool(id) != t.value || (!trigger && t.to == current))
                {
                    continue;
                }
                if (trigger)
                {
                    m_Bools[id] = false;
                }
                Enter(t.to, 0f);
                return;
            }
        }

        // An event calls its method on each component of this object, with the parameter its type takes.
        private void Fire(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                MethodInfo m = mb != null && !mb.destroyed ? Messages.Find(mb.GetType(), e.functionName, true) : null;
                if (m == null)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                Type t = ps.Length == 1 ? ps[0].ParameterType : null;
                object arg = t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter
                    : t == typeof(string) ? e.stringParameter : (object)(t == typeof(AnimationEvent) ? e : null);
                Messages.Send(mb, e.functionName, arg, true);
            }
            if (!received)
            {
                Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver on " + name);
            }
        }

        // CRC-32 of the UTF-8 bytes: stable, and equal for equal strings.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }
    }
}
