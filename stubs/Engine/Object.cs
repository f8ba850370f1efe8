// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject): only the members that the game's
// scripts, the host and the tests call, doing what Unity does with them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal virtual bool IsDestroyed => destroyed;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal int id;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        internal override bool IsDestroyed => destroyed || owner == null || owner.destroyed;

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines) if (c.routine == routine) c.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines) c.stopped = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal double resumeAt;
        internal long readyFrame;
        internal AsyncOperation waitFor;
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool addToScene)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives a new GameObject a plain
            // Transform.
            transform = new RectTransform();
            Engine.Attach(this, transform);
            if (addToScene) Engine.AddRoot(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activated(this);
            else if (was && !activeInHierarchy) Engine.Deactivated(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Engine.Attach(this, c);
            if (Engine.InScene(this) && activeInHierarchy && !Engine.building) Engine.Awaken(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) received |= Engine.Send(mb, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent => parentTransform;

        /// <summary>
        /// The local position is kept, so the world position moves, unlike Unity's SetParent, which
        /// keeps the world position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform == null) Engine.RemoveRoot(gameObject);
            else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public Vector3 position
        {
            // This only adds up the parents' local positions, with no parent scale or rotation,
            // unlike Unity, which applies both.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This matches direct children by exact name only, unlike Unity, which also follows paths
        /// split by '/'.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var child in children) if (child.name == n) return child;
            return null;
        }

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
