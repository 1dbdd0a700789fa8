// Stand-in for the Unity engine's player loop, written from the game's calls. Not part of the
// real engine's API: it is what a built game gets from the engine, made callable.
//
// Public use (the player program and the tests):
//   Engine.Step(float deltaTime)          one frame: FixedUpdate steps, Start for new scripts,
//                                          Update, coroutines and Invoke timers, LateUpdate,
//                                          WaitForEndOfFrame coroutines, pending Destroy, level load.
//   Engine.Run(float seconds, float frameTime = 1/30, bool realTime = true)
//                                          frames until the time given has passed (game time) or
//                                          the game quits; realTime paces the frames to the clock.
//   Engine.RunUntil(Func<bool> done, float timeoutSeconds, float frameTime = 1/30)
//                                          frames, paced to the clock, until done() or the timeout
//                                          (real seconds); returns done().
//   Engine.SendToAll(string message, object arg = null)
//                                          a message to every script (e.g. OnApplicationPause).
//   Engine.HasQuit                         Application.Quit was called and OnApplicationQuit sent.
//   Engine.LevelNames                      the build's level names by index (LoadLevel(int)).
//   Engine.Reset()                         drops every object and timer, lets the pointer go and sets
//                                          the clock to zero.
//
// Script messages (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
// OnLevelWasLoaded, OnApplicationPause, OnApplicationQuit, and SendMessage names) are found by
// reflection on the script's class and its bases, public or not. An exception thrown by one is
// logged as the engine logs it and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static string s_pendingLevel;
        static int s_pendingLevelIndex = -1;
        static AsyncOperation s_pendingLevelOp;

        internal static bool s_quitRequested;
        static bool s_hasQuit;

        // The build's levels by index; a level loaded by an unknown name is added at the end.
        public static readonly List<string> LevelNames = new List<string>();

        public static bool HasQuit { get { return s_hasQuit; } }

        // ---- The frame ----

        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);

            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                RunStarts();
                CallAll("FixedUpdate");
            }

            RunStarts();
            CallAll("Update");
            ResumeCoroutines(Coroutine.Wait.Frame);
            RunInvokes();
            RunStarts();
            CallAll("LateUpdate");
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);

            RunDestroyQueue();
            if (s_pendingLevel != null) LoadPendingLevel();

            if (s_quitRequested && !s_hasQuit)
            {
                s_hasQuit = true;
                SendToAll("OnApplicationQuit", null);
            }
        }

        public static void Run(float seconds, float frameTime = 1f / 30f, bool realTime = true)
        {
            float end = Time.time + seconds;
            while (!s_hasQuit && Time.time < end)
            {
                double started = Time.realtimeSinceStartup;
                Step(frameTime);
                if (realTime) Pace(started, frameTime);
            }
        }

        public static bool RunUntil(Func<bool> done, float timeoutSeconds, float frameTime = 1f / 30f)
        {
            double deadline = Time.realtimeSinceStartup + timeoutSeconds;
            while (!done() && !s_hasQuit && Time.realtimeSinceStartup < deadline)
            {
                double started = Time.realtimeSinceStartup;
                Step(frameTime);
                Pace(started, frameTime);
            }
            return done();
        }

        static void Pace(double started, float frameTime)
        {
            double left = frameTime - (Time.realtimeSinceStartup - started);
            if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_all.ToArray()) Wipe(go);
            GameObject.s_all.Clear();
            s_behaviours.Clear();
            s_pendingStart.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_pendingLevel = null;
            s_pendingLevelOp = null;
            s_quitRequested = false;
            s_hasQuit = false;
            Application.s_loadedLevelName = "";
            Application.s_loadedLevel = 0;
            Time.ResetClock();
            Input.ResetPointer();
        }

        static void Wipe(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_started || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
                CallMessage(mb, message, null);
            }
        }

        static void RunStarts()
        {
            while (s_pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_pendingStart.ToArray();
                s_pendingStart.Clear();
                bool ranAny = false;
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_destroyed || mb.m_started) continue;
                    if (!mb.m_enabled || !mb.gameObject.activeInHierarchy)
                    {
                        continue; // asked again when it is enabled or activated
                    }
                    mb.m_started = true;
                    ranAny = true;
                    CallMessage(mb, "Start", null);
                }
                if (!ranAny) break;
            }
        }

        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
                CallMessage(mb, message, arg);
            }
        }

        // ---- Activation ----

        // The object has just become active in the hierarchy: wake what is in it.
        internal static void Activate(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Activate(child.gameObject);
        }

        // Awake once, then OnEnable if enabled, and Start before its first Update; an Animation plays
        // its default clip if it plays automatically.
        internal static void Wake(Component c)
        {
            Animation animation = c as Animation;
            if (animation != null && animation.enabled && animation.playAutomatically && c.gameObject.activeInHierarchy) animation.Play();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_destroyed) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                CallMessage(mb, "Awake", null);
            }
            if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                CallMessage(mb, "OnEnable", null);
                if (!mb.m_started) s_pendingStart.Add(mb);
            }
        }

        // The object has just stopped being active in the hierarchy.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed || !mb.m_awoken) continue;
                StopAllCoroutines(mb);
                if (mb.m_enabled) CallMessage(mb, "OnDisable", null);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_enabled)
            {
                CallMessage(mb, "OnEnable", null);
                if (!mb.m_started) s_pendingStart.Add(mb);
            }
            else
            {
                CallMessage(mb, "OnDisable", null);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroyQueue()
        {
            if (s_destroyQueue.Count == 0) return;
            KeyValuePair<Object, float>[] queue = s_destroyQueue.ToArray();
            s_destroyQueue.Clear();
            foreach (KeyValuePair<Object, float> entry in queue)
            {
                if (entry.Value <= Time.time) DestroyNow(entry.Key);
                else s_destroyQueue.Add(entry);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                Transform parent = go.transform.m_parent;
                if (parent != null) parent.m_children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken)
                {
                    if (mb.m_enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnDisable", null);
                    CallMessage(mb, "OnDestroy", null);
                }
                Forget(c);
                if (c.gameObject != null) c.gameObject.m_components.Remove(c);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy", null);
            }
            foreach (Component c in go.m_components) Forget(c);
            go.m_destroyed = true;
            GameObject.s_all.Remove(go);
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_behaviours.Remove(mb);
            s_pendingStart.Remove(mb);
            StopAllCoroutines(mb);
            CancelInvoke(mb, null);
        }

        // ---- Levels ----

        internal static AsyncOperation RequestLoadLevel(string name, int index)
        {
            if (name == null)
            {
                // An index outside LevelNames loads a level named "" in this stub, whereas Unity
                // logs an error that the level is not in the build settings and loads nothing.
                name = index >= 0 && index < LevelNames.Count ? LevelNames[index] : "";
            }
            else
            {
                // A name not yet in LevelNames is appended and loaded in this stub, whereas Unity
                // logs an error that the level is not in the build settings and loads nothing.
                index = LevelNames.IndexOf(name);
                if (index < 0)
                {
                    LevelNames.Add(name);
                    index = LevelNames.Count - 1;
                }
            }
            s_pendingLevel = name;
            s_pendingLevelIndex = index;
            s_pendingLevelOp = new AsyncOperation();
            return s_pendingLevelOp;
        }

        // Everything not kept by DontDestroyOnLoad goes; the new level itself is empty.
        static void LoadPendingLevel()
        {
            string name = s_pendingLevel;
            int index = s_pendingLevelIndex;
            AsyncOperation op = s_pendingLevelOp;
            s_pendingLevel = null;
            s_pendingLevelOp = null;
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go.m_destroyed || go.transform.m_parent != null || go.m_keepOnLoad) continue;
                DestroyNow(go);
            }
            Application.s_loadedLevelName = name;
            Application.s_loadedLevel = index;
            Time.LevelLoaded();
            Debug.Log("Loaded level '" + name + "' (" + index + ")");
            SendToAll("OnLevelWasLoaded", index);
            // The operation is done at the end of the frame that asked for it, LoadLevelAsync
            // included; in Unity an asynchronous load goes on in the background over later frames.
            op.Finish();
        }

        // ---- Messages ----

        internal static Type FindComponentType(string className)
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t))
                        return t;
                }
            }
            return null;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                }
                if (found != null) break;
            }
            byName[name] = found;
            return found;
        }

        // Calls the script's method of that name, if it has one; an IEnumerator result runs as a coroutine.
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            object result;
            if (!Call(mb, m, arg, out result)) return true;
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb.m_destroyed) StartCoroutine(mb, routine, name);
            return true;
        }

        static bool Call(MonoBehaviour mb, MethodInfo m, object arg, out object result)
        {
            result = null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null) args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                else if (pt.IsInstanceOfType(arg)) args = new object[] { arg };
                else
                {
                    Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": wrong argument type " + arg.GetType().Name);
                    return false;
                }
            }
            try
            {
                result = m.Invoke(mb, args);
                return true;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
                return false;
            }
        }

        internal static bool SendMessageToObject(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                received |= CallMessage(mb, name, arg);
            }
            return received;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            object result;
            Call(mb, m, arg, out result);
            return result as IEnumerator;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(mb, routine, name);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            if (s_coroutines.Count == 0) return;
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_queuedIn == Time.frameCount && phase == Coroutine.Wait.Frame) continue;
                if (!IsReady(co, phase)) continue;
                Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        static bool IsReady(Coroutine co, Coroutine.Wait phase)
        {
            switch (co.m_wait)
            {
                case Coroutine.Wait.Frame:
                    return phase == Coroutine.Wait.Frame;
                case Coroutine.Wait.Seconds:
                    return phase == Coroutine.Wait.Frame && Time.time >= co.m_until;
                case Coroutine.Wait.EndOfFrame:
                    return phase == Coroutine.Wait.EndOfFrame;
                case Coroutine.Wait.Other:
                    return phase == Coroutine.Wait.Frame && co.m_waitDone();
            }
            return false;
        }

        // Runs the routine (and any routine it yields) up to its next yield, and notes what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.Finish();
                    return;
                }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_owner);
                    co.Finish();
                    return;
                }
                if (co.m_done) return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) co.Finish();
                    continue;
                }
                object current = top.Current;
                co.m_queuedIn = Time.frameCount;
                co.m_waitDone = null;
                if (current == null)
                {
                    co.m_wait = Coroutine.Wait.Frame;
                }
                else if (current is WaitForSeconds)
                {
                    co.m_wait = Coroutine.Wait.Seconds;
                    co.m_until = Time.time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.m_wait = Coroutine.Wait.EndOfFrame;
                }
                else if (current is Coroutine)
                {
                    Coroutine other = (Coroutine)current;
                    if (other.m_done) continue;
                    co.m_wait = Coroutine.Wait.Other;
                    co.m_waitDone = () => other.m_done;
                }
                else if (current is IEnumerator)
                {
                    co.m_stack.Push((IEnumerator)current);
                    continue;
                }
                else if (current is WWW)
                {
                    WWW www = (WWW)current;
                    co.m_wait = Coroutine.Wait.Other;
                    co.m_waitDone = () => www.isDone;
                }
                else if (current is AsyncOperation)
                {
                    AsyncOperation op = (AsyncOperation)current;
                    co.m_wait = Coroutine.Wait.Other;
                    co.m_waitDone = () => op.isDone;
                }
                else
                {
                    co.m_wait = Coroutine.Wait.Frame;
                }
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine, Coroutine coroutine, string name)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || !ReferenceEquals(co.m_owner, mb)) continue;
                if (routine != null && ReferenceEquals(co.m_routine, routine)
                    || coroutine != null && ReferenceEquals(co, coroutine)
                    || name != null && co.m_name == name)
                    co.Finish();
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, mb)) co.Finish();
        }

        // ---- Invoke ----

        sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeatRate)
        {
            s_invokes.Add(new InvokeTimer { owner = mb, method = method, due = Time.time + delay, repeat = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(t => ReferenceEquals(t.owner, mb) && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_invokes.Exists(t => ReferenceEquals(t.owner, mb) && (method == null || t.method == method));
        }

        static void RunInvokes()
        {
            if (s_invokes.Count == 0) return;
            foreach (InvokeTimer t in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(t) || Time.time < t.due) continue;
                if (t.owner.m_destroyed)
                {
                    s_invokes.Remove(t);
                    continue;
                }
                if (t.repeat >= 0f) t.due += Math.Max(t.repeat, 0.0001f);
                else s_invokes.Remove(t);
                if (t.owner.gameObject.activeInHierarchy && !CallMessage(t.owner, t.method, null))
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }
    }
}
