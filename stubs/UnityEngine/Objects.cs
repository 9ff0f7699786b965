// Stand-in for the Unity engine's object model: objects, components, the hierarchy, messages and
// copies. Only the members the app's scripts call; Engine.cs runs their frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Takes effect at the end of the frame step, with the children.
        public static void Destroy(Object obj)
        {
            if (obj is not null) Engine.doomed.Add(obj);
        }

        // Copies the whole hierarchy with its components; references into it point at the copies.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, null, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out var n)) f.SetValue(c, n);
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name) { activeSelf = o.activeSelf };
            map[o] = g;
            map[o.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = o.transform.localPosition;
            g.transform.rotation = o.transform.rotation;
            g.transform.localScale = o.transform.localScale;
            foreach (var c in o.components)
            {
                // MemberwiseClone copies every field, private and unserialized ones too, and
                // shares list and array fields with the original. Unity copies only serialized
                // fields and gives the copy its own lists.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = g;
                if (k is MonoBehaviour b) b.started = b.awoken = false;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in o.transform) Copy(child.gameObject, g.transform, map);
            return g;
        }

        // A destroyed object compares equal to null.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        // Calls the method of that name, public or not, on each script of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            var found = false;
            if (activeInHierarchy)
                foreach (var c in components.OfType<MonoBehaviour>().ToList())
                    if (Engine.Method(c.GetType(), methodName) is MethodInfo m)
                    {
                        found = true;
                        m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                    }
            // Unity logs an error when no script receives the message; this stub throws, and
            // Player.Run catches and prints it.
            if (!found) throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started, awoken;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            r.Next();
            return r;
        }

        public void StopCoroutine(Coroutine routine) => ((Engine.Routine)routine).done = true;

        public void StopAllCoroutines() => Engine.routines.ForEach(r => r.done |= r.owner == this);
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added, ignoring its rotation and scale, which Unity
            // applies.
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
