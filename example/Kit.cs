// Building blocks for the scene and prefab builders: what the editor does when a scene is laid out.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Kit
    {
        // A plain object, under parent if given.
        public static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // A UI object: its transform is a RectTransform.
        public static GameObject UI(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // The UI object at a '/' path under root, made where missing.
        public static GameObject Path(Transform root, string path)
        {
            Transform at = root;
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = at.Find(part);
                at = next != null ? next : UI(part, at).transform;
            }
            return at.gameObject;
        }

        public static T Add<T>(Transform root, string path) where T : Component
        {
            GameObject go = Path(root, path);
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        public static Text Text(Transform root, string path, string text = "")
        {
            Text t = Add<Text>(root, path);
            t.text = text;
            return t;
        }

        // A button whose OnClick calls method (with an optional argument) on target, as the inspector wires it.
        public static Button Button(Transform root, string path, UnityEngine.Object target = null, string method = null, string argument = null)
        {
            Add<Image>(root, path);
            Button b = Add<Button>(root, path);
            if (target != null)
            {
                b.onClick.AddPersistentListener(target, method, argument);
            }
            return b;
        }

        // The Animator at path, playing controller (its states and transitions laid out with AddState and AddTransition).
        public static Animator Animator(Transform root, string path, RuntimeAnimatorController controller, AnimatorUpdateMode mode = AnimatorUpdateMode.Normal)
        {
            Animator a = Add<Animator>(root, path);
            a.runtimeAnimatorController = controller;
            a.updateMode = mode;
            return a;
        }

        // A clip of that length (seconds) that sends these events.
        public static AnimationClip Clip(float length, params AnimationEvent[] events)
        {
            AnimationClip clip = new AnimationClip { length = length };
            foreach (AnimationEvent e in events)
            {
                clip.AddEvent(e);
            }
            return clip;
        }

        // An animation event: the method called by name at time, with its int parameter if it takes one.
        public static AnimationEvent Event(float time, string function, int parameter = 0)
        {
            return new AnimationEvent { time = time, functionName = function, intParameter = parameter };
        }

        // The clip's Is Active key: at time it sets the object at path under the animator's ("" for its own, "../" first
        // for a sibling's) active or not.
        public static AnimationClip Active(this AnimationClip clip, string path, float time, bool active)
        {
            clip.SetCurve(path, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(time, active ? 1f : 0f)));
            return clip;
        }

        // An inspector field (public or private) set by name.
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }
    }
}
