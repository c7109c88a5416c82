// Stand-in for the Unity engine's player loop: the host drives frames, scene loads and resets through EngineHost.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly EngineSyncContext _sync = new EngineSyncContext();
        private static int _loading;

        internal static int FrameCount;
        internal static int EndOfFrameCount;
        /// <summary>
        /// Time here moves a fixed 1/60 s per Frame (frame 120 reads as 2.0 s), unlike Unity, where
        /// frame times follow the real clock.
        /// </summary>
        internal static double Now => FrameCount / 60.0;
        internal static bool Loading => _loading > 0;

        public static IReadOnlyList<GameObject> Objects => _objects.ToArray();

        internal static void Register(GameObject go) => _objects.Add(go);
        internal static void Unregister(GameObject go) => _objects.Remove(go);
        internal static void AddBehaviour(MonoBehaviour b) => _behaviours.Add(b);
        internal static void AddCoroutine(Coroutine c) => _coroutines.Add(c);
        internal static void RemoveCoroutine(Coroutine c) => _coroutines.Remove(c);

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.Where(c => c._owner == owner).ToList()) c.Stop();
        }

        /// <summary>Runs build with Awake/OnEnable deferred, then calls them in creation order on active objects.</summary>
        internal static void Load(Action build)
        {
            _loading++;
            try { build(); }
            finally { _loading--; }
            if (_loading > 0) return;
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (!b._destroyed && b._go.activeInHierarchy) b.Activate();
        }

        /// <summary>One frame of 1/60 s: scene load, time, posts, Start, Update, coroutines, LateUpdate, end of frame, input.</summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(_sync);
            SceneManager.RunPendingLoad();
            FrameCount++;
            Input.BeginFrame();
            _sync.RunPosted();
            _behaviours.RemoveAll(b => b._destroyed);
            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
                if (!b._started && !b._destroyed && b._enabledCalled)
                {
                    b._started = true;
                    if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (MonoBehaviour b in behaviours)
                if (b._started && !b._destroyed && b._enabledCalled) Send(b, "Update");
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.Ready()) c.Step();
            foreach (MonoBehaviour b in behaviours)
                if (b._started && !b._destroyed && b._enabledCalled) Send(b, "LateUpdate");
            EndOfFrameCount++;
            foreach (Coroutine c in _coroutines.ToArray())
                if (c.ReadyAtEndOfFrame && !c._done) c.Step();
            Input.EndFrame();
        }

        /// <summary>Destroys every object and clears engine state between runs; static fields of the program stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
                if (go.transform.parent == null) Object.DestroyImmediate(go);
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _loading = 0;
            FrameCount = EndOfFrameCount = 0;
            _sync.Clear();
            SceneManager.ResetState();
            Input.ResetState();
            EventSystem.ResetState();
            Application.ResetState();
            Screen.ResetState();
            PlayerPrefs.ResetState();
            RenderTexture.active = null;
            Graphics.lastTarget = null;
            UniversalDragDrop.DragDrop.Clear();
            Klak.Ndi.NdiSender._senders.Clear();
        }

        internal static object Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!_methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _methods[(type, message)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private sealed class EngineSyncContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback cb, object state)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));
            /// <summary>
            /// Send runs the callback at once on whatever thread calls it, unlike Unity's context,
            /// which runs it at once only on the main thread and otherwise queues it and blocks
            /// until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;

            internal void RunPosted()
            {
                for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out var item); n--)
                {
                    try { item.cb(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }

            internal void Clear()
            {
                while (_queue.TryDequeue(out _)) { }
            }
        }
    }
}
