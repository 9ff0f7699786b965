// Stand-in for the Unity engine's frame loop, which the player steps: Awake, Start, Update,
// coroutines, deferred Destroy and scene loading, at 30 frames a second of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        public static int frame;
        /// <summary>
        /// Game time is fixed at 30 steps a second, unlike Unity's time, which follows each frame's
        /// real length.
        /// </summary>
        public static double time => frame / 30.0;

        public static IEnumerable<GameObject> Walk(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(c => Walk(c.gameObject)));

        internal static MethodInfo Method(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is MethodInfo m)
                    return m;
            return null;
        }

        static object Call(MonoBehaviour b, string name) => Method(b.GetType(), name)?.Invoke(b, null);

        static bool Live(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        // Awake once, when the script is on an active object.
        internal static void Wake(GameObject g)
        {
            foreach (var b in Walk(g).Where(d => d.activeInHierarchy).SelectMany(d => d.components).OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        public static void Step()
        {
            frame++;
            var live = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(Live).ToList();
            foreach (var b in live.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
            }
            foreach (var b in live.Where(Live)) Call(b, "Update");
            foreach (var r in routines.ToList())
                if (!r.done && r.frame < frame && time >= r.wake - 1e-6) r.Next();
            routines.RemoveAll(r => r.done);
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            if (SceneManager.pending >= 0)
            {
                foreach (var g in objects.Where(g => g.transform.parent is null).ToList()) Kill(g);
                routines.Clear();
                var index = SceneManager.pending;
                SceneManager.pending = -1;
                // The new scene is built at the end of this same step, whereas Unity finishes
                // loading on a later frame.
                SceneManager.builders[index]();
            }
        }

        static void Kill(Object o)
        {
            // No OnDestroy is called here, unlike Unity.
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            g.transform.parent = null;
            foreach (var d in Walk(g).ToList())
            {
                d.destroyed = true;
                d.components.ForEach(k => k.destroyed = true);
                objects.Remove(d);
            }
        }

        // A coroutine: resumes on a later step; WaitForSeconds on game time. Stops when its
        // script's object is destroyed or inactive.
        internal class Routine : Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public bool done;
            public int frame;
            public double wake;

            public void Next()
            {
                frame = Engine.frame;
                if (owner.destroyed || !owner.gameObject.activeInHierarchy || !steps.MoveNext())
                    done = true;
                else
                    wake = steps.Current is WaitForSeconds w ? time + w.seconds : 0;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The player's builder for each build index.
        public static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int pending = -1;

        // Replaces the scene's objects at the end of the step.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
