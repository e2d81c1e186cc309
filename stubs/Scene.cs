// A stand-in for the Unity engine, written for these scripts: not Unity, only the members that the
// scripts call, doing the engine's work plainly. This file holds the frame loop and its clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene's frame loop: the messages, the coroutines and the end-of-frame destruction.
    /// </summary>
    public static class Scene {
        private class Coroutine {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
        }

        internal static readonly List<MonoBehaviour> added = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyed = new List<Object>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Seconds since the first frame, at the start of the current one.
        /// </summary>
        internal static float time;

        /// <summary>
        /// Steps one frame of the given length.
        /// </summary>
        public static void Step(float seconds)
        {
            time += seconds;
            Time.deltaTime = seconds;
            // Unlike Unity, whose fixed step is its own setting, the fixed step here equals the
            // frame's length, so FixedUpdate runs exactly once per Step.
            Time.fixedDeltaTime = seconds;
            MonoBehaviour[] woken = added.ToArray();
            added.Clear();
            foreach (MonoBehaviour script in woken) {
                behaviours.Add(script);
                script.awake = true;
                // Unity calls Awake and OnEnable inside AddComponent, but this stub waits for the
                // next Step.
                Call(script, "Awake");
                if (script.enabled) {
                    Call(script, "OnEnable");
                }
            }
            Broadcast("FixedUpdate");
            Broadcast("Update");
            // A coroutine started during this frame's Update that yields null resumes in this same
            // Step, while Unity resumes it on the next frame.
            List<Coroutine> due = coroutines.FindAll(c => c.resumeAt <= time);
            coroutines.RemoveAll(due.Contains);
            foreach (Coroutine c in due) {
                Resume(c.owner, c.routine);
            }
            EndFrame();
        }

        /// <summary>
        /// Destroys every object at once, as loading another scene does.
        /// </summary>
        public static void Clear()
        {
            foreach (MonoBehaviour script in behaviours) {
                destroyed.Add(script.gameObject);
            }
            foreach (MonoBehaviour script in added) {
                destroyed.Add(script.gameObject);
            }
            EndFrame();
            coroutines.Clear();
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in behaviours.ToArray()) {
                if (script.enabled) {
                    if (!script.started) {
                        script.started = true;
                        Call(script, "Start");
                    }
                    Call(script, message);
                }
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || !routine.MoveNext()) {
                return;
            }
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            coroutines.Add(new Coroutine { owner = owner, routine = routine, resumeAt = time + (wait != null ? wait.seconds : 0f) });
        }

        private static void EndFrame()
        {
            while (destroyed.Count > 0) {
                Object obj = destroyed[0];
                destroyed.RemoveAt(0);
                if (obj.destroyed) {
                    continue;
                }
                Component[] parts = obj is GameObject ? ((GameObject)obj).components.ToArray() : new[] { (Component)obj };
                foreach (Component part in parts) {
                    MonoBehaviour script = part as MonoBehaviour;
                    if (!ReferenceEquals(script, null) && script.awake) {
                        if (script.enabled) {
                            Call(script, "OnDisable");
                        }
                        Call(script, "OnDestroy");
                    }
                }
                foreach (Component part in parts) {
                    part.destroyed = true;
                    part.gameObject.components.Remove(part);
                    behaviours.Remove(part as MonoBehaviour);
                    added.Remove(part as MonoBehaviour);
                }
                obj.destroyed = true;
            }
        }

        internal static void Send(IEnumerable<Component> components, string message, params object[] args)
        {
            foreach (Component part in new List<Component>(components)) {
                if (part is MonoBehaviour) {
                    Call((MonoBehaviour)part, message, args);
                }
            }
        }

        internal static void Call(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A missing method or a different parameter count does nothing here, while Unity's
            // SendMessage logs an error when no receiver is found.
            if (method != null && method.GetParameters().Length == args.Length) {
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    /// <summary>
    /// The length of the frame being run.
    /// </summary>
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
    }

    /// <summary>
    /// Yielded by a coroutine to go on after that many seconds.
    /// </summary>
    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Random {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// A whole number from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float value
        {
            // This is never 1 here, unlike Unity, whose Random.value can be 1.
            get { return (float)generator.NextDouble(); }
        }
    }

    public static class Debug {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
