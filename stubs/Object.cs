// A stand-in for the Unity engine, written for these scripts: not Unity, only the members that the
// scripts call, doing the engine's work plainly. This file holds the objects of a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine
{
    /// <summary>
    /// The base of everything in a scene. Once destroyed it compares equal to null.
    /// </summary>
    public class Object {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// The object goes at the end of the frame; null is allowed and does nothing.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) {
                Scene.destroyed.Add(obj);
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }
    }

    /// <summary>
    /// A named, tagged object of the scene with a Transform and the components added to it.
    /// </summary>
    public class GameObject : Object {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Adds T, and first each type that T's RequireComponent names and the object lacks.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true)) {
                foreach (Type needed in required.types) {
                    if (GetComponent(needed) == null) {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // A scene leaves public arrays empty, not null.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                if (field.FieldType.IsArray && field.GetValue(component) == null) {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }
            components.Add(component);
            if (component is MonoBehaviour) {
                Scene.added.Add((MonoBehaviour)component);
            }
            return component;
        }

        /// <summary>
        /// A component of T or of a subclass, or null.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        private Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// Calls the named method, public or private, on each MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            Scene.Send(components, methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            Scene.Send(components, methodName, value);
        }
    }

    /// <summary>
    /// A part of a GameObject, with the old shortcuts to its object's other parts.
    /// </summary>
    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }
    }

    /// <summary>
    /// A component that can be switched off; a script gets OnEnable and OnDisable when it is.
    /// </summary>
    public class Behaviour : Component {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set {
                if (isEnabled == value) {
                    return;
                }
                isEnabled = value;
                MonoBehaviour script = this as MonoBehaviour;
                if (!ReferenceEquals(script, null) && script.awake) {
                    Scene.Call(script, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    /// <summary>
    /// The base of the scripts: the frame loop sends them its messages.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal bool awake;
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield; the frame loop goes on with it from there.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Scene.Resume(this, routine);
        }
    }

    /// <summary>
    /// Where an object is and which way it faces.
    /// </summary>
    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    /// <summary>
    /// Names the components that a script needs on its object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponentAttribute : Attribute {
        internal readonly Type[] types;

        public RequireComponentAttribute(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }

        public RequireComponentAttribute(Type requiredComponent, Type requiredComponent2)
        {
            types = new[] { requiredComponent, requiredComponent2 };
        }
    }
}
