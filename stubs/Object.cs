// Stand-in for Unity's scene objects (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the members the scripts call, with Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object tests false, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = Host.Copy(original, parent);
            Host.Wake(copy);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Host.Copy(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return copy;
        }

        /// <summary>
        /// This takes effect at once, unlike Unity, whose Destroy takes effect after the current
        /// Update loop.
        /// </summary>
        public static void Destroy(GameObject obj) => Host.Remove(obj);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Host.Wake(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.createdFrame = Host.frame;
                Host.behaviours.Add(behaviour);
            }
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This stub also searches inactive children, where Unity's GetComponentInChildren by
        /// default returns only components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// This stub also climbs through inactive parents, where Unity's GetComponentInParent by
        /// default skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>() where T : Component =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : Component => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int createdFrame;

        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    /// <summary>Positions and rotations are local to the parent; the world ones go through the parents.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting it keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }
}
