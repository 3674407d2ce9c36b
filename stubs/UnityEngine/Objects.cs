// Stand-in for the Unity engine's scene objects (UnityEngine): Object, GameObject, Component, Transform
// and MonoBehaviour with its messages, Invoke and coroutines. Only what the game's scripts, the example
// and the tests call, with the engine's meaning; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // == compares as Unity does; Equals stays the reference's

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null ? Dead(b) : b is null ? Dead(a) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only this object's own components are copied, each by a shallow field copy, and the
            // copy is always active; Unity also clones the child objects.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in original.components.Skip(1))
                copy.Attach(component.Copy());
            return copy;
        }

        /// <summary>
        /// Destroy acts at once here and leaves any non-GameObject untouched; Unity waits until the
        /// frame's updates end and can remove a lone component.
        /// </summary>
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj) => (obj as GameObject)?.Remove();

        /// <summary>
        /// A component passed here makes the cast throw; Unity accepts it and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static bool loading;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool inScene = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            all.Add(this);
        }

        // Host only: a prefab, which is not a scene object; Instantiate makes scene copies of it.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name) { inScene = false };
            all.Remove(prefab);
            return prefab;
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => inScene && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Broadcast(value);
        }

        void Broadcast(bool enable)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (enable)
                    behaviour.Wake();
                else if (behaviour.awoke)
                    behaviour.Send("OnDisable");
            }
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf)
                    child.gameObject.Broadcast(enable);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                behaviour.Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Only a plain name matches; Unity also takes a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal void Remove()
        {
            if (destroyed)
                return;
            foreach (Transform child in transform.children)
                child.gameObject.Remove();
            transform.children.Clear();
            if (activeInHierarchy)
                Broadcast(false);
            foreach (var component in components)
                component.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            if (gameObject.activeInHierarchy && GetComponent<T>() is T own)
                return own;
            return transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPosition;

        /// <summary>
        /// Never combined with the parent's rotation, unlike Unity's world rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// Just the parent's world position plus the local offset; Unity also applies the parent's
        /// rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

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

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The engine calls Awake, OnEnable, Start, Update and OnDisable by name, private or not.
    public class MonoBehaviour : Component
    {
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoke;
        bool started;

        public void Invoke(string methodName, float time) => invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => coroutines.Remove(routine);

        /// <summary>
        /// Only WaitForSeconds delays the next step; any other yielded value, a nested coroutine
        /// included, resumes next frame, where Unity waits for the nested one to finish.
        /// </summary>
        static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
                coroutines.Remove(coroutine);
            else
                coroutine.resumeAt = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        // Awake once, then OnEnable; a scene being built wakes when it is complete.
        internal void Wake()
        {
            if (GameObject.loading || destroyed)
                return;
            if (!awoke)
            {
                awoke = true;
                Send("Awake");
            }
            if (!destroyed)
                Send("OnEnable");
        }

        /// <summary>
        /// An iterator method such as a coroutine Start is called but its enumerator is dropped, so
        /// its body never runs; Unity runs a coroutine Start.
        /// </summary>
        internal void Send(string message)
        {
            var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        // One frame: Start before a behaviour's first Update, then Update, then the Invokes and coroutines that are due.
        internal static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                if (behaviour.gameObject.activeInHierarchy)
                    behaviour.Send("Update");
            }
            foreach (var invoke in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null)
                    invoke.owner.Send(invoke.method);
            }
            foreach (var coroutine in coroutines.Where(c => c.resumeAt <= Time.time).ToList())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine))
                    Step(coroutine);
            }
        }
    }
}
