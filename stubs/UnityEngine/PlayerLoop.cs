// Stand-in for Unity's engine types: the player loop. The host calls Frame once per frame; it sends the
// messages (found by name, as Unity does), resumes coroutines, runs Invoke calls and destroys objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static string activeScene = "";
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeatRate;
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.RunPendingLoads();
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each(mb => mb.fixedUpdate);
                Time.inFixedStep = false;
            }
            Each(mb => mb.update);
            RunInvokes();
            ResumeCoroutines(false);
            Each(mb => mb.lateUpdate);
            ResumeCoroutines(true);
            RunDestroyQueue();
            gameObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.transform.parent is null) DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            fixedTime = 0f;
            activeScene = "";
            Time.Reset();
            SceneManager.pending.Clear();
            PlayerPrefs.cache = null;
            // Cached assets die with the run, so what still holds one (e.g. Library<T>.Instance) loads afresh.
            foreach (Object asset in Resources.cache.Values) asset.destroyed = true;
            Resources.cache.Clear();
            Application.quitRequested = false;
        }

        // Live GameObjects that pass the filter, each followed by its components.
        internal static IEnumerable<Object> Objects(Func<GameObject, bool> filter)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || !filter(go)) continue;
                yield return go;
                foreach (Component c in go.components.ToArray()) yield return c;
            }
        }

        // Messages: a parameterless method of that name, any access, in the class or a base class.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        static object Call(MonoBehaviour mb, MethodInfo m)
        {
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, mb);
                return null;
            }
        }

        internal static bool Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m);
            return m != null;
        }

        internal static void Register(Component c)
        {
            if (c is not MonoBehaviour mb || c.gameObject.isAsset) return;
            Type t = mb.GetType();
            mb.fixedUpdate = FindMethod(t, "FixedUpdate");
            mb.update = FindMethod(t, "Update");
            mb.lateUpdate = FindMethod(t, "LateUpdate");
            behaviours.Add(mb);
        }

        // Awake once, then OnEnable when enabled, as an object becomes active in the hierarchy.
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject.isAsset || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else Disable(mb);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.isAsset || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go);
            else if (!now && was) Deactivate(go, true);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (go.activeInHierarchy) Awaken(mb);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        // Disabling stops the object's coroutines, as in Unity.
        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.active) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject, false);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (!go.isAsset && go.activeInHierarchy) Deactivate(go, true);
                    DestroyTree(go);
                    go.transform.parent?.children.RemoveAll(c => ReferenceEquals(c, go.transform));
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.", t);
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) Retire(mb);
                    c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Retire(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
            Disable(mb);
            if (mb.awoken) Send(mb, "OnDestroy");
        }

        static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Retire(mb);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        static void RunDestroyQueue()
        {
            while (true)
            {
                var due = destroyQueue.FindAll(d => d.time <= Time.time);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.onEnableCalled || mb.destroyed) continue;
                    any = mb.started = true;
                    MethodInfo start = FindMethod(mb.GetType(), "Start");
                    if (start != null && Call(mb, start) is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        static void Each(Func<MonoBehaviour, MethodInfo> message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = message(mb);
                if (m != null && mb.started && mb.onEnableCalled && !mb.destroyed) Call(mb, m);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.time) continue;
                if (i.repeatRate > 0f) i.time += i.repeatRate;
                else invokes.Remove(i);
                if (!Send(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb) => coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, mb));

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested and the parent goes on when it ends.
        static void Step(Coroutine c)
        {
            c.waitingFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    c.done = true;
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = top.Current;
                c.frame = Time.frameCount;
                if (c.waitingFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready;
                if (c.waitingFor is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || c.frame >= Time.frameCount) ready = false;
                else if (c.waitingFor is WaitForSeconds) ready = Time.time >= c.resumeAt;
                else if (c.waitingFor is Coroutine other) ready = other.done;
                else if (c.waitingFor is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
