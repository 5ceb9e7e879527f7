// Stand-in for the Unity engine: MonoBehaviour, coroutines, Time and the player loop on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// The host's handle on the simulated player loop.
    public static class PlayerLoop
    {
        public const int FramesPerSecond = 60;

        /// Frames run since the last Clear.
        public static int FrameCount { get; private set; }

        /// Whether the app is in the background, between Pause(true) and Pause(false).
        public static bool Paused { get; private set; }

        /// One frame: time advances, pending Starts, Updates, resumed coroutines, deferred destroys,
        /// then end-of-frame coroutines. None runs while the app is in the background.
        public static void Step()
        {
            if (Paused)
            {
                return;
            }
            FrameCount++;
            World.InFrame = true;
            World.AtEndOfFrame = false;
            try
            {
                foreach (MonoBehaviour b in World.Behaviours.ToArray())
                {
                    if (b.m_Awoken && !b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled)
                    {
                        b.m_Started = true;
                        b.Call("Start");
                    }
                }
                foreach (MonoBehaviour b in World.Behaviours.ToArray())
                {
                    if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled)
                    {
                        b.Call("Update");
                    }
                }
                // Unlike Unity, this loop calls no FixedUpdate or LateUpdate. Coroutines resumed
                // by yield null or WaitForSeconds run after every Update, then destroys are
                // processed, with nothing in between.
                World.ResumeCoroutines(false);
                World.ProcessDestroys();
                World.AtEndOfFrame = true;
                World.ResumeCoroutines(true);
            }
            finally
            {
                World.InFrame = false;
                World.AtEndOfFrame = false;
            }
        }

        /// Runs ceil(seconds * 60) frames, at least one.
        public static void Run(float seconds)
        {
            for (long i = World.FramesFor(seconds); i > 0; i--)
            {
                Step();
            }
        }

        /// Broadcasts OnApplicationPause(paused) to every active and enabled behaviour; no frame runs
        /// until the app is back.
        public static void Pause(bool paused)
        {
            Paused = paused;
            foreach (MonoBehaviour b in World.Behaviours.ToArray())
            {
                if (b.m_Awoken && !b.m_Destroyed && b.isActiveAndEnabled)
                {
                    b.Call("OnApplicationPause", paused);
                }
            }
        }

        /// Destroys every object at once, drops coroutines and cached prefabs, and sets time back to 0
        /// with the app in the foreground.
        public static void Clear()
        {
            for (int pass = 0; pass < 100 && World.Roots.Count > 0; pass++)
            {
                foreach (Transform root in World.Roots.ToArray())
                {
                    World.DestroyNow(root.gameObject);
                }
            }
            World.Roots.Clear();
            World.Behaviours.Clear();
            World.Coroutines.Clear();
            World.PendingDestroy.Clear();
            Placeholders.ClearPrefabs();
            FrameCount = 0;
            Paused = false;
        }
    }

    /// Game time on the simulated clock: 1/60 s per frame.
    public static class Time
    {
        public static float time { get { return PlayerLoop.FrameCount / (float)PlayerLoop.FramesPerSecond; } }
        /// <summary>
        /// Fixed at 1/60 s with no time scale, unlike Unity, where deltaTime follows the real
        /// length of the last frame scaled by Time.timeScale. The stub also has no timeScale, so
        /// Time.time only counts frames.
        /// </summary>
        public static float deltaTime { get { return 1f / PlayerLoop.FramesPerSecond; } }
        public static int frameCount { get { return PlayerLoop.FrameCount; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;

        public Coroutine StartCoroutine(string methodName) { return StartNamed(methodName, false, null); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartNamed(methodName, true, value); }
        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }

        /// Stops every running coroutine that was started by this name on this behaviour.
        public void StopCoroutine(string methodName) { World.StopCoroutines(this, methodName); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this))
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines() { World.StopCoroutines(this, null); }

        Coroutine StartNamed(string methodName, bool hasArg, object value)
        {
            MethodInfo method = (hasArg ? Reflect.Find(GetType(), methodName, 1) : null) ?? Reflect.Find(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!World.CanStart(this))
            {
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            return World.StartCoroutine(this, Reflect.Invoke(method, this, args) as IEnumerator, methodName);
        }

        /// Awake the first time, then OnEnable when enabled.
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
            }
            if (enabled && !m_OnEnableCalled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_OnEnableCalled = true;
                Call("OnEnable");
            }
        }

        internal void Deactivate(bool stopCoroutines)
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Call("OnDisable");
            }
            if (stopCoroutines)
            {
                StopAllCoroutines();
            }
        }

        internal override void EnabledChanged()
        {
            if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
            {
                if (enabled)
                {
                    Activate();
                }
                else
                {
                    Deactivate(false);
                }
            }
        }

        /// Calls a message method (any access) if this behaviour declares it; a coroutine Start is started.
        internal void Call(string method, params object[] args)
        {
            MethodInfo m = Reflect.Find(GetType(), method, args.Length);
            if (m != null)
            {
                IEnumerator routine = Reflect.Invoke(m, this, args) as IEnumerator;
                if (routine != null && method == "Start")
                {
                    StartCoroutine(routine);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    /// Resumes the coroutine after that much game time; it only holds the duration, so one instance
    /// may be yielded again and again.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// Resumes the coroutine in the end-of-frame phase, after the deferred destroys.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// Keeps the coroutine waiting while keepWaiting is true (checked once a frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_Name;
        internal bool m_Done;
        /// What it waits for besides its due frame: a CustomYieldInstruction or a Coroutine.
        internal object m_Wait;
        internal bool m_AtEndOfFrame;
        internal long m_DueFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Name = name;
        }
    }

    /// The objects in play and the loop's bookkeeping.
    internal static class World
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static bool InFrame;
        internal static bool AtEndOfFrame;

        /// Whole frames covering that much time (at least one), tolerant of float rounding.
        internal static long FramesFor(float seconds)
        {
            double frames = Math.Ceiling(seconds * (double)PlayerLoop.FramesPerSecond - 1e-3);
            return frames >= 1.0 ? (long)Math.Min(frames, 1e15) : 1L;
        }

        /// Every object active in the hierarchy, roots in order, each followed by its children.
        internal static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (Transform root in Roots)
            {
                if (root.gameObject.m_ActiveSelf)
                {
                    Collect(root.gameObject, true, list);
                }
            }
            return list;
        }

        /// go and its descendants (only those active themselves when activeOnly).
        static void Collect(GameObject go, bool activeOnly, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                if (!activeOnly || child.gameObject.m_ActiveSelf)
                {
                    Collect(child.gameObject, activeOnly, list);
                }
            }
        }

        /// Runs the callbacks below go after its activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go)
        {
            Activation(go, go.activeInHierarchy);
        }

        static void Activation(GameObject go, bool active)
        {
            var list = new List<GameObject>();
            Collect(go, true, list);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.m_Destroyed)
                    {
                        continue;
                    }
                    if (!active)
                    {
                        b.Deactivate(true);
                    }
                    else if (g.activeInHierarchy)
                    {
                        b.Activate();
                    }
                }
            }
        }

        internal static void ProcessDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        /// OnDisable and OnDestroy, coroutines stopped, then the object (with its children) leaves the world.
        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component component = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Activation(go, false);
                }
                var all = new List<GameObject>();
                Collect(go, false, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        DestroyBehaviour(c as MonoBehaviour);
                    }
                }
                List<Transform> siblings = go.transform.Siblings();
                if (siblings != null)
                {
                    siblings.Remove(go.transform);
                }
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    g.m_InWorld = false;
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                    }
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
                    return;
                }
                DestroyBehaviour(component as MonoBehaviour);
                component.gameObject.m_Components.Remove(component);
            }
            o.m_Destroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour b)
        {
            if (b == null || b.m_Destroyed)
            {
                return;
            }
            b.Deactivate(true);
            if (b.m_Awoken)
            {
                b.Call("OnDestroy");
            }
            StopCoroutines(b, null);
            Behaviours.Remove(b);
            b.m_Destroyed = true;
        }

        internal static bool CanStart(MonoBehaviour owner)
        {
            if (owner.gameObject.activeInHierarchy)
            {
                return true;
            }
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return false;
        }

        /// Runs the routine to its first yield at once.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null || !CanStart(owner))
            {
                return null;
            }
            var co = new Coroutine(owner, routine, name);
            Coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner) && (name == null || co.m_Name == name))
                {
                    co.m_Done = true;
                }
            }
        }

        /// Runs one step and schedules the next one from what was yielded.
        static void Resume(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.m_Done)
            {
                co.m_Done = true;
                return;
            }
            object yielded = co.m_Routine.Current;
            long frame = PlayerLoop.FrameCount;
            co.m_Wait = yielded is CustomYieldInstruction || yielded is Coroutine ? yielded : null;
            co.m_AtEndOfFrame = yielded is WaitForEndOfFrame;
            if (co.m_AtEndOfFrame)
            {
                co.m_DueFrame = InFrame && !AtEndOfFrame ? frame : frame + 1;
            }
            else if (yielded is WaitForSeconds)
            {
                // The wait becomes a fixed count of frames on the simulated clock, e.g. 0.5 s is
                // 30 frames. Unity instead checks scaled game time against the target each frame.
                co.m_DueFrame = frame + FramesFor(((WaitForSeconds)yielded).m_Seconds);
            }
            else
            {
                co.m_DueFrame = frame + 1;
            }
        }

        /// Resumes the due coroutines of one phase: the main one, or the end-of-frame one.
        internal static void ResumeCoroutines(bool atEndOfFrame)
        {
            Coroutines.RemoveAll(c => c.m_Done);
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (co.m_AtEndOfFrame != atEndOfFrame || co.m_DueFrame > PlayerLoop.FrameCount)
                {
                    continue;
                }
                bool ready;
                try
                {
                    CustomYieldInstruction custom = co.m_Wait as CustomYieldInstruction;
                    Coroutine inner = co.m_Wait as Coroutine;
                    ready = custom != null ? !custom.keepWaiting : inner == null || inner.m_Done;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    continue;
                }
                if (ready)
                {
                    Resume(co);
                }
            }
        }
    }

    /// Finds message methods by name on a type and its bases, whatever their access.
    internal static class Reflect
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (s_Cache)
            {
                s_Cache[key] = found;
            }
            return found;
        }

        /// An exception thrown by the method is logged, as the engine does, and null returned.
        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
