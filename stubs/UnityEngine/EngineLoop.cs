// Stand-in for Unity's player loop (EngineLoop, driven by the host and tests), plus Time, Application, RuntimePlatform and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        enum Msg { Awake, OnEnable, Start, Update, OnDisable, OnDestroy }

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static List<GameObject> Roots => new List<GameObject>(roots);

        public static void RunFrame(float deltaTime)
        {
            // Time moves by the given step rather than by the wall clock, so each call is one
            // simulated frame of that length, however long it really takes.
            Time.Advance(deltaTime);
            foreach (var mb in live.ToArray())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Call(mb, Msg.Start); }
            foreach (var mb in live.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, Msg.Update);
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.Tweener.StepAll(deltaTime);
            for (int round = 0; round < 100; round++)
            {
                var due = pending.FindAll(p => p.due <= Time.now);
                if (due.Count == 0) break;
                pending.RemoveAll(p => p.due <= Time.now);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        public static void Reset()
        {
            for (int i = 0; i < 10 && roots.Count > 0; i++)
                foreach (var go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            live.Clear();
            coroutines.Clear();
            pending.Clear();
            DG.Tweening.Tweener.all.Clear();
            Time.Reset();
        }

        internal static void QueueDestroy(Object obj, float t) => pending.Add((obj, t <= 0 ? double.NegativeInfinity : Time.now + t));

        internal static void Changed(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
            foreach (var t in go.transform.children.ToArray()) if (t.go.activeInHierarchy) Activate(t.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
            foreach (var t in go.transform.children.ToArray()) if (t.go.m_Active) Deactivate(t.go);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; live.Add(mb); Call(mb, Msg.Awake); }
            if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, Msg.OnEnable); }
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, Msg.OnDisable); }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) Wake(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, Msg.OnDisable); }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                if (go.transform.parentRaw is Transform p) p.children.Remove(go.transform); else roots.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                KillComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray()) KillComponent(c);
            foreach (var t in go.transform.children.ToArray()) Kill(t.go);
            go.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.awoken) { Call(mb, Msg.OnDestroy); live.Remove(mb); }
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            if (c.Step()) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static void Call(MonoBehaviour mb, Msg m)
        {
            var type = mb.GetType();
            if (!messages.TryGetValue(type, out var ms))
            {
                ms = new MethodInfo[6];
                foreach (Msg k in Enum.GetValues(typeof(Msg)))
                    for (var b = type; b != typeof(MonoBehaviour) && ms[(int)k] == null; b = b.BaseType)
                        ms[(int)k] = b.GetMethod(k.ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[type] = ms;
            }
            var mi = ms[(int)m];
            if (mi == null) return;
            try
            {
                if (mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (Exception ex) { Debug.LogError(ex.ToString()); }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// In this stub this is the same as simulated time. In Unity it counts real seconds since
        /// startup, independent of frames and time scale.
        /// </summary>
        public static float realtimeSinceStartup => (float)now;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt; now += dt; }
        internal static void Reset() { now = 0; deltaTime = 0; frameCount = 0; }
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android in this stub on any machine; Unity reports the platform actually
        /// running, such as WindowsEditor in the editor.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);
    }
}
