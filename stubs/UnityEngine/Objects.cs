// Stand-in for the Unity engine's objects: GameObject, its components and transform, and the life
// cycle and messages that the engine gives scripts (EngineLoop runs the frames). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == is the engine's (a destroyed object equals null); Equals stays by reference
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;

        public static bool operator !=(Object a, Object b) => !(a == b);

        // Clones the component's object with its children; fields that pointed into the original
        // point at the matching clones, other references stay shared.
        public static T Instantiate<T>(T original) where T : Component
        {
            var clones = new Dictionary<Object, Object>();
            GameObject copy = Clone(original.gameObject, clones);
            foreach (KeyValuePair<Object, Object> pair in clones)
            {
                if (pair.Key is Component source && source is not Transform)
                {
                    CopyFields(source, (Component)pair.Value, clones);
                }
            }
            if (copy.activeInHierarchy) copy.Propagate(true);
            return (T)clones[original];
        }

        /// <summary>
        /// This takes effect at once, without OnDestroy, whereas Unity destroys at the end of the
        /// frame and calls OnDestroy. A component passed here is left in place, where Unity would
        /// remove it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject && gameObject)
            {
                gameObject.SetActive(false);
                gameObject.transform.parent = null;
                gameObject.Kill();
            }
            else if (obj is not null && obj is not Component)
            {
                // A texture, sprite or other asset: it equals null from now on.
                obj.destroyed = true;
            }
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                var twin = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(twin);
                clones[component] = twin;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, clones).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, private and unserialized ones included, whereas Unity's
        /// Instantiate carries over only serialized fields.
        /// </summary>
        static void CopyFields(Component source, Component twin, Dictionary<Object, Object> clones)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    field.SetValue(twin, value is Object original && clones.TryGetValue(original, out Object clone) ? clone : value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // Calls the method on each component. It reaches a hidden object too, so that a button can
        // send Show to a panel that is not shown.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Unity sends no message to an inactive object; this stub calls the components anyway.
            foreach (Component component in components.ToArray()) received |= component.Receive(methodName, value);
            // Unity reports a missing receiver as an error; this stub only logs a line.
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) EngineLoop.behaviours.Add(behaviour);
        }

        // Wakes the scripts of this object and of its active children, parents first, or puts them
        // to sleep.
        internal void Propagate(bool active)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (activeInHierarchy != active) return;
                if (active) behaviour.Wake(); else behaviour.Sleep();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && activeInHierarchy == active) child.gameObject.Propagate(active);
            }
        }

        internal void Kill()
        {
            destroyed = transform.destroyed = true;
            EngineLoop.objects.Remove(this);
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;

        // Calls the named method, public or private, that takes no parameter or one that takes the value.
        internal bool Receive(string methodName, object value)
        {
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName) continue;
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length > 1 || parameters.Length == 1 && value != null && !parameters[0].ParameterType.IsInstanceOfType(value)) continue;
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, parameters.Length == 0 ? null : new[] { value }, null);
                return true;
            }
            return false;
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        internal Transform()
        {
        }

        // The parent's position plus the local one; the parents' rotation and scale are left out.
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                bool was = gameObject.activeInHierarchy;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
            }
        }

        /// <summary>
        /// Unity's Rotate turns the transform about the axis in its local space; this stub adds
        /// axis times angle to the Euler angles.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => eulerAngles = eulerAngles + axis * angle;

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    if (value) behaviour.Wake(); else behaviour.Sleep();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine(this, routine);
            EngineLoop.routines.Add(running);
            running.Step();
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void Invoke(string methodName, float time) => EngineLoop.invocations.Add(new Invocation(this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) => EngineLoop.invocations.RemoveAll(call => call.owner == this && call.methodName == methodName);

        // Awake once, then OnEnable while the object is active and the script enabled.
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Receive("Awake", null);
            }
            if (enabled && !live && gameObject.activeInHierarchy)
            {
                live = true;
                Receive("OnEnable", null);
            }
        }

        // OnDisable; an object that goes inactive also loses its coroutines.
        internal void Sleep()
        {
            if (!gameObject.activeInHierarchy) EngineLoop.routines.RemoveAll(routine => routine.owner == this);
            if (!live) return;
            live = false;
            Receive("OnDisable", null);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class HideInInspector : Attribute
    {
    }
}

// ScoreCounter.cs names this namespace and uses nothing from it.
namespace UnityEngine.Events
{
    internal static class Namespace
    {
    }
}
