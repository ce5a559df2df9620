// Stand-in for UnityEngine's GameObject, Component, Transform and MonoBehaviour, not Unity itself:
// scene objects with activation messages, components and coroutines, run by the PlayerLoop stand-in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool isUI = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = isUI ? new RectTransform() : new Transform();
            transform.gameObject = this;
            PlayerLoop.scene.Add(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => PlayerLoop.scene.Find(go => go.name == name && go.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => PlayerLoop.scene.Find(go => go.tag == tag && go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy && PlayerLoop.scene.Contains(this)) PlayerLoop.ActivationChanged(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Attach((Component)Activator.CreateInstance(type, true));
            if (component is MonoBehaviour behaviour && activeInHierarchy && PlayerLoop.scene.Contains(this))
            {
                PlayerLoop.Send(behaviour, "OnEnable");
            }
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            if (transform is T own) return own;
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>() => components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();

        /// <summary>Calls the named method on every MonoBehaviour of this object that has one.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour) PlayerLoop.Send(behaviour, methodName);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 eulerAngles { get; set; }

        public Vector3 position
        {
            // World position here is the sum of local positions; Unity's also applies the parents'
            // rotation and scale.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>Setting the parent keeps the local position.</summary>
        public Transform parent
        {
            get { return _parent; }
            // Unity's parent setter keeps the world position instead, adjusting localPosition.
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag here; in Unity, toggling enabled on an active MonoBehaviour also sends
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)PlayerLoop.FindMessage(GetType(), methodName).Invoke(this, null);
            return PlayerLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) => PlayerLoop.StopCoroutines(this, methodName);

        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this, null);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool _isDone;
        public bool isDone { get { return _isDone; } internal set { _isDone = value; } }
    }
}
