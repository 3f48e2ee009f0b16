// A plain stand-in for the Unity engine, written for this project's scripts: the frame, the
// scripts' messages, coroutines, copies and destroys, in the engine's order. The host (Player or a
// test) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object wait;
            public double due;
            public bool done;
        }

        // For the host: the number of live objects in the scene.
        public static int liveObjects => objects.Count;

        // For the host: runs one frame of this many seconds, before Time.timeScale.
        public static void RunFrame(float seconds)
        {
            Input.NextFrame();
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(Bind(b, "Start"));
                }
            }
            // Unity also sends FixedUpdate, OnEnable and OnDisable. This frame sends only Start,
            // Update and LateUpdate.
            Send(b => b.update);
            Resume(false);
            Send(b => b.lateUpdate);
            Resume(true);
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due > Time.time)
                    continue;
                Object target = destroys[i].target;
                destroys.RemoveAt(i--);
                DestroyNow(target);
            }
            behaviours.RemoveAll(b => b.destroyed);
            objects.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            routines.RemoveAll(r => r.done);
        }

        static bool Live(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Send(Func<MonoBehaviour, Action> message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                Action send = message(b);
                if (b.started && send != null && Live(b))
                    Call(send);
            }
        }

        // An exception goes to standard error, as in the engine's console, and the frame goes on.
        static void Call(Action message)
        {
            try
            {
                message?.Invoke();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        // The scripts' messages are found by name, private or not.
        static Action Bind(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            return method == null ? null : (Action)method.CreateDelegate(typeof(Action), b);
        }

        internal static Component Attach(GameObject owner, Component c)
        {
            c.owner = owner;
            owner.components.Add(c);
            if (c is Camera camera)
                cameras.Add(camera);
            if (c is MonoBehaviour b && owner.activeInHierarchy)
                Awake(b);
            return c;
        }

        static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            b.update = Bind(b, "Update");
            b.lateUpdate = Bind(b, "LateUpdate");
            behaviours.Add(b);
            Call(Bind(b, "Awake"));
        }

        // Awakes what an activation brings into the scene, parents first.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                    Awake(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static void MakeAsset(GameObject prefab)
        {
            prefab.isAsset = true;
            prefab.SetActive(true);
            objects.RemoveAll(o => ReferenceEquals(o.transform.root, prefab.transform));
        }

        // A coroutine runs at once up to its first yield.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            Step(routine);
            if (!routine.done)
                routines.Add(routine);
        }

        static void Step(Routine routine)
        {
            try
            {
                routine.done = !routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                routine.done = true;
            }
            if (routine.done)
                return;
            routine.wait = routine.steps.Current;
            if (routine.wait is WaitForSeconds w)
                routine.due = Time.time + w.seconds;
        }

        // A coroutine ends with its behaviour or when its object is deactivated.
        static void Resume(bool endOfFrame)
        {
            int count = routines.Count;
            for (int i = 0; i < count; i++)
            {
                Routine r = routines[i];
                if (r.done)
                    continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    r.done = true;
                    continue;
                }
                // Here, WaitForFixedUpdate and any other yielded value resume after the next
                // frame's Update. Unity resumes WaitForFixedUpdate after the physics step.
                bool due = r.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && (!(r.wait is WaitForSeconds) || r.due <= Time.time);
                if (due)
                    Step(r);
            }
        }

        // Takes effect at the end of the frame, or once the delay has passed.
        internal static void Destroy(Object target, float seconds)
        {
            if (target != null)
                destroys.Add((target, Time.time + seconds));
        }

        static void DestroyNow(Object target)
        {
            // Destroying a Transform is silently ignored here, whereas Unity logs an error.
            if (target.destroyed || target is Transform)
                return;
            if (target is GameObject go)
            {
                go.transform.parent = null;
                DestroyTree(go);
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
                Finish(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        // The children go along.
        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components)
                Finish(c);
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
                Call(Bind(b, "OnDestroy"));
            c.destroyed = true;
        }

        // Instantiate: copies the hierarchy and its components' fields, pointing references inside
        // it at the copies, then wakes the copy.
        internal static GameObject CopyHierarchy(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        // Every field is copied here, private ones too, unless marked
                        // NonSerialized. Unity copies only serialized fields. Arrays are cloned,
                        // but a List or any other non-Object reference is shared with the
                        // original, where Unity gives the copy its own.
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!f.IsDefined(typeof(NonSerializedAttribute)))
                                f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                        }
                    }
                }
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(false);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                    map[c] = Attach(copy, (Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map).SetActive(child.gameObject.activeSelf);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
