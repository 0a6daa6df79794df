// Engine stand-in: the scene behind EngineHost (roots, lifecycle messages, destroys, invokes, scene loads, the frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Runtime
    {
        private sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public int frame;
        }

        private sealed class DelayedDestroy
        {
            public Object target;
            public double at;
        }

        [ThreadStatic] private static int buildingAsset;
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Animator> animators = new List<Animator>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<DelayedDestroy> delayedDestroys = new List<DelayedDestroy>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static string pendingLevel;
        internal static bool quitRequested;
        internal static bool quitDone;
        internal static Exception lastException;

        // While a scene builder runs, its objects wait, as assets, until the whole scene stands; then they wake.
        private static List<GameObject> sceneObjects;

        internal static bool BuildingAsset
        {
            get { return buildingAsset > 0 || sceneObjects != null; }
        }

        internal static void Created(GameObject go)
        {
            if (sceneObjects != null && buildingAsset == 0)
            {
                sceneObjects.Add(go);
            }
        }

        internal static void Report(Exception e, string where)
        {
            lastException = e;
            Debug.LogError("Exception in " + where + ": " + e);
        }

        // ---- objects in the scene ----

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !go.destroyed && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (roots.Remove(go))
            {
                roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
            }
        }

        internal static GameObject[] Roots()
        {
            return roots.ToArray();
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            Stack<Transform> stack = new Stack<Transform>();
            GameObject[] rs = roots.ToArray();
            for (int i = rs.Length - 1; i >= 0; i--)
            {
                stack.Push(rs[i].transform);
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.destroyed)
                {
                    continue;
                }
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.children[i]);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Subtree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                yield return mb;
            }
        }

        // Objects made while a prefab is built are assets: not in the scene, no messages.
        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            buildingAsset++;
            GameObject go;
            try
            {
                go = build();
            }
            finally
            {
                buildingAsset--;
            }
            roots.Remove(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
            }
            behaviours.RemoveAll(b => b.gameObject.isAsset);
            animators.RemoveAll(a => a.gameObject.isAsset);
            return go;
        }

        // A finished clone joins the scene.
        internal static void Register(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = false;
            }
            foreach (MonoBehaviour mb in Subtree(root))
            {
                behaviours.Add(mb);
            }
            animators.AddRange(root.GetComponentsInChildren<Animator>(true));
            if (root.transform.parent == null)
            {
                AddRoot(root);
            }
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is Animator && !c.gameObject.isAsset)
            {
                animators.Add((Animator)c);
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.isAsset)
            {
                return;
            }
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy)
            {
                Awaken(mb);
            }
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake", null, false);
            }
            if (mb.enabled && !mb.running && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.running = true;
                Messages.Send(mb, "OnEnable", null, false);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.running)
            {
                mb.running = false;
                Messages.Send(mb, "OnDisable", null, false);
            }
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (go.isAsset || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (was == now)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (mb != null && !mb.destroyed)
                {
                    Awaken(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (c is Animator)
                {
                    ((Animator)c).ResetState();
                }
                if (mb != null && !mb.destroyed)
                {
                    Disable(mb);
                    Coroutine.Stop(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (go == null || go.isAsset || mb.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Awaken(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                delayedDestroys.Add(new DelayedDestroy { target = obj, at = Time.exactTime + delay });
            }
            else if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the Transform of " + c.name + " is not allowed");
            }
            else if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !c.gameObject.isAsset)
                {
                    Disable(mb);
                    Coroutine.Stop(mb, co => true);
                    if (mb.awoken)
                    {
                        Messages.Send(mb, "OnDestroy", null, false);
                    }
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            bool scene = !go.isAsset;
            if (scene && go.activeInHierarchy)
            {
                Deactivate(go);
            }
            MonoBehaviour[] mbs = go.GetComponentsInChildren<MonoBehaviour>(true);
            foreach (MonoBehaviour mb in mbs)
            {
                Coroutine.Stop(mb, co => true);
                if (scene && mb.awoken && !mb.destroyed)
                {
                    Messages.Send(mb, "OnDestroy", null, false);
                }
            }
            Transform t = go.transform;
            if (t.parent != null)
            {
                t.parent.children.Remove(t);
            }
            roots.Remove(go);
            foreach (Transform d in go.GetComponentsInChildren<Transform>(true))
            {
                d.gameObject.destroyed = true;
                foreach (Component c in d.gameObject.components)
                {
                    c.destroyed = true;
                }
            }
        }

        private static void ProcessDestroys()
        {
            double now = Time.exactTime;
            foreach (DelayedDestroy d in delayedDestroys.ToArray())
            {
                if (now >= d.at - 1e-6)
                {
                    delayedDestroys.Remove(d);
                    QueueDestroy(d.target, 0f);
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, at = Time.exactTime + delay, frame = Time.frameCount });
        }

        private static void RunInvokes()
        {
            double now = Time.exactTime;
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (Object.IsNull(call.owner))
                {
                    invokes.Remove(call);
                }
                else if (Time.frameCount > call.frame && now >= call.at - 1e-6)
                {
                    invokes.Remove(call);
                    if (!Messages.Send(call.owner, call.method, null, false))
                    {
                        Debug.LogError("Invoke: no method " + call.method + " on " + call.owner.GetType().Name);
                    }
                }
            }
        }

        // ---- scenes ----

        internal static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name))
            {
                sceneOrder.Add(name);
            }
            scenes[name] = build;
        }

        internal static bool HasScene(string name)
        {
            if (name != null && scenes.ContainsKey(name))
            {
                return true;
            }
            Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered with EngineHost.RegisterScene");
            return false;
        }

        internal static void RequestLevel(string name)
        {
            if (HasScene(name))
            {
                pendingLevel = name;
            }
        }

        internal static void RequestLevelAsync(AsyncOperation op)
        {
            loads.Add(op);
        }

        /// <summary>
        /// Scenes here are builder callbacks from RegisterScene, and loadedLevel is the scene's
        /// place in registration order, unlike Unity, where it is the scene's build index from the
        /// build settings.
        /// </summary>
        internal static void LoadLevelNow(string name)
        {
            if (!HasScene(name))
            {
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.dontDestroyOnLoad)
                {
                    DestroyNow(root);
                }
            }
            int index = sceneOrder.IndexOf(name);
            Application.loadedLevelName = name;
            Application.loadedLevel = index;
            sceneObjects = new List<GameObject>();
            List<GameObject> built = sceneObjects;
            try
            {
                scenes[name]();
            }
            finally
            {
                sceneObjects = null;
            }
            foreach (GameObject go in built)
            {
                Transform parent = go.transform.parent;
                if (!go.destroyed && go.isAsset && (parent == null || !parent.gameObject.isAsset))
                {
                    Register(go);
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Messages.Send(mb, "OnLevelWasLoaded", index, true);
                }
            }
        }

        private static void RunLoads()
        {
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(name);
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    // Progress rises by fixed steps, from 0 to 0.45 to 0.9 over two frames, and
                    // the scene loads on a later frame once activation is allowed, unlike Unity,
                    // where progress follows the actual loading.
                    op.progress = Math.Min(0.9f, op.progress + 0.45f);
                }
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    LoadLevelNow(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.running && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start", null, false);
                }
            }
            // FixedUpdate and the trigger checks run exactly once per frame while time runs,
            // unlike Unity, which runs them zero or more times per frame depending on the fixed
            // timestep.
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate");
                Triggers.Run();
            }
            CallAll("Update");
            RunInvokes();
            Coroutine.Run(false);
            animators.RemoveAll(a => a.destroyed);
            foreach (Animator a in animators.ToArray())
            {
                a.Tick();
            }
            CallAll("LateUpdate");
            // OnGUI is sent once per frame here, unlike Unity, which calls it once for each GUI
            // event, such as layout and repaint.
            CallAll("OnGUI");
            Coroutine.Run(true);
            ProcessDestroys();
            RunLoads();
            ProcessDestroys();
            if (quitRequested && !quitDone)
            {
                Quit();
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.running && mb.started && !mb.destroyed)
                {
                    Messages.Send(mb, message, null, false);
                }
            }
        }

        internal static void SendToAll(string message, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Messages.Send(mb, message, arg, hasArg);
                }
            }
        }

        internal static void Quit()
        {
            quitDone = true;
            SendToAll("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            animators.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            invokes.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            loads.Clear();
            pendingLevel = null;
            quitRequested = false;
            quitDone = false;
            lastException = null;
            Coroutine.Clear();
            Triggers.Clear();
            Resources.Clear();
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            PlayerPrefs.Reload();
        }
    }
}
