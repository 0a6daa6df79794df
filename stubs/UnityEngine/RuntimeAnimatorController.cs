// Engine stand-in: UnityEngine.RuntimeAnimatorController (an animator controller asset: its states, each playing a clip, and the
// transitions between them). AddState and AddTransition are the editor's part: the host lays out each controller with them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public AnimationClip clip;
            public string next;
        }

        internal sealed class Transition
        {
            public string from;
            public string parameter;
            public bool value;
            public string to;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        // A state that plays clip; when the clip ends it goes on to next (to itself: it loops; null: it stays).
        // The first state added is the default one.
        public RuntimeAnimatorController AddState(string name, AnimationClip clip = null, string next = null)
        {
            states.Add(new State { name = name, clip = clip, next = next });
            return this;
        }

        // Goes to state `to` when the trigger or bool `parameter` is set ("!name": when the bool is false), from the state
        // `from`, or from any state when it is null. A trigger is used up by the transition it starts.
        public RuntimeAnimatorController AddTransition(string parameter, string to, string from = null)
        {
            bool value = !parameter.StartsWith("!");
            transitions.Add(new Transition { from = from, parameter = value ? parameter : parameter.Substring(1), value = value, to = to });
            return this;
        }

        internal State Find(string name)
        {
            return states.Find(s => s.name == name);
        }
    }
}
