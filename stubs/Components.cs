// A stand-in for the Unity engine, written for these scripts: not Unity, only the members that the
// scripts call, doing the engine's work plainly. This file holds the built-in components; the
// animator, the speaker and the scene view print what they play and draw.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A blank clip: only a name and a length in seconds.
    /// </summary>
    public class AnimationClip : Object {
        public float length;
    }

    public class AnimationState {
        public float speed = 1f;
        internal AnimationClip clip;
    }

    public enum PlayMode {
        StopAll
    }

    /// <summary>
    /// Plays one clip at a time from those that the scene gives it with AddClip.
    /// </summary>
    public class Animation : Behaviour {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;
        private float startedAt;

        public AnimationState this[string name]
        {
            get { return states[name]; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip };
        }

        public void Play(string animation, PlayMode mode)
        {
            CrossFade(animation, 0f);
        }

        /// <summary>
        /// Starts the clip at once: the fade is not blended.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            playing = animation;
            startedAt = Scene.time;
            Console.WriteLine(gameObject.name + ": clip " + animation);
        }

        /// <summary>
        /// True while the clip is the current one and has run less than its length at its speed.
        /// </summary>
        public bool IsPlaying(string name)
        {
            return name == playing && Scene.time - startedAt < states[name].clip.length / states[name].speed;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    /// <summary>
    /// Only switched off and stopped by the scripts; it animates nothing here.
    /// </summary>
    public class Animator : Behaviour {
        public void StopPlayback()
        {
        }
    }

    /// <summary>
    /// A blank sound: only a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        private float playingUntil;

        public bool isPlaying
        {
            get { return Scene.time < playingUntil; }
        }

        public void Play()
        {
            if (clip == null) {
                return;
            }
            playingUntil = loop ? float.PositiveInfinity : Scene.time + clip.length;
            Console.WriteLine(gameObject.name + ": sound " + clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            playingUntil = Math.Max(playingUntil, Scene.time + clip.length);
            Console.WriteLine(gameObject.name + ": sound " + clip.name);
        }
    }

    /// <summary>
    /// A body's plain state; nothing simulates it.
    /// </summary>
    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Pushes the body away from the position, less with distance and not at all beyond the
        /// radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius) {
                velocity += away.normalized * explosionForce * (1f - away.magnitude / explosionRadius);
            }
        }
    }

    public enum RigidbodyConstraints {
        None,
        FreezeRotation
    }

    public class Collider : Component {
    }

    /// <summary>
    /// What OnCollisionEnter is told: the other object and how the two met.
    /// </summary>
    public class Collision {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        public Rigidbody rigidbody
        {
            get { return gameObject.GetComponent<Rigidbody>(); }
        }
    }

    public struct ContactPoint {
        public Vector3 point;
    }

    /// <summary>
    /// The scene view's lines, printed.
    /// </summary>
    public static class Gizmos {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Console.WriteLine("Gizmos: line " + from + " to " + to + " " + color);
        }
    }
}
