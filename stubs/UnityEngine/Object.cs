// Stand-in for the engine's API, written for this project: objects, components, behaviours and transforms.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // False for null or destroyed objects.
        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add(target);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Messages (Awake, Start, Update, OnTriggerEnter2D, ...) are found by name and sent by Engine.
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    // Translation-only hierarchy: the world position is the parent's position plus the local one.
    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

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

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float x, float y, float z) => eulerAngles = eulerAngles + new Vector3(x, y, z);

        public void Rotate(Vector3 angles) => Rotate(angles.x, angles.y, angles.z);
    }
}
