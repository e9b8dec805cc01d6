// Plain stand-in for the Unity engine: the host side that runs frames of fixed game time, messages, coroutines,
// mouse and key input, scene loading and Application.Quit. The example program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame advances game time by exactly this much, unlike Unity, where frame time
        /// follows the real clock.
        /// </summary>
        public const float FrameTime = 1 / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Queue<Action> clicks = new Queue<Action>();
        internal static string pendingScene;
        internal static Vector3 mouse;
        internal static KeyCode key;
        private static bool building, pressed, held, released;
        private static GameObject mouseTarget;
        private static int frame;

        internal static double time => frame * (double)FrameTime;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Destroys the current scene's objects and builds the named one; Awake follows the builder, so that its wiring comes first.
        public static void LoadScene(string name)
        {
            objects.ToList().ForEach(Remove);
            routines.Clear();
            pendingDestroy.Clear();
            mouseTarget = null;
            QuitRequested = false;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            WakeAll();
        }

        public static void Wait(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        // One frame: Start, mouse and clicks, Update, due coroutines, end-of-frame coroutines, destroys, scene load.
        public static void Frame()
        {
            // After Application.Quit, frames stop running until a LoadScene clears the request,
            // whereas a Unity player would close.
            if (QuitRequested) return;
            frame++;
            foreach (var b in Behaviours())
            {
                // Behaviours cannot be disabled in this stub, so every behaviour on an active
                // object gets Start and Update, unlike Unity, where a disabled one gets neither.
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            if (pressed)
            {
                mouseTarget = ObjectAt(mouse);
                SendAll(mouseTarget, "OnMouseDown");
            }
            else if (held) SendAll(mouseTarget, "OnMouseDrag");
            if (released) SendAll(mouseTarget, "OnMouseUp");
            pressed = released = false;
            while (clicks.Count > 0) Call(clicks.Dequeue());
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "Update");
            Resume(r => r.wait is WaitForSeconds ? time >= r.due - 1e-9 : r.wait is not WaitForEndOfFrame && r.frame < frame);
            Resume(r => r.wait is WaitForEndOfFrame && r.frame < frame);
            pendingDestroy.ToList().ForEach(Remove);
            pendingDestroy.Clear();
            key = KeyCode.None;
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        public static void MouseDown(Vector2 point)
        {
            mouse = point;
            pressed = held = true;
        }

        public static void MouseMove(Vector2 point) => mouse = point;

        public static void MouseUp()
        {
            held = false;
            released = true;
        }

        // The object whose collider under the point lies nearest the camera (smallest z): the one a press there reaches.
        public static GameObject ObjectAt(Vector2 point) => Object.FindObjectsOfType<Collider2D>()
            .Where(c => Vector2.Distance(c.transform.position, point) <= c.radius)
            .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;

        public static void PressKey(KeyCode pressedKey) => key = pressedKey;

        // A UI click, sent in the next frame.
        public static void Click(Action onClick) => clicks.Enqueue(onClick);

        internal static void WakeAll()
        {
            if (building) return;
            foreach (var b in Behaviours())
            {
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopCoroutines(Predicate<Routine> match)
        {
            foreach (var r in routines.Where(r => match(r))) r.stopped = true;
            routines.RemoveAll(match);
        }

        private static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        private static void Resume(Func<Routine, bool> due)
        {
            foreach (var r in routines.Where(due).ToList())
            {
                if (!r.stopped) Step(r);
            }
        }

        private static void Step(Routine r)
        {
            try
            {
                if (r.body.MoveNext())
                {
                    r.wait = r.body.Current;
                    r.frame = frame;
                    r.due = time + ((r.wait as WaitForSeconds)?.seconds ?? 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            r.stopped = true;
            routines.Remove(r);
        }

        private static void SendAll(GameObject target, string message)
        {
            if (target) target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message));
        }

        private static void Send(MonoBehaviour b, string message)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null && b && b.gameObject.activeInHierarchy) Call(() => method.Invoke(b, null));
        }

        // An exception is logged and ends only that call, as in Unity.
        private static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        // The scripts destroy only game objects: the object and those under it.
        private static void Remove(Object root)
        {
            foreach (var go in objects.Where(g => IsUnder(g.transform, (GameObject)root)).ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                objects.Remove(go);
            }
            StopCoroutines(r => r.owner.destroyed);
        }

        private static bool IsUnder(Transform t, GameObject root) => t != null && (t.gameObject == root || IsUnder(t.parent, root));

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public double due;
            public bool stopped;
        }
    }
}
