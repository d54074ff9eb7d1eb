// Stand-in for the Unity engine's player loop, scene loading and coroutines, driven by the host (the
// example program or the tests): no renderer, no physics integration. Each Frame is 1/60 s of simulated
// time: Start for new behaviours, FixedUpdate steps for the scaled time that passed, Update, coroutines,
// OnGUI (a layout, then a repaint), OnPostRender on cameras, end-of-frame coroutines, then destroys (with
// OnDestroy) and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static bool building;
        internal static int sceneIndex = -1, pendingScene = -1;
        static int frameCount;
        static double fixedTime;

        /// <summary>Registers a scene by name, in build order; build creates its objects.</summary>
        public static void Register(string name, Action build)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) scenes.Add((name, build));
            else scenes[index] = (name, build);
        }

        internal static void Request(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.Log("Scene couldn't be loaded: it is not registered");
            else pendingScene = index;
        }

        /// <summary>Loads the named scene at once, as at start-up.</summary>
        public static void Start(string name)
        {
            Request(scenes.FindIndex(s => s.name == name));
            Load();
        }

        static void Load()
        {
            if (pendingScene < 0) return;
            foreach (GameObject g in objects) Destroyed(g);
            objects.Clear();
            coroutines.Clear();
            sceneIndex = pendingScene;
            pendingScene = -1;
            building = true;
            try { scenes[sceneIndex].build(); }
            finally { building = false; }
            Wake(objects);
        }

        /// <summary>Marks the object destroyed and calls OnDestroy on its behaviours that woke.</summary>
        static void Destroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awake)) b.Call("OnDestroy");
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToArray();

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awake).ToArray();

        /// <summary>Awake (the first time) and OnEnable for each behaviour in the object's active hierarchy, in creation order.</summary>
        internal static void Wake(GameObject root) => Wake(root.transform.Tree().Select(t => t.gameObject));

        static void Wake(IEnumerable<GameObject> made)
        {
            foreach (GameObject g in made.OrderBy(objects.IndexOf).ToArray())
                if (g.activeInHierarchy)
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                b.Call("Awake");
            }
            if (b.enabled) b.Call("OnEnable");
        }

        internal static void StopInactive()
        {
            foreach (Coroutine c in coroutines.Where(c => !c.owner.gameObject.activeInHierarchy)) c.done = true;
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frameCount;
            try
            {
                if (!c.routine.MoveNext()) c.done = true;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                c.done = true;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds - 1e-6;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && ready(c)) Step(c);
        }

        /// <summary>Runs one frame of 1/60 s of simulated time; input set before it holds for this frame only.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = 1f / 60;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.real = frameCount / 60.0;
            Time.now += Time.deltaTime;

            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) b.Call("FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) b.Call("Update");
            Resume(c => c.frame < frameCount && (c.wait is WaitForSeconds ? Time.now >= c.until
                : c.wait is Coroutine inner ? inner.done : !(c.wait is WaitForEndOfFrame || c.wait is WaitForFixedUpdate)));
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = type };
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) b.Call("OnGUI");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.GetComponent<Camera>() != null)) b.Call("OnPostRender");
            Resume(c => c.wait is WaitForEndOfFrame);

            foreach (Object o in destroyed.ToArray())
            {
                if (o is GameObject g)
                {
                    foreach (Transform t in g.transform.Tree()) Destroyed(t.gameObject);
                    g.transform.SetParent(null);
                }
                else if (o is Component c) c.gameObject.components.Remove(c);
            }
            destroyed.Clear();
            objects.RemoveAll(x => x.destroyed);
            StopInactive();
            coroutines.RemoveAll(c => c.done);
            Input.keyDown = null;
            Input.touches = new Touch[0];
            Load();
        }

        /// <summary>Runs frames for that many seconds of simulated time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string name;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class WaitForFixedUpdate { }
}
